using System;
using System.Linq;
using System.Xml;
using Tridion.ContentManager.Interop.cm_sys;
using Tridion.ContentManager.Interop.TDSDefines;

namespace Tridion.ContentManager.Interop.TDSBL
{
    internal partial class BLObject : IBLTaxonomyST, CategoryBLST
    {
        /// <summary>
        /// The keyword of the category (a Keyword item whose organizational item it is) with the
        /// given title, or null.
        /// </summary>
        public string GetKeywordByTitle(UserContext userContext, string categoryUri, string title)
        {
            string category = _store.Id(_store.Get(categoryUri));
            XmlElement keyword = _store.Items.FirstOrDefault(item => ItemStore.TypeOf(_store.Id(item)) == 1024
                && _store.Parent(item) == category && _store.Text(item, "tcm:Data/tcm:Title") == title);
            return keyword == null ? null : _store.Id(keyword);
        }

        public string GetListKeywords(UserContext userContext, string categoryUri, ListColumnFilter columnFilter, string rowFilterXml, EnumKeywordSortType sortType) { throw new NotImplementedException(); }
        public string GetListChildCategories(UserContext userContext, string categoryUri, ListColumnFilter columnFilter) { throw new NotImplementedException(); }
        public string GetListChildKeywords(UserContext userContext, string keywordUri, ListColumnFilter columnFilter, string rowFilterXml, EnumKeywordSortType sortType) { throw new NotImplementedException(); }
        public string GetListClassifiedItems(UserContext userContext, string keywordUri, ListColumnFilter columnFilter, string rowFilterXml) { throw new NotImplementedException(); }
        public string GetListOrphanKeywords(UserContext userContext, string publicationUri, ListColumnFilter columnFilter, string rowFilterXml, EnumKeywordSortType sortType) { throw new NotImplementedException(); }
        public string GetListTaxonomies(UserContext userContext, string publicationUri, ListColumnFilter columnFilter, string rowFilterXml) { throw new NotImplementedException(); }
        public string GetTaxonomies(UserContext userContext, string publicationUri, string rowFilterXml) { throw new NotImplementedException(); }
        public string GetListPathToCategory(UserContext userContext, string categoryUri, ListColumnFilter columnFilter, string rowFilterXml, EnumKeywordSortType sortType) { throw new NotImplementedException(); }
    }
}
