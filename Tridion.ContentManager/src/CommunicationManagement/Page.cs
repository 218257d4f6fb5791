using System;
using System.Collections.Generic;
using System.Xml;

using Tridion.ContentManager.ContentManagement;
using Tridion.ContentManager.Interop.TDSBL;

using Tridion.ContentManager.Interop.TDSDefines;
using Tridion.ContentManager.Security;
using Tridion.Logging;
using Tridion.ContentManager.Workflow;

namespace Tridion.ContentManager.CommunicationManagement
{
    /// <summary>
    /// Represents a Page.
    /// </summary>
    public class Page : VersionedItem, IWorkflowItem, IPublishLocation
    {
        private IList<ComponentPresentation> _componentPresentations;

        #region Constructors
        /// <summary>
        /// Constructor to create a new Page.
        /// </summary>
        /// <param name="session">Session instance providing environment to work within</param>
        /// <param name="parentId"><link Tridion.ContentManager.CommunicationManagement.Folder, Folder> identifier of
        /// object where this new Page should be stored when saved</param>
        public Page(Session session, TcmUri parentId)
            : base(session, parentId)
        {
        }

        /// <summary>
        /// Constructor for retreiving an existing Page.
        /// </summary>
        /// <param name="id">Fully qualified identifier of existing Page item</param>
        /// <param name="session">Session instance providing environment to work within</param>
        public Page(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Constructor to create Page instance from MPEL of Page.
        /// </summary>
        /// <param name="xmlRepresentation">Xml representation of Page</param>
        /// <param name="session">Session instance providing environment to work within</param>
        public Page(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
        {
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Name of the file that this Page represents.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes, during creation<br/>throws <exception cref="InvalidOperationException">InvalidOperationException</exception>
        /// when value is different one than has already been set previously.
        /// Use <link Page.MovePage, MovePage> or <link Page.CopyPage, CopyPage>.</para>
        /// </summary>
        public string FileName
        {
            get
            {
                return GetPropertyString("FileName");
            }
            set
            {
                SetProperty("FileName", value);
            }
        }

        /// <summary>
        /// Page template to be used for this Page.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public PageTemplate PageTemplate
        {
            get
            {
                return GetPropertyObject<PageTemplate>("PageTemplate");
            }
            set
            {
                // Setting an explicit template also turns inheritance off, so writing the template
                // this way cannot leave the flag set to inherited.
                SetProperty("PageTemplate", value);
                IsPageTemplateInherited = false;
            }
        }

        /// <summary>
        /// Set if the <link Page.PageTemplate, PageTemplate> should be inherited from <link StructureGroup, structure group>.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public bool IsPageTemplateInherited
        {
            get
            {
                XmlElement xmlElemPageTemplate = GetPropertyElement("PageTemplate", false);
                // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0"; a missing
                // IsInherited attribute reads as empty and throws FormatException.
                return XmlConvert.ToBoolean(xmlElemPageTemplate.GetAttribute("IsInherited"));
            }

            set
            {
                XmlElement xmlElemPageTemplate = GetPropertyElement("PageTemplate", true);
                // XmlConvert writes lowercase "true" or "false", which the getter reads back.
                xmlElemPageTemplate.SetAttribute("IsInherited", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Component presentations on this Page.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	no, use <link Page.AddComponentPresentation, AddComponentPresentation> and <link Page.RemoveComponentPresentation, RemoveComponentPresentation>.</para>
        /// </summary>
        public IList<ComponentPresentation> ComponentPresentations
        {
            get
            {
                // Built once from the loaded XML and cached; changes to the XML after the first
                // read are not reflected in this list.
                if (_componentPresentations == null)
                {
                    XmlElement xmlElemComponentPresentationsElement = GetPropertyElement("ComponentPresentations", false);
                    // Every child element counts as a component presentation, whatever its name.
                    XmlNodeList xmlNodeListComponentPresentations = xmlElemComponentPresentationsElement.SelectNodes("*");
                    // Pre-sized to the node count, since one entry is added per element.
                    _componentPresentations = new List<ComponentPresentation>(xmlNodeListComponentPresentations.Count);

                    foreach (XmlElement xmlElemComponentPresentation in xmlNodeListComponentPresentations)
                    {
                        _componentPresentations.Add(new ComponentPresentation(xmlElemComponentPresentation, Session));
                    }
                }

                return _componentPresentations;
            }
        }

        /// <summary>
        /// Path of publication where Page was published to.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	no</para>
        /// </summary>
        public string PublishPath
        {
            get
            {
                // Get string from LocationInfoSection
                return GetInfoString("PublishPath", LocationInfoSection);
            }
        }

        #region IWorkflowItem Members
        /// <summary>
        /// Approval Status. Only setter provided, use <link ApprovalStatus.GetApprovalStatus, ApprovalStatus.GetApprovalStatus> to retrieve value.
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
        #endregion

        #region IPublishLocation Members

        /// <summary>
        /// Absolute publish locations path (including locationUrl, but can be null e.g. for multimedia).
        /// <para>Readable:	yes</para>
        /// <para>Writable:	no</para>
        /// </summary>
        public string PublishLocationPath
        {
            // Can be null, for example for multimedia, as the documentation above says.
            get { return GetInfoString("PublishLocationPath", LocationInfoSection); }
        }

        /// <summary>
        /// Absolute publish locations Url (can be null).
        /// <para>Readable:	yes</para>
        /// <para>Writable:	no</para>
        /// </summary>
        public string PublishLocationUrl
        {
            get { return GetInfoString("PublishLocationUrl", LocationInfoSection); }
        }
        #endregion
        #endregion Public Properties
    }
}
