using System.Collections.Generic;
using System.Xml;

using Tridion.ContentManager.Interop.TDSBL;
using Tridion.ContentManager.ContentManagement;
using Tridion.ContentManager.Workflow;

namespace Tridion.ContentManager.CommunicationManagement
{
    /// <summary>
    /// Represents a PublicationTarget.
    /// </summary>
    public class PublicationTarget : SystemWideObject
    {
        /// <summary>
        /// Cached on the first read and never written back, so adding to this list does not change
        /// the stored Destinations XML.
        /// </summary>
        private IList<Destination> _destinations;

        #region Constructors
        /// <summary>
        /// Constructor to create a new PublicationTarget.
        /// </summary>
        /// <param name="session">Session instance providing environment to work within</param>
        public PublicationTarget(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Constructur for retreiving an existing PublicationTarget.
        /// </summary>
        /// <param name="id">Fully qualified identifier of existing PublicationTarget item</param>
        /// <param name="session">Session instance providing environment to work within</param>
        public PublicationTarget(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Constructor to create instance of PublicationTarget from MPEL of PublicationTarget.
        /// </summary>
        /// <param name="xmlRepresentation">Xml representation of PublicationTarget</param>
        /// <param name="session">Session instance providing environment to work within</param>
        public PublicationTarget(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
        {
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Description of this PublicationTarget
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public string Description
        {
            get
            {
                return GetPropertyString("Description");
            }
            set
            {

                SetProperty("Description", value);
            }
        }

        /// <summary>
        /// Publications that use this PublicationTarget.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	no</para>
        /// </summary>
        public IList<Publication> Publications
        {
            get
            {
                return GetPropertyObjectList<Publication>("Publications", "Publication");
            }
        }

        /// <summary>
        /// TargetTypes for this PublicationTarget.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	no</para>
        /// </summary>
        public IList<TargetType> TargetTypes
        {
            get
            {
                return GetPropertyObjectList<TargetType>("TargetTypes", "TargetType");
            }
        }

        /// <summary>
        /// Destinations to publish content to.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public IList<Destination> Destinations
        {
            get
            {
                if (_destinations == null)
                {
                    _destinations = new List<Destination>();
                    // Used for the tcm: prefix in the ProtocolFields query below.
                    XmlNamespaceManager lNamespaceManager = XmlUtilities.GetNamespaceManager();

                    XmlElement xmlElemPTDestinationsElement = GetPropertyElement("Destinations", false);

                    // Each child element becomes one Destination, kept in document order.
                    foreach (XmlElement destinationElement in xmlElemPTDestinationsElement.SelectNodes("*"))
                    {
                        // Only the first element inside ProtocolFields is kept; when there is none
                        // the value is null.
                        XmlElement protocolFieldsElement = (XmlElement)destinationElement.SelectSingleNode(
                            "tcm:ProtocolFields/*", lNamespaceManager);

                        // Title and Protocol are required children here; if either is missing the
                        // indexer returns null and this line throws.
                        Destination destination = new Destination(
                            destinationElement["Title", "http://www.tridion.com/ContentManager/5.0"].InnerText,
                            (Schema)Session.GetObject(
                                destinationElement["Protocol", "http://www.tridion.com/ContentManager/5.0"]
                                ),
                                protocolFieldsElement);

                        _destinations.Add(destination);
                    }
                }

                return _destinations;
            }
        }

        /// <summary>
        /// Language to use when linking from a Resolving Link Tag. (not localized)
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public string TargetLanguage
        {
            get
            {
                // The stored property name is "ScriptingLanguage", not TargetLanguage.
                return GetPropertyString("ScriptingLanguage");
            }
            set
            {
                SetProperty("ScriptingLanguage", value);
            }
        }

        /// <summary>
        /// DefaultCodePage to use when Output-format is not supplied for <link ComponentTemplate, ComponentTemplate>.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public int DefaultCodePage
        {
            get
            {
                return GetPropertyInteger("DefaultCodePage");
            }
            set
            {
                SetProperty("DefaultCodePage", value);
            }
        }

        /// <summary>
        /// The minimal required approval status of this PublicationTarget. Only setter provided, use <link ApprovalStatus.GetApprovalStatus, ApprovalStatus.GetApprovalStatus> to retrieve value.
        /// <para>Readable:	no</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public ApprovalStatus MinApprovalStatus
        {
            get
            {
                return GetPropertyObject<ApprovalStatus>("MinApprovalStatus");
            }
            set
            {
                SetProperty("MinApprovalStatus", value);
            }
        }

        /// <summary>
        /// Priority of this PublicationTarget relative to other publication targets (not localized)
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public int Priority
        {
            get
            {
                return GetPropertyInteger("Priority");
            }
            set
            {
                SetProperty("Priority", value);
            }
        }
        #endregion Public Properties
    }
}
