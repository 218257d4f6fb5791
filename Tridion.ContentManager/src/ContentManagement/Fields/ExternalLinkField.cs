namespace Tridion.ContentManager.ContentManagement.Fields
{
    using System.Xml;

    using Tridion;

    /// <summary>
    /// Stores each link as text and keeps it in the element's XLink href attribute rather than in
    /// inner text.
    /// </summary>
    public class ExternalLinkField : TextField
    {

        // Constructor

        #region Constructor

        /// <summary>
        /// Creates a new ExternalLinkField
        /// </summary>
        /// <param name="schemaFieldElement">The Schema Field Element to use</param>
        /// <param name="session">The Session to use</param>
        internal ExternalLinkField(XmlElement schemaFieldElement, Session session) : base(schemaFieldElement, session)
        {
        }

        #endregion

        #region Private/internal methods

        /// <summary>
        /// Appends to existing values; a missing href adds whatever GetXLinkAttribute returns for
        /// it.
        /// </summary>
        internal override void ReadFromElement(XmlElement parentElement)
        {
            foreach (XmlElement xmlElement in GetFieldElements(parentElement))
            {
                // XLink should be on href
                string link = XmlUtilities.GetXLinkAttribute(xmlElement, "href");
                Values.Add(link);
            }
        }
        internal override void WriteToElement(XmlElement parentElement)
        {
            XmlDocument xmlDoc = parentElement.OwnerDocument;
            string namespaceUri = parentElement.NamespaceURI;

            // Multiple Values: Iterate over the multiple values in the collection
            foreach (string value in Values)
            {
                // One element per value, in list order, in the parent's namespace.
                XmlElement xmlElement = xmlDoc.CreateElement(Name, namespaceUri);
                XmlUtilities.SetXLinkAttribute(xmlElement, "href", value);
                parentElement.AppendChild(xmlElement);
            }

        }
        #endregion
    }
}
