using System.Xml;
using Tridion.ContentManager.ContentManagement;

namespace Tridion.ContentManager.CommunicationManagement
{
    /// <summary>
    /// Object representing a Structure Group.
    /// </summary>
    public class StructureGroup : OrganizationalItem, IPublishLocation
    {
        /// <summary>
        /// Initializes a new instance of the StructureGroup class
        /// </summary>
        /// <param name="session">Session to use for loading.</param>
        /// <param name="parentId">ItemID of this StructureGroups parent / publication.</param>
        public StructureGroup(Session session, TcmUri parentId)
            : base(session, parentId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the StructureGroup class
        /// </summary>
        /// <param name="id">ItemID of this internal holding a StructureGroup object</param>
        /// <param name="session">Session to use for loading.</param>
        public StructureGroup(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Initializes a new instance of the StructureGroup class
        /// </summary>
        /// <param name="xmlRepresentation">XML representing this StructureGroup.</param>
        /// <param name="session"></param>
        public StructureGroup(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
        {
        }

        /// <summary>
        /// Publish directory path associated with this structure group.
        /// </summary>
        public string Directory
        {
            get { return GetPropertyString("Directory"); }
            set { SetProperty("Directory", value); }
        }

        /// <summary>
        /// Retrieve or change the default page template that is inherited (if <see cref="IsDefaultPageTemplateInherited"/> is true).
        /// </summary>
        public PageTemplate DefaultPageTemplate
        {
            get { return GetPropertyObject<PageTemplate>("DefaultPageTemplate"); }
            set
            {
                SetProperty("DefaultPageTemplate", value);
                // Assigning a template always switches the structure group to a locally defined
                // default, so the value just set is the one used rather than an inherited one.
                IsDefaultPageTemplateInherited = false;
            }
        }

        /// <summary>
        /// Retrieve or change the indication whether the Default Page Tempate is inherited or locally defined.
        /// </summary>
        public bool IsDefaultPageTemplateInherited
        {
            get
            {
                // The false argument is passed when only reading; the element is expected to
                // exist, since a missing one would make GetAttribute fail before the boolean
                // conversion.
                XmlElement linkElement = GetPropertyElement("DefaultPageTemplate", false);
                // XmlConvert accepts only "true", "false", "1" or "0"; an empty or absent
                // attribute throws a FormatException rather than reading as false.
                return XmlConvert.ToBoolean(linkElement.GetAttribute("IsInherited"));
            }
            set
            {
                // The true argument is passed on write so that the link element can carry the flag
                // even before a template has been assigned.
                XmlElement linkElement = GetPropertyElement("DefaultPageTemplate", true);
                linkElement.SetAttribute("IsInherited", XmlConvert.ToString(value));
            }
        }

        /// <summary>
        /// Retrieves the path for publishing this Structure Group. 
        /// If this Structure Group is not marked as a Publish Location, this will return empty.
        /// </summary>
        public string PublishPath
        {
            // Read from the location info section, not from the editable properties, so there is
            // no setter.
            get { return GetInfoString("PublishPath", LocationInfoSection); }
        }

        /// <summary>
        /// Retrieves the full, effective publish path for this Structure Group 
        /// (including the Publish Path of its closest PublishLocation ancestor).
        /// If this Structure Group is not marked as a Publish Location, this will return empty.
        /// </summary>
        public string PublishLocationPath
        {
            get { return GetInfoString("PublishLocationPath", LocationInfoSection); }
        }

        /// <summary>
        /// Retrieves or sets whether this Structure Group is active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                XmlElement activeElement = GetPropertyElement("IsActive", false);
                // ResolvedValue is read instead of the element text, so the getter can differ from
                // what the setter last stored locally.
                return XmlConvert.ToBoolean(activeElement.GetAttribute("ResolvedValue"));
            }
            set { SetProperty("IsActive", value); }
        }

        /// <summary>
        /// Retrieves the publish location URL of this structure group.
        /// </summary>
        public string PublishLocationUrl
        {
            get { return GetInfoString("PublishLocationUrl", LocationInfoSection); }
        }
    }
}
