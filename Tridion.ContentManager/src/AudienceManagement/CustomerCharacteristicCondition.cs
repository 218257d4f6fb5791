using System.Xml;
using Tridion.ContentManager.Interop.MLM;

namespace Tridion.ContentManager.AudienceManagement
{
	/// <summary>
	/// Defines a Condition in a Rule that checks for a CustomerCharacteristic key.
	/// </summary>
	public class CustomerCharacteristicCondition : Condition
	{
		private string _name;
		private object _value;
		private ConditionOperator _operator;

		/// <summary>
		/// Instantiates a new CustomerCharacteristicCondition.
		/// </summary>
		/// <param name="name">The name of the characteristic.</param>
		/// <param name="value">The value for the characteristic.</param>
		public CustomerCharacteristicCondition(string name, object value)
		{
			Tridion.CommonUtilities.AssertArgumentNotNull(name, "name");
			Tridion.CommonUtilities.AssertArgumentNotNull(value, "value");

			_name = name;
			_value = value;
			// Conditions built in code default to Equals; use the Operator property to change it.
			_operator = ConditionOperator.Equals;
		}

		internal CustomerCharacteristicCondition(XmlElement conditionElement, Session session)
			: base(conditionElement, session)
		{
			// Title and Value must be present in the tcm namespace, otherwise the indexer returns
			// null and InnerText throws.
			_name = conditionElement["Title", Tcm.Namespace].InnerText;
			// Values read from XML are always strings, whereas the public constructor accepts any
			// non-null object.
			_value = conditionElement["Value", Tcm.Namespace].InnerText;
			// An unlisted or missing Operator leaves the field at the enum's default value. The
			// symbols are the numeric-style comparisons; the words are the string comparisons.
			switch (conditionElement.GetAttribute("Operator"))
			{
				case "=":
					_operator = ConditionOperator.Equals;
					break;
				case "<":
					_operator = ConditionOperator.LessThan;
					break;
				case ">":
					_operator = ConditionOperator.GreaterThan;
					break;
				case "<>":
					_operator = ConditionOperator.NotEqual;
					break;
				case "equals":
					_operator = ConditionOperator.StringEquals;
					break;
				case "contains":
					_operator = ConditionOperator.Contains;
					break;
				case "startswith":
					_operator = ConditionOperator.StartsWith;
					break;
				case "endswith":
					_operator = ConditionOperator.EndsWith;
					break;
			}
		}

		/// <summary>
		/// Specifies the name of the Keyword that should be found.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				Tridion.CommonUtilities.AssertArgumentNotNull(value, "Name");
				_name = value;
			}
		}

		/// <summary>
		/// Specifies the value of the Condition.
		/// </summary>
		public object Value
		{
			get
			{
				return _value;
			}
			set
			{
				Tridion.CommonUtilities.AssertArgumentNotNull(value, "Value");
				_value = value;
			}
		}

		/// <summary>
		/// Specifies how the condition should be evaluated.
		/// </summary>
		public ConditionOperator Operator
		{
			get
			{
				return _operator;
			}
			set
			{
				_operator = value;
			}
		}
	}
}
