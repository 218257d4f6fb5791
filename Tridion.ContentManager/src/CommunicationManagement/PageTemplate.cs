using Tridion.ContentManager.CommunicationManagement;
using Tridion.ContentManager.Interop.TDSDefines;
using System.Xml;
using Tridion.ContentManager.Workflow;

namespace Tridion.ContentManager.CommunicationManagement
{
    /// <summary>
    /// Represents a PageTemplate.
    /// </summary>
    public class PageTemplate : Template, IWorkflowItem
    {
        #region Constructors
        /// <summary>
        /// Constructor to create a new PageTemplate.
        /// </summary>
        /// <param name="session">Session instance providing environment to work within</param>
        /// <param name="parentId">
        /// <link Tridion.ContentManager.ContentManagement.Repository, Publication> identifier
        /// of object where this new PageTemplate should be stored when saved</param>
        public PageTemplate(Session session, TcmUri parentId)
            : base(session, parentId)
        {
        }

        /// <summary>
        /// Constructur for retreiving an existing PageTemplate.
        /// </summary>
        /// <param name="id">Fully qualified identifier of existing Page item</param>
        /// <param name="session">Session instance providing environment to work within</param>
        public PageTemplate(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Constructor to create instance of PageTemplate from MPEL of PageTemplate.
        /// </summary>
        /// <param name="xmlRepresentation">Xml representation of PageTemplate</param>
        /// <param name="session">Session instance providing environment to work within</param>
        public PageTemplate(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
        {
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// FileExtension to use when Output-format is not supplied for <link ComponentTemplate, ComponentTemplate>.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public string FileExtension
        {
            get
            {
                // Used when a component template supplies no output format, according to the
                // documentation above.
                return GetPropertyString("FileExtension");
            }
            set
            {
                SetProperty("FileExtension", value);
            }
        }

        /// <summary>
        /// Approval status. Only setter provided, use <link ApprovalStatus.GetApprovalStatus, ApprovalStatus.GetApprovalStatus> to retrieve value.
        /// <para>Readable:	no</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public ApprovalStatus ApprovalStatus
        {
            get
            {
                return GetPropertyObject<ApprovalStatus>("ApprovalStatus");
            }
            set
            {
                SetProperty("ApprovalStatus", value);
            }
        }
        #endregion Public Properties
    }
}
