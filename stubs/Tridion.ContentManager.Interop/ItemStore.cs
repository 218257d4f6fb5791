// Stand-in for the content manager's repository: an in-memory store of item XML documents,
// loaded from the folder named by the environment variable TCM_DATA (one *.xml file an item,
// its binary in the file of the same name with the extension .bin).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml;

namespace Tridion.ContentManager.Interop.TDSBL
{
    internal class ItemStore
    {
        internal const string TcmNamespace = "http://www.tridion.com/ContentManager/5.0";
        internal const string XlinkNamespace = "http://www.w3.org/1999/xlink";
        internal const int ComponentType = 16;

        private static readonly Dictionary<string, ItemStore> Stores = new Dictionary<string, ItemStore>();
        private static readonly Regex UriPattern = new Regex(@"^tcm:(\d+)-(\d+)(?:-(\d+))?(?:-v(\d+))?$");

        private readonly Dictionary<string, XmlElement> _items = new Dictionary<string, XmlElement>();
        private readonly Dictionary<string, string> _binaries = new Dictionary<string, string>();

        internal readonly XmlNamespaceManager Namespaces = new XmlNamespaceManager(new NameTable());

        private ItemStore(string folder)
        {
            Namespaces.AddNamespace("tcm", TcmNamespace);
            Namespaces.AddNamespace("xlink", XlinkNamespace);
            Namespaces.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
            foreach (string file in Directory.GetFiles(folder, "*.xml").OrderBy(name => name, StringComparer.Ordinal))
            {
                XmlDocument document = new XmlDocument();
                document.Load(file);
                string uri = Normalize(document.DocumentElement.GetAttribute("ID"));
                _items[uri] = document.DocumentElement;
                string binary = Path.ChangeExtension(file, ".bin");
                if (File.Exists(binary))
                {
                    _binaries[uri] = binary;
                }
            }
        }

        /// <summary>
        /// The store of the folder in TCM_DATA, loaded once per folder.
        /// </summary>
        internal static ItemStore Current
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("TCM_DATA");
                if (String.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    throw new InvalidOperationException("TCM_DATA does not name a folder of item files.");
                }
                folder = Path.GetFullPath(folder);
                lock (Stores)
                {
                    ItemStore store;
                    if (!Stores.TryGetValue(folder, out store))
                    {
                        store = new ItemStore(folder);
                        Stores.Add(folder, store);
                    }
                    return store;
                }
            }
        }

        /// <summary>
        /// Writes a URI in its one normal form: two parts for a Component, three otherwise,
        /// then -vN when versioned. Text that is no TCM URI is returned as it is.
        /// </summary>
        internal static string Normalize(string uri)
        {
            Match match = UriPattern.Match((uri ?? String.Empty).Trim());
            if (!match.Success)
            {
                return uri;
            }
            int type = match.Groups[3].Success ? int.Parse(match.Groups[3].Value) : ComponentType;
            string text = type == ComponentType
                ? String.Format("tcm:{0}-{1}", int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value))
                : String.Format("tcm:{0}-{1}-{2}", int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), type);
            return match.Groups[4].Success ? text + "-v" + int.Parse(match.Groups[4].Value) : text;
        }

        /// <summary>
        /// The URI without its version part.
        /// </summary>
        internal static string Unversioned(string uri)
        {
            return Regex.Replace(Normalize(uri), @"-v\d+$", String.Empty);
        }

        /// <summary>
        /// The version part of a URI, or -1 when it has none.
        /// </summary>
        internal static int VersionOf(string uri)
        {
            Match match = Regex.Match(Normalize(uri) ?? String.Empty, @"-v(\d+)$");
            return match.Success ? int.Parse(match.Groups[1].Value) : -1;
        }

        internal static int TypeOf(string uri)
        {
            Match match = UriPattern.Match(Normalize(uri) ?? String.Empty);
            if (!match.Success)
            {
                return 0;
            }
            return match.Groups[3].Success ? int.Parse(match.Groups[3].Value) : ComponentType;
        }

        internal static int PublicationOf(string uri)
        {
            Match match = UriPattern.Match(Normalize(uri) ?? String.Empty);
            return match.Success ? int.Parse(match.Groups[1].Value) : 0;
        }

        /// <summary>
        /// Every current item: each item without a version part, or the highest stored version of
        /// an item stored only with versions.
        /// </summary>
        internal IEnumerable<XmlElement> Items
        {
            get
            {
                return _items.Keys.Select(Unversioned).Distinct().Select(Find).Where(item => item != null).ToList();
            }
        }

        /// <summary>
        /// The stored versions of an item, lowest first.
        /// </summary>
        internal IList<XmlElement> Versions(string uri)
        {
            string unversioned = Unversioned(uri);
            return _items.Where(pair => VersionOf(pair.Key) >= 0 && Unversioned(pair.Key) == unversioned)
                .OrderBy(pair => VersionOf(pair.Key)).Select(pair => pair.Value).ToList();
        }

        /// <summary>
        /// The item of a URI, or null. -v0 and an unversioned URI that is not stored as such give
        /// the highest stored version.
        /// </summary>
        internal XmlElement Find(string uri)
        {
            string normal = Normalize(uri);
            XmlElement item;
            if (VersionOf(normal) != 0 && _items.TryGetValue(normal, out item))
            {
                return item;
            }
            if (VersionOf(normal) > 0)
            {
                return null;
            }
            return Versions(normal).LastOrDefault() ?? (_items.TryGetValue(Unversioned(normal), out item) ? item : null);
        }

        /// <summary>
        /// The item of a URI; an unknown item is the kernel error ItemDoesNotExist.
        /// </summary>
        internal XmlElement Get(string uri)
        {
            XmlElement item = Find(uri);
            if (item == null)
            {
                throw Error(810, String.Format("The item {0} does not exist.", uri));
            }
            return item;
        }

        internal void Put(XmlElement item)
        {
            _items[Normalize(item.GetAttribute("ID"))] = item;
        }

        internal string BinaryFile(string uri)
        {
            string file;
            return _binaries.TryGetValue(Unversioned(uri), out file) ? file : null;
        }

        internal int NextItemId(int publicationId)
        {
            return _items.Keys.Where(key => PublicationOf(key) == publicationId)
                .Select(key => int.Parse(UriPattern.Match(key).Groups[2].Value)).DefaultIfEmpty(0).Max() + 1;
        }

        /// <summary>
        /// A kernel error: a COMException whose message is a tcm Error document and whose
        /// HRESULT is 0x80040000 plus the error code.
        /// </summary>
        internal static COMException Error(int errorCode, string text)
        {
            string message = String.Format(
                "<tcm:Error xmlns:tcm=\"{0}\" ErrorCode=\"{1:X}\" Category=\"Data\"><tcm:Line ErrorCode=\"{1:X}\" Cause=\"true\">{2}</tcm:Line></tcm:Error>",
                TcmNamespace, errorCode, SecurityElement.Escape(text));
            return new COMException(message, unchecked((int)(0x80040000u + (uint)errorCode)));
        }

        // Reading items

        internal string Id(XmlElement item)
        {
            return Normalize(item.GetAttribute("ID"));
        }

        internal string Title(XmlElement item)
        {
            XmlNode title = item.SelectSingleNode("tcm:Data/tcm:Title | tcm:Data/tcm:Name", Namespaces);
            return title == null ? String.Empty : title.InnerText;
        }

        /// <summary>
        /// The normalized xlink:href of the element at the path, or null.
        /// </summary>
        internal string Link(XmlElement item, string path)
        {
            XmlElement element = item.SelectSingleNode(path, Namespaces) as XmlElement;
            if (element == null || !element.HasAttribute("href", XlinkNamespace))
            {
                return null;
            }
            return Normalize(element.GetAttribute("href", XlinkNamespace));
        }

        internal string Parent(XmlElement item)
        {
            return Link(item, "tcm:Context/tcm:OrganizationalItem");
        }

        internal string Text(XmlElement item, string path)
        {
            XmlNode node = item.SelectSingleNode(path, Namespaces);
            return node == null ? null : node.InnerText;
        }

        /// <summary>
        /// The items whose parent is the given organizational item or publication, and with
        /// recursive their descendants.
        /// </summary>
        internal List<XmlElement> Children(string uri, bool recursive)
        {
            string parent = Normalize(uri);
            List<XmlElement> result = new List<XmlElement>();
            foreach (XmlElement child in Items.Where(item => Parent(item) == parent))
            {
                result.Add(child);
                if (recursive && TypeOf(Id(child)) != 1)
                {
                    result.AddRange(Children(Id(child), true));
                }
            }
            return result;
        }

        /// <summary>
        /// The URIs that the Data section of an item links to.
        /// </summary>
        internal IEnumerable<string> LinksInData(XmlElement item)
        {
            XmlElement data = item["Data", TcmNamespace];
            if (data == null)
            {
                return Enumerable.Empty<string>();
            }
            return data.SelectNodes(".//@xlink:href", Namespaces).Cast<XmlAttribute>()
                .Select(attribute => Normalize(attribute.Value))
                .Where(href => UriPattern.IsMatch(href) && href != "tcm:0-0-0")
                .Select(Unversioned).Distinct().ToList();
        }

        // Lists

        /// <summary>
        /// Writes a tcm:ListItems list with one tcm:Item (ID, Title, Type) per item that passes
        /// the row filter.
        /// </summary>
        internal string List(IEnumerable<XmlElement> items, string rowFilterXml)
        {
            RowFilter filter = new RowFilter(rowFilterXml);
            XmlDocument document = new XmlDocument();
            XmlElement list = document.CreateElement("tcm", "ListItems", TcmNamespace);
            list.SetAttribute("xmlns:xlink", XlinkNamespace);
            document.AppendChild(list);
            foreach (XmlElement item in items.Where(filter.Accepts))
            {
                list.AppendChild(Row(document, item));
            }
            return list.OuterXml;
        }

        internal XmlElement Row(XmlDocument document, XmlElement item)
        {
            XmlElement row = document.CreateElement("tcm", "Item", TcmNamespace);
            row.SetAttribute("ID", Id(item));
            row.SetAttribute("Title", Title(item));
            row.SetAttribute("Type", TypeOf(Id(item)).ToString());
            return row;
        }

        /// <summary>
        /// The conditions of a tcm:Filter: ItemType (one or several numbers), Recursive, and any
        /// other, which an item passes when an element or attribute of that name in it has the
        /// value.
        /// </summary>
        internal class RowFilter
        {
            private readonly Dictionary<string, string> _conditions = new Dictionary<string, string>();

            internal RowFilter(string rowFilterXml)
            {
                if (String.IsNullOrEmpty(rowFilterXml))
                {
                    return;
                }
                XmlDocument document = new XmlDocument();
                document.LoadXml(rowFilterXml);
                foreach (XmlElement condition in document.DocumentElement.SelectNodes("*"))
                {
                    _conditions[condition.LocalName] = condition.InnerText.Trim();
                }
            }

            internal bool Recursive
            {
                get
                {
                    string value;
                    return _conditions.TryGetValue("Recursive", out value) && XmlConvert.ToBoolean(value);
                }
            }

            internal bool Accepts(XmlElement item)
            {
                foreach (KeyValuePair<string, string> condition in _conditions)
                {
                    if (condition.Key == "Recursive")
                    {
                        continue;
                    }
                    if (condition.Key == "ItemType")
                    {
                        string[] types = condition.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (types.Length > 0 && !types.Contains(TypeOf(item.GetAttribute("ID")).ToString()))
                        {
                            return false;
                        }
                        continue;
                    }
                    if (!HasValue(item, condition.Key, condition.Value))
                    {
                        return false;
                    }
                }
                return true;
            }

            private static bool HasValue(XmlElement item, string name, string value)
            {
                foreach (XmlNode node in item.SelectNodes(String.Format("descendant-or-self::*[local-name()='{0}'] | descendant-or-self::*/@*[local-name()='{0}']", name)))
                {
                    string text = node is XmlElement && ((XmlElement)node).HasAttribute("href", XlinkNamespace)
                        ? Normalize(((XmlElement)node).GetAttribute("href", XlinkNamespace))
                        : node.InnerText.Trim();
                    if (String.Equals(text, Normalize(value), StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
