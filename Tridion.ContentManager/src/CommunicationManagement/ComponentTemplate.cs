using System;
using System.Collections.Generic;
using System.Xml;
using Tridion.ContentManager.ContentManagement;
using Tridion.ContentManager.Interop.TDSDefines;
using Tridion.ContentManager.Workflow;

namespace Tridion.ContentManager.CommunicationManagement
{
    /// <summary>
    /// Represents a ComponentTemplate
    /// </summary>
    public class ComponentTemplate : Template, IWorkflowItem
    {
        #region Constructors
        /// <summary>
        /// Constructor to create a new ComponentTemplate.
        /// </summary>
        /// <param name="session">Session instance providing environment to work within</param>
        /// <param name="parentId"><link Tridion.ContentManager.ContentManagement.Repository, Publication> identifier of
        /// object where this new ComponentTemplate should be stored when saved</param>
        public ComponentTemplate(Session session, TcmUri parentId)
            : base(session, parentId)
        {
        }

        /// <summary>
        /// Constructur for retreiving an existing ComponentTemplate.
        /// </summary>
        /// <param name="id">Fully qualified identifier of existing ComponentTemplate item</param>
        /// <param name="session">Session instance providing environment to work within</param>
        public ComponentTemplate(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Constructor to create instance of ComponentTemplate from MPEL of ComponentTemplate
        /// </summary>
        /// <param name="xmlRepresentation">Xml representation of ComponentTemplate</param>
        /// <param name="session">Session instance providing environment to work within</param>
        public ComponentTemplate(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
        {
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// IsRepositoryPublishable
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public bool IsRepositoryPublishable
        {
            get
            {
                return GetPropertyBoolean("IsRepositoryPublishable");
            }
            set
            {
                SetProperty("IsRepositoryPublishable", value);
            }
        }

        /// <summary>
        /// AllowOnPage
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public bool AllowOnPage
        {
            get
            {
                return GetPropertyBoolean("AllowOnPage");
            }
            set
            {
                SetProperty("AllowOnPage", value);
            }
        }

        /// <summary>
        /// Dynamic Template for this Template as a String.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public string DynamicTemplate
        {
            get
            {
                // The dynamic template shares the Content element with PublisherScript, stored in
                // a sibling DynamicTemplate child.
                XmlElement xmlElemContent = GetPropertyElement("Content", false);
                XmlElement xmlElemDynamicTemplate =
                    xmlElemContent["DynamicTemplate", "http://www.tridion.com/ContentManager/5.0"];
                // Do not return null ever, same as other string properties.
                if (xmlElemDynamicTemplate == null) return string.Empty;

                string script = xmlElemDynamicTemplate.InnerText;
                // Includes are expanded only when the object was loaded with the Expanded flag;
                // otherwise the raw script with its xsl:include elements is returned.
                if (!string.IsNullOrEmpty(script) && ((LoadFlags & LoadFlags.Expanded) != 0))
                {
                    XmlDocument xslDocument = XmlUtilities.GetNewXmlDocument();
                    // The script must be well-formed XML when expansion applies, or LoadXml
                    // throws.
                    xslDocument.LoadXml(script);
                    script = ExpandXsltIncludes(xslDocument).OuterXml;
                }

                return script;
            }
            set
            {
                CommonUtilities.AssertArgumentNotNull(value, "DynamicTemplate");

                // Created or fetched for writing, since the DynamicTemplate child may need to be
                // appended.
                XmlElement contentElem = GetPropertyElement("Content", true);
                XmlDocument xmlDocument = contentElem.OwnerDocument;
                XmlElement dynamicTemplateElem =
                    contentElem["DynamicTemplate", "http://www.tridion.com/ContentManager/5.0"];
                // There is no DynamicTemplate element yet, create it.
                if (dynamicTemplateElem == null)
                {
                    dynamicTemplateElem = XmlUtilities.CreateTcmElement(xmlDocument, "DynamicTemplate");
                    contentElem.AppendChild(dynamicTemplateElem);
                }

                // The setter always stores the text as given; expansion happens only in the
                // getter.
                dynamicTemplateElem.InnerText = value;
            }
        }

        /// <summary>
        /// Outputformat to be used in the HTTP-response from this Template. (not localized)
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public string OutputFormat
        {
            get
            {
                return GetPropertyString("OutputFormat");
            }
            set
            {
                SetProperty("OutputFormat", value);
            }
        }

        /// <summary>
        /// Priority (not localized)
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

        /// <summary>
        /// Related Schemas for this Template.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	no</para>
        /// </summary>
        public IList<Schema> RelatedSchemas
        {
            get
            {
                // Both the container element name and the item element name are needed to read the
                // list.
                return GetPropertyObjectList<Schema>("RelatedSchemas", "RelatedSchema");
            }
        }

        /// <summary>
        /// TrackingCategories
        /// <para>Readable:	yes</para>
        /// <para>Writable:	no</para>
        /// </summary>
        public IList<Category> TrackingCategories
        {
            get
            {
                return GetPropertyObjectList<Category>("TrackingCategories", "TrackingCategory");
            }
        }

        /// <summary>
        /// Approval Status. Only setter provided, use <link ApprovalStatus.GetApprovalStatus, ApprovalStatus.GetApprovalStatus> to retrieve value.
        /// <para>Readable:	no</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public ApprovalStatus ApprovalStatus
        {
            get
            {
                // The getter is present, but the documentation above directs readers to
                // ApprovalStatus.GetApprovalStatus.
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
