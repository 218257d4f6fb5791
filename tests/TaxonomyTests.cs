/*
 * Walks the classification data of one publication: categories, orphan keywords, the path to a
 * category, the OWL export, child and parent keywords, related keywords and classified items.
 * Results come as object lists read by Titles or as list elements read by Ids. Both helpers keep
 * only item ids 300-399, so other test data does not change the expected arrays. Sorting and row
 * conditions are passed in a Filter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Tridion.ContentManager;
using Tridion.ContentManager.CommunicationManagement;
using Tridion.ContentManager.ContentManagement;
using Xunit;

namespace Tests
{
    public class TaxonomyTests
    {
        /// <summary>
        /// The titles of the listed items of this test data (item ids 300-399), in list order.
        /// </summary>
        internal static string[] Titles(IEnumerable<IdentifiableObject> items)
        {
            // Out-of-range items are dropped rather than rejected, and the list order is kept.
            return items.Where(item => item.Id.ItemId >= 300 && item.Id.ItemId < 400).Select(item => item.Title).ToArray();
        }

        internal static string[] Ids(XmlElement list)
        {
            // Every child element of the list counts as a row, and its ID attribute is parsed once
            // for each bound.
            return list.SelectNodes("*").Cast<XmlElement>().Select(row => row.GetAttribute("ID"))
                .Where(id => new TcmUri(id).ItemId >= 300 && new TcmUri(id).ItemId < 400).ToArray();
        }

        /// <summary>
        /// Only SortExpression is set, and text such as "Title" or "Key ASC" is passed as given.
        /// </summary>
        private static Filter SortedBy(string column)
        {
            return new Filter { SortExpression = column };
        }

        [Fact]
        public void BrowsesCategoriesKeywordsAndClassifiedItems()
        {
            using (Session session = TestData.Session())
            {
                Publication publication = (Publication)session.GetObject("tcm:0-1-1");
                Assert.Equal(new[] { "Colours" }, Titles(publication.GetCategories(null)));
                Assert.Equal(new[] { "tcm:1-300-512" }, Ids(publication.GetListTaxonomies(null)));
                // Dark red does not appear because it has a parent keyword. Pale is listed even
                // though Colours does not hold it.
                Assert.Equal(new[] { "Blue", "Pale", "Red" }, Titles(publication.GetOrphanKeywords(SortedBy("Title"))));
                Category shades = (Category)session.GetObject("tcm:1-301-512");
                // The path runs from the category up to its root: Shades first, then Colours.
                Assert.Equal(new[] { "tcm:1-301-512", "tcm:1-300-512" }, Ids(publication.GetListPathToCategory(shades, null)));

                XmlNamespaceManager namespaces = new XmlNamespaceManager(new NameTable());
                namespaces.AddNamespace("owl", "http://www.w3.org/2002/07/owl#");
                namespaces.AddNamespace("rdfs", "http://www.w3.org/2000/01/rdf-schema#");
                XmlElement owl = publication.GetTaxonomiesOwl(null);
                // The export writes each child keyword or child category as an owl:Class whose
                // rdfs:subClassOf attribute holds the parent's id. The attribute is selected with
                // @*, so its name does not matter.
                Assert.Equal("tcm:1-302-1024", owl.SelectSingleNode("owl:Class[rdfs:label='Dark red']/rdfs:subClassOf/@*", namespaces).Value);
                Assert.Equal("tcm:1-300-512", owl.SelectSingleNode("owl:Class[rdfs:label='Shades']/rdfs:subClassOf/@*", namespaces).Value);

                Category colours = (Category)session.GetObject("tcm:1-300-512");
                Assert.Equal(new[] { "Blue", "Dark red", "Red" }, Titles(colours.GetKeywords(SortedBy("Title"))));
                Assert.Equal(new[] { "Shades" }, Titles(colours.GetChildCategories(null)));
                Assert.Equal(new[] { "Colours" }, Titles(shades.AllowedParentCategories));
                // The object arrays are compared element by element, so a null
                // KeywordMetadataSchema is checked as well.
                Assert.Equal(new object[] { "Colours", "Every colour", true, true, null },
                    new object[] { colours.XmlName, colours.Description, colours.UseForNavigation, colours.IsRoot, colours.KeywordMetadataSchema });

                Keyword red = colours.GetKeywordByTitle("Red");
                Assert.Equal("tcm:1-302-1024", red.Id.ToString());
                Assert.Equal(new[] { "Dark red" }, Titles(red.GetChildKeywords(null)));
                Assert.Equal(new[] { "Alpha story" }, Titles(red.GetClassifiedItems(null)));
                Keyword darkRed = red.GetChildKeywords(null)[0];
                // Key is compared as the string "2", not as a number.
                Assert.Equal(new object[] { "2", "Blood colour", false, false }, new object[] { darkRed.Key, darkRed.Description, darkRed.IsAbstract, darkRed.IsRoot });
                Assert.Equal(new[] { "Red" }, Titles(darkRed.ParentKeywords));
                Assert.Equal(new[] { "Blue" }, Titles(darkRed.RelatedKeywords));
            }
        }

        [Fact]
        public void KeywordByTitleIsCaseSensitiveAndAbsentTitleGivesNull()
        {
            using (Session session = TestData.Session())
            {
                Category colours = (Category)session.GetObject("tcm:1-300-512");
                // Lookup by title is case sensitive. A title that exists only outside this
                // category, such as "Pale", also gives null.
                Assert.Null(colours.GetKeywordByTitle("red"));
                Assert.Null(colours.GetKeywordByTitle("Green"));
                Assert.Null(colours.GetKeywordByTitle("Pale"));
            }
        }

        [Fact]
        public void KeywordListFollowsSortTypeAndRowFilter()
        {
            using (Session session = TestData.Session())
            {
                Category colours = (Category)session.GetObject("tcm:1-300-512");
                // Sorting by "Key ASC" gives Red, Dark red, Blue, which differs from title order.
                // The IsRoot condition then drops Dark red, the only child keyword.
                Assert.Equal(new[] { "Red", "Dark red", "Blue" }, Titles(colours.GetKeywords(SortedBy("Key ASC"))));
                Filter filter = SortedBy("Title");
                filter.Conditions["IsRoot"] = true;
                Assert.Equal(new[] { "Blue", "Red" }, Titles(colours.GetKeywords(filter)));
            }
        }

        [Fact]
        public void UnknownCategoryIsItemDoesNotExist()
        {
            using (Session session = TestData.Session())
            {
                // GetObject returns an object for a missing id; only the list call fails.
                Category missing = (Category)session.GetObject("tcm:1-399-512");
                Assert.Throws<ItemDoesNotExistException>(() => missing.GetKeywords(null));
            }
        }
    }
}
