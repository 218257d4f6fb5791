using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Tridion.ContentManager.ContentManagement.Fields
{
    /// <summary>
    /// Class representing a field containing one or more links to Components.
    /// </summary>
    public class ComponentLinkField : ItemField
    {
        private IList<Component> _values = new List<Component>();

        internal ComponentLinkField(XmlElement schemaFieldElement, Session session) : base(schemaFieldElement, session)
        {
        }

        #region Properties

        /// <summary>
        /// Gets or sets the value. For non-multivalue fields, this uses the only value in the Values array.
        /// </summary>
        /// <value>The value.</value>
        public Component Value
        {
            get
            {
                // Empty gives null, not an exception.
                if (_values.Count == 0)
                {
                    return null;
                }
                return _values[0];
            }
            set
            {
                // Setting replaces every existing value, even on a multivalue field; null clears
                // the field.
                _values.Clear();
                if (value != null)
                {
                    _values.Add(value);
                }
            }
        }

        /// <summary>
        /// Gets the list of values.
        /// </summary>
        /// <value>The values.</value>
        public IList<Component> Values
        {
            get
            {
                return _values;
            }
        }

        #endregion

        internal override void ReadFromElement(XmlElement parentElement)
        {
            // Values are appended, not replaced, so reading twice doubles the list.
            foreach (XmlElement fieldElement in GetFieldElements(parentElement))
            {
                Component component = (Component)Session.GetObject(fieldElement);
                _values.Add(component);
            }
        }

        internal override void WriteToElement(XmlElement parentElement)
        {
            XmlDocument doc = parentElement.OwnerDocument;
            string ns = parentElement.NamespaceURI;
            foreach (Component item in _values)
            {
                // Value elements take the parent's namespace so they match what GetFieldElements
                // selects.
                XmlElement valueElement = doc.CreateElement(Name, ns);
                item.WriteXLink(valueElement);
                parentElement.AppendChild(valueElement);
            }
        }

        /// <summary>
        /// This implementation returns the titles, newline delimited, of the component values.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Component component in _values)
            {
                // A newline is added between titles only, never before the first or after the
                // last.
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                }
                sb.Append(component.ToString());
            }
            return sb.ToString();
        }
    }
}
