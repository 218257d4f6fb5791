/*
 * Stores each rich text value as the raw inner XML of its field element, and writes each value
 * back as a new element named after the field in the parent's namespace.
 */
using System.Xml;

namespace Tridion.ContentManager.ContentManagement.Fields
{
	/// <summary>
	/// Represents a RTF field.
	/// </summary>
	public class XhtmlField : TextField
	{
		internal XhtmlField(XmlElement schemaFieldElement, Session session) : base(schemaFieldElement, session)
		{
		}

		internal override void ReadFromElement(XmlElement parentElement)
		{
			foreach (XmlElement fieldElement in GetFieldElements(parentElement))
			{
				Values.Add(fieldElement.InnerXml);
			}
		}

		internal override void WriteToElement(XmlElement parentElement)
		{
			XmlDocument ownerDocument = parentElement.OwnerDocument;
			string namespaceUri = parentElement.NamespaceURI;

			foreach (string textValue in Values)
			{
				XmlElement fieldElement = ownerDocument.CreateElement(this.Name, namespaceUri);
				// Assigning InnerXml parses the string as markup, so a value that is not
				// well-formed XML throws here.
				fieldElement.InnerXml = textValue;
				parentElement.AppendChild(fieldElement);
			}
		}
	}
}
