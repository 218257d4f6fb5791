/*
 * Holds the fixed set of dates that a date field may offer, on top of the list type and height
 * handled by ListDefinition. It reads and writes the dates as child elements of a List element,
 * keeping their order in both directions.
 */
namespace Tridion.ContentManager.ContentManagement.Fields
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    using Tridion;

    /// <summary>
    /// Contains the List Definition for a Date Schema Field.
    /// </summary>
    public class DateListDefinition : ListDefinition
    {
        // Private/internal fields

        #region Private/internal fields

        private IList<DateTime> _entries = new List<DateTime>();
        
        #endregion

        // Constructor

        #region Constructor

        /// <summary>
        /// Instantiates a new DateListDefinition.
        /// </summary>
        internal DateListDefinition()
        {
        }
        #endregion

        // Public properties

        #region Public properties

        /// <summary>
        /// Gets the list of Entries.
        /// </summary>
        public IList<DateTime> Entries
        {
            get { return _entries; }
        }

        #endregion

        // Internal methods

        #region Internal methods

        internal override void ReadFromElement(XmlElement listElement)
        {
            base.ReadFromElement(listElement);
            // Every child element counts as an entry, whatever its name, and each is parsed in
            // Unspecified mode. Entries are appended, so any already in the list stay.
            foreach (XmlElement entryElement in listElement.SelectNodes("*"))
            {
                DateTime entry = XmlConvert.ToDateTime(entryElement.InnerText, XmlDateTimeSerializationMode.Unspecified);
                _entries.Add(entry);
            }
        }
        internal override XmlElement WriteToElement(XmlElement parentElement)
        {
            XmlElement listElement = base.WriteToElement(parentElement);
            // A null element means the base wrote nothing because Type is None; the entries are
            // then left out of the output and null is returned.
            if (listElement != null)
            {
                XmlDocument xmlDoc = parentElement.OwnerDocument;
                foreach (DateTime value in _entries)
                {
                    XmlElement entryElement = XmlUtilities.CreateTcmElement(xmlDoc, "Entry");
                    // Written in Unspecified mode, matching the parse in ReadFromElement, so a
                    // date reads back with the same clock time.
                    entryElement.InnerText = XmlConvert.ToString(value, XmlDateTimeSerializationMode.Unspecified);
                    listElement.AppendChild(entryElement);
                }
            }
            return listElement;
        }
        #endregion
    }
}
