using System.Collections.Generic;
using System.Xml;
using Tridion.ContentManager.ContentManagement;

namespace Tridion.ContentManager.AudienceManagement
{
    /// <summary>
    /// A repository item that defines an audience through an ordered list of conditions, plus a
    /// free text description.
    /// </summary>
    public class TargetGroup : RepositoryLocalObject
    {
        #region Private members
        private IList<Condition> _conditions = null;
        #endregion

        /// <summary>
        /// Constructor to be used for new items.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">If <paramref name="parentId" /> is <see langword="null" />.</exception>
        /// <exception cref="TcmResultException(TcmErrorCode.UnexpectedItemType)">If <paramref name="parentId" /> is not an organizational item.</exception>
        public TargetGroup(Session session, TcmUri parentId)
            : base(session, parentId)
        { }

        /// <summary>
        /// Constructor to be used for existing items.
        /// </summary>
        /// <param name="session">The Session this object is bound to</param>
        /// <exception cref="System.ArgumentNullException">If <paramref name="id" /> is <see langword="null" />.</exception>
        public TargetGroup(TcmUri id, Session session) : base(id, session)
        { }

        /// <summary>
        /// Constructor to be used for existing items, when the contents are already known.
        /// </summary>
        /// <remarks>
        /// <code><![CDATA[
        /// <ROOT><tcm:Item xmlns:tcm="http://www.tridion.com/ContentManager/5.0" xmlns:xlink="http://www.w3.org/1999/xlink" ID="tcm:110-72-64" Title="Update"><tcm:Data>
        /// <!-- Version and Location info elements ignored in SIEUL -->
        /// <tcm:Conditions>
        ///   <tcm:TargetGroupCondition><tcm:TargetGroup xlink:href="tcm:110-109"/></tcm:TargetGroupCondition>
        ///   <tcm:TrackingKeywordCondition Operator="&lt;"><tcm:Keyword xlink:href="tcm:8-581-1024"/><tcm:Value>123.12</tcm:Value></tcm:TrackingKeywordCondition>
        ///   <tcm:TrackingKeywordCondition Operator="&gt;"><tcm:Keyword xlink:href="tcm:8-582-1024"/><tcm:Value>120.98</tcm:Value></tcm:TrackingKeywordCondition>
        ///   <tcm:TargetGroupCondition><tcm:TargetGroup xlink:href="tcm:110-108"/></tcm:TargetGroupCondition>
        /// </tcm:Conditions>
        /// </tcm:Data></tcm:Item></ROOT>
        /// ]]></code>
        /// </remarks>
        /// <param name="xmlRepresentation">A structured xml representating all the data.</param>
        /// <param name="session">The Session this object is bound to</param>
        public TargetGroup(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
        {}

        /// <summary>
        /// User editable description text.
        /// </summary>
        /// <value>
        /// The description of the item.
        /// </value>
        public string Description
        {
            get { return GetPropertyString("Description"); }
            set { SetProperty("Description", value); }
        }

        /// <summary>
        /// List of conditions that define this Target Group.
        /// </summary>
        /// <value>
        /// Read-only list of conditions.
        /// </value>
        public IList<Condition> Conditions
        {
            get
            {
                // The list is built once from the loaded XML on first access and then reused.
                // Later reads of the property do not go back to the XML.
                if (_conditions == null)
                {
                    XmlElement conditionsElement = GetPropertyElement("Conditions", false);
                    // Every child element of Conditions becomes one Condition, in document order.
                    // The remark shows target group and tracking keyword conditions mixed in one
                    // list.
                    XmlNodeList nodeList = conditionsElement.SelectNodes("*");
                    // Sized to the number of child elements, so the list never grows while it is
                    // filled.
                    _conditions = new List<Condition>(nodeList.Count);
                    foreach (XmlElement conditionElement in nodeList)
                    {
                        // The whole element is handed over, so Condition.CreateInstance decides
                        // the concrete Condition type from it.
                        _conditions.Add(Condition.CreateInstance(conditionElement, Session));
                    }
                }
                return _conditions;
            }
        }
    }
}
