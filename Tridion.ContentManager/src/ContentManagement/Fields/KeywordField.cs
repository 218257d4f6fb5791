namespace Tridion.ContentManager.ContentManagement.Fields
{
    using System.Collections.Generic;
    using System.Text;
    using System.Xml;

    using Tridion;
    /// <summary>
    /// Contains the value of a Keyword Field on an Item.
    /// </summary>
    public class KeywordField : ItemField
    {
        // Private members

        #region Private members
        private readonly IList<Keyword> _values = new List<Keyword>();
        #endregion

        // Constructor

        #region Constructor

        /// <summary>
        /// Creates a new KeywordField
        /// </summary>
        /// <param name="schemaFieldElement">The Schema Field Element to use</param>
        /// <param name="session">The Session to use</param>
        internal KeywordField(XmlElement schemaFieldElement, Session session)
            : base(schemaFieldElement, session)
        {
        }

        #endregion

        // Public properties

        #region Public properties

        /// <summary>
        /// Singular accessor to the Field Value
        /// </summary>
        public Keyword Value
        {
            get
            {
                // An empty field reads as null rather than throwing.
                if (_values.Count == 0)
                {
                    return null;
                }
                return _values[0];
            }
            set
            {
                // Setting Value discards all existing values, leaving exactly one, or none when
                // the value is null.
                _values.Clear();
                if (value != null)
                {
                    _values.Add(value);
                }
            }
        }

        /// <summary>
        /// List access to the Field Values
        /// </summary>
        public IList<Keyword> Values
        {
            get { return _values; }
        }

        #endregion

        #region Private/internal methods

        /// <summary>
        /// Appends to the current values without clearing them first, so reading twice duplicates
        /// the values.
        /// </summary>
        internal override void ReadFromElement(XmlElement parentElement)
        {
            // Multiple Values: Iterate over the field element, adding values as we go
            foreach (XmlElement xmlElement in GetFieldElements(parentElement))
            {
                // Find the keyword from the XLink
                string keywordHref = XmlUtilities.GetXLinkAttribute(xmlElement, "href");
                Keyword keyword;
                if (!string.IsNullOrEmpty(keywordHref))
                {
                    // The cast throws InvalidCastException if the link names something other than
                    // a Keyword.
                    keyword = (Keyword)Session.GetObject(keywordHref);
                }
                else
                {
                    // Without an XLink, look the Keyword up by its title in the field's Category
                    KeywordFieldDefinition def = (KeywordFieldDefinition)Definition;
                    // A Keyword lookup by its inner text is used here.
                    keyword = def.Category.GetKeywordByTitle((xmlElement.InnerText));
                }
                // A title that names no keyword of the category gives no value.
                if (keyword != null)
                {
                    _values.Add(keyword);
                }
            }
        }
        internal override void WriteToElement(XmlElement parentElement)
        {
            XmlDocument xmlDoc = parentElement.OwnerDocument;
            // New value elements take the parent's namespace so they sit in the content's own
            // namespace.
            string namespaceUri = parentElement.NamespaceURI;

            // Multiple Values: Iterate over the multiple values in the collection
            foreach (Keyword value in _values)
            {
                XmlElement xmlElement = xmlDoc.CreateElement(Name, namespaceUri);
                // Store only the Keyword Title as inner text
                xmlElement.InnerText = value.Title;
                parentElement.AppendChild(xmlElement);
            }
        }

        #endregion

        /// <summary>
        /// Return a human readable representation of the Field.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Keyword value in _values)
            {
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                }
                // Values are separated by line breaks, with none before the first value.
                sb.Append(value.ToString());
            }
            return sb.ToString();
        }
    }
}
