/*
 * Holds the fixed set of numbers that a number field may offer, on top of the list type and height
 * handled by ListDefinition. It reads and writes the numbers as children of a List element. Entry
 * order follows the document on read and the list on write.
 */
namespace Tridion.ContentManager.ContentManagement.Fields
{
    using System.Collections.Generic;
    using System.Xml;

    using Tridion;

    /// <summary>
    /// Contains the List Definition for a Number Schema Field.
    /// </summary>
    public class NumberListDefinition : ListDefinition
    {
        // Private/internal fields

        #region Private/internal fields

        private IList<double> _entries = new List<double>();
        
        #endregion

        // Constructor

        #region Constructor

        /// <summary>
        /// Instantiates a new NumberListDefinition.
        /// </summary>
        internal NumberListDefinition()
        {
        }
        #endregion

        // Public properties

        #region Public properties

        /// <summary>
        /// Gets the list of Entries.
        /// </summary>
        public IList<double> Entries
        {
            get { return _entries; }
        }

        #endregion

        // Internal methods

        #region Internal methods

        internal override void ReadFromElement(XmlElement listElement)
        {
            base.ReadFromElement(listElement);
            // Every child element is an entry, whatever its name. Each must be a valid XML double,
            // and entries are appended after any already present.
            foreach (XmlElement entryElement in listElement.SelectNodes("*"))
            {
                double entry = XmlConvert.ToDouble(entryElement.InnerText);
                _entries.Add(entry);
            }
        }
        internal override XmlElement WriteToElement(XmlElement parentElement)
        {
            XmlElement listElement = base.WriteToElement(parentElement);
            // Null means the base wrote nothing because Type is None, so no entries are written
            // and null is returned.
            if (listElement != null)
            {
                XmlDocument xmlDoc = parentElement.OwnerDocument;
                foreach (double entry in _entries)
                {
                    XmlElement entryElement = XmlUtilities.CreateTcmElement(xmlDoc, "Entry");
                    // Invariant, round-trippable text, so a value such as 1.25 reads back as the
                    // same double.
                    entryElement.InnerText = XmlConvert.ToString(entry);
                    listElement.AppendChild(entryElement);
                }
            }
            return listElement;
        }
        #endregion
    }
}
