/*
 * Checks where-used links between items. GetUsingItems and HasUsingItems look from an item to the
 * items that link to it, and GetUsedItems and its typed variants look from an item to what it
 * links to. A Filter with an ItemType condition narrows either direction. Building blocks also
 * include XSLT includes named in a template's script text.
 */
using System.Collections.Generic;
using System.Linq;
using Tridion.ContentManager;
using Tridion.ContentManager.CommunicationManagement;
using Tridion.ContentManager.ContentManagement;
using Xunit;

namespace Tests
{
    public class WhereUsedTests
    {
        [Fact]
        public void WhereUsedFollowsLinksInBothDirections()
        {
            using (Session session = TestData.Session())
            {
                IdentifiableObject article = session.GetObject("tcm:1-100");
                IdentifiableObject part = session.GetObject("tcm:1-102");

                // Links are directed: the article uses the part, so the part has a using item and
                // the article has none.
                Assert.True(part.HasUsingItems(null));
                Assert.False(article.HasUsingItems(null));
                Assert.Equal(new[] { "tcm:1-100" }, TestData.Ids(part.GetUsingItems(null)));
                // One item can be used by several others, here the article, the part and a
                // template.
                Assert.Equal(new[] { "tcm:1-100", "tcm:1-102", "tcm:1-107-32" }, TestData.Ids(session.GetObject("tcm:1-103-8").GetUsingItems(null)));
                Assert.Equal(new[] { "tcm:1-102", "tcm:1-103-8", "tcm:1-105-1024" }, TestData.Ids(article.GetUsedItems(null)));
            }
        }

        [Fact]
        public void WhereUsedHonoursTheItemTypeCondition()
        {
            using (Session session = TestData.Session())
            {
                IdentifiableObject part = session.GetObject("tcm:1-102");
                Filter pages = new Filter();
                pages.Conditions["ItemType"] = ItemType.Page;
                // With a Page condition the part has no users, and the flag and the list agree on
                // that.
                Assert.False(part.HasUsingItems(pages));
                Assert.Empty(part.GetListUsingItems(pages).ChildNodes);

                Filter schemas = new Filter();
                schemas.Conditions["ItemType"] = ItemType.Schema;
                // FirstChild expects at least one row, which here is the only Schema the article
                // uses.
                Assert.Equal("Core Schema", session.GetObject("tcm:1-100").GetListUsedItems(schemas).FirstChild.Attributes["Title"].Value);
            }
        }

        [Fact]
        public void UsedKeywordsAndBuildingBlocksAreTheLinkedOnesOfThatType()
        {
            using (Session session = TestData.Session())
            {
                Component article = (Component)session.GetObject("tcm:1-100");
                Assert.Equal("Core Keyword", article.GetUsedKeywords(null).Single().Title);

                ComponentTemplate template = (ComponentTemplate)session.GetObject("tcm:1-107-32");
                Assert.Equal(new[] { "tcm:1-106-2048" }, TestData.Ids(template.GetUsedBuildingBlocks(null)));
                // GetUsedItems returns two items while GetUsedBuildingBlocks returns one, so
                // building blocks are only the used items of that type.
                Assert.Equal(2, template.GetUsedItems(null).Count);

                // XSLT includes in the script text, by TCM URI (tcm:1-403-32) or by WebDAV URL (tcm:1-400-2048).
                Assert.Equal(new[] { "tcm:1-400-2048", "tcm:1-401-2048" }, TestData.Ids(((ComponentTemplate)session.GetObject("tcm:1-403-32")).GetUsedBuildingBlocks(null)));
                // The reverse direction finds the same include: tcm:1-401-2048 is used by the
                // template and also by tcm:1-400-2048, so an include inside a building block
                // counts as a use.
                Assert.Equal(new[] { "tcm:1-400-2048", "tcm:1-403-32" }, TestData.Ids(session.GetObject("tcm:1-401-2048").GetUsingItems(null)));
            }
        }
    }
}
