using System;
using Tridion.ContentManager.Interop.cm_sys;
using Tridion.ContentManager.Interop.TDSDefines;

namespace Tridion.ContentManager.Interop.TDSBL
{
    internal partial class BLObject : IBLTaxonomyST, CategoryBLST
    {
        public string GetKeywordByTitle(UserContext userContext, string categoryUri, string title) { throw new NotImplementedException(); }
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
