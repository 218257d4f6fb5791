/*
 * Checks the listing calls: system-wide lists of publications, users, groups and other system
 * items, folder listings narrowed by item type and recursion, and publication listings of items,
 * organizational items and categories. Lists come back either as typed objects or as a ListItems
 * element whose rows carry ID, Title and Type attributes. TestData.Ids reduces a typed list to its
 * ID strings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Tridion.ContentManager;
using Tridion.ContentManager.CommunicationManagement;
using Tridion.ContentManager.ContentManagement;
using Tridion.ContentManager.Security;
using Tridion.ContentManager.Workflow;
using Xunit;

namespace Tests
{
    public class ListTests
    {
        [Fact]
        public void SystemWideListsHoldTheStoredItemsOfTheirKind()
        {
            using (Session session = TestData.Session())
            {
                // A null filter asks for every item of the kind; Contains is used so other stored
                // items of the same kind don't affect the result.
                Assert.Contains("tcm:0-1-1", TestData.Ids(session.GetObjects<Publication>(null)));
                Assert.Contains("tcm:0-11-65552", TestData.Ids(session.GetObjects<User>(null)));
                Assert.Contains("tcm:0-13-65568", TestData.Ids(session.GetObjects<Group>(null)));
                Assert.Contains("tcm:0-110-65544", TestData.Ids(session.GetObjects<MultimediaType>(null)));
                Assert.Contains("tcm:0-111-65538", TestData.Ids(session.GetObjects<TargetType>(null)));
                Assert.Contains("tcm:0-112-65537", TestData.Ids(session.GetObjects<PublicationTarget>(null)));
                Assert.Contains("Core Approved", session.GetObjects<ApprovalStatus>(null).Select(status => status.Title));

                XmlElement users = session.GetList(typeof(User), null);
                Assert.Equal("ListItems", users.LocalName);
                // Every row of the user list carries Type 65552, the same number that ends the
                // user URI checked above.
                Assert.All(users.ChildNodes.Cast<XmlElement>(), row => Assert.Equal("65552", row.GetAttribute("Type")));
                Assert.Contains("DOMAIN\\editor", users.ChildNodes.Cast<XmlElement>().Select(row => row.GetAttribute("Title")));
            }
        }

        [Fact]
        public void FolderListsItsItemsByTypeAndRecursively()
        {
            using (Session session = TestData.Session())
            {
                Folder folder = (Folder)session.GetObject("tcm:1-101-2");
                // Without a filter only the folder's direct children are listed, of every type and
                // in this order.
                Assert.Equal(new[] { "tcm:1-100", "tcm:1-103-8", "tcm:1-108-2" }, TestData.Ids(folder.GetItems(null)));

                Filter components = new Filter();
                // Conditions maps a condition name to its value; ItemType narrows the list to
                // components.
                components.Conditions["ItemType"] = ItemType.Component;
                Assert.Equal(new[] { "tcm:1-100" }, TestData.Ids(folder.GetItems(components)));

                // Conditions accumulate on the same filter, so adding Recursive keeps the
                // component restriction and adds tcm:1-102 from below the folder.
                components.Conditions["Recursive"] = true;
                Assert.Equal(new[] { "tcm:1-100", "tcm:1-102" }, TestData.Ids(folder.GetItems(components)));

                Filter templates = new Filter();
                // An array of item types matches items of either type; titles are sorted because
                // the row order isn't being tested.
                templates.Conditions["ItemType"] = new[] { ItemType.ComponentTemplate, ItemType.TemplateBuildingBlock };
                templates.Conditions["Recursive"] = true;
                XmlElement list = folder.GetListItems(templates);
                Assert.Equal(new[] { "Core Step", "Core Template" },
                    list.ChildNodes.Cast<XmlElement>().Select(row => row.GetAttribute("Title")).OrderBy(title => title));
            }
        }

        [Fact]
        public void PublicationListsItsRootsOrganizationalItemsAndCategories()
        {
            using (Session session = TestData.Session())
            {
                Publication publication = (Publication)session.GetObject("tcm:0-1-1");
                Assert.Equal("tcm:1-2-2", publication.RootFolder.Id.ToString());
                Assert.Equal("tcm:1-3-4", publication.RootStructureGroup.Id.ToString());

                // The publication's item list includes category tcm:1-104-512 but not folder
                // tcm:1-101-2.
                string[] items = TestData.Ids(publication.GetItems(null));
                Assert.Contains("tcm:1-104-512", items);
                Assert.DoesNotContain("tcm:1-101-2", items);

                XmlElement organizationalItems = publication.GetListOrganizationalItems(null);
                string[] ids = organizationalItems.ChildNodes.Cast<XmlElement>().Select(row => row.GetAttribute("ID")).ToArray();
                // Subset requires every returned ID to be one of these organizational items, so no
                // component can appear.
                Assert.Subset(new HashSet<string>(ids), new HashSet<string> { "tcm:1-2-2", "tcm:1-3-4", "tcm:1-101-2", "tcm:1-108-2", "tcm:1-104-512" });
                Assert.DoesNotContain("tcm:1-100", ids);

                Assert.Contains("tcm:1-104-512", TestData.Ids(publication.GetCategories(null)));
                Assert.DoesNotContain("tcm:1-2-2", TestData.Ids(publication.GetCategories(null)));

                // A URI from another publication is read in this publication's context, so item
                // 100 resolves to tcm:1-100.
                RepositoryLocalObject scoped = publication.GetObject("tcm:7-100");
                Assert.Equal("tcm:1-100", scoped.Id.ToString());
                Assert.Equal("Core Article", scoped.Title);
            }
        }
    }
}
