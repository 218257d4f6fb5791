using System.Xml;
using Tridion.ContentManager.ContentManagement;

namespace Tridion.ContentManager.AudienceManagement
{
    /// <summary>
    /// Condition that checks a Tracking Impression Score.
    /// </summary>
    public class TrackingKeyCondition : Condition
    {
        #region Private members

        Keyword _keyword;
        double _value;
        NumericalConditionOperator _operator;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor to be used for new instances.
        /// </summary>
        /// <param name="keyword">The tracking keyword to be evaluated.</param>
        public TrackingKeyCondition(Keyword keyword)
        {
            // Only the keyword is required. The value and the operator get defaults.
            CommonUtilities.AssertArgumentNotNull(keyword, "keyword");
            _keyword = keyword;
            //Default to 'Greater than' and '0'
            _value = 0;
            // A new condition starts as "score greater than 0" until Value and Operator are set.
            _operator = NumericalConditionOperator.GreaterThan;
        }

        /// <summary>
        /// Constructor to be used when constructing the object.
        /// </summary>
        /// <remarks>
        /// Example of a condition with some tags:
        /// <code><![CDATA[
        /// <tcm:Condition Negate="false" xsi:type="tcm:TrackingKeywordCondition" Operator="&gt;" xmlns:tcm="http://www.tridion.com/ContentManager/5.0" xmlns:xlink="http://www.w3.org/1999/xlink">
        ///   <tcm:Keyword xlink:href="tcm:8-582-1024" />
        ///   <tcm:Value>121.21</tcm:Value>
        /// </tcm:Condition>
        /// ]]></code>
        /// </remarks>
        /// <param name="conditionElement">XmlElement with complete XML of Condition</param>
        /// <param name="session">Session to use</param>
        internal TrackingKeyCondition(XmlElement conditionElement, Session session)
            : base(conditionElement, session)
        {
            XmlElement keywordXlinkElement = conditionElement["Keyword", "http://www.tridion.com/ContentManager/5.0"];
            // The keyword is obtained from the session while the XML is parsed.
            _keyword = (Keyword)session.GetObject(keywordXlinkElement);
            // XmlConvert parses without regard to culture, so "121.21" reads as 121.21 whatever
            // the thread culture. Malformed text throws a FormatException.
            _value = XmlConvert.ToDouble(conditionElement["Value", "http://www.tridion.com/ContentManager/5.0"].InnerText);
            // The attribute value arrives unescaped, so "&gt;" in the XML is matched here as ">".
            switch (conditionElement.GetAttribute("Operator"))
            {
                // Text that matches no case leaves _operator at the zero value of
                // NumericalConditionOperator.
                case "=":
                    _operator = NumericalConditionOperator.Equals;
                    break;
                case "<":
                    _operator = NumericalConditionOperator.LessThan;
                    break;
                case ">":
                    _operator = NumericalConditionOperator.GreaterThan;
                    break;
                // "<>" is the textual form used for not equal.
                case "<>":
                    _operator = NumericalConditionOperator.NotEqual;
                    break;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the tracking keyword.
        /// </summary>
        /// <value>
        /// The tracking <see cref="Keyword"/> to analyse.
        /// </value>
        public Keyword Keyword
        {
            get { return _keyword; }
            set
            {
                CommonUtilities.AssertArgumentNotNull(value, "Keyword");
                _keyword = value;
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value to compare with.
        /// </value>
        public double Value
        {
            get { return _value; }
            // No range check, so any double, including negatives, is accepted.
            set { _value = value; }
        }

        /// <summary>
        /// Gets or sets the operator.
        /// </summary>
        /// <value>
        /// The numerical operator for comparison.
        /// </value>
        public NumericalConditionOperator Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }

        #endregion
    }
}
