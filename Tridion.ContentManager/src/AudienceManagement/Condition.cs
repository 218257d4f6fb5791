using System;
using System.Xml;
using Tridion.ContentManager.CommunicationManagement;
using Tridion.ContentManager.Interop.MLM;
using Tridion.ContentManager.Localization;
using Tridion.Localization;

namespace Tridion.ContentManager.AudienceManagement
{
	/// <summary>
	/// Defines a Rule condition.
	/// </summary>
	public abstract class Condition
	{
		private bool _negate;

		/// <summary>Initialize the Condition base class.</summary>
		protected Condition()
		{
		}

		/// <summary>Initialize the Condition base class.</summary>
		/// <param name="conditionElement">
		/// The XML element <code>Condition</code>.
		/// </param>
		/// <param name="session"></param>
		protected Condition(XmlElement conditionElement, Session session)
		{

			// Older versions of the condition element contain Type instead of Negate.
			// The condition element can be used by SQL producer, so we must keep the backwards compatibility.
			if (conditionElement.HasAttribute("Type"))
			{
				_negate = (conditionElement.GetAttribute("Type") == "Exclude");
			}
			else
			{
				// Without Type, a missing Negate gives an empty string, which XmlConvert.ToBoolean
				// rejects with a FormatException.
				_negate = XmlConvert.ToBoolean(conditionElement.GetAttribute("Negate"));
			}
		}

		internal static Condition CreateInstance(XmlElement conditionElement, Session session)
		{
			// Pick a sub class
			switch (conditionElement.LocalName)
			{
				case "TargetGroupCondition":
					return new TargetGroupCondition(conditionElement, session);
				case "KeywordCondition":
					return new TrackingKeyCondition(conditionElement, session);
				case "CustomerCharacteristicCondition":
					return new CustomerCharacteristicCondition(conditionElement, session);
			}

			// Any other element name throws UnexpectedElement instead of returning null.
			throw new KernelException(new LocalizableMessage("ErrGeneral_UnexpectedElement", conditionElement.LocalName), TcmErrorCode.UnexpectedElement, LogCategory.Data);
		}

		/// <summary>Specifies whether the condition should be negated.</summary>
		public bool Negate
		{
			get { return _negate; }
			set { _negate = value; }
		}
	}
}
