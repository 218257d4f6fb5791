/*
 * Checks ItemFields, which pairs an item's content or metadata XML with a schema to give typed
 * field objects and writes them back as XML. Tests read every field kind from a stored component,
 * fill an empty set built from the schema alone and round-trip it through ToXml, check that
 * unresolvable keywords and null links leave fields empty and out of the XML, and that XML in
 * another namespace or under another root element is refused. All items come from the shared test
 * session.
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
    public class ItemFieldsTests
    {
        [Fact]
        public void ItemFieldsReadTheValuesOfEveryFieldType()
        {
            using (Session session = TestData.Session())
            {
                Component component = (Component)session.GetObject("tcm:1-205");
                // The schema decides which fields exist and in what order; content goes with
                // Schema, metadata with MetadataSchema.
                ItemFields content = new ItemFields(component.Content, component.Schema);

                // Ten content fields; "author" exists only among the metadata fields, so the
                // content set doesn't contain it.
                Assert.Equal(10, content.Count);
                Assert.True(content.Contains("rating") && !content.Contains("author"));
                // Looking a field up by name and by position returns the same object, with
                // positions following schema order.
                Assert.Same(content["section"], content[0]);
                Assert.Equal("News", ((SingleLineTextField)content["section"]).Value);
                // A multi-line value is read back with its lines joined by Environment.NewLine.
                Assert.Equal("Line one" + Environment.NewLine + "Line two", ((MultiLineTextField)content["summary"]).Value);
                Assert.Equal("<p xmlns=\"http://www.w3.org/1999/xhtml\">Hello <b>world</b></p>", ((XhtmlField)content["body"]).Value);
                Assert.Equal(7.5, ((NumberField)content["rating"]).Value);
                Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), ((DateField)content["published"]).Value);
                // Keyword values keep their order in the content and resolve to keywords with an
                // Id and a Title.
                Assert.Equal(new[] { "tcm:1-203-1024 Red", "tcm:1-204-1024 Blue" },
                    ((KeywordField)content["colors"]).Values.Select(keyword => keyword.Id + " " + keyword.Title));
                Assert.Equal("Second article", ((ComponentLinkField)content["related"]).Value.Title);
                Assert.Equal(ComponentType.Multimedia, ((MultimediaLinkField)content["image"]).Value.ComponentType);
                Assert.Equal("https://example.org/", ((ExternalLinkField)content["website"]).Value);
                // An embedded schema field yields nested ItemFields, which can be indexed by name
                // or by position; concatenating a field with a string uses its text value.
                Assert.Equal(new[] { "Main St 1 Springfield", "Elm St 2 Shelbyville" },
                    ((EmbeddedSchemaField)content["address"]).Values.Select(address => address["street"] + " " + address[1]));

                ItemFields metadata = new ItemFields(component.Metadata, component.MetadataSchema);
                // The metadata holds exactly one field, a single-line text field.
                Assert.Equal("Ann", Assert.IsType<SingleLineTextField>(Assert.Single(metadata)).Value);
            }
        }

        [Fact]
        public void ValuesSetOnANewItemsFieldsReadBackFromItsXml()
        {
            using (Session session = TestData.Session())
            {
                Schema schema = (Schema)session.GetObject("tcm:1-200-8");
                // Built from the schema alone, every field is empty and ToXml gives only the empty
                // root element in the schema's namespace.
                ItemFields fields = new ItemFields(schema);
                Assert.Equal(10, fields.Count);
                Assert.Equal("<Article xmlns=\"urn:test:article\" />", fields.ToXml().OuterXml);

                ((SingleLineTextField)fields["section"]).Value = "Sports";
                ((MultiLineTextField)fields["summary"]).Value = "one" + Environment.NewLine + "two";
                ((XhtmlField)fields["body"]).Value = "<p xmlns=\"http://www.w3.org/1999/xhtml\">Hi</p>";
                ((NumberField)fields["rating"]).Value = 9.25;
                ((DateField)fields["published"]).Value = new DateTime(2025, 1, 2, 3, 4, 5);
                ((KeywordField)fields["colors"]).Values.Add((Keyword)session.GetObject("tcm:1-204-1024"));
                ((KeywordField)fields["colors"]).Values.Add((Keyword)session.GetObject("tcm:1-203-1024"));
                ((ComponentLinkField)fields["related"]).Value = (Component)session.GetObject("tcm:1-206");
                ((MultimediaLinkField)fields["image"]).Value = (Component)session.GetObject("tcm:1-207");
                ((ExternalLinkField)fields["website"]).Value = "https://example.org/new";
                // The address value is taken from a stored component's content and one nested
                // field is edited, so street keeps its stored value and city takes the new one.
                Component component = (Component)session.GetObject("tcm:1-205");
                ItemFields address = ((EmbeddedSchemaField)new ItemFields(component.Content, schema)["address"]).Value;
                ((SingleLineTextField)address["city"]).Value = "Capital City";
                ((EmbeddedSchemaField)fields["address"]).Value = address;

                XmlElement xml = fields.ToXml();
                // The two-line summary is written with a single LineBreak element in the instance
                // namespace between its lines.
                Assert.Equal(1, xml.GetElementsByTagName("LineBreak", "http://www.tridion.com/ContentManager/5.0/Instance").Count);
                // Reading the produced XML back with the same schema must give every value that
                // was set.
                ItemFields back = new ItemFields(xml, schema);

                Assert.Equal(new[] { "Sports", "one" + Environment.NewLine + "two", "<p xmlns=\"http://www.w3.org/1999/xhtml\">Hi</p>",
                    "https://example.org/new" }, new[] { "section", "summary", "body", "website" }.Select(name => ((TextField)back[name]).Value));
                Assert.Equal(9.25, ((NumberField)back["rating"]).Value);
                Assert.Equal(new DateTime(2025, 1, 2, 3, 4, 5), ((DateField)back["published"]).Value);
                // Keywords come back in the order they were added, not in ID order.
                Assert.Equal(new[] { "tcm:1-204-1024", "tcm:1-203-1024" }, ((KeywordField)back["colors"]).Values.Select(keyword => keyword.Id.ToString()));
                Assert.Equal("tcm:1-206", ((ComponentLinkField)back["related"]).Value.Id.ToString());
                Assert.Equal("tcm:1-207", ((MultimediaLinkField)back["image"]).Value.Id.ToString());
                ItemFields addressBack = ((EmbeddedSchemaField)back["address"]).Value;
                Assert.Equal("Main St 1 Capital City", addressBack["street"] + " " + addressBack["city"]);
            }
        }

        [Fact]
        public void ANullOrUnknownLinkLeavesItsFieldEmpty()
        {
            using (Session session = TestData.Session())
            {
                Schema schema = (Schema)session.GetObject("tcm:1-200-8");
                XmlDocument document = new XmlDocument();
                // "colors" holds plain text instead of a keyword link, and "related" is a link
                // with only an href.
                document.LoadXml("<Article xmlns='urn:test:article' xmlns:xlink='http://www.w3.org/1999/xlink'><rating>1</rating><colors>Green</colors>"
                    + "<related xlink:href='tcm:1-206'/></Article>");
                ItemFields fields = new ItemFields(document.DocumentElement, schema);

                // Text that doesn't resolve to a keyword leaves the field without values.
                Assert.Empty(((KeywordField)fields["colors"]).Values);
                ((KeywordField)fields["colors"]).Value = null;
                ((ComponentLinkField)fields["related"]).Value = null;
                // Fields with no value render as empty strings and are left out of ToXml, so only
                // "rating" remains in the output.
                Assert.Equal("", fields["colors"].ToString() + fields["related"]);
                Assert.Equal("<Article xmlns=\"urn:test:article\"><rating>1</rating></Article>", fields.ToXml().OuterXml);
            }
        }

        [Fact]
        public void ContentOfAnotherNamespaceOrRootElementIsRefused()
        {
            using (Session session = TestData.Session())
            {
                Schema schema = (Schema)session.GetObject("tcm:1-200-8");
                // The first case has the wrong namespace and the second the right namespace with a
                // root element other than the schema's; both fail in the ItemFields constructor.
                foreach (string content in new[] { "<Article xmlns='urn:test:other'/>", "<Address xmlns='urn:test:article'/>" })
                {
                    XmlDocument document = new XmlDocument();
                    document.LoadXml(content);

                    Assert.Throws<KernelException>(() => new ItemFields(document.DocumentElement, schema));
                }
            }
        }
    }
}
