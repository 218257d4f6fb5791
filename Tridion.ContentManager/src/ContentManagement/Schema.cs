using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tridion.ContentManager.ContentManagement
{
	/// <summary>
	/// Represents a Tridion schema or another XML schema.
	/// </summary>
	public class Schema : VersionedItem
	{
		private const string TridionWebSchemaCacheRegionName = "TridionWebSchema";

		/// <summary>
		/// Initializes a new instance of the <see cref="Schema"/> class.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="parentId">The parent id.</param>
		public Schema(Session session, TcmUri parentId) : base(session, parentId)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Schema"/> class.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="session">The session.</param>
		public Schema(TcmUri id, Session session) : base(id, session)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Schema"/> class given its XML representation.
		/// </summary>
		/// <param name="xmlRepresentation">The XML representation.</param>
		/// <param name="session">The session.</param>
		public Schema(XmlElement xmlRepresentation, Session session) : base(xmlRepresentation, session)
		{
		}

		/// <summary>
		/// Schemas have no metadata schema.
		/// </summary>
		/// <value>Always null; setting it is not supported.</value>
		public override Schema MetadataSchema
		{
			get { return null; }
			// Always throws; schemas never carry a metadata schema.
			set { throw new Tridion.TridionNotSupportedException(); }
		}

		/// <summary>
		/// Schemas have no metadata.
		/// </summary>
		/// <value>Always null; setting it is not supported.</value>
		public override XmlElement Metadata
		{
			get { return null; }
			// Always throws; schemas never carry metadata.
			set { throw new Tridion.TridionNotSupportedException(); }
		}

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get { return GetPropertyString("Description"); }
			set { SetProperty("Description", value); }
		}

		/// <summary>
		/// Gets or sets the purpose of the schema.
		/// </summary>
		/// <value>The purpose.</value>
		public SchemaPurpose Purpose
		{
			get { return GetPropertyEnum<SchemaPurpose>("Purpose"); }
			set { SetProperty("Purpose", value); }
		}

		/// <summary>
		/// Gets or sets the name of the root element.
		/// </summary>
		/// <value>The name of the root element.</value>
		public string RootElementName
		{
			get { return GetPropertyString("RootElementName"); }
			set { SetProperty("RootElementName", value); }
		}

		/// <summary>
		/// Gets or sets the XSD of the schema.
		/// </summary>
		/// <value>The XSD.</value>
		public XmlElement Xsd
		{
			get { return GetPropertyXml("XSD"); }
			set { SetProperty("XSD", value); }
		}

		/// <summary>
		/// Gets a value indicating whether this schema is a Tridion Web Schema.
		/// </summary>
		public bool IsTridionWebSchema
		{
			get { return GetPropertyBoolean("IsTridionWebSchema"); }
		}

		/// <summary>
		/// Gets the namespace URI of the schema.
		/// </summary>
		/// <value>The namespace URI.</value>
		public string NamespaceUri
		{
			get { return GetPropertyString("NamespaceURI"); }
		}

		/// <summary>
		/// Gets the multimedia types allowed by this schema.
		/// </summary>
		/// <value>The allowed multimedia types.</value>
		public IList<MultimediaType> AllowedMultimediaTypes
		{
			get { return GetPropertyObjectList<MultimediaType>("AllowedMultimediaTypes", "AllowedMultimediaType"); }
		}

		/// <summary>
		/// Generates an XML representation of Tridion Web Schema for this schema.
		/// </summary>
		/// <param name="expandEmbeddedFields"> </param>
		/// <returns>XML representation of Tridion Web Schema.</returns>
		internal XmlElement GetTridionWebSchemaXml(bool expandEmbeddedFields)
		{
			XmlDocument doc = null;
			var cache = Session.Cache;
			string key = null;

			// New items are neither looked up in nor keyed for the cache.
			if (!IsNew && cache != null)
			{
				// The key is the Id followed by "/1" for expanded or "/0" for unexpanded fields,
				// so the two forms are cached separately.
				key = string.Format("{0}/{1}", Id, expandEmbeddedFields ? 1 : 0);
				doc = (XmlDocument)cache.Get(TridionWebSchemaCacheRegionName, key);
			}

			if (doc == null)
			{
				Schema schema;

				// If this instance was loaded with the required expansion option,
				// we can use it directly. Otherwise, load a copy with that option
				if ((LoadFlags & LoadFlags.Expanded) != 0 == expandEmbeddedFields)
					schema = this;
				else
				{
					var loadFlags = expandEmbeddedFields ? LoadFlags.Expanded : LoadFlags.None;
					schema = (Schema)Session.GetObject(Id.ToString());
					schema.Load(loadFlags);
				}

				// The conversion input is always the data section of the schema loaded with the
				// requested flag.
				var schemaData = schema.ToXml(XmlSections.Data);
				// Released in the finally block on every path. COM failures surface as
				// KernelException.
				object blObject = GetBLObject(false);
				try
				{
					var blSchema = (Interop.TDSBL.SchemaBLST)blObject;
					string schemaConverted = blSchema.ConvertXSDToFields(UserContext, schemaData.OuterXml, expandEmbeddedFields);
					doc = Tridion.XmlUtilities.GetNewXmlDocument();
					doc.LoadXml(schemaConverted);
				}
				catch (COMException ce)
				{
					throw KernelException.CreateFromCOMException(ce);
				}
				finally
				{
					Session.ReleaseBLObject(blObject);
				}

				if (key != null)
				{
					// Stored under the same region and key, so a later call with the same Id and
					// flag skips the back-end conversion.
					cache.Add(TridionWebSchemaCacheRegionName, key, doc);
				}
			}

			return doc.DocumentElement;
		}
	}
}
