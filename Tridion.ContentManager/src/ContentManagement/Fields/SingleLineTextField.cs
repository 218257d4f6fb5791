using System.Xml;

namespace Tridion.ContentManager.ContentManagement.Fields
{
	/// <summary>
	/// Represents a single-line text field, a field that contains text of no more than one line.
	/// </summary>
	public class SingleLineTextField : TextField
	{
		internal SingleLineTextField(XmlElement schemaFieldElement, Session session) : base(schemaFieldElement, session)
		{
		}

		/// <summary>
		/// InnerText flattens any child markup into plain text, one value per field element.
		/// </summary>
		internal override void ReadFromElement(XmlElement parentElement)
		{
			foreach (XmlElement fieldElement in GetFieldElements(parentElement))
			{
				Values.Add(fieldElement.InnerText);
			}
		}

		internal override void WriteToElement(XmlElement parentElement)
		{
			XmlDocument ownerDocument = parentElement.OwnerDocument;
			string namespaceUri = parentElement.NamespaceURI;

			foreach (string textValue in Values)
			{
				XmlElement fieldElement = ownerDocument.CreateElement(Name, namespaceUri);
				// InnerText escapes markup characters, so "<b>" is stored as text rather than as
				// an element.
				fieldElement.InnerText = textValue;
				parentElement.AppendChild(fieldElement);
			}
		}
	}
}
