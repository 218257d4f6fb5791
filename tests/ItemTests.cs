/*
 * Covers items read through a session: properties parsed from their stored XML, lookup by WebDAV
 * URL as well as by TCM URI, serializing the whole item or chosen sections with unsaved edits
 * included, rebuilding an item from its XML placed inside another document, and the errors given
 * for a missing item or an unknown URL.
 */
using System;
using System.Xml;
using Tridion.ContentManager;
using Tridion.ContentManager.Caching;
using Tridion.ContentManager.ContentManagement;
using Xunit;

namespace Tests
{
    public class ItemTests
    {
        /// <summary>
        /// Percent-encoded; a URL with literal spaces also resolves, as the lookup of the Building
        /// Blocks folder shows.
        /// </summary>
        private const string ArticleUrl = "/webdav/Test%20Publication/Building%20Blocks/Core/Core%20Article.xml";

        [Fact]
        public void ItemReadsItsPropertiesFromTheStoredXml()
        {
            using (Session session = TestData.Session())
            {
                Component component = (Component)session.GetObject("tcm:1-100");

                Assert.Equal("Core Article", component.Title);
                Assert.Equal(new DateTime(2024, 3, 4, 5, 6, 7), component.CreationDate);
                Assert.Equal(new DateTime(2024, 4, 5, 6, 7, 8), component.RevisionDate);
                Assert.Equal("Test Publication", component.ContextRepository.Title);
                Assert.Equal("Core", component.OrganizationalItem.Title);
                // Path runs from the publication down to the containing folder, separated by
                // backslashes, and doesn't include the item's own title.
                Assert.Equal("\\Test Publication\\Building Blocks\\Core", component.Path);
                Assert.Equal(ArticleUrl, component.WebDavUrl);
                Assert.False(component.IsShared);
                Assert.True(component.IsLocalized);
                Assert.Equal("DOMAIN\\editor", component.Creator.Title);
                Assert.Equal("tcm:1-103-8", component.MetadataSchema.Id.ToString());
                // The Metadata indexer takes an element's local name and namespace; the linked
                // keyword's title is read from its xlink:title attribute.
                Assert.Equal("Core Keyword", component.Metadata["Subject", "uuid:core-schema"].GetAttribute("title", "http://www.w3.org/1999/xlink"));
                Assert.True(component.PropertyExists("Content"));
                Assert.False(component.PropertyExists("Nothing"));
            }
        }

        [Fact]
        public void ItemByWebDavUrlIsTheItemOfThatUrl()
        {
            using (Session session = TestData.Session())
            {
                Assert.Equal("tcm:1-100", session.GetObject(ArticleUrl).Id.ToString());
                Assert.Equal("tcm:1-2-2", session.GetObject("/webdav/Test Publication/Building Blocks/").Id.ToString());
                Assert.True(session.IsExistingObject(ArticleUrl));
                Assert.True(session.IsExistingObject("tcm:1-100"));
            }
        }

        [Fact]
        public void ToXmlGivesTheWholeItemOrTheAskedSections()
        {
            using (Session session = TestData.Session())
            {
                IdentifiableObject item = session.GetObject("tcm:1-100");
                XmlNamespaceManager ns = new XmlNamespaceManager(new NameTable());
                ns.AddNamespace("tcm", "http://www.tridion.com/ContentManager/5.0");

                // The title is changed before serializing to show that ToXml reflects edits held
                // in memory, not only the stored XML.
                item.Title = "Edited Article";
                XmlElement all = item.ToXml();
                Assert.Equal("tcm:1-100", all.GetAttribute("ID"));
                // A full serialization holds exactly the three sections Context, Info and Data.
                Assert.Equal(3, all.SelectNodes("tcm:Context | tcm:Info | tcm:Data", ns).Count);
                Assert.Equal("Edited Article", all.SelectSingleNode("tcm:Data/tcm:Title", ns).InnerText);

                // Section flags combine, and only the requested sections are written.
                XmlElement some = item.ToXml(XmlSections.Info | XmlSections.Data);
                Assert.Null(some.SelectSingleNode("tcm:Context", ns));
                Assert.Equal(ArticleUrl, some.SelectSingleNode("tcm:Info/tcm:LocationInfo/tcm:WebDAVURL", ns).InnerText);
                Assert.Equal("Edited Article", some.SelectSingleNode("tcm:Data/tcm:Title", ns).InnerText);
            }
        }

        [Fact]
        public void ItemIsBuiltFromItsXmlInsideAnotherDocument()
        {
            using (Session session = TestData.Session())
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml("<ROOT/>");
                // ImportNode deep-copies the item's XML into a separate document under another
                // root, so the constructor must cope with an element that isn't its document's
                // root.
                XmlNode xml = document.DocumentElement.AppendChild(document.ImportNode(session.GetObject("tcm:1-100").ToXml(), true));

                Component component = new Component((XmlElement)xml, session);
                Assert.Equal("Core Article", component.Title);
                Assert.Equal("Core", component.OrganizationalItem.Title);
            }
        }

        [Fact]
        public void MissingItemAndUnknownUrlAreKernelErrors()
        {
            using (Session session = TestData.Session())
            {
                // GetObject doesn't check that the item exists; the error appears when a property
                // is first read and again on the second read, so a failed load isn't treated as
                // loaded.
                IdentifiableObject missing = session.GetObject("tcm:1-199");
                Assert.Throws<ItemDoesNotExistException>(() => missing.Title);
                Assert.Throws<ItemDoesNotExistException>(() => missing.Title);
                // An unknown WebDAV URL fails in GetObject itself, while IsExistingObject answers
                // false for both kinds of identifier instead of throwing.
                Assert.Throws<InvalidUriException>(() => session.GetObject("/webdav/Test%20Publication/Nothing"));
                Assert.False(session.IsExistingObject("tcm:1-199"));
                Assert.False(session.IsExistingObject("/webdav/Test%20Publication/Nothing"));
            }
        }
    }
}
