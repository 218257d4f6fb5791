using System.Xml;

namespace Tridion.ContentManager.ContentManagement.Fields
{
	/// <summary>
	/// Class representing the definition of a field containing one or more keywords.
	/// </summary>
	public class KeywordFieldDefinition : ItemFieldDefinition
	{
		private Category _category;
		private Keyword _defaultValue;
		private ListDefinition _list;

		/// <summary>
		/// Constructor expects a name for instantiation. Usually, this field type will be instantiated indirectly via ItemFieldDefinition.CreateInstance.
		/// </summary>
		/// <param name="name"></param>
		public KeywordFieldDefinition(string name)
			: base(name)
		{
		}

		/// <summary>
		/// Gets or sets the category.
		/// </summary>
		public Category Category
		{
			get { return _category; }
			set
			{
				CommonUtilities.AssertArgumentNotNull(value, "Category");
				_category = value;
			}
		}

		/// <summary>
		/// Gets or sets the default value. If Category is null, it must be set prior to DefaultValue.
		/// </summary>
		public Keyword DefaultValue
		{
			get { return _defaultValue; }
			set { _defaultValue = value; }
		}

		/// <summary>
		/// If set, the keyword field displays as a list element on the UI.
		/// </summary>
		public ListDefinition List
		{
			get
			{
				if (_list == null)
				{
					// Getting List creates an empty definition, which is then written on save; the
					// field is shown as a list from then on.
					_list = new ListDefinition();
				}
				return _list;
			}
		}

		internal override void ReadFromElement(XmlElement schemaFieldElement, Session session)
		{
			base.ReadFromElement(schemaFieldElement, session);

			//Category
			XmlElement categoryElement = schemaFieldElement["Category", "http://www.tridion.com/ContentManager/5.0"];
			// Category is required in the schema XML; the object is loaded right away.
			_category = (Category)session.GetObject(categoryElement);

			//DefaultValue
			XmlElement defaultValueElement = schemaFieldElement["DefaultValue", "http://www.tridion.com/ContentManager/5.0"];
			if (defaultValueElement != null)
			{
				_defaultValue = (Keyword)session.GetObject(defaultValueElement);
			}

			//List
			XmlElement listElement = schemaFieldElement["List", "http://www.tridion.com/ContentManager/5.0"];
			if (listElement != null)
			{
				int height = 1;
				XmlElement sizeElement = schemaFieldElement["Size", "http://www.tridion.com/ContentManager/5.0"];
				if (sizeElement != null)
				{
					height = XmlConvert.ToInt32(sizeElement.InnerText);
				}
				_list = new ListDefinition();
				_list.ReadFromElement(listElement);
				// Height is set after ReadFromElement so it overrides whatever the list read.
				_list.Height = height;
			}
		}

		internal override XmlElement WriteToElement(XmlElement parentElement)
		{
			XmlDocument doc = parentElement.OwnerDocument;
			XmlElement definitionElement = base.WriteToElement(parentElement);
			//Category
			if (_category != null)
			{
				XmlElement categoryElement = XmlUtilities.CreateTcmElement(doc, "Category");
				_category.WriteXLink(categoryElement);
				definitionElement.AppendChild(categoryElement);
			}

			//DefaultValue
			if (_defaultValue != null)
			{
				XmlElement defaultValueElement = XmlUtilities.CreateTcmElement(doc, "DefaultValue");
				_defaultValue.WriteXLink(defaultValueElement);
				definitionElement.AppendChild(defaultValueElement);
			}

			//List
			if (_list != null)
			{
				_list.WriteToElement(definitionElement);
			}

			return definitionElement;
		}

		protected override string GetElementName()
		{
			return "KeywordField";
		}
	}
}
