using System.Collections.Generic;
using System.Xml;

namespace Tridion.ContentManager.ContentManagement.Fields
{
	/// <summary>
	/// Represents embedded data within a Component or Metadata document. Such data is structured as a set of metadata or content fields.
	/// </summary>
	public class EmbeddedSchemaField : ItemField
	{
		private IList<ItemFields> _values = new List<ItemFields>();

		internal EmbeddedSchemaField(XmlElement schemaFieldElement, Session session) : base(schemaFieldElement, session)
		{
		}

		/// <summary>
		/// First value contained in this field. This is the main property for using an EmbeddedSchemaField.
		/// </summary>
		public ItemFields Value
		{
			// An empty field returns null rather than a new empty set of fields.
			get
			{
				if (_values.Count == 0)
				{
					return null;
				}
				return _values[0];
			}
			set
			{
				_values.Clear();
				_values.Add(value);
			}
		}

		/// <summary>
		/// All values in this field. If the field is not multi-value, this always contains exactly one value.
		/// </summary>
		public IList<ItemFields> Values
		{
			get
			{
				return _values;
			}
		}

		internal override void ReadFromElement(XmlElement parentElement)
		{
			string namespaceUri = parentElement.NamespaceURI;
			// The embedded schema's field definitions come from the schema field element; each
			// value is read against them.
			XmlElement embeddedSchemaFieldsElement = this.SchemaFieldElement["EmbeddedSchema", "http://www.tridion.com/ContentManager/5.0"]
				["Fields", "http://www.tridion.com/ContentManager/5.0"];

			foreach (XmlElement fieldElement in GetFieldElements(parentElement))
			{
				// Each occurrence becomes its own ItemFields, taking this field's name as root and
				// the parent's namespace.
				ItemFields fields = new ItemFields(Name, namespaceUri, embeddedSchemaFieldsElement, fieldElement, Session);
				_values.Add(fields);
			}
		}

		internal override void WriteToElement(XmlElement parentElement)
		{
			XmlDocument ownerDocument = parentElement.OwnerDocument;
			string namespaceUri = parentElement.NamespaceURI;

			foreach (ItemFields fields in _values)
			{
				// Each value is wrapped in an element named after this field, in the parent's
				// namespace, before its subfields are written into it.
				XmlElement fieldElement = ownerDocument.CreateElement(Name, namespaceUri);
				fields.WriteToElement(fieldElement);
				parentElement.AppendChild(fieldElement);
			}
		}
	}
}
