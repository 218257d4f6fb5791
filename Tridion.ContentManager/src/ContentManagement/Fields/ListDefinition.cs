namespace Tridion.ContentManager.ContentManagement.Fields
{
    using System;
    using System.Xml;

    using Tridion;

    /// <summary>
    /// Contains the List Definition for a Text Schema Field.
    /// </summary>
    public class ListDefinition
    {
        // Private/internal fields

        #region Private/internal fields

        private ListType _type;
        /// <summary>
        /// Not read by this class; owners set it from the field's Size element, and
        /// WriteToElement writes it back as that Size element.
        /// </summary>
        private int _height;

        #endregion

        // Constructor

        #region Constructor

        /// <summary>
        /// Instantiates a new ListDefinition.
        /// </summary>
        internal ListDefinition()
        { }

        #endregion

        // Public properties

        #region Public properties

        /// <summary>
        /// Gets or sets the Type of List.
        /// </summary>
        public ListType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Gets or sets the Height of the List.
        /// </summary>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }
        #endregion

        // Internal methods

        #region Private/internal methods

        internal virtual void ReadFromElement(XmlElement listElement)
        {
            // Matching is case-insensitive, so "select" and "Select" both parse; a missing
            // attribute gives an empty string, which Enum.Parse rejects with ArgumentException.
            string typeString = listElement.GetAttribute("Type");
            _type = (ListType)Enum.Parse(typeof(ListType), typeString, true);
        }
        /// <summary>
        /// Returns null and writes nothing for ListType.None, so callers must check the result
        /// before adding entries.
        /// </summary>
        internal virtual XmlElement WriteToElement(XmlElement parentElement)
        {
            if (_type == ListType.None)
                return null;

            XmlDocument xmlDoc = parentElement.OwnerDocument;

            XmlElement listElement = XmlUtilities.CreateTcmElement(xmlDoc, "List");
            // The type is written in lower case, for example Checkbox becomes "checkbox";
            // ReadFromElement accepts this because its parse ignores case.
            string typeString = _type.ToString().ToLower();
            listElement.SetAttribute("Type", typeString);
            XmlElement sizeElement = XmlUtilities.CreateTcmElement(xmlDoc, "Size");
            sizeElement.InnerText = XmlConvert.ToString(_height);
            parentElement.AppendChild(sizeElement);
            parentElement.AppendChild(listElement);
            return listElement;
        }

        #endregion
    }
}
