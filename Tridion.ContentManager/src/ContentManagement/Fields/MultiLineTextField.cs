using System.Xml;
using System.Text;

namespace Tridion.ContentManager.ContentManagement.Fields
{
	/// <summary>
	/// Represents a multi-line text field, a field that contains text in which carriage breaks are allowed.
	/// </summary>
	public class MultiLineTextField : TextField
	{
		/// <summary>
		/// Namespace for the LineBreak elements that separate lines inside a field value.
		/// </summary>
		protected const string TcmiNamespace = "http://www.tridion.com/ContentManager/5.0/Instance";

		internal MultiLineTextField(XmlElement schemaFieldElement, Session session) :base(schemaFieldElement, session)
		{
		}

		/// <summary>
		/// Each LineBreak element becomes a newline from AppendLine (Environment.NewLine); any
		/// other child node contributes its text.
		/// </summary>
		internal override void ReadFromElement(XmlElement parentElement)
		{
			foreach (XmlElement fieldElement in GetFieldElements(parentElement))
			{
				StringBuilder sb = new StringBuilder();
				foreach (XmlNode childNode in fieldElement.ChildNodes)
				{
					if (childNode.NodeType == XmlNodeType.Element && childNode.LocalName == "LineBreak")
					{
						sb.AppendLine();
					}
					else
					{
						sb.Append(childNode.InnerText);
					}
				}

				Values.Add(sb.ToString());
			}
		}

		internal override void WriteToElement(XmlElement parentElement)
		{
			XmlDocument ownerDocument = parentElement.OwnerDocument;
			string namespaceUri = parentElement.NamespaceURI;

			foreach (string textValue in Values)
			{
				XmlElement fieldElement = ownerDocument.CreateElement(Name, namespaceUri);

				// Lines are split on Environment.NewLine, the newline ReadFromElement appends, so on
				// Windows "a\r\nb" yields "a", LineBreak, "b" and a lone "\n" stays in the text node.
				string[] linesOfTextValue = textValue.Split(new [] { System.Environment.NewLine }, System.StringSplitOptions.None);
				foreach (string lineOfTextValue in linesOfTextValue)
				{
					// A break is inserted before every line except the first, so n lines give n-1
					// LineBreak elements; an empty value still writes one empty text node.
					if (fieldElement.HasChildNodes)
					{
						XmlElement lineBreakElement = ownerDocument.CreateElement("tcmi:LineBreak", TcmiNamespace);
						fieldElement.AppendChild(lineBreakElement);
					}

					XmlText textNode = ownerDocument.CreateTextNode(lineOfTextValue);
					fieldElement.AppendChild(textNode);
				}
				parentElement.AppendChild(fieldElement);
			}
		}
	}
}
