// Stand-in for the content manager's business-layer type library: the interfaces that the
// object API calls. BLObject implements all of them over the item store.
using Tridion.ContentManager.Interop.cm_sys;
using Tridion.ContentManager.Interop.TDSDefines;

namespace Tridion.ContentManager.Interop.TDSBL
{
    public interface Broker
    {
        object GetBLObject(string className, bool transactional);
    }

    public interface IBLObjectST
    {
        string GetDefaultXML(UserContext userContext, string parentUri, XMLReadFilter readFilter);
        msxml4.IXMLDOMDocument2 Read(UserContext userContext, string uri, XMLReadFilter readFilter);
    }

    public interface IBLObject
    {
        string Create(UserContext userContext, string deltaXml);
        void Update(UserContext userContext, string deltaXml);
    }

    public interface IBLWhereUsedST
    {
        bool HasUsingItems(UserContext userContext, string uri, string rowFilterXml);
        string GetUsingItems(UserContext userContext, string uri, ListColumnFilter columnFilter, string rowFilterXml);
        string GetUsedItems(UserContext userContext, string uri, ListColumnFilter columnFilter, string rowFilterXml);
    }

    public interface IBLSystemST
    {
        string GetListData(UserContext userContext, EnumListKind listKind, ListColumnFilter columnFilter, string rowFilterXml);
        string ConvertURLToURI(UserContext userContext, string webDavUrl);
    }

    public interface IBLSecurityST
    {
        UserContext GetUserContext(string userName, string windowsUserName);
    }

    public interface IBLBinaryST
    {
        byte[] GetBinaryContent(UserContext userContext, string uri);
    }

    public interface CategoryBLST
    {
        string GetKeywordByTitle(UserContext userContext, string categoryUri, string title);
    }

    public interface IBLTaxonomyST
    {
        string GetListKeywords(UserContext userContext, string categoryUri, ListColumnFilter columnFilter, string rowFilterXml, EnumKeywordSortType sortType);
        string GetListChildCategories(UserContext userContext, string categoryUri, ListColumnFilter columnFilter);
        string GetListChildKeywords(UserContext userContext, string keywordUri, ListColumnFilter columnFilter, string rowFilterXml, EnumKeywordSortType sortType);
        string GetListClassifiedItems(UserContext userContext, string keywordUri, ListColumnFilter columnFilter, string rowFilterXml);
        string GetListOrphanKeywords(UserContext userContext, string publicationUri, ListColumnFilter columnFilter, string rowFilterXml, EnumKeywordSortType sortType);
        string GetListTaxonomies(UserContext userContext, string publicationUri, ListColumnFilter columnFilter, string rowFilterXml);
        string GetTaxonomies(UserContext userContext, string publicationUri, string rowFilterXml);
        string GetListPathToCategory(UserContext userContext, string categoryUri, ListColumnFilter columnFilter, string rowFilterXml, EnumKeywordSortType sortType);
    }

    public interface IBLOrganizationalItemST
    {
        string GetListData(UserContext userContext, string uri, EnumListKind listKind, ListColumnFilter columnFilter, string rowFilterXml);
    }

    public interface PublicationBLST
    {
        string GetListOrganizationalItems(UserContext userContext, string publicationUri, ListColumnFilter columnFilter, string rowFilterXml);
    }

    public interface IBLVersioningST
    {
        string GetVersionList(UserContext userContext, ListColumnFilter columnFilter, string uri);
        string GetRollbackComments(UserContext userContext, string uri);
    }

    public interface _SchemaBLST
    {
        string ConvertFieldsToXSD(UserContext userContext, string fieldsXml, string namespaceUri, string rootElementName, object reserved);
    }

    public interface SchemaBLST : _SchemaBLST
    {
        string ConvertXSDToFields(UserContext userContext, string schemaDataXml, bool expandEmbeddedFields);
    }

    public interface SearchBLST
    {
        string GetSearchResultsEx(UserContext userContext, int startRow, int endRow, string searchInstructionXml, ref string lastUpdateToken);
    }

    /// <summary>
    /// Hands out business-layer objects over the item store of the folder in TCM_DATA.
    /// </summary>
    public class BrokerClass : Broker
    {
        public object GetBLObject(string className, bool transactional)
        {
            return new BLObject(className, ItemStore.Current);
        }
    }
}
