/*
 * Holds a multi-line text field's line count and optional default text. It maps them to and from
 * the Size and DefaultValue elements of the schema field XML, after the base class has handled its
 * own part in each direction.
 */
namespace Tridion.ContentManager.ContentManagement.Fields
{
    using System.Xml;

    using Tridion;

    /// <summary>
    /// Contains the definition of a Multi-line Text Schema Field.
    /// </summary>
    public class MultiLineTextFieldDefinition : ItemFieldDefinition
    {
        // Private/internal fields

        #region Private/internal fields

        private int _height;
        /// <summary>
        /// Null means no default; an empty string is distinct and is written as an empty
        /// DefaultValue element.
        /// </summary>
        private string _defaultValue;

        #endregion

        // Constructors

        #region Constructors

        /// <summary>
        /// Instantiates a new MultiLineTextFieldDefinition with the given name.
        /// </summary>
        /// <param name="name">Field Name</param>
        public MultiLineTextFieldDefinition(string name) : base(name)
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

        #endregion

        // Internal methods

        #region Private/internal methods
        internal override void ReadFromElement(XmlElement schemaFieldElement, Session session)
        {
            base.ReadFromElement(schemaFieldElement, session);

            // Only the first Size child in the ContentManager 5.0 namespace is used.
            XmlElement sizeElement = schemaFieldElement["Size", "http://www.tridion.com/ContentManager/5.0"];
            if (sizeElement != null)
            {
                // Without a Size element, _height keeps its current value, which is 0 on a new
                // instance; non-integer text throws FormatException.
                _height = XmlConvert.ToInt32(sizeElement.InnerText);
            }

            XmlElement defaultValueElement = schemaFieldElement["DefaultValue", "http://www.tridion.com/ContentManager/5.0"];
            if (defaultValueElement != null)
            {
                // InnerText of an empty element is an empty string, so a default that is present
                // but empty reads back as an empty string rather than null.
                _defaultValue = defaultValueElement.InnerText;
            }
        }
        internal override XmlElement WriteToElement(XmlElement parentElement)
        {
            XmlDocument xmlDoc = parentElement.OwnerDocument;

            XmlElement fieldElement = base.WriteToElement(parentElement);

            // Size is written unconditionally, so a height of 0 comes out as Size 0 and reads back
            // as 0.
            XmlElement sizeElement = XmlUtilities.CreateTcmElement(xmlDoc, "Size");
            sizeElement.InnerText = XmlConvert.ToString(_height);
            fieldElement.AppendChild(sizeElement);

            if (_defaultValue != null)
            {
                XmlElement defaultValueElement = XmlUtilities.CreateTcmElement(xmlDoc, "DefaultValue");
                defaultValueElement.InnerText = _defaultValue;
                fieldElement.AppendChild(defaultValueElement);
            }

            return fieldElement;
        }

        /// <summary>
        /// Fixed element name for this kind of field.
        /// </summary>
        protected override string GetElementName()
        {
            return "MultiLineTextField";
        }

        #endregion
    }
}
