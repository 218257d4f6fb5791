using System.Xml;
using Tridion.ContentManager.Interop.TDSBL;

namespace Tridion.ContentManager.CommunicationManagement
{
    /// <summary>
    /// Object representing a Template Building Block.
    /// </summary>
    public class TemplateBuildingBlock : Template
    {
        /// <summary>
        /// Initializes a new instance of the TemplateBuildingBlock class
        /// </summary>
        /// <param name="session">Session to use for loading.</param>
        /// <param name="parentId">ItemID of this TemplateBuildingBlocks parent / publication.</param>
        public TemplateBuildingBlock(Session session, TcmUri parentId)
            : base(session, parentId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the TemplateBuildingBlock class
        /// </summary>
        /// <param name="id">ItemID of this internal holding a TemplateBuildingBlock object</param>
        /// <param name="session">Session to use for loading.</param>
        public TemplateBuildingBlock(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Initializes a new instance of the TemplateBuildingBlock class
        /// </summary>
        /// <param name="xmlRepresentation">XML representing this TemplateBuildingBlock.</param>
        /// <param name="session"></param>
        public TemplateBuildingBlock(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
        {
        }
    }
}
