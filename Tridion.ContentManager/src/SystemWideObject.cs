using System.Xml;
using Tridion.ContentManager;
using Tridion.ContentManager.Interop.TDSDefines;
using Tridion.ContentManager.Security;
using Tridion.ContentManager.Workflow;

namespace Tridion.ContentManager
{
    /// <summary>
    /// Abstract base class for system-wide objects: <see cref="User"/>, <see cref="MultimediaType"/>,
    /// <see cref="TemplateType"/> and <see cref="ItemType"/>.
    /// </summary>
    public abstract class SystemWideObject : IdentifiableObject
    {
        #region Constructors
        /// <summary>
        /// Constructor to create a new SystemWideObject.
        /// </summary>
        /// <param name="session">Session instance providing environment to work within</param>
        protected SystemWideObject( Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Constructor for retreiving an existing SystemWideObject.
        /// </summary>
        /// <param name="id">Fully qualified identifier of existing object item</param>
        /// <param name="session">Session instance providing environment to work within</param>
        protected SystemWideObject(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Constructor to create instance of SystemWideObject from MPEL of object
        /// </summary>
        /// <param name="xmlRepresentation">Xml representation of object</param>
        /// <param name="session">Session instance providing environment to work within</param>
        protected SystemWideObject(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
        {
        }
        #endregion Constructors
    }
}
