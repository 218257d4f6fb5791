/*
 * Checks objects created with GetNewObject before they are saved: values set on them read back
 * through properties and through the Data section of ToXml, they have no ID yet, and they take
 * their parent and publication from the object that created them.
 */
using System.Xml;
using Tridion.ContentManager;
using Tridion.ContentManager.CommunicationManagement;
using Tridion.ContentManager.ContentManagement;
using Tridion.ContentManager.Security;
using Xunit;

namespace Tests
{
    public class NewObjectTests
    {
        /// <summary>
        /// Serializes only the Data section, confirms Context is left out, and returns the text of
        /// the named element under tcm:Data; a missing element ends in a NullReferenceException.
        /// </summary>
        private static string DataValue(IdentifiableObject item, string name)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(new NameTable());
            ns.AddNamespace("tcm", "http://www.tridion.com/ContentManager/5.0");
            XmlElement xml = item.ToXml(XmlSections.Data);
            Assert.Null(xml.SelectSingleNode("tcm:Context", ns));
            return xml.SelectSingleNode("tcm:Data/tcm:" + name, ns).InnerText;
        }

        [Fact]
        public void NewObjectsShowTheirPendingEdits()
        {
            using (Session session = TestData.Session())
            {
                Group group = session.GetNewObject<Group>();
                group.Description = "Reviewers";
                Assert.Equal("Reviewers", group.Description);
                Assert.Equal("Reviewers", DataValue(group, "Description"));
                // An unsaved object has no URI yet and reports TcmUri.UriNull.
                Assert.Equal(TcmUri.UriNull, group.Id);
                User user = session.GetNewObject<User>();
                // A new user starts with an empty title, and Title is written as the Name element
                // of the Data section.
                Assert.Equal("", user.Title);
                user.Title = "DOMAIN\\writer";
                Assert.Equal("DOMAIN\\writer", DataValue(user, "Name"));

                Folder folder = (Folder)session.GetObject("tcm:1-101-2");
                // Created through the folder, so its OrganizationalItem is that folder and its
                // ContextRepository the folder's publication.
                Component component = folder.GetNewObject<Component>();
                component.Title = "Draft";
                Assert.Equal("Draft", component.Title);
                Assert.Equal("Draft", DataValue(component, "Title"));
                Assert.Equal("tcm:1-101-2", component.OrganizationalItem.Id.ToString());
                Assert.Equal("tcm:0-1-1", component.ContextRepository.Id.ToString());

                Publication publication = (Publication)session.GetObject("tcm:0-1-1");
                // A new root organizational item has no parent item but still belongs to the
                // publication it was created from.
                Folder root = publication.GetNewRootOrganizationalItem<Folder>();
                root.Title = "Second Root";
                Assert.Equal("Second Root", DataValue(root, "Title"));
                Assert.Null(root.OrganizationalItem);
                Assert.Equal("Test Publication", root.ContextRepository.Title);
            }
        }
    }
}
