/*
 * Checks SchemaFields, which reads a schema's XSD into typed definitions for content and metadata
 * fields and writes them back with ToXsd. Tests cover every definition type with its limits, lists
 * and links; a round trip where the generated XSD is stored on a second schema and read again;
 * refusal of an unknown field kind or a field without a definition; and definitions that leave out
 * optional parts. The Definition helper checks a field's position, type, name and occurrences in
 * one call.
 */
using System;
using System.Linq;
using System.Xml;
using Tridion.ContentManager;
using Tridion.ContentManager.ContentManagement;
using Tridion.ContentManager.ContentManagement.Fields;
using Xunit;

namespace Tests
{
    public class SchemaFieldsTests
    {
        [Fact]
        public void SchemaFieldsGiveTheTypedDefinitionOfEachField()
        {
            using (Session session = TestData.Session())
            {
                SchemaFields schemaFields = new SchemaFields((Schema)session.GetObject("tcm:1-200-8"));

                // MinOccurs 1 with MaxOccurs 1 marks a required single value; fields passed 0 as
                // MinOccurs are optional.
                SingleLineTextFieldDefinition section = Definition<SingleLineTextFieldDefinition>(schemaFields, 0, "section", 1, 1);
                Assert.Equal("Section", section.Description);
                // Lengths are nullable, and the select list shows two entries at a height of 2.
                Assert.Equal(new int?[] { 2, 20 }, new[] { section.MinLength, section.MaxLength });
                Assert.Equal(ListType.Select, section.List.Type);
                Assert.Equal(2, section.List.Height);
                Assert.Equal(new[] { "News", "Sports" }, section.List.Entries);
                Assert.Equal(4, Definition<MultiLineTextFieldDefinition>(schemaFields, 1, "summary", 0, 1).Height);
                Assert.Equal(10, Definition<XhtmlFieldDefinition>(schemaFields, 2, "body", 0, 1).Height);
                NumberFieldDefinition rating = Definition<NumberFieldDefinition>(schemaFields, 3, "rating", 0, 1);
                // With 0 inclusive and 10 exclusive, a rating of 0 is allowed and 10 is not.
                Assert.Equal(new double?[] { 0, 10 }, new[] { rating.MinValue, rating.MaxValue });
                Assert.True(rating.IsMaxValueExclusive && !rating.IsMinValueExclusive);
                DateFieldDefinition published = Definition<DateFieldDefinition>(schemaFields, 4, "published", 0, 1);
                Assert.Equal(new DateTime?[] { new DateTime(2000, 1, 1), new DateTime(2099, 12, 31) }, new[] { published.MinValue, published.MaxValue });
                // "colors", "related" and "address" are the fields checked with MaxOccurs -1;
                // colors and address hold several values in the content read by ItemFieldsTests.
                Assert.Equal("Colors", Definition<KeywordFieldDefinition>(schemaFields, 5, "colors", 0, -1).Category.Title);
                // The only allowed target of "related" is the schema itself.
                Assert.Equal("tcm:1-200-8", Definition<ComponentLinkFieldDefinition>(schemaFields, 6, "related", 0, -1).AllowedTargetSchemas.Single().Id.ToString());
                Definition<MultimediaLinkFieldDefinition>(schemaFields, 7, "image", 0, 1);
                Assert.Equal("Web site", Definition<ExternalLinkFieldDefinition>(schemaFields, 8, "website", 0, 1).Description);
                Assert.Equal("Postal address", Definition<EmbeddedSchemaFieldDefinition>(schemaFields, 9, "address", 0, -1).EmbeddedSchema.Description);
                Assert.Equal(10, schemaFields.Fields.Count);
                // Metadata fields are kept apart from content fields, and this schema has exactly
                // one.
                SingleLineTextFieldDefinition author = Assert.IsType<SingleLineTextFieldDefinition>(Assert.Single(schemaFields.MetadataFields));
                Assert.Equal(new object[] { "author", "Author", 1, 1 }, new object[] { author.Name, author.Description, author.MinOccurs, author.MaxOccurs });
            }
        }

        [Fact]
        public void ToXsdStoredAsASchemasXsdYieldsTheSameFields()
        {
            using (Session session = TestData.Session())
            {
                SchemaFields stored = new SchemaFields((Schema)session.GetObject("tcm:1-200-8"));
                XmlElement xsd = stored.ToXsd();
                Assert.Equal("urn:test:article", xsd.GetAttribute("targetNamespace"));

                Schema other = (Schema)session.GetObject("tcm:1-201-8");
                // tcm:1-201-8 is otherwise used with an Address root element, as the XSDs below
                // show, so its root element name is switched to the generated Article element.
                other.Xsd = xsd;
                other.RootElementName = "Article";
                SchemaFields again = new SchemaFields(other);

                Assert.Equal(new[] { "section", "summary", "body", "rating", "published", "colors", "related", "image", "website", "address" },
                    again.Fields.Select(field => field.Name));
                // Writing the reread fields gives the same XSD, so the round trip is stable.
                Assert.Equal(xsd.InnerXml, again.ToXsd().InnerXml);
                // List heights are compared separately because the field-name check doesn't cover
                // them; 2 and 4 must survive the round trip.
                Func<SchemaFields, int[]> listHeights = fields => new[]
                {
                    ((SingleLineTextFieldDefinition)fields.Fields[0]).List.Height, ((KeywordFieldDefinition)fields.Fields[5]).List.Height
                };
                Assert.Equal(new[] { 2, 4 }, listHeights(stored));
                Assert.Equal(listHeights(stored), listHeights(again));
            }
        }

        [Fact]
        public void FieldsOfAnUnknownKindOrWithoutDefinitionAreRefused()
        {
            using (Session session = TestData.Session())
            {
                // String.Format puts each case's fragment inside the "hue" element where {0}
                // stands.
                const string Xsd = "<xsd:schema xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:tcm='http://www.tridion.com/ContentManager/5.0'>"
                    + "<xsd:element name='Address'><xsd:complexType><xsd:sequence><xsd:element name='hue'>{0}</xsd:element>"
                    + "</xsd:sequence></xsd:complexType></xsd:element></xsd:schema>";
                // Each case pairs an XSD fragment with text the error message must contain: an
                // unknown tcm element names that element, and a field with no annotation names the
                // field.
                string[][] cases =
                {
                    new[] { "<xsd:annotation><xsd:appinfo><tcm:ColorField><tcm:Description/></tcm:ColorField></xsd:appinfo></xsd:annotation>", "ColorField" },
                    new[] { "", "hue" }
                };
                foreach (string[] refused in cases)
                {
                    Schema schema = (Schema)session.GetObject("tcm:1-201-8");
                    XmlDocument document = new XmlDocument();
                    document.LoadXml(String.Format(Xsd, refused[0]));
                    schema.Xsd = document.DocumentElement;

                    // The refusal comes from the SchemaFields constructor, as a KernelException.
                    Assert.Contains(refused[1], Assert.Throws<KernelException>(() => new SchemaFields(schema)).Message);
                }
            }
        }

        [Fact]
        public void DescriptionsAndAllowedTargetSchemasMayBeLeftOut()
        {
            using (Session session = TestData.Session())
            {
                Schema schema = (Schema)session.GetObject("tcm:1-201-8");
                XmlDocument document = new XmlDocument();
                // Both fields carry only an empty tcm element, with no description, no allowed
                // target schemas and no occurrence attributes.
                document.LoadXml("<xsd:schema xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:tcm='http://www.tridion.com/ContentManager/5.0'>"
                    + "<xsd:element name='Address'><xsd:complexType><xsd:sequence>"
                    + "<xsd:element name='photo'><xsd:annotation><xsd:appinfo><tcm:MultimediaLinkField/></xsd:appinfo></xsd:annotation></xsd:element>"
                    + "<xsd:element name='map'><xsd:annotation><xsd:appinfo><tcm:ComponentLinkField/></xsd:appinfo></xsd:annotation></xsd:element>"
                    + "</xsd:sequence></xsd:complexType></xsd:element></xsd:schema>");
                schema.Xsd = document.DocumentElement;

                SchemaFields schemaFields = new SchemaFields(schema);
                // A missing description reads as null, not an empty string.
                Assert.Null(schemaFields.Fields[0].Description);
                // With no occurrence attributes the field counts as 1 to 1, and its list of
                // allowed target schemas is empty rather than null.
                Assert.Empty(Definition<ComponentLinkFieldDefinition>(schemaFields, 1, "map", 1, 1).AllowedTargetSchemas);
            }
        }

        /// <summary>
        /// The content field definition at the index, checked for its type, name and occurrences.
        /// </summary>
        private static T Definition<T>(SchemaFields schemaFields, int index, string name, int minOccurs, int maxOccurs) where T : ItemFieldDefinition
        {
            // Assert.IsType requires the exact type, so a derived definition type fails the check.
            T definition = Assert.IsType<T>(schemaFields.Fields[index]);
            // Comparing as object arrays checks the name and both occurrence counts in one
            // assertion.
            Assert.Equal(new object[] { name, minOccurs, maxOccurs }, new object[] { definition.Name, definition.MinOccurs, definition.MaxOccurs });
            return definition;
        }
    }
}
