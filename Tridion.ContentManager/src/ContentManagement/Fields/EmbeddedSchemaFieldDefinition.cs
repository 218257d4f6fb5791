/*
 * Defines an embedded-schema field. On top of the shared settings that ItemFieldDefinition
 * handles, it stores the linked embedded Schema and reads and writes it as an EmbeddedSchema child
 * element in the TCM namespace.
 */
using System.Xml;

namespace Tridion.ContentManager.ContentManagement.Fields
{
	/// <summary>
	/// Class representing the definition of a field containing embedded fields.
	/// </summary>
	public class EmbeddedSchemaFieldDefinition : ItemFieldDefinition
	{
		private Schema _embeddedSchema;

		public EmbeddedSchemaFieldDefinition(string name)
			: base(name)
		{
		}

		/// <summary>
		/// Gets or sets an optional embedded schema.
		/// </summary>
		/// <value>The embedded schema.</value>
		public Schema EmbeddedSchema
		{
			get { return _embeddedSchema; }
			set
			{
				// Null is rejected here, but ReadFromElement assigns the field directly and does
				// not use this check.
				CommonUtilities.AssertArgumentNotNull(value, "EmbeddedSchema");
				_embeddedSchema = value;
			}
		}

		internal override void ReadFromElement(XmlElement schemaFieldElement, Session session)
		{
			base.ReadFromElement(schemaFieldElement, session);

			XmlElement schemaElement = schemaFieldElement["EmbeddedSchema", 
				"http://www.tridion.com/ContentManager/5.0"];
			// Unlike the optional elements in the other definitions, this lookup has no null check
			// before the element is resolved.
			_embeddedSchema = (Schema)session.GetObject(schemaElement);
		}

		internal override XmlElement WriteToElement(XmlElement parentElement)
		{
			XmlDocument doc = parentElement.OwnerDocument;
			XmlElement definitionElement = base.WriteToElement(parentElement);

			//EmbeddedSchema
			if (_embeddedSchema != null)
			{
				// Written only when a Schema is set. An instance built from a name alone and never
				// given a Schema gets no EmbeddedSchema element.
				XmlElement embeddedSchemaElement = XmlUtilities.CreateTcmElement(doc, "EmbeddedSchema");
				_embeddedSchema.WriteXLink(embeddedSchemaElement);
				definitionElement.AppendChild(embeddedSchemaElement);
			}

			return definitionElement;
		}

		protected override string GetElementName()
		{
			// Must match the "EmbeddedSchemaField" registry key, so that the output reads back as
			// this type.
			return "EmbeddedSchemaField";
		}
	}
}
