using System;
using Tridion.ContentManager.Interop.cm_sys;
using Tridion.ContentManager.Interop.TDSDefines;

namespace Tridion.ContentManager.Interop.TDSBL
{
    internal partial class BLObject : IBLVersioningST
    {
        public string GetVersionList(UserContext userContext, ListColumnFilter columnFilter, string uri) { throw new NotImplementedException(); }
        public string GetRollbackComments(UserContext userContext, string uri) { throw new NotImplementedException(); }
    }
}
