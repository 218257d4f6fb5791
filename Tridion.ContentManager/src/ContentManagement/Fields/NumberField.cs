using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Tridion.ContentManager.ContentManagement.Fields
{
	/// <summary>
	/// Represents a number field.
	/// </summary>
	public class NumberField : ItemField
	{
		private IList<double> _values = new List<double>();

		internal NumberField(XmlElement schemaFieldElement, Session session) : base(schemaFieldElement, session)
		{
		}

		/// <summary>
		/// First value contained in this field. This is the main property for using a NumberField.
		/// </summary>
		public double Value
		{
			// An empty field reads as 0.0, which is indistinguishable from a stored zero; check
			// Values.Count to tell them apart.
			get
			{
				if (_values.Count == 0)
				{
					return 0.0;
				}

				return _values[0];
			}
			// Assigning replaces all values with one, discarding any extra values of a multi-value
			// field.
			set
			{
				_values.Clear();
				_values.Add(value);
			}
		}

		/// <summary>
		/// All number values in this field. If the field is not multi-value, this always contains exactly one value.
		/// </summary>
		public IList<double> Values
		{
			get
			{
				return _values;
			}
		}

		internal override void ReadFromElement(XmlElement parentElement)
		{
			foreach (XmlElement fieldElement in GetFieldElements(parentElement))
			{
				// XmlConvert expects invariant XML number format, e.g. "1.5" and "INF"; locale
				// forms like "1,5" throw.
				_values.Add(XmlConvert.ToDouble(fieldElement.InnerText));
			}
		}

		internal override void WriteToElement(XmlElement parentElement)
		{
			XmlDocument ownerDocument = parentElement.OwnerDocument;
			string namespaceUri = parentElement.NamespaceURI;

			foreach (double value in _values)
			{
				XmlElement fieldElement = ownerDocument.CreateElement(Name, namespaceUri);
				// Written in XML format, e.g. 2.5 becomes "2.5" regardless of the current culture.
				fieldElement.InnerText = XmlConvert.ToString(value);
				parentElement.AppendChild(fieldElement);
			}
		}

		/// <summary>
		/// Returns the String representation of the value(s) in this NumberField. If there are multiple values, each value is on a separate line.
		/// </summary>
		/// <returns>a String representation of the value of the field, or a multiple lines with a String representation of the value of each value in this field.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (double value in _values)
			{
				if (sb.Length > 0)
				{
					sb.AppendLine();
				}
				// Unlike the XML output, this uses the current culture, so 2.5 may show as "2,5".
				sb.Append(value.ToString());
			}
			return sb.ToString();
		}
	}
}
