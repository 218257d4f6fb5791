// Stand-in for the content manager's business-layer type library (constants part): the
// enumerations the object API passes to the business layer.
using System;

namespace Tridion.ContentManager.Interop.TDSDefines
{
    [Flags]
    public enum XMLReadFilter
    {
        XR_REPOSITORY = 1,
        XR_INFO = 2,
        XR_PERMISSIONS = 4,
        XR_CUSTOM_META = 8,
        XR_METADATA = 16,
        XR_URL = 32,
        XR_WEBDAVURL = 64,
        XR_LIB_KEYWORD_XLINKS = 128,
        XR_EXPANDED = 256
    }

    [Flags]
    public enum ListColumnFilter
    {
        LCF_ID = 1,
        LCF_TITLE = 2,
        LCF_EXTDATA = 4,
        LCF_SECURITYMODEL = 8,
        LCF_STATUS = 16,
        LCF_DISKURL = 32,
        LCF_XMLNAME = 64,
        LCF_CHECKOUT_USER = 128,
        LCF_PATH = 256,
        LCF_DEFAULT = LCF_ID | LCF_TITLE,
        LCF_ALL = 511
    }

    public enum EnumKeywordSortType
    {
        SortTypeNone = 0,
        SortTypeTitle = 1,
        SortTypeKey = 2,
        SortTypeDescription = 3
    }

    public enum EnumListKind
    {
        LK_USER,
        LK_APPROVAL_STATUS_SET,
        LK_MULTIMEDIA_TYPE,
        LK_PUBLICATIONS,
        LK_PUBLICATION_TARGET_LIST,
        LK_TARGETTYPES,
        LK_USERS,
        LK_GROUPS,
        LK_PUBLICATIONTXS,
        ListItems,
        Categories
    }
}
