/*
 * Exercises SearchQuery against the test data opened by TestData.Session. Each query is built on a
 * session, scoped to one container by SearchIn and narrowed by criteria, then run either as
 * objects (GetResults) or as a list element (GetListResults). Rows are read back by their ID
 * attribute. A query saved with ToXml and rebuilt from that XML must give the same results.
 */
using System;
using System.Linq;
using Tridion.ContentManager;
using Tridion.ContentManager.ContentManagement;
using Tridion.ContentManager.Security;
using Xunit;

namespace Tests
{
    public class SearchTests
    {
        [Fact]
        public void FindsTheMatchingItemsAndReturnsTheRequestedRows()
        {
            using (Session session = TestData.Session())
            {
                // Title matches part of a title, since "story" finds both "Alpha story" and "Beta
                // story".
                SearchQuery query = new SearchQuery(session) { SearchIn = session.GetObject("tcm:1-341-2"), Title = "story" };
                query.ItemTypes.Add(ItemType.Component);

                // The titles are asserted in the order GetResults returns them.
                Assert.Equal(new[] { "Alpha story", "Beta story" }, query.GetResults().Select(item => item.Title));
                // Ids keeps only item ids 300-399. Starting at row 1 skips the first match,
                // leaving tcm:1-344.
                Assert.Equal(new[] { "tcm:1-344" }, TaxonomyTests.Ids(query.GetListResults(1, 5)));
                // The (xml, session) constructor restores the criteria that ToXml wrote, so the
                // rebuilt query finds the same items.
                Assert.Equal(new[] { "Alpha story", "Beta story" }, new SearchQuery(query.ToXml(), session).GetResults().Select(item => item.Title));
            }
        }

        [Fact]
        public void EachCriterionSelectsTheMatchingItems()
        {
            using (Session session = TestData.Session())
            {
                User root = (User)session.GetObject("tcm:0-11-65552");
                User editor = (User)session.GetObject("tcm:0-12-65552");
                // find runs one criterion on a fresh query over the same container. It strips the
                // first six characters of each row id, so "tcm:1-343" becomes "343" and
                // "tcm:1-340-8" becomes "340-8".
                Func<Action<SearchQuery>, string> find = criterion =>
                {
                    SearchQuery query = new SearchQuery(session) { SearchIn = session.GetObject("tcm:1-341-2") };
                    criterion(query);
                    return string.Join(" ", query.GetListResults().SelectNodes("*/@ID").Cast<System.Xml.XmlNode>().Select(id => id.Value.Substring(6)));
                };

                // By default subtrees are searched, so 344, which is missing once SearchInSubtree
                // is false, lies below the container.
                Assert.Equal("340-8 342-2 343 344", find(query => { }));
                Assert.Equal("340-8 342-2 343", find(query => query.SearchInSubtree = false));
                // Full-text and title matches ignore case unless IsTitleCaseSensitive is set,
                // which makes "STORY" match nothing.
                Assert.Equal("343", find(query => query.FullTextQuery = "QUICK fox"));
                Assert.Equal("343 344", find(query => query.Title = "STORY"));
                Assert.Equal("", find(query => { query.Title = "STORY"; query.IsTitleCaseSensitive = true; }));
                Assert.Equal("340-8", find(query => query.Description = "quokka"));
                Assert.Equal("340-8 342-2", find(query => { query.ItemTypes.Add(ItemType.Folder); query.ItemTypes.Add(ItemType.Schema); }));
                Assert.Equal("343 344", find(query => query.BasedOnSchema = (Schema)session.GetObject("tcm:1-340-8")));
                Assert.Equal("343", find(query => { query.XmlElementName = "Heading"; query.XmlElementContent = "hello"; }));
                Assert.Equal("343", find(query => query.UsedKeyword = (Keyword)session.GetObject("tcm:1-302-1024")));
                Assert.Equal("344", find(query => query.Author = editor));
                // Local, Localized and Shared each select a separate set of rows here.
                Assert.Equal("340-8 343", find(query => query.BlueprintStatus = SearchBlueprintStatus.Local));
                Assert.Equal("344", find(query => query.BlueprintStatus = SearchBlueprintStatus.Localized));
                Assert.Equal("342-2", find(query => query.BlueprintStatus = SearchBlueprintStatus.Shared));
                // ModifiedAfter alone keeps 343 and 344. Adding ModifiedBefore drops 344, so the
                // two bounds combine.
                Assert.Equal("343 344", find(query => query.ModifiedAfter = new DateTime(2024, 2, 1)));
                Assert.Equal("343", find(query => { query.ModifiedAfter = new DateTime(2024, 2, 1); query.ModifiedBefore = new DateTime(2024, 4, 1); }));
                // LockType.None leaves out 344, the only checked-out item. With LockUser, a
                // checked-out item is kept only for the user who holds the lock.
                Assert.Equal("340-8 342-2 343", find(query => query.LockType = LockType.None));
                Assert.Equal("", find(query => { query.LockType = LockType.CheckedOut; query.LockUser = root; }));
                Assert.Equal("344", find(query => { query.LockType = LockType.CheckedOut; query.LockUser = editor; }));
                Assert.Equal("343", find(query => query.IsPublished = true));
                Assert.Equal("340-8 342-2 344", find(query => query.IsPublished = false));
                // ResultLimit = 2 keeps the first two rows of the unlimited result.
                Assert.Equal("340-8 342-2", find(query => query.ResultLimit = 2));
            }
        }

        [Fact]
        public void SearchInAnUnknownContainerIsItemDoesNotExist()
        {
            using (Session session = TestData.Session())
            {
                // GetObject does not fail on an unknown container id. The error appears only when
                // the query runs.
                SearchQuery query = new SearchQuery(session) { SearchIn = session.GetObject("tcm:1-397-2") };
                Assert.Throws<ItemDoesNotExistException>(() => query.GetResults());
            }
        }
    }
}
