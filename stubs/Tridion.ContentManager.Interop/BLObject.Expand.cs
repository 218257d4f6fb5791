// Stand-in for the business layer's expanded read (XR_EXPANDED): the content of an XSLT template
// gets its xsl:include elements replaced, recursively, by the top-level nodes of the included
// template building blocks' stylesheets. A component template's dynamic template is returned as
// stored: the object API expands that one itself.
using System;
using System.Collections.Generic;
using System.Xml;

namespace Tridion.ContentManager.Interop.TDSBL
{
    internal partial class BLObject
    {
        private const string XslNamespace = "http://www.w3.org/1999/XSL/Transform";
        private const int TemplateBuildingBlockType = 2048;

        /// <summary>
        /// Expands the includes of a read item (XR_EXPANDED).
        /// </summary>
        private void Expand(XmlElement item)
        {
            XmlElement script = item.SelectSingleNode("tcm:Data[tcm:Type='XSLT']/tcm:Content/tcm:PublisherScript", _store.Namespaces) as XmlElement;
            if (script == null || script.InnerText.Trim().Length == 0)
            {
                return;
            }
            script.InnerText = ExpandXslt(script.InnerText, new List<string> { ItemStore.Unversioned(_store.Id(item)) }).OuterXml;
        }

        /// <summary>
        /// The stylesheet with each include (a TCM URI or WebDAV URL of an XSLT template building
        /// block) replaced by the expanded content of that block. The including list holds the
        /// items being expanded, so that an item that includes itself is refused.
        /// </summary>
        private XmlDocument ExpandXslt(string xslt, List<string> including)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xslt);
            XmlNamespaceManager namespaces = new XmlNamespaceManager(document.NameTable);
            namespaces.AddNamespace("xsl", XslNamespace);
            foreach (XmlElement include in document.SelectNodes("//xsl:include", namespaces))
            {
                string href = include.GetAttribute("href");
                string uri = ItemStore.Unversioned(ItemStore.TypeOf(href) != 0 ? href : ConvertURLToURI(null, href));
                if (ItemStore.TypeOf(uri) != TemplateBuildingBlockType)
                {
                    throw ItemStore.Error(791, String.Format("Only template building blocks can be included; {0} is not one.", href));
                }
                if (including.Contains(uri))
                {
                    throw ItemStore.Error(791, String.Format("The template building block {0} includes itself.", href));
                }
                XmlElement block = _store.Get(uri);
                if (_store.Text(block, "tcm:Data/tcm:Type") != "XSLT")
                {
                    throw ItemStore.Error(822, String.Format("The template building block {0} is not XSLT and cannot be included in XSLT.", href));
                }
                including.Add(uri);
                XmlDocument included = ExpandXslt(_store.Text(block, "tcm:Data/tcm:Content/tcm:PublisherScript"), including);
                including.Remove(uri);
                foreach (XmlNode child in included.DocumentElement.ChildNodes)
                {
                    include.ParentNode.InsertBefore(document.ImportNode(child, true), include);
                }
                include.ParentNode.RemoveChild(include);
            }
            return document;
        }
    }
}
