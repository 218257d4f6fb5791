namespace Tridion.ContentManager.ContentManagement.Fields
{
    using System.Collections.Generic;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Contains the definition of a Text Field.
    /// </summary>
    public abstract class TextField : ItemField
    {
        // Private/internal fields
        #region Private/internal fields
        private readonly IList<string> _values = new List<string>();
        #endregion

        // Constructors
        #region Constructor

        /// <summary>
        /// Creates a new TextField.
        /// </summary>
        /// <param name="schemaFieldElement">The Schema Field element.</param>
        /// <param name="session">The Session.</param>
        protected TextField(XmlElement schemaFieldElement, Session session)
            : base(schemaFieldElement, session)
        {
        }

        #endregion

        // Public properties
        #region Public properties

        /// <summary>
        /// Gets or sets the only Value of the TextField.
        /// </summary>
        public string Value
        {
            get
            {
                // An empty field reads as null.
                if (_values.Count == 0)
                {
                    return null;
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
        /// Gets the list of Values.
        /// </summary>
        public IList<string> Values
        {
            get { return _values; }
        }
        #endregion

        // Private/internal methods
        #region Private/internal methods
        /// <summary>
        /// Returns a human-readable representation of the TextField.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string value in _values)
            {
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                }
                // Values are separated by line breaks, with none before the first value.
                sb.Append(value);
            }
            return sb.ToString();
        }
        #endregion
    }
}
