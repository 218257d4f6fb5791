using System;
using Tridion.ContentManager.Interop.cm_sys;

namespace Tridion.ContentManager.Interop.TDSBL
{
    internal partial class BLObject : SchemaBLST
    {
        public string ConvertXSDToFields(UserContext userContext, string schemaDataXml, bool expandEmbeddedFields) { throw new NotImplementedException(); }
        public string ConvertFieldsToXSD(UserContext userContext, string fieldsXml, string namespaceUri, string rootElementName, object reserved) { throw new NotImplementedException(); }
    }
}
