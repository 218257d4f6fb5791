// Stand-in for the business layer's versioning calls: the versions of an item are its stored
// -vN items; its rollback comments are the tcm:RollbackComment elements kept in its tcm:Info
// (each with tcm:Comment, tcm:Date and tcm:Property children), listed as they are stored.
using System.Xml;
using Tridion.ContentManager.Interop.cm_sys;
using Tridion.ContentManager.Interop.TDSDefines;

namespace Tridion.ContentManager.Interop.TDSBL
{
    internal partial class BLObject : IBLVersioningST
    {
        /// <summary>
        /// A tcm:ListVersions list with one row (ID, Title, Type, Version) per stored version,
        /// lowest first.
        /// </summary>
        public string GetVersionList(UserContext userContext, ListColumnFilter columnFilter, string uri)
        {
            _store.Get(uri);
            XmlDocument document = new XmlDocument();
            XmlElement list = document.CreateElement("tcm", "ListVersions", ItemStore.TcmNamespace);
            list.SetAttribute("xmlns:xlink", ItemStore.XlinkNamespace);
            document.AppendChild(list);
            foreach (XmlElement version in _store.Versions(uri))
            {
                XmlElement row = _store.Row(document, version);
                row.SetAttribute("Version", ItemStore.VersionOf(_store.Id(version)).ToString());
                list.AppendChild(row);
            }
            return list.OuterXml;
        }

        public string GetRollbackComments(UserContext userContext, string uri)
        {
            XmlDocument document = new XmlDocument();
            XmlElement list = document.CreateElement("tcm", "ListRollbackComments", ItemStore.TcmNamespace);
            document.AppendChild(list);
            foreach (XmlElement comment in _store.Get(uri).SelectNodes("tcm:Info/tcm:RollbackComment", _store.Namespaces))
            {
                list.AppendChild(document.ImportNode(comment, true));
            }
            return list.OuterXml;
        }
    }
}
