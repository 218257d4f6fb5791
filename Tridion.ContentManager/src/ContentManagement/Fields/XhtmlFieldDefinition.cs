/*
 * Holds an XHTML field's line count, optional default text and optional filter XSLT. It maps them
 * to and from the Size, DefaultValue and FilterXSLT elements of the schema field XML, after the
 * base class has handled its own part. The filter is kept as an element of the document it was
 * read from and is imported into the target document when written.
 */
namespace Tridion.ContentManager.ContentManagement.Fields
{
    using System.Xml;

    using Tridion;

    /// <summary>
    /// Contains the definition of a XHTML Schema Field.
    /// </summary>
    public class XhtmlFieldDefinition : ItemFieldDefinition
    {
        // Private/internal fields

        #region Private/internal fields

        private int _height;
        private string _defaultValue;
        /// <summary>
        /// Holds the first child element of FilterXSLT itself, not a copy, so it stays part of the
        /// source document; null writes no FilterXSLT element.
        /// </summary>
        private XmlElement _filterXslt;

        #endregion

        // Constructors

        #region Constructors

        /// <summary>
        /// Instantiates a new XhtmlFieldDefinition with the given name.
        /// </summary>
        /// <param name="name">Field Name</param>
        public XhtmlFieldDefinition(string name) : base(name)
        {
        }

        #endregion

        // Public properties

        #region Public properties

        /// <summary>
        /// Gets or sets the number of lines of text.
        /// </summary>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Gets or sets the Default Value.
        /// </summary>
        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        /// <summary>
        /// Gets or sets the Filter XSLT.
        /// </summary>
        public XmlElement FilterXslt
        {
            get { return _filterXslt; }
            set { _filterXslt = value; }
        }

        #endregion

        // Internal methods

        #region Private/internal methods
        internal override void ReadFromElement(XmlElement schemaFieldElement, Session session)
        {
            base.ReadFromElement(schemaFieldElement, session);

            XmlElement sizeElement = schemaFieldElement["Size", "http://www.tridion.com/ContentManager/5.0"];
            if (sizeElement != null)
            {
                // Without a Size element the height keeps its current value, which is 0 on a new
                // instance; non-integer text throws FormatException.
                _height = XmlConvert.ToInt32(sizeElement.InnerText);
            }

            XmlElement defaultValueElement = schemaFieldElement["DefaultValue", "http://www.tridion.com/ContentManager/5.0"];
            if (defaultValueElement != null)
            {
                // An empty DefaultValue element reads back as an empty string, which is written
                // again as an empty element; only null omits it.
                _defaultValue = defaultValueElement.InnerText;
            }

            XmlElement filterXsltElement = schemaFieldElement["FilterXSLT", "http://www.tridion.com/ContentManager/5.0"];
            if (filterXsltElement != null)
            {
                // Only the first child element is kept. A FilterXSLT with no child element sets
                // null, even over an earlier value, and is then left out on write.
                _filterXslt = (XmlElement)filterXsltElement.SelectSingleNode("*");
            }
        }
        internal override XmlElement WriteToElement(XmlElement parentElement)
        {
            XmlDocument xmlDoc = parentElement.OwnerDocument;

            XmlElement fieldElement = base.WriteToElement(parentElement);

            XmlElement sizeElement = XmlUtilities.CreateTcmElement(xmlDoc, "Size");
            // Size is always written, 0 included.
            sizeElement.InnerText = XmlConvert.ToString(_height);
            fieldElement.AppendChild(sizeElement);

            if (_defaultValue != null)
            {
                XmlElement defaultValueElement = XmlUtilities.CreateTcmElement(xmlDoc, "DefaultValue");
                defaultValueElement.InnerText = _defaultValue;
                fieldElement.AppendChild(defaultValueElement);
            }

            if (_filterXslt != null)
            {
                XmlElement filterXsltElement = XmlUtilities.CreateTcmElement(xmlDoc, "FilterXSLT");
                // ImportNode makes a deep copy owned by xmlDoc. Appending the stored element
                // directly would throw ArgumentException when it comes from another document, and
                // the copy leaves the stored element unchanged.
                filterXsltElement.AppendChild(xmlDoc.ImportNode(_filterXslt, true));
                fieldElement.AppendChild(filterXsltElement);
            }

            return fieldElement;
        }

        /// <summary>
        /// Fixed element name for this kind of field.
        /// </summary>
        protected override string GetElementName()
        {
            return "XHTMLField";
        }

        #endregion
    }
}
