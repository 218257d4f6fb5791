// Stand-in for the publishing host's templating API: the parser of the tcdl tags in output text.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Tridion.ContentManager.Templating
{
    /// <summary>
    /// A tcdl tag found in output: the whole element text and the attributes of its start tag.
    /// </summary>
    public interface ITcdlTag
    {
        /// <summary>
        /// The text of the element; text set here replaces the element in the output.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// The attribute value as a TCM URI, or null when the start tag lacks the attribute.
        /// </summary>
        TcmUri GetAttributeAsTcmUri(string attributeName);
    }

    /// <summary>
    /// Finds the tcdl elements of one tag name (self-closing or with content, not nested) in the
    /// text of a package item.
    /// </summary>
    public class TcdlParser
    {
        public const string ComponentPresentationTagFilter = "ComponentPresentation";

        private readonly Regex _tagPattern;

        /// <param name="tagFilter">The local name of the tags to find, e.g. ComponentPresentation.</param>
        public TcdlParser(string tagFilter)
        {
            _tagPattern = new Regex(String.Format(@"<tcdl:{0}\b[^>]*?(?:/>|>.*?</tcdl:{0}\s*>)", Regex.Escape(tagFilter)), RegexOptions.Singleline);
        }

        /// <summary>
        /// Hands each tag of the item to the handler, in order, and writes the item's text back when
        /// the handler changed any tag's text.
        /// </summary>
        public void Process(Item item, Action<ITcdlTag> handler)
        {
            bool changed = false;
            string text = _tagPattern.Replace(item.GetAsString(), match =>
            {
                TcdlTag tag = new TcdlTag(match.Value);
                handler(tag);
                changed |= tag.Text != match.Value;
                return tag.Text;
            });
            if (changed)
            {
                item.SetAsString(text);
            }
        }

        private class TcdlTag : ITcdlTag
        {
            private static readonly Regex AttributePattern = new Regex(@"([\w:.-]+)\s*=\s*""([^""]*)""");

            private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();

            internal TcdlTag(string text)
            {
                Text = text;
                foreach (Match attribute in AttributePattern.Matches(text.Substring(0, text.IndexOf('>'))))
                {
                    _attributes[attribute.Groups[1].Value] = attribute.Groups[2].Value;
                }
            }

            public string Text { get; set; }

            public TcmUri GetAttributeAsTcmUri(string attributeName)
            {
                string value;
                return _attributes.TryGetValue(attributeName, out value) ? new TcmUri(value) : null;
            }
        }
    }
}
