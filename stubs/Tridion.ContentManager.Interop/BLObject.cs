// Stand-in for the content manager's business-layer objects: one object that answers every
// business-layer interface from the item store. Each answer is computed from the stored XML.
// Where-used counts an item's xlink:href links in its Data section and the items named in its
// template script text (xlink:href values, and xsl:include hrefs by TCM URI or WebDAV URL).
// A new item's default XML holds the title element its class reads: tcm:Name for users and
// groups, tcm:Title otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Tridion.ContentManager.Interop.cm_sys;
using Tridion.ContentManager.Interop.msxml4;
using Tridion.ContentManager.Interop.TDSDefines;

namespace Tridion.ContentManager.Interop.TDSBL
{
    internal partial class BLObject : IBLObjectST, IBLObject, IBLWhereUsedST, IBLSystemST, IBLSecurityST,
        IBLBinaryST, IBLOrganizationalItemST, PublicationBLST
    {
        /// <summary>
        /// The item type number of each business-layer class name, for new items.
        /// </summary>
        private static readonly Dictionary<string, int> ItemTypes = new Dictionary<string, int>
        {
            { "Publication", 1 }, { "Folder", 2 }, { "StructureGroup", 4 }, { "Schema", 8 }, { "Component", 16 },
            { "ComponentTemplate", 32 }, { "TargetGroup", 64 }, { "Page", 128 }, { "PageTemplate", 256 },
            { "Category", 512 }, { "Keyword", 1024 }, { "TemplateBuildingBlock", 2048 }, { "VirtualFolder", 4096 },
            { "PublicationTarget", 65537 }, { "TargetType", 65538 }, { "MultimediaType", 65544 }, { "User", 65552 },
            { "Group", 65568 }, { "PublishTransaction", 66560 }, { "ApprovalStatus", 131074 }
        };

        /// <summary>
        /// The item type listed by each system-wide list kind.
        /// </summary>
        private static readonly Dictionary<EnumListKind, int> ListKindTypes = new Dictionary<EnumListKind, int>
        {
            { EnumListKind.LK_PUBLICATIONS, 1 }, { EnumListKind.LK_USERS, 65552 }, { EnumListKind.LK_GROUPS, 65568 },
            { EnumListKind.LK_MULTIMEDIA_TYPE, 65544 }, { EnumListKind.LK_TARGETTYPES, 65538 },
            { EnumListKind.LK_PUBLICATION_TARGET_LIST, 65537 }, { EnumListKind.LK_APPROVAL_STATUS_SET, 131074 },
            { EnumListKind.LK_PUBLICATIONTXS, 66560 }
        };

        private static readonly int[] OrganizationalItemTypes = { 2, 4, 512, 4096 };

        private readonly string _className;
        private readonly ItemStore _store;

        internal BLObject(string className, ItemStore store)
        {
            _className = className;
            _store = store;
        }

        // IBLSecurityST

        public UserContext GetUserContext(string userName, string windowsUserName)
        {
            string name = userName.Substring(userName.LastIndexOf('\\') + 1);
            XmlElement user = OfType(65552).FirstOrDefault(item =>
                String.Equals(_store.Title(item).Substring(_store.Title(item).LastIndexOf('\\') + 1), name, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                throw ItemStore.Error(770, String.Format("Access is denied for the user {0}.", userName));
            }
            return new UserContext(_store.Id(user));
        }

        // IBLObjectST

        public string GetDefaultXML(UserContext userContext, string parentUri, XMLReadFilter readFilter)
        {
            string parent = ItemStore.Normalize(parentUri);
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("tcm", _className, ItemStore.TcmNamespace);
            root.SetAttribute("xmlns:xlink", ItemStore.XlinkNamespace);
            root.SetAttribute("ID", "tcm:0-0-0");
            document.AppendChild(root);
            if (parent != "tcm:0-0-0")
            {
                XmlElement parentItem = _store.Get(parent);
                string publication = ItemStore.TypeOf(parent) == 1 ? parent : _store.Link(parentItem, "tcm:Context/tcm:Publication");
                XmlElement context = AppendTcm(root, "Context");
                AppendLink(AppendTcm(context, "Publication"), publication);
                AppendLink(AppendTcm(context, "OrganizationalItem"), parent);
            }
            AppendTcm(root, "Info");
            // Users and groups (trustees) keep their title in tcm:Name, every other class in tcm:Title.
            AppendTcm(AppendTcm(root, "Data"), _className == "User" || _className == "Group" ? "Name" : "Title");
            return root.OuterXml;
        }

        public IXMLDOMDocument2 Read(UserContext userContext, string uri, XMLReadFilter readFilter)
        {
            XmlElement item = (XmlElement)_store.Get(uri).CloneNode(true);
            if ((readFilter & XMLReadFilter.XR_EXPANDED) != 0)
            {
                Expand(item);
            }
            return new DomDocument(item);
        }

        // IBLObject

        public string Create(UserContext userContext, string deltaXml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(deltaXml);
            XmlElement item = document.DocumentElement;
            int type;
            ItemTypes.TryGetValue(item.LocalName, out type);
            string uri = ItemStore.Normalize(String.Format("tcm:0-{0}-{1}", _store.NextItemId(0), type));
            item.SetAttribute("ID", uri);
            _store.Put(item);
            return uri;
        }

        public void Update(UserContext userContext, string deltaXml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(deltaXml);
            XmlElement stored = _store.Get(document.DocumentElement.GetAttribute("ID"));
            XmlElement data = stored["Data", ItemStore.TcmNamespace] ?? AppendTcm(stored, "Data");
            foreach (XmlElement property in document.DocumentElement.SelectNodes("tcm:Data/*", _store.Namespaces))
            {
                XmlNode imported = stored.OwnerDocument.ImportNode(property, true);
                XmlElement old = data[property.LocalName, property.NamespaceURI];
                if (old == null)
                {
                    data.AppendChild(imported);
                }
                else
                {
                    data.ReplaceChild(imported, old);
                }
            }
        }

        // IBLSystemST

        public string GetListData(UserContext userContext, EnumListKind listKind, ListColumnFilter columnFilter, string rowFilterXml)
        {
            // The stub acts only on the list kind. It ignores the user context and the column
            // filter, and a list kind missing from ListKindTypes lists every stored item. The
            // business layer, by contrast, checks the user's rights and picks its columns by this
            // filter.
            int type;
            return _store.List(ListKindTypes.TryGetValue(listKind, out type) ? OfType(type) : _store.Items, rowFilterXml);
        }

        public string ConvertURLToURI(UserContext userContext, string webDavUrl)
        {
            string wanted = NormalizeUrl(webDavUrl);
            XmlElement match = _store.Items.FirstOrDefault(item =>
                NormalizeUrl(_store.Text(item, "tcm:Info/tcm:LocationInfo/tcm:WebDAVURL")) == wanted);
            if (match == null)
            {
                throw ItemStore.Error(512, String.Format("The URL {0} is not valid.", webDavUrl));
            }
            return _store.Id(match);
        }

        private static string NormalizeUrl(string url)
        {
            return url == null ? null : Uri.UnescapeDataString(url).Trim().TrimEnd('/').ToLowerInvariant();
        }

        // IBLOrganizationalItemST and PublicationBLST

        public string GetListData(UserContext userContext, string uri, EnumListKind listKind, ListColumnFilter columnFilter, string rowFilterXml)
        {
            _store.Get(uri);
            List<XmlElement> items = _store.Children(uri, new ItemStore.RowFilter(rowFilterXml).Recursive);
            if (listKind == EnumListKind.Categories)
            {
                items = items.Where(item => ItemStore.TypeOf(_store.Id(item)) == 512).ToList();
            }
            return _store.List(items, rowFilterXml);
        }

        public string GetListOrganizationalItems(UserContext userContext, string publicationUri, ListColumnFilter columnFilter, string rowFilterXml)
        {
            string publication = ItemStore.Normalize(publicationUri);
            return _store.List(_store.Items.Where(item => OrganizationalItemTypes.Contains(ItemStore.TypeOf(_store.Id(item)))
                && _store.Link(item, "tcm:Context/tcm:Publication") == publication), rowFilterXml);
        }

        // IBLWhereUsedST

        public bool HasUsingItems(UserContext userContext, string uri, string rowFilterXml)
        {
            ItemStore.RowFilter filter = new ItemStore.RowFilter(rowFilterXml);
            return UsingItems(uri).Any(filter.Accepts);
        }

        public string GetUsingItems(UserContext userContext, string uri, ListColumnFilter columnFilter, string rowFilterXml)
        {
            return _store.List(UsingItems(uri), rowFilterXml);
        }

        public string GetUsedItems(UserContext userContext, string uri, ListColumnFilter columnFilter, string rowFilterXml)
        {
            return _store.List(UsedUris(_store.Get(uri)).Select(_store.Find).Where(item => item != null), rowFilterXml);
        }

        private IEnumerable<XmlElement> UsingItems(string uri)
        {
            string used = ItemStore.Unversioned(_store.Id(_store.Get(uri)));
            return _store.Items.Where(item => UsedUris(item).Contains(used));
        }

        /// <summary>
        /// The URIs that an item uses: the links in its Data section, and the items named in the
        /// text of its template script (PublisherScript or DynamicTemplate) where that text is
        /// XML: its xlink:href values and its xsl:include hrefs, by TCM URI or by WebDAV URL. A
        /// WebDAV URL that resolves to nothing is skipped.
        /// </summary>
        private IEnumerable<string> UsedUris(XmlElement item)
        {
            List<string> uris = _store.LinksInData(item).ToList();
            foreach (XmlElement script in item.SelectNodes("tcm:Data/tcm:Content/tcm:PublisherScript | tcm:Data/tcm:Content/tcm:DynamicTemplate", _store.Namespaces))
            {
                XmlDocument document = new XmlDocument();
                try
                {
                    document.LoadXml(script.InnerText);
                }
                catch (XmlException)
                {
                    continue;
                }
                XmlNamespaceManager namespaces = new XmlNamespaceManager(document.NameTable);
                namespaces.AddNamespace("xlink", ItemStore.XlinkNamespace);
                namespaces.AddNamespace("xsl", XslNamespace);
                uris.AddRange(document.SelectNodes("//@xlink:href", namespaces).Cast<XmlAttribute>().Select(href => href.Value));
                foreach (XmlElement include in document.SelectNodes("//xsl:include", namespaces))
                {
                    string href = include.GetAttribute("href");
                    try
                    {
                        uris.Add(ItemStore.TypeOf(href) != 0 ? href : ConvertURLToURI(null, href));
                    }
                    catch (COMException)
                    {
                    }
                }
            }
            return uris.Where(uri => ItemStore.TypeOf(uri) != 0).Select(ItemStore.Unversioned).Distinct().ToList();
        }

        // IBLBinaryST

        public byte[] GetBinaryContent(UserContext userContext, string uri)
        {
            _store.Get(uri);
            string file = _store.BinaryFile(uri);
            if (file == null)
            {
                throw ItemStore.Error(810, String.Format("The item {0} has no binary content.", uri));
            }
            return File.ReadAllBytes(file);
        }

        /// <summary>
        /// The current items of one item type.
        /// </summary>
        private IEnumerable<XmlElement> OfType(int type)
        {
            return _store.Items.Where(item => ItemStore.TypeOf(_store.Id(item)) == type);
        }

        // XML helpers

        private static XmlElement AppendTcm(XmlElement parent, string localName)
        {
            XmlElement element = parent.OwnerDocument.CreateElement("tcm", localName, ItemStore.TcmNamespace);
            parent.AppendChild(element);
            return element;
        }

        private static void AppendLink(XmlElement element, string uri)
        {
            XmlAttribute href = element.OwnerDocument.CreateAttribute("xlink", "href", ItemStore.XlinkNamespace);
            href.Value = uri;
            element.SetAttributeNode(href);
        }
    }
}
