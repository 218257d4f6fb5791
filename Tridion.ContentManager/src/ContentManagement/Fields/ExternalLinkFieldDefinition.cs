using System.Xml;

namespace Tridion.ContentManager.ContentManagement.Fields
{
	/// <summary>
	/// Class representing the definition of a field containing one or more links to external URLs.
	/// </summary>
	public class ExternalLinkFieldDefinition : ItemFieldDefinition
	{
		private string _defaultValue;

		public ExternalLinkFieldDefinition(string name)
			: base(name)
		{
		}

		/// <summary>
		/// Gets or sets the default value as URL.
		/// </summary>
		/// <value>The default value.</value>
		public string DefaultValue
		{
			get { return _defaultValue; }
			set { _defaultValue = value; }
		}

		internal override void ReadFromElement(XmlElement schemaFieldElement, Session session)
		{
			base.ReadFromElement(schemaFieldElement, session);

			//DefaultValue
			XmlElement urlElement = schemaFieldElement["DefaultValue", "http://www.tridion.com/ContentManager/5.0"];
			if (urlElement != null)
			{
				// The URL is taken as plain text with no check that it is well formed.
				_defaultValue = urlElement.InnerText;
			}
		}

		internal override XmlElement WriteToElement(XmlElement parentElement)
		{
			XmlDocument doc = parentElement.OwnerDocument;
			XmlElement definitionElement = base.WriteToElement(parentElement);
			//DefaultValue
			if (_defaultValue != null)
			{
				XmlElement urlElement = XmlUtilities.CreateTcmElement(doc, "DefaultValue");
				urlElement.InnerText = _defaultValue;
				definitionElement.AppendChild(urlElement);
			}

			return definitionElement;
		}

		protected override string GetElementName()
		{
			return "ExternalLinkField";
		}
	}
}
