using System.Xml;
using Tridion.ContentManager.ContentManagement;

namespace Tridion.ContentManager.AudienceManagement
{
    /// <summary>
    /// Condition that checks whether the visitor is a member of a given Target Group.
    /// </summary>
    public class TargetGroupCondition : Condition
    {
        #region Private members
        TargetGroup _targetGroup;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor to be used for new instances.
        /// </summary>
        /// <param name="targetGroup">Target group that represents this condition.</param>
        public TargetGroupCondition(TargetGroup targetGroup)
        {
            // A condition without a target group is refused at construction, the same rule the
            // setter keeps.
            CommonUtilities.AssertArgumentNotNull(targetGroup, "targetGroup");
            _targetGroup = targetGroup;
        }

        /// <summary>
        /// Constructor to be used when constructing the object.
        /// </summary>
        /// <remarks>
        /// Example of a condition with some tags:
        /// <code><![CDATA[
        /// <tcm:Condition Negate="false" xmlns:tcm="http://www.tridion.com/ContentManager/5.0" xmlns:xlink="http://www.w3.org/1999/xlink">
        ///   <tcm:TargetGroup xlink:href="tcm:0-0-0" />
        /// </tcm:Condition>
        /// ]]></code>
        /// </remarks>
        /// <param name="conditionElement">XmlElement with complete XML of Condition</param>
        /// <param name="session">Session to use</param>
        internal TargetGroupCondition(XmlElement conditionElement, Session session) : base(conditionElement, session)
        {
            // Finds the first TargetGroup child in the tcm namespace by local name. The xlink on
            // it names the group.
            XmlElement targetGroupXlinkElement = conditionElement["TargetGroup", "http://www.tridion.com/ContentManager/5.0"];
            // The group is obtained from the session when the condition is read, not on first use.
            _targetGroup = (TargetGroup)session.GetObject(targetGroupXlinkElement);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the target group.
        /// </summary>
        /// <value>
        /// Target group that represents this condition.
        /// </value>
        public TargetGroup TargetGroup
        {
            get { return _targetGroup; }
            set
            {
                // Same rule as the constructor: the target group can never be set to null.
                CommonUtilities.AssertArgumentNotNull(value, "TargetGroup");
                _targetGroup = value;
            }
        }

        #endregion
    }
}
