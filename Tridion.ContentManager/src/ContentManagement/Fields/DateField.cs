namespace Tridion.ContentManager.ContentManagement.Fields
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Xml;

    using Tridion;

    /// <summary>
    /// Wraps a Date Field instance on an Item
    /// </summary>
    public class DateField : ItemField
    {
        // Private members

        #region Private members

        private readonly IList<DateTime> _values = new List<DateTime>();

        #endregion

        // Constructor

        #region Constructor

        /// <summary>
        /// Creates a new DateField
        /// </summary>
        /// <param name="schemaFieldElement">The Schema Field Element to use</param>
        /// <param name="session">The Session to use</param>
        internal DateField(XmlElement schemaFieldElement, Session session)
            : base(schemaFieldElement, session)
        {
        }

        #endregion

        // Public properties

        #region Public properties

        /// <summary>
        /// Gets or sets a single value of the Field.
        /// </summary>
        public DateTime Value
        {
            get
            {
                // An empty field reads as DateTime.MinValue, because DateTime cannot be null.
                if (_values.Count == 0)
                {
                    return DateTime.MinValue;
                }
                return _values[0];
            }
            set
            {
                // Setting Value discards all existing values, leaving exactly one.
                _values.Clear();
                _values.Add(value);
            }
        }

        /// <summary>
        /// Gets a list of values of the Field.
        /// </summary>
        public IList<DateTime> Values
        {
            get { return _values; }
        }

        #endregion

        // Private/internal methods

        #region Private/internal methods

        internal override void ReadFromElement(XmlElement parentElement)
        {
            // Iterate over field elements, building up the collection.
            foreach (XmlElement xmlElement in GetFieldElements(parentElement))
            {
                // Unspecified mode keeps the time as written; values are appended without clearing
                // earlier ones.
                DateTime value = XmlConvert.ToDateTime(xmlElement.InnerText, XmlDateTimeSerializationMode.Unspecified);
                _values.Add(value);
            }
        }
        internal override void WriteToElement(XmlElement parentElement)
        {
            XmlDocument xmlDoc = parentElement.OwnerDocument;
            string namespaceUri = parentElement.NamespaceURI;

            // Multiple Values: Iterate over the multiple values in the collection
            foreach (DateTime value in _values)
            {
                XmlElement xmlElement = xmlDoc.CreateElement(Name, namespaceUri);
                // Written in the same Unspecified mode as read, so text survives a read and write
                // unchanged.
                xmlElement.InnerText = XmlConvert.ToString(value, XmlDateTimeSerializationMode.Unspecified);
                parentElement.AppendChild(xmlElement);
            }
        }

        #endregion

        /// <summary>
        /// Returns a human-readable representation of the Field.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (DateTime value in _values)
            {
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                }
                // Uses the current culture's date format, so this text is for display and not for
                // parsing back.
                sb.Append(value.ToString());
            }
            return sb.ToString();
        }
    }
}
