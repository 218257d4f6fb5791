using System.Xml;
using Tridion.ContentManager.ContentManagement.Fields;
using Tridion.ContentManager.Interop.TDSBL;
using Tridion.ContentManager.Workflow;

namespace Tridion.ContentManager.ContentManagement
{
	/// <summary>
	/// Object representing a Component.
	/// </summary>
	public class Component : VersionedItem, IWorkflowItem
	{
		private BinaryContent _binaryContent;

		/// <summary>
		/// Initializes a new instance of the Component class
		/// </summary>
		/// <param name="session">Session to use for loading.</param>
		/// <param name="parentId">ItemID of this Components parent / publication.</param>
		public Component(Session session, TcmUri parentId)
			: base(session, parentId)
		{
		}

		/// <summary>
		/// Initializes a new instance of the Component class
		/// </summary>
		/// <param name="id">ItemID of this internal holding a Component object</param>
		/// <param name="session">Session to use for loading.</param>
		public Component(TcmUri id, Session session)
			: base(id, session)
		{
		}

		/// <summary>
		/// Initializes a new instance of the Component class
		/// </summary>
		/// <param name="xmlRepresentation">XML representing this Component.</param>
		/// <param name="session"></param>
		public Component(XmlElement xmlRepresentation, Session session)
			: base(xmlRepresentation, session)
		{
		}

		/// <summary>
		/// Retrieves whether Component is based on the Tridion for Web Schema.
		/// </summary>
		public bool IsBasedOnTridionWebSchema
		{
			get { return GetPropertyBoolean("IsBasedOnTridionWebSchema"); }
		}

		/// <summary>
		/// Retrieves Component type indicating whether this is a multimedia component.
		/// </summary>
		public ComponentType ComponentType
		{
			get { return GetPropertyEnum<ComponentType>("Type"); }
		}

		/// <summary>
		/// Retrieves or sets this Components MetadataSchema.
		/// </summary>
		public override Schema MetadataSchema
		{
			get { return GetPropertyObject<Schema>("Schema"); }
			// A component's metadata schema is its Schema, so it cannot be set on its own.
			set { throw new Tridion.TridionNotSupportedException(); /*not supported for components*/}
		}

		/// <summary>
		/// Retrieves or sets this Components Schema.
		/// </summary>
		public Schema Schema
		{
			get { return GetPropertyObject<Schema>("Schema"); }
			set { SetProperty("Schema", value); }
		}

		/// <summary>
		/// Retrieves or sets XML content of Component.
		/// </summary>
		public XmlElement Content
		{
			get { return GetPropertyXml("Content"); }
			set { SetProperty("Content", value); }
		}

		/// <summary>
		/// Retrieves binary content of Multimedia Component.
		/// </summary>
		public BinaryContent BinaryContent
		{
			get
			{
				// A non-multimedia component gets null, and any cached instance is dropped in case
				// the type changed.
				if (ComponentType == ComponentType.Multimedia)
				{
					// Built once and reused, so pending edits and uploads survive repeated reads.
					if (_binaryContent == null)
					{
						_binaryContent = new BinaryContent(
							Session,
							GetBLClassName(), (string)Id,
							GetPropertyObject<MultimediaType>("MultimediaType"), 
							GetPropertyBoolean("IsExternalMultimediaFile"),
							GetPropertyString("MultimediaFilename"), 
							GetPropertyInteger("MultimediaFileSize"));
					}
				}
				else
				{
					_binaryContent = null;
				}
				return _binaryContent;
			}
		}

		/// <summary>
		/// Retrieves or sets this Components Approval Status.
		/// </summary>
		public ApprovalStatus ApprovalStatus
		{
			get { return GetPropertyObject<ApprovalStatus>("ApprovalStatus"); }
			set { SetProperty("ApprovalStatus", value); }
		}
	}
}
