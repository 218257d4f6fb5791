using System.Xml;

namespace Tridion.ContentManager.ContentManagement
{
	/// <summary>
	/// Folders are used to organize (physically) Components, Pages and subordinate Folders within a publication.
	/// </summary>
	public class Folder : OrganizationalItem
	{
		/// <summary>
		/// Constructor. Use this constructor to create a new Folder.
		/// </summary>
		/// <param name="session">The session to use</param>
		/// <param name="parentId">The Publication to create the Folder in</param>
		public Folder(Session session, TcmUri parentId) : base(session, parentId)
		{
		}

		/// <summary>
		/// Constructor. Use this constructor to create an object representation based on an existing repository item.
		/// </summary>
		/// <param name="id">The TCM URI of the Folder</param>
		/// <param name="session">The session to use</param>
		public Folder(TcmUri id, Session session) : base(id, session)
		{
		}

		/// <summary>
		/// Constructor. Use this constructor to create an object representation from an existing XML representation.
		/// </summary>
		/// <param name="xmlRepresentation">The XML representation of the Folder</param>
		/// <param name="session">The session to use</param>
		public Folder(XmlElement xmlRepresentation, Session session) : base(xmlRepresentation, session)
		{
		}

		/// <summary>
		/// The Schema linked to this Folder.
		/// </summary>
		public Schema LinkedSchema
		{
			get
			{
				return GetPropertyObject<Schema>("LinkedSchema");
			}
			set
			{
				// Setting the LinkedSchema property may rebuild its element and drop the
				// IsMandatory attribute, so the flag is captured first and restored after.
				bool isLinkedSchemaMandatory = this.IsLinkedSchemaMandatory;
				SetProperty("LinkedSchema", value);
				this.IsLinkedSchemaMandatory = isLinkedSchemaMandatory;
			}
		}

		/// <summary>
		/// (Read-Write) Whether the Linked Schema is Mandatory. If true, all subordinate Components to the Folder must use this Schema or a subordinate Schema.
		/// </summary>
		public bool IsLinkedSchemaMandatory
		{
			get
			{
				XmlElement linkedSchemaElement = GetPropertyElement("LinkedSchema", false);

				string mandatoryAttr = linkedSchemaElement.GetAttribute("IsMandatory");
				// A missing attribute means not mandatory; GetAttribute returns an empty string
				// rather than null.
				if (mandatoryAttr.Length == 0)
				{
					return false;
				}
				// XmlConvert accepts only "true", "false", "1" or "0"; other text throws.
				return XmlConvert.ToBoolean(mandatoryAttr);
			}
			set
			{
				XmlElement linkedSchemaElement = GetPropertyElement("LinkedSchema", true);
				// Stored in XML boolean form, "true" or "false".
				linkedSchemaElement.SetAttribute("IsMandatory", XmlConvert.ToString(value));
			}
		}
	}
}
