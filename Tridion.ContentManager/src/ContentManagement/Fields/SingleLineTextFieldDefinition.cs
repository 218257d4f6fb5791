using System.Xml;
using System.Collections.Generic;

namespace Tridion.ContentManager.ContentManagement.Fields
{
	/// <summary>
	/// The definition of a Meta Schema field (also called a vocabulary) for text of one line
	/// </summary>
	public class SingleLineTextFieldDefinition : ItemFieldDefinition
	{
		private int? _minLength;
		private int? _maxLength;
		private string _defaultValue;
		private string _pattern;
		private SingleLineTextListDefinition _list;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">The name of this SingleLineTextFieldDefinition</param>
		public SingleLineTextFieldDefinition(string name) : base(name)
		{
		}

		/// <summary>
		/// The minimum length (number of characters) of the field value. Can be null.
		/// </summary>
		public int? MinLength
		{
			get
			{
				return _minLength;
			}
			set
			{
				_minLength = value;
			}
		}

		/// <summary>
		/// The maximum length (number of characters) of the field value. Can be null.
		/// </summary>
		public int? MaxLength
		{
			get
			{
				return _maxLength;
			}
			set
			{
				_maxLength = value;
			}
		}

		/// <summary>
		/// The default value of the field.
		/// </summary>
		public string DefaultValue
		{
			get
			{
				return _defaultValue;
			}
			set
			{
				_defaultValue = value;
			}
		}

		/// <summary>
		/// A regular expression which the value of this field must match
		/// </summary>
		public string Pattern
		{
			get
			{
				return _pattern;
			}
			set
			{
				_pattern = value;
			}
		}

		/// <summary>
		/// The list of allowed or suggested values for this field. Can be empty.
		/// </summary>
		public SingleLineTextListDefinition List
		{
			// Created lazily, so callers can add entries without a null check; touching this
			// getter also makes WriteToElement emit a list.
			get
			{
				if (_list == null)
				{
					_list = new SingleLineTextListDefinition();
				}
				return _list;
			}
		}

		/// <summary>
		/// Each optional element overwrites the matching field only when present, so values already
		/// held are kept for absent elements.
		/// </summary>
		internal override void ReadFromElement(XmlElement schemaFieldElement, Session session)
		{
			base.ReadFromElement(schemaFieldElement, session);
			XmlElement minLengthElement = schemaFieldElement["MinLength", "http://www.tridion.com/ContentManager/5.0"];
			if (minLengthElement != null)
			{
				// XmlConvert parses culture-independently, so "12" reads as 12 on any machine
				// locale; a non-integer text throws a FormatException.
				_minLength = System.Xml.XmlConvert.ToInt32(minLengthElement.InnerText);
			}

			XmlElement maxLengthElement = schemaFieldElement["MaxLength", "http://www.tridion.com/ContentManager/5.0"];
			if (maxLengthElement != null)
			{
				_maxLength = System.Xml.XmlConvert.ToInt32(maxLengthElement.InnerText);
			}

			XmlElement defaultValueElement = schemaFieldElement["DefaultValue", "http://www.tridion.com/ContentManager/5.0"];
			if (defaultValueElement != null)
			{
				_defaultValue = defaultValueElement.InnerText;
			}

			XmlElement patternElement = schemaFieldElement["Pattern", "http://www.tridion.com/ContentManager/5.0"];
			if (patternElement != null)
			{
				_pattern = patternElement.InnerText;
			}

			// A List element replaces any earlier list object with a fresh one, so entries from a
			// previous read are not merged in.
			XmlElement listElement = schemaFieldElement["List", "http://www.tridion.com/ContentManager/5.0"];
			if (listElement != null)
			{
				// Height defaults to one row when no Size element accompanies the list.
				int height = 1;
				XmlElement sizeElement = schemaFieldElement["Size", "http://www.tridion.com/ContentManager/5.0"];
				if (sizeElement != null)
				{
					height = XmlConvert.ToInt32(sizeElement.InnerText);
				}
				_list = new SingleLineTextListDefinition();
				// The list is read before Height is set, so the Size value wins over anything the
				// list element itself sets.
				_list.ReadFromElement(listElement);
				_list.Height = height;
			}
		}

		/// <summary>
		/// Child elements are appended after the base output in a fixed order: MinLength,
		/// MaxLength, DefaultValue, Pattern, then the list.
		/// </summary>
		internal override XmlElement WriteToElement(XmlElement parentElement)
		{
			XmlDocument ownerDocument = parentElement.OwnerDocument;
			XmlElement fieldElement = base.WriteToElement(parentElement);
			// Null lengths write no element at all, so a round trip keeps "no limit" distinct from
			// zero.
			if (_minLength.HasValue)
			{
				XmlElement minLengthElement = XmlUtilities.CreateTcmElement(ownerDocument, "MinLength");
				minLengthElement.InnerText = XmlConvert.ToString(_minLength.Value);
				fieldElement.AppendChild(minLengthElement);
			}

			if (_maxLength.HasValue)
			{
				XmlElement maxLengthElement = XmlUtilities.CreateTcmElement(ownerDocument, "MaxLength");
				maxLengthElement.InnerText = XmlConvert.ToString(_maxLength.Value);
				fieldElement.AppendChild(maxLengthElement);
			}

			// An empty DefaultValue string is still written; only null suppresses the element.
			if (_defaultValue != null)
			{
				XmlElement defaultValueElement = XmlUtilities.CreateTcmElement(ownerDocument, "DefaultValue");
				defaultValueElement.InnerText = _defaultValue;
				fieldElement.AppendChild(defaultValueElement);
			}

			if (_pattern != null)
			{
				XmlElement patternElement = XmlUtilities.CreateTcmElement(ownerDocument, "Pattern");
				patternElement.InnerText = _pattern;
				fieldElement.AppendChild(patternElement);
			}

			// The list is written only if it was read or List was accessed, since the getter
			// creates it on first use.
			if (_list != null)
			{
				_list.WriteToElement(fieldElement);
			}

			return fieldElement;
		}

		/// <summary>
		/// The element name used for this definition in the schema XML.
		/// </summary>
		protected override string GetElementName()
		{
			return "SingleLineTextField";
		}
	}

	/// <summary>
	/// Represents the definition of either a list of predefined values for a SingleLineTextField, A list of suggestions for a SingleLineTextField or a list of valid values for a SingleChoiceField.
	/// </summary>
	public class SingleLineTextListDefinition : ListDefinition
	{
		private IList<string> _entries = new List<string>();

		internal SingleLineTextListDefinition()
		{
		}

		/// <summary>
		/// The entries in the list. Each entry must be a valid value for the Meta Schema field associated with this list.
		/// </summary>
		public IList<string> Entries
		{
			get
			{
				return _entries;
			}
		}

		/// <summary>
		/// Every child element becomes an entry, whatever its name, in document order; entries are
		/// appended to any already held.
		/// </summary>
		internal override void ReadFromElement(XmlElement listElement)
		{
			base.ReadFromElement(listElement);

			// Obtain the "Entry" elements in this list.
			foreach (XmlElement entryElement in listElement.SelectNodes("*"))
			{
				_entries.Add(entryElement.InnerText);
			}
		}

		internal override XmlElement WriteToElement(XmlElement parentElement)
		{
			XmlElement listElement = base.WriteToElement(parentElement);
			// The base may return null, in which case no entries are written and null is returned
			// to the caller.
			if (listElement != null)
			{
				XmlDocument ownerDocument = parentElement.OwnerDocument;
				foreach (string entry in _entries)
				{
					XmlElement entryElement = Tridion.XmlUtilities.CreateTcmElement(ownerDocument, "Entry");
					entryElement.InnerText = entry;
					listElement.AppendChild(entryElement);
				}
			}

			return listElement;
		}
	}

}
