using System;
using Tridion.ContentManager.Interop.cm_sys;

namespace Tridion.ContentManager.Interop.TDSBL
{
    internal partial class BLObject : SearchBLST
    {
        public string GetSearchResultsEx(UserContext userContext, int startRow, int endRow, string searchInstructionXml, ref string lastUpdateToken) { throw new NotImplementedException(); }
    }
}
