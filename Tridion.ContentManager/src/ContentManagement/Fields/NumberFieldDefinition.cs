/*
 * Holds the settings of a number schema field: optional lower and upper bounds with exclusive
 * flags, a default value, a pattern, total and fraction digit counts, and an optional list of
 * allowed numbers. ReadFromElement fills them from the schema field XML after the base class has
 * read its part. WriteToElement appends them in a fixed order after the base class has created the
 * field element. A null setting marks an absent element and is not written, and an element missing
 * on read leaves its field as it was. Numbers go through XmlConvert, so their text form does not
 * depend on the current culture.
 */
namespace Tridion.ContentManager.ContentManagement.Fields
{
    using System.Xml;

    using Tridion;

    /// <summary>
    /// Contains the definition of a Number Schema Field.
    /// </summary>
    public class NumberFieldDefinition : ItemFieldDefinition
    {
        // Private/internal fields

        #region Private/internal fields

        private bool _isMinValueExclusive;
        /// <summary>
        /// Written only as the Exclusive attribute of MaxValue, so the flag is lost on write
        /// whenever _maxValue is null; the minimum flag depends on _minValue in the same way.
        /// </summary>
        private bool _isMaxValueExclusive;
        private double? _minValue;
        private double? _maxValue;
        private double? _defaultValue;
        private string _pattern;
        /// <summary>
        /// Null means no TotalDigits element. The value is copied as it is and is not checked here
        /// against FractionDigits or the bounds.
        /// </summary>
        private int? _totalDigits;
        private int? _fractionDigits;
        /// <summary>
        /// Null until a List element is read or the List getter is called.
        /// </summary>
        private NumberListDefinition _list;

        #endregion

        // Constructors

        #region Constructors

        /// <summary>
        /// Instantiates a new NumberFieldDefinition with the given name.
        /// </summary>
        /// <param name="name">Field Name</param>
        public NumberFieldDefinition(string name) : base(name)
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
        public double? MinValue
        {
            // Setting null also drops IsMinValueExclusive from the written XML, because the flag
            // is written only on the MinValue element.
            get { return _minValue; }
            set { _minValue = value; }
        }

        /// <summary>
        /// Gets or sets the Maximum Value.
        /// </summary>
        public double? MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        /// <summary>
        /// Gets or sets the Default Value.
        /// </summary>
        public double? DefaultValue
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
        /// Gets or sets the Number of Total Digits.
        /// </summary>
        public int? TotalDigits
        {
            get { return _totalDigits; }
            set { _totalDigits = value; }
        }

        /// <summary>
        /// Gets or sets the Number of Fraction Digits.
        /// </summary>
        public int? FractionDigits
        {
            get { return _fractionDigits; }
            set { _fractionDigits = value; }
        }

        /// <summary>
        /// Gets the Field's List Definition.
        /// </summary>
        public NumberListDefinition List
        {
            get
            {
                // Created on first access so callers can fill Entries directly; from then on
                // WriteToElement passes it to ListDefinition, which writes nothing for Type None.
                if (_list == null)
                {
                    _list = new NumberListDefinition();
                }
                return _list;
            }
        }

        #endregion

        // Internal methods

        #region Private/internal methods

        internal override void ReadFromElement(XmlElement schemaFieldElement, Session session)
        {
            // The base part is read first. Each setting below is a direct child of the same field
            // element, taken as the first child with that name in the ContentManager 5.0
            // namespace.
            base.ReadFromElement(schemaFieldElement, session);

            XmlElement minValueElement = schemaFieldElement["MinValue", "http://www.tridion.com/ContentManager/5.0"];
            if (minValueElement != null)
            {
                _minValue = XmlConvert.ToDouble(minValueElement.InnerText);
                // The Exclusive attribute must read true, false, 1 or 0; a missing attribute gives
                // an empty string, which XmlConvert.ToBoolean rejects with FormatException.
                _isMinValueExclusive = XmlConvert.ToBoolean(minValueElement.GetAttribute("Exclusive"));
            }

            XmlElement maxValueElement = schemaFieldElement["MaxValue", "http://www.tridion.com/ContentManager/5.0"];
            if (maxValueElement != null)
            {
                _maxValue = XmlConvert.ToDouble(maxValueElement.InnerText);
                _isMaxValueExclusive = XmlConvert.ToBoolean(maxValueElement.GetAttribute("Exclusive"));
            }

            XmlElement defaultValueElement = schemaFieldElement["DefaultValue", "http://www.tridion.com/ContentManager/5.0"];
            if (defaultValueElement != null)
            {
                _defaultValue = XmlConvert.ToDouble(defaultValueElement.InnerText);
            }

            XmlElement patternElement = schemaFieldElement["Pattern", "http://www.tridion.com/ContentManager/5.0"];
            if (patternElement != null)
            {
                _pattern = patternElement.InnerText;
            }

            XmlElement totalDigitsElement = schemaFieldElement["TotalDigits", "http://www.tridion.com/ContentManager/5.0"];
            if (totalDigitsElement != null)
            {
                // Must be an integer in Int32 range, or XmlConvert throws FormatException or
                // OverflowException; FractionDigits below follows the same rule.
                _totalDigits = XmlConvert.ToInt32(totalDigitsElement.InnerText);
            }

            XmlElement fractionDigitsElement = schemaFieldElement["FractionDigits", "http://www.tridion.com/ContentManager/5.0"];
            if (fractionDigitsElement != null)
            {
                _fractionDigits = XmlConvert.ToInt32(fractionDigitsElement.InnerText);
            }

            XmlElement listElement = schemaFieldElement["List", "http://www.tridion.com/ContentManager/5.0"];
            if (listElement != null)
            {
                // Default height when List is present without a Size element: List alone gives
                // Height 1, and List with Size 4 gives 4.
                int height = 1;
                // Size sits beside List under the field element, which is where
                // ListDefinition.WriteToElement puts it.
                XmlElement sizeElement = schemaFieldElement["Size", "http://www.tridion.com/ContentManager/5.0"];
                if (sizeElement != null)
                {
                    height = XmlConvert.ToInt32(sizeElement.InnerText);
                }
                _list = new NumberListDefinition();
                _list.ReadFromElement(listElement);
                // Set after ReadFromElement so the list keeps the height taken from Size.
                _list.Height = height;
            }
        }
        internal override XmlElement WriteToElement(XmlElement parentElement)
        {
            XmlDocument xmlDoc = parentElement.OwnerDocument;

            XmlElement fieldElement = base.WriteToElement(parentElement);

            // Output order is MinValue, MaxValue, DefaultValue, Pattern, TotalDigits,
            // FractionDigits, then Size and List, each only when set.
            if (_minValue != null)
            {
                XmlElement minValueElement = XmlUtilities.CreateTcmElement(xmlDoc, "MinValue");
                minValueElement.InnerText = XmlConvert.ToString(_minValue.Value);
                minValueElement.SetAttribute("Exclusive", XmlConvert.ToString(_isMinValueExclusive));
                fieldElement.AppendChild(minValueElement);
            }

            if (_maxValue != null)
            {
                XmlElement maxValueElement = XmlUtilities.CreateTcmElement(xmlDoc, "MaxValue");
                maxValueElement.InnerText = XmlConvert.ToString(_maxValue.Value);
                maxValueElement.SetAttribute("Exclusive", XmlConvert.ToString(_isMaxValueExclusive));
                fieldElement.AppendChild(maxValueElement);
            }

            if (_defaultValue != null)
            {
                XmlElement defaultValueElement = XmlUtilities.CreateTcmElement(xmlDoc, "DefaultValue");
                defaultValueElement.InnerText = XmlConvert.ToString(_defaultValue.Value);
                fieldElement.AppendChild(defaultValueElement);
            }

            // An empty pattern is still written and reads back as an empty string, not null.
            if (_pattern != null)
            {
                XmlElement patternElement = XmlUtilities.CreateTcmElement(xmlDoc, "Pattern");
                patternElement.InnerText = _pattern;
                fieldElement.AppendChild(patternElement);
            }

            if (_totalDigits != null)
            {
                XmlElement totalDigitsElement = XmlUtilities.CreateTcmElement(xmlDoc, "TotalDigits");
                totalDigitsElement.InnerText = XmlConvert.ToString(_totalDigits.Value);
                fieldElement.AppendChild(totalDigitsElement);
            }

            if (_fractionDigits != null)
            {
                XmlElement fractionDigitsElement = XmlUtilities.CreateTcmElement(xmlDoc, "FractionDigits");
                fractionDigitsElement.InnerText = XmlConvert.ToString(_fractionDigits.Value);
                fieldElement.AppendChild(fractionDigitsElement);
            }

            if (_list != null)
            {
                // Appends Size and List to fieldElement, or nothing when the list's Type is None.
                _list.WriteToElement(fieldElement);
            }

            return fieldElement;
        }

        /// <summary>
        /// Fixed element name for this kind of field.
        /// </summary>
        protected override string GetElementName()
        {
            return "NumberField";
        }

        #endregion
    }
}
