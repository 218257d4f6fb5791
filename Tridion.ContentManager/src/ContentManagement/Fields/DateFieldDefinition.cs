/*
 * Holds the settings of a date schema field: optional lower and upper bounds, each with an
 * exclusive flag, a default value, a pattern and an optional list of allowed dates. It moves these
 * settings between schema field XML and typed properties. ReadFromElement fills the fields from
 * children in the ContentManager 5.0 namespace after the base class has read its own part.
 * WriteToElement appends the same settings after the base class has created the field element. A
 * null field stands for an absent element and is never written, and an element not found on read
 * leaves its field as it was. Dates are converted with XmlDateTimeSerializationMode.Unspecified in
 * both directions, so no time zone shift is applied.
 */
namespace Tridion.ContentManager.ContentManagement.Fields
{
    using System;
    using System.Xml;

    using Tridion;

    /// <summary>
    /// Contains the definition of a Date Schema Field.
    /// </summary>
    public class DateFieldDefinition : ItemFieldDefinition
    {
        // Private/internal fields

        #region Private/internal fields

        private bool _isMinValueExclusive;
        /// <summary>
        /// Stored in XML only as the Exclusive attribute of MaxValue, so the flag survives a write
        /// only while _maxValue is non-null; the same holds for the minimum flag and MinValue.
        /// </summary>
        private bool _isMaxValueExclusive;
        private DateTime? _minValue;
        private DateTime? _maxValue;
        private DateTime? _defaultValue;
        private string _pattern;
        /// <summary>
        /// Stays null until a List element is read or the List getter is called; WriteToElement
        /// passes it on only when it is non-null.
        /// </summary>
        private DateListDefinition _list;

        #endregion

        // Constructors

        #region Constructors

        /// <summary>
        /// Instantiates a new DateFieldDefinition with the given name.
        /// </summary>
        /// <param name="name">Field Name</param>
        public DateFieldDefinition(string name) : base(name)
        {
        }

        #endregion

        // Public properties

        #region Public properties

        /// <summary>
        /// Gets or sets whether the Minimum Value is Exclusive.
        /// </summary>
        public bool IsMinValueExclusive
        {
            get { return _isMinValueExclusive; }
            set { _isMinValueExclusive = value; }
        }

        /// <summary>
        /// Gets or sets whether the Maximum Value is Exclusive.
        /// </summary>
        public bool IsMaxValueExclusive
        {
            get { return _isMaxValueExclusive; }
            set { _isMaxValueExclusive = value; }
        }

        /// <summary>
        /// Gets or sets the Minimum Value.
        /// </summary>
        public DateTime? MinValue
        {
            // Setting null drops both the bound and IsMinValueExclusive from the written XML,
            // because the flag is written only on the MinValue element.
            get { return _minValue; }
            set { _minValue = value; }
        }

        /// <summary>
        /// Gets or sets the Maximum Value.
        /// </summary>
        public DateTime? MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        /// <summary>
        /// Gets or sets the Default Value.
        /// </summary>
        public DateTime? DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        /// <summary>
        /// Gets or sets the Pattern.
        /// </summary>
        public string Pattern
        {
            get { return _pattern; }
            set { _pattern = value; }
        }

        /// <summary>
        /// Gets the Field's List Definition.
        /// </summary>
        public DateListDefinition List
        {
            get
            {
                // Created on first access so callers can fill Entries without a setter; from then
                // on WriteToElement always hands it to ListDefinition, which writes nothing when
                // the Type is None.
                if (_list == null)
                {
                    _list = new DateListDefinition();
                }
                return _list;
            }
        }

        #endregion

        // Internal methods

        #region Private/internal methods

        internal override void ReadFromElement(XmlElement schemaFieldElement, Session session)
        {
            // The base part is read first; the settings below are looked up among the direct
            // children of the same field element.
            base.ReadFromElement(schemaFieldElement, session);

            // The indexer returns the first child with this local name in the given namespace, so
            // a repeated MinValue is ignored and one in another namespace is not found.
            XmlElement minValueElement = schemaFieldElement["MinValue", "http://www.tridion.com/ContentManager/5.0"];
            if (minValueElement != null)
            {
                // Unspecified mode keeps the clock time as written and gives a DateTime of kind
                // Unspecified; text that is not a valid XML date throws FormatException.
                _minValue = XmlConvert.ToDateTime(minValueElement.InnerText, XmlDateTimeSerializationMode.Unspecified);
                // The Exclusive attribute must hold true, false, 1 or 0: XmlConvert.ToBoolean
                // throws FormatException on anything else, including the empty string GetAttribute
                // returns for a missing attribute.
                _isMinValueExclusive = XmlConvert.ToBoolean(minValueElement.GetAttribute("Exclusive"));
            }

            XmlElement maxValueElement = schemaFieldElement["MaxValue", "http://www.tridion.com/ContentManager/5.0"];
            if (maxValueElement != null)
            {
                _maxValue = XmlConvert.ToDateTime(maxValueElement.InnerText, XmlDateTimeSerializationMode.Unspecified);
                _isMaxValueExclusive = XmlConvert.ToBoolean(maxValueElement.GetAttribute("Exclusive"));
            }

            XmlElement defaultValueElement = schemaFieldElement["DefaultValue", "http://www.tridion.com/ContentManager/5.0"];
            if (defaultValueElement != null)
            {
                _defaultValue = XmlConvert.ToDateTime(defaultValueElement.InnerText, XmlDateTimeSerializationMode.Unspecified);
            }

            XmlElement patternElement = schemaFieldElement["Pattern", "http://www.tridion.com/ContentManager/5.0"];
            if (patternElement != null)
            {
                _pattern = patternElement.InnerText;
            }

            XmlElement listElement = schemaFieldElement["List", "http://www.tridion.com/ContentManager/5.0"];
            if (listElement != null)
            {
                // Height defaults to 1 when a List is present without a Size element: List with
                // Size 5 gives Height 5, and List alone gives 1.
                int height = 1;
                // Size is a sibling of List under the field element, not a child of it, which is
                // where ListDefinition.WriteToElement appends it.
                XmlElement sizeElement = schemaFieldElement["Size", "http://www.tridion.com/ContentManager/5.0"];
                if (sizeElement != null)
                {
                    height = XmlConvert.ToInt32(sizeElement.InnerText);
                }
                _list = new DateListDefinition();
                _list.ReadFromElement(listElement);
                // Height is assigned after ReadFromElement, so the list keeps the value taken from
                // Size.
                _list.Height = height;
            }
        }
        internal override XmlElement WriteToElement(XmlElement parentElement)
        {
            XmlDocument xmlDoc = parentElement.OwnerDocument;

            XmlElement fieldElement = base.WriteToElement(parentElement);

            // Each setting is appended only when set, in the fixed order MinValue, MaxValue,
            // DefaultValue, Pattern, then Size and List.
            if (_minValue != null)
            {
                XmlElement minValueElement = XmlUtilities.CreateTcmElement(xmlDoc, "MinValue");
                minValueElement.InnerText = XmlConvert.ToString(_minValue.Value, XmlDateTimeSerializationMode.Unspecified);
                // XmlConvert writes the flag as lower-case true or false, which ReadFromElement
                // parses back.
                minValueElement.SetAttribute("Exclusive", XmlConvert.ToString(_isMinValueExclusive));
                fieldElement.AppendChild(minValueElement);
            }

            if (_maxValue != null)
            {
                XmlElement maxValueElement = XmlUtilities.CreateTcmElement(xmlDoc, "MaxValue");
                maxValueElement.InnerText = XmlConvert.ToString(_maxValue.Value, XmlDateTimeSerializationMode.Unspecified);
                maxValueElement.SetAttribute("Exclusive", XmlConvert.ToString(_isMaxValueExclusive));
                fieldElement.AppendChild(maxValueElement);
            }

            if (_defaultValue != null)
            {
                XmlElement defaultValueElement = XmlUtilities.CreateTcmElement(xmlDoc, "DefaultValue");
                defaultValueElement.InnerText = XmlConvert.ToString(_defaultValue.Value, XmlDateTimeSerializationMode.Unspecified);
                fieldElement.AppendChild(defaultValueElement);
            }

            // An empty pattern string is still written, as an empty element, and reads back as an
            // empty string rather than null.
            if (_pattern != null)
            {
                XmlElement patternElement = XmlUtilities.CreateTcmElement(xmlDoc, "Pattern");
                patternElement.InnerText = _pattern;
                fieldElement.AppendChild(patternElement);
            }

            if (_list != null)
            {
                // ListDefinition appends a Size element and then the List element to fieldElement,
                // or nothing when its Type is None.
                _list.WriteToElement(fieldElement);
            }

            return fieldElement;
        }

        /// <summary>
        /// Fixed element name for this kind of field; each definition class here returns its own.
        /// </summary>
        protected override string GetElementName()
        {
            return "DateField";
        }

        #endregion
    }
}
