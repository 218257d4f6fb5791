/*
 * Helpers for the XML exchanged with the Content Manager: empty documents, a namespace manager
 * that knows the xlink, xsd and tcm prefixes, xlink attribute access, and elements in the tcm
 * namespace.
 */
using System.Xml;

namespace Tridion
{
    internal static class XmlUtilities
    {
        /// <summary>
        /// Gets a new xml document.
        /// </summary>
        /// <returns>XmlDocument containing the new xml document.</returns>
        public static XmlDocument GetNewXmlDocument()
        {
            return new XmlDocument();
        }

        /// <summary>
        /// Gets a new xmlNamespaceManager.
        /// </summary>
        /// <returns>XmlNamespaceManager containing the new XmlNamespaceManager.</returns>
        public static XmlNamespaceManager GetNamespaceManager()
        {
            // Each call builds its own name table and manager, so prefixes added by one caller
            // never reach another.
            XmlNameTable nameTable = new NameTable();
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(nameTable);
            namespaceManager.AddNamespace("xlink", "http://www.w3.org/1999/xlink");
            namespaceManager.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
            namespaceManager.AddNamespace("tcm", "http://www.tridion.com/ContentManager/5.0");
            return namespaceManager;
        }

        public static void SetXLinkAttribute(XmlElement element, string localName, string value)
        {
            // The attribute is created by the element's owner document, and SetAttributeNode
            // replaces any xlink attribute with the same local name.
            XmlAttribute attribute = element.OwnerDocument.CreateAttribute("xlink", localName, "http://www.w3.org/1999/xlink");
            attribute.Value = value;
            element.SetAttributeNode(attribute);
        }

        public static string GetXLinkAttribute(XmlElement element, string localName)
        {
            XmlAttribute attribute = element.GetAttributeNode(localName, "http://www.w3.org/1999/xlink");
            // Yields an empty string when the attribute is absent, which lets
            // Session.GetObject(XmlElement) test the title with String.IsNullOrEmpty.
            return attribute == null ? string.Empty : attribute.Value;
        }

        public static XmlElement CreateTcmElement(XmlDocument xmlDoc, string localName)
        {
            return xmlDoc.CreateElement("tcm", localName, "http://www.tridion.com/ContentManager/5.0");
        }
    }
}
