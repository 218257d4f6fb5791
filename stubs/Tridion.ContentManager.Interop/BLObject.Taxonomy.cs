// Stand-in for the business layer's taxonomy calls: categories, keywords, their hierarchy and the
// items classified with them, computed from the stored items. A keyword's category is its
// Context/OrganizationalItem, a nested category has its parent category there, and a keyword's
// parents are the links in Data/ParentKeywords.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Tridion.ContentManager.Interop.cm_sys;
using Tridion.ContentManager.Interop.TDSDefines;

namespace Tridion.ContentManager.Interop.TDSBL
{
    internal partial class BLObject : IBLTaxonomyST, CategoryBLST
    {
        private const int CategoryType = 512;
        private const int KeywordType = 1024;
        private const string RdfNamespace = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        private const string RdfsNamespace = "http://www.w3.org/2000/01/rdf-schema#";
        private const string OwlNamespace = "http://www.w3.org/2002/07/owl#";

        /// <summary>
        /// The Data element each keyword sort type orders by.
        /// </summary>
        private static readonly Dictionary<EnumKeywordSortType, string> SortPaths = new Dictionary<EnumKeywordSortType, string>
        {
            { EnumKeywordSortType.SortTypeTitle, "tcm:Data/tcm:Title" },
            { EnumKeywordSortType.SortTypeKey, "tcm:Data/tcm:Key" },
            { EnumKeywordSortType.SortTypeDescription, "tcm:Data/tcm:Description" }
        };

        // CategoryBLST

        public string GetKeywordByTitle(UserContext userContext, string categoryUri, string title)
        {
            XmlElement keyword = KeywordsOf(categoryUri).FirstOrDefault(item =>
                _store.Text(item, "tcm:Data/tcm:Title") == title);
            return keyword == null ? null : _store.Id(keyword);
        }

        // IBLTaxonomyST

        public string GetListKeywords(UserContext userContext, string categoryUri, ListColumnFilter columnFilter, string rowFilterXml, EnumKeywordSortType sortType)
        {
            // The columnFilter argument is ignored in this stub, as in the other list calls here,
            // so each row has the same attributes whatever filter is asked for; the content
            // manager uses it to choose which columns the list carries.
            return _store.List(Sorted(KeywordsOf(categoryUri), sortType), rowFilterXml);
        }

        public string GetListChildCategories(UserContext userContext, string categoryUri, ListColumnFilter columnFilter)
        {
            string category = _store.Id(_store.Get(categoryUri));
            return _store.List(Sorted(OfType(CategoryType).Where(item => _store.Parent(item) == category), 0), null);
        }

        public string GetListChildKeywords(UserContext userContext, string keywordUri, ListColumnFilter columnFilter, string rowFilterXml, EnumKeywordSortType sortType)
        {
            string keyword = _store.Id(_store.Get(keywordUri));
            return _store.List(Sorted(OfType(KeywordType).Where(item => LinksAt(item, "tcm:Data/tcm:ParentKeywords/*").Contains(keyword)), sortType), rowFilterXml);
        }

        public string GetListClassifiedItems(UserContext userContext, string keywordUri, ListColumnFilter columnFilter, string rowFilterXml)
        {
            string keyword = _store.Id(_store.Get(keywordUri));
            return _store.List(Sorted(_store.Items.Where(item => IsClassified(item, keyword)), 0), rowFilterXml);
        }

        public string GetListOrphanKeywords(UserContext userContext, string publicationUri, ListColumnFilter columnFilter, string rowFilterXml, EnumKeywordSortType sortType)
        {
            return _store.List(Sorted(InPublication(publicationUri, KeywordType)
                .Where(item => !LinksAt(item, "tcm:Data/tcm:ParentKeywords/*").Any()), sortType), rowFilterXml);
        }

        public string GetListTaxonomies(UserContext userContext, string publicationUri, ListColumnFilter columnFilter, string rowFilterXml)
        {
            string publication = _store.Id(_store.Get(publicationUri));
            return _store.List(Sorted(InPublication(publication, CategoryType).Where(item => _store.Parent(item) == publication), 0), rowFilterXml);
        }

        /// <summary>
        /// The categories and keywords of a publication as an OWL ontology: each one a class,
        /// a keyword a subclass of its parent keywords (of its category when it has none), a
        /// nested category a subclass of its parent category, related keywords as rdfs:seeAlso.
        /// </summary>
        public string GetTaxonomies(UserContext userContext, string publicationUri, string rowFilterXml)
        {
            XmlElement publication = _store.Get(publicationUri);
            ItemStore.RowFilter filter = new ItemStore.RowFilter(rowFilterXml);
            XmlDocument document = new XmlDocument();
            XmlElement rdf = document.CreateElement("rdf", "RDF", RdfNamespace);
            rdf.SetAttribute("xmlns:rdfs", RdfsNamespace);
            rdf.SetAttribute("xmlns:owl", OwlNamespace);
            document.AppendChild(rdf);
            AppendOwl(rdf, "Ontology", publication, Enumerable.Empty<string>(), Enumerable.Empty<string>());
            IEnumerable<XmlElement> items = InPublication(_store.Id(publication), CategoryType)
                .Concat(InPublication(_store.Id(publication), KeywordType));
            foreach (XmlElement item in Sorted(items, 0).Where(filter.Accepts))
            {
                IEnumerable<string> parents = LinksAt(item, "tcm:Data/tcm:ParentKeywords/*").ToList();
                if (!parents.Any() && ItemStore.TypeOf(_store.Parent(item)) == CategoryType)
                {
                    parents = new[] { _store.Parent(item) };
                }
                AppendOwl(rdf, "Class", item, parents, LinksAt(item, "tcm:Data/tcm:RelatedKeywords/*"));
            }
            return rdf.OuterXml;
        }

        /// <summary>
        /// The category and its parent categories up to the top-level one.
        /// </summary>
        public string GetListPathToCategory(UserContext userContext, string categoryUri, ListColumnFilter columnFilter, string rowFilterXml, EnumKeywordSortType sortType)
        {
            List<XmlElement> path = new List<XmlElement>();
            for (XmlElement category = _store.Get(categoryUri); category != null && !path.Contains(category);
                category = ItemStore.TypeOf(_store.Parent(category)) == CategoryType ? _store.Find(_store.Parent(category)) : null)
            {
                path.Add(category);
            }
            return _store.List(path, rowFilterXml);
        }

        // Helpers

        private IEnumerable<XmlElement> KeywordsOf(string categoryUri)
        {
            string category = _store.Id(_store.Get(categoryUri));
            return OfType(KeywordType).Where(item => _store.Parent(item) == category);
        }

        private IEnumerable<XmlElement> InPublication(string publicationUri, int type)
        {
            string publication = _store.Id(_store.Get(publicationUri));
            return OfType(type).Where(item => _store.Link(item, "tcm:Context/tcm:Publication") == publication);
        }

        /// <summary>
        /// Whether the content or metadata of an item links the keyword.
        /// </summary>
        private bool IsClassified(XmlElement item, string keyword)
        {
            return LinksAt(item, "tcm:Data/tcm:Content//* | tcm:Data/tcm:Metadata//*").Contains(keyword);
        }

        /// <summary>
        /// The unversioned URIs that the elements at the path link to.
        /// </summary>
        private IEnumerable<string> LinksAt(XmlElement item, string path)
        {
            return item.SelectNodes(path, _store.Namespaces).OfType<XmlElement>()
                .Where(element => element.HasAttribute("href", ItemStore.XlinkNamespace))
                .Select(element => ItemStore.Unversioned(element.GetAttribute("href", ItemStore.XlinkNamespace)));
        }

        /// <summary>
        /// The items ordered by the Data element of the sort type, then by URI.
        /// </summary>
        private IEnumerable<XmlElement> Sorted(IEnumerable<XmlElement> items, EnumKeywordSortType sortType)
        {
            string path;
            SortPaths.TryGetValue(sortType, out path);
            return items.OrderBy(item => path == null ? String.Empty : _store.Text(item, path) ?? String.Empty, StringComparer.OrdinalIgnoreCase)
                .ThenBy(item => _store.Id(item), StringComparer.Ordinal).ToList();
        }

        private void AppendOwl(XmlElement rdf, string kind, XmlElement item, IEnumerable<string> superClasses, IEnumerable<string> seeAlso)
        {
            XmlDocument document = rdf.OwnerDocument;
            XmlElement element = document.CreateElement("owl", kind, OwlNamespace);
            SetRdfAttribute(element, "about", _store.Id(item));
            rdf.AppendChild(element);
            element.AppendChild(document.CreateElement("rdfs", "label", RdfsNamespace)).InnerText = _store.Title(item);
            string description = _store.Text(item, "tcm:Data/tcm:Description");
            if (!String.IsNullOrEmpty(description))
            {
                element.AppendChild(document.CreateElement("rdfs", "comment", RdfsNamespace)).InnerText = description;
            }
            foreach (string superClass in superClasses)
            {
                SetRdfAttribute((XmlElement)element.AppendChild(document.CreateElement("rdfs", "subClassOf", RdfsNamespace)), "resource", superClass);
            }
            foreach (string related in seeAlso)
            {
                SetRdfAttribute((XmlElement)element.AppendChild(document.CreateElement("rdfs", "seeAlso", RdfsNamespace)), "resource", related);
            }
        }

        private static void SetRdfAttribute(XmlElement element, string localName, string value)
        {
            XmlAttribute attribute = element.OwnerDocument.CreateAttribute("rdf", localName, RdfNamespace);
            attribute.Value = value;
            element.SetAttributeNode(attribute);
        }
    }
}
