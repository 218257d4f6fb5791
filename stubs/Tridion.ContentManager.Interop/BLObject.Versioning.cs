// Stand-in for the business layer's versioning calls: the versions of an item are its stored
// -vN items; rollback comments are not stored, so every item has none.
using System;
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
            _store.Get(uri);
            return String.Format("<tcm:ListRollbackComments xmlns:tcm=\"{0}\"/>", ItemStore.TcmNamespace);
        }
    }
}
