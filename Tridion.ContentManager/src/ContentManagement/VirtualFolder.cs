using System.Xml;
using Tridion.ContentManager.Interop.TDSBL;

namespace Tridion.ContentManager.ContentManagement
{
	/// <summary>
	/// Represents a virtual folder (a folder that may contain items of 1 particular type).
	/// </summary>
	public class VirtualFolder : OrganizationalItem
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualFolder"/> class.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="parentId">The parent id.</param>
        public VirtualFolder(Session session, TcmUri parentId) : base(session, parentId)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualFolder"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="session">The session.</param>
        public VirtualFolder(TcmUri id, Session session) : base(id, session)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualFolder"/> class given its XML representation.
        /// </summary>
        /// <param name="xmlRepresentation">The XML representation.</param>
        /// <param name="session">The session.</param>
        public VirtualFolder(XmlElement xmlRepresentation, Session session) : base(xmlRepresentation, session)
        {
        }

		/// <summary>
		/// Gets or sets the schema to which the items contained in this folder should comply.
		/// </summary>
		/// <value>The type schema.</value>
		public Schema TypeSchema
		{
			// Read as a Schema object and written back under the same property name, "TypeSchema";
			// the getter and setter must keep that name in step.
			get { return GetPropertyObject<Schema>("TypeSchema"); }
			set { SetProperty("TypeSchema", value); }
		}

		/// <summary>
		/// Gets or sets the XML configuration data for this virtual folder.
		/// </summary>
		/// <value>The XML configuration of this virtual folder.</value>
		public XmlElement Configuration
		{
			// The configuration is exchanged as an XmlElement under the property name
			// "Configuration", used in both directions.
			get { return GetPropertyXml("Configuration"); }
			set { SetProperty("Configuration", value); }
		}
	}
}
