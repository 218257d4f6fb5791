// Stand-in for the publishing host's templating API: helpers for searching output.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace Tridion.ContentManager.Templating
{
    public static class TemplateUtilities
    {
        /// <summary>
        /// The first node found by an XPath through tcdl nodes. Its tcdl: prefix stands for the
        /// namespace that the document binds that prefix to; a document with no tcdl node has no match.
        /// </summary>
        public static XmlNode SelectSingleNode(XmlDocument document, string xpath)
        {
            XmlNode tcdlNode = document.SelectSingleNode("(//*|//@*)[starts-with(name(), 'tcdl:')]");
            if (tcdlNode == null)
            {
                return null;
            }
            XmlNamespaceManager namespaces = new XmlNamespaceManager(document.NameTable);
            namespaces.AddNamespace("tcdl", tcdlNode.NamespaceURI);
            return document.SelectSingleNode(xpath, namespaces);
        }

        /// <summary>
        /// Every match of the expression in each of the inputs, input by input.
        /// </summary>
        public static IEnumerable<Match> GetRegexMatches(string[] inputs, Regex regex)
        {
            return inputs.SelectMany(input => regex.Matches(input).Cast<Match>()).ToList();
        }
    }
}
