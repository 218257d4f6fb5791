using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Tridion.ContentManager.ContentManagement.Fields;
using Tridion.Localization;

namespace Tridion.ContentManager.ContentManagement.Fields
{
	/// <summary>
	/// Represents a structured set of metadata or content fields.
	/// </summary>
	/// <remarks>
	/// An <see cref="ItemFields">ItemFields</see> has all fields that are defined in the associated <see cref="Schema">Schema</see> object.<br/>
	/// For each of these fields, a <see cref="ItemField">ItemField</see> object is created.
	/// </remarks>
	public class ItemFields : IEnumerable<ItemField>
	{
		private Session _session;
		private string _rootElementName;
		private string _namespaceUri;
		private IList<ItemField> _fields = new List<ItemField>();
		private IDictionary<string, ItemField> _fieldsByName = new Dictionary<string, ItemField>();

		/// <summary>
		/// Constructor, for creating a new set of fields.
		/// </summary>
		/// <param name="schema">The schema to use for this ItemFields set</param>
		public ItemFields(Schema schema)
		{
			// Starts with no content: every schema field is created but nothing is read.
			CommonUtilities.AssertArgumentNotNull(schema, "schema");

			_session = schema.Session;
			_rootElementName = schema.RootElementName;
			_namespaceUri = schema.NamespaceUri;

			XmlElement schemaFieldsElement = GetSchemaFieldsElement(schema);
			InitializeFields(schemaFieldsElement, null);
		}

		/// <summary>
		/// Constructor, for reading a set of fields from an existing XML element.
		/// </summary>
		/// <param name="rootElement">The root element to get the information from</param>
		/// <param name="schema">The schema to use for this ItemFields set</param>
		public ItemFields(XmlElement rootElement, Schema schema)
		{
			CommonUtilities.AssertArgumentNotNull(rootElement, "rootElement");
			CommonUtilities.AssertArgumentNotNull(schema, "schema");

			_session = schema.Session;
			_rootElementName = rootElement.LocalName;
			_namespaceUri = rootElement.NamespaceURI;

			// The content namespace must equal the schema's, otherwise fields would be matched
			// against the wrong definitions.
			if (_namespaceUri != schema.NamespaceUri)
			{
				throw new KernelException(new LocalizableMessage("msgUnexpectedNamespaceURI", new object[] { _namespaceUri, schema.NamespaceUri }), TcmErrorCode.UnexpectedRootElement, LogCategory.Data);
			}
			// "Metadata" is accepted as root for any schema; it selects the metadata field
			// definitions instead of the content ones.
			if (_rootElementName != "Metadata" && _rootElementName != schema.RootElementName)
			{
				throw new KernelException(new LocalizableMessage("msgUnexpectedRootElement_Expected", new object[] { _rootElementName, schema.RootElementName }), TcmErrorCode.UnexpectedRootElement, LogCategory.Data);
			}

			XmlElement schemaFieldsElement = GetSchemaFieldsElement(schema);
			InitializeFields(schemaFieldsElement, rootElement);
		}

		/// <summary>
		/// Constructor, for creating an embedded schema field.
		/// </summary>
		/// <param name="embeddedFieldName">The name of this embedded schema field</param>
		/// <param name="namespaceUri">The namespace URI of this embedded schema field</param>
		/// <param name="embeddedSchemaFieldsElement">The embedded schema fields element to get the information from</param>
		/// <param name="contentContainer">The element containing the field values, or null</param>
		/// <param name="session">The session to use</param>
		internal ItemFields(string embeddedFieldName, string namespaceUri, XmlElement embeddedSchemaFieldsElement, XmlElement contentContainer, Session session)
		{
			// Embedded sets take their root name and namespace from the caller, not from a schema.
			_session = session;
			_rootElementName = embeddedFieldName;
			_namespaceUri = namespaceUri;
			InitializeFields(embeddedSchemaFieldsElement, contentContainer);
		}

		/// <summary>
		/// The number of fields in this container
		/// </summary>
		public int Count
		{
			get
			{
				return _fields.Count;
			}
		}

		/// <summary>
		/// Tests if a field if present in this container
		/// </summary>
		/// <param name="fieldName">The name of the field</param>
		/// <returns>True if the field is present, False otherwise</returns>
		public bool Contains(string fieldName)
		{
			return _fieldsByName.ContainsKey(fieldName);
		}

		/// <summary>
		/// Gets a field by its name.
		/// </summary>
		/// <param name="fieldName">The field name in the Schema this Component object is associated with (XPath).</param>
		/// <returns>The field identified by the given name</returns>
		public ItemField this[string fieldName]
		{
			get
			{
				Tridion.CommonUtilities.AssertArgumentNotNull(fieldName, "fieldName");
				// Throws KeyNotFoundException for an unknown name; use Contains first when the
				// field may be absent.
				return _fieldsByName[fieldName];
			}
		}

		/// <summary>
		/// Gets a field by its index.
		/// </summary>
		/// <param name="index">The index of the field</param>
		/// <returns>The field</returns>
		public ItemField this[int index]
		{
			get
			{
				return _fields[index];
			}
		}

		/// <summary>
		/// Returns the XML document representation of this ItemFields set.
		/// </summary>
		/// <returns>An XmlElement containing the XML representation of this ItemFields set</returns>
		public XmlElement ToXml()
		{
			XmlDocument xmlDoc = XmlUtilities.GetNewXmlDocument();
			XmlElement rootElement = xmlDoc.CreateElement(_rootElementName, _namespaceUri);
			xmlDoc.AppendChild(rootElement);

			// Fields are written in schema order, which the XML content must follow.
			WriteToElement(rootElement);

			return rootElement;
		}

		internal void WriteToElement(XmlElement parentElement)
		{
			foreach (ItemField field in _fields)
			{
				field.WriteToElement(parentElement);
			}
		}

		IEnumerator<ItemField> IEnumerable<ItemField>.GetEnumerator()
		{
			return _fields.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _fields.GetEnumerator();
		}

		private XmlElement GetSchemaFieldsElement(Schema schema)
		{
			XmlElement schemaXml = schema.GetTridionWebSchemaXml(true);
			XmlNamespaceManager ns = XmlUtilities.GetNamespaceManager();

			XmlElement schemaFieldsElement;
			// Depends on _rootElementName being assigned before this is called, as both public
			// constructors do.
			if (_rootElementName == "Metadata")
			{
				schemaFieldsElement = (XmlElement)schemaXml.SelectSingleNode("tcm:Data/tcm:MetadataFields", ns);
			}
			else
			{
				schemaFieldsElement = (XmlElement)schemaXml.SelectSingleNode("tcm:Data/tcm:Fields", ns);
			}

			return schemaFieldsElement;
		}

		private void InitializeFields(XmlElement schemaFieldsElement, XmlElement contentContainer)
		{
			// A schema with no matching fields section yields an empty set rather than an error.
			if (schemaFieldsElement == null)
			{
				return;
			}

			foreach (XmlElement schemaFieldElement in schemaFieldsElement.SelectNodes("*"))
			{
				// Fields are created in schema definition order, which fixes the index order and
				// the write order.
				ItemField field = ItemField.CreateInstance(schemaFieldElement, _session);

				if (contentContainer != null)
				{
					field.ReadFromElement(contentContainer);
				}

				_fields.Add(field);
				// Dictionary.Add throws on a repeated field name, so schema field names must be
				// unique within one set.
				_fieldsByName.Add(field.Name, field);
			}
		}
	}
}
