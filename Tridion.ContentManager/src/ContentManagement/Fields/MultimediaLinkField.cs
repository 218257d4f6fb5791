namespace Tridion.ContentManager.ContentManagement.Fields
{
    using System.Xml;

    using Tridion;

    /// <summary>
    /// Wraps a Multimedia link Field instance on an Item
    /// </summary>
    public class MultimediaLinkField : ComponentLinkField
    {
        // Constructor

        #region Constructor

        /// <summary>
        /// Creates a new MultimediaLinkField
        /// </summary>
        /// <param name="schemaFieldElement">The Schema Field Element to use</param>
        /// <param name="session">The Session to use</param>
        internal MultimediaLinkField(XmlElement schemaFieldElement, Session session)
            : base(schemaFieldElement, session)
        {
        }

        #endregion
    }
}
