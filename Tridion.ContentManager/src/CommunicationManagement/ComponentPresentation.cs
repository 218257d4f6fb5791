using System.Collections.Generic;
using System.Xml;
using Tridion.ContentManager.AudienceManagement;
using Tridion.ContentManager.ContentManagement;

namespace Tridion.ContentManager.CommunicationManagement
{
    /// <summary>
    /// Ties together a component and a component template.
    /// </summary>
    public class ComponentPresentation
    {
        private Component _component;
        private ComponentTemplate _componentTemplate;
        /// <summary>
        /// Created once and never replaced. Conditions returns this same list, so callers edit the
        /// conditions through it.
        /// </summary>
        readonly IList<TargetGroupCondition> _conditions = new List<TargetGroupCondition>();

        /// <summary>
        /// Constructor to be used for new instances.
        /// </summary>
        /// <param name="component">Component</param>
        /// <param name="componentTemplate">Component Template that is used to publish the component</param>
        public ComponentPresentation(Component component, ComponentTemplate componentTemplate)
        {
            // Both parts are required, and the setters keep the same rule.
            CommonUtilities.AssertArgumentNotNull(component, "component");
            CommonUtilities.AssertArgumentNotNull(componentTemplate, "componentTemplate");
            _component = component;
            _componentTemplate = componentTemplate;
        }

        /// <summary>
        /// Internal constructor to be used for instances of child entities.
        /// </summary>
        /// <param name="cpElement">Bit of XML with the Component Presentation.</param>
        /// <param name="session">Session to use for finding the various objects.</param>
        internal ComponentPresentation(XmlElement cpElement, Session session)
        {
            // Children are looked up by local name in the tcm namespace and resolved through the
            // session when the presentation is read.
            XmlElement componentElement = cpElement["Component", "http://www.tridion.com/ContentManager/5.0"];
            _component = (Component)session.GetObject(componentElement);
            XmlElement componentTemplateElement = cpElement["ComponentTemplate", "http://www.tridion.com/ContentManager/5.0"];
            _componentTemplate = (ComponentTemplate)session.GetObject(componentTemplateElement);
            XmlElement conditionsElement = cpElement["Conditions", "http://www.tridion.com/ContentManager/5.0"];
            // Conditions is optional. Without it the list stays empty.
            if (conditionsElement != null)
            {
                foreach (XmlElement conditionElement in conditionsElement.SelectNodes("*"))
                {
                    // Every child of Conditions is read as a TargetGroupCondition, whatever its
                    // element name.
                    _conditions.Add(new TargetGroupCondition(conditionElement, session));
                }
            }
        }

        /// <summary>
        /// Gets or sets the component.
        /// </summary>
        /// <value>
        /// Component that is to be rendered for this component presentation.
        /// </value>
        public Component Component
        {
            get
            {
                return _component;
            }
            set
            {
                CommonUtilities.AssertArgumentNotNull(value, "Component");
                _component = value;
            }
        }

        /// <summary>
        /// Gets or sets the component template.
        /// </summary>
        /// <value>
        /// Component template referenced to render the component for this component presentation.
        /// </value>
        public ComponentTemplate ComponentTemplate
        {
            get
            {
                return _componentTemplate;
            }
            set
            {
                CommonUtilities.AssertArgumentNotNull(value, "ComponentTemplate");
                _componentTemplate = value;
            }
        }

        /// <summary>
        /// List of conditions that dictate whether this specific component presentation is to be rendered during page assembly.
        /// </summary>
        /// <value>
        /// Read-only list of conditions.
        /// </value>
        public IList<TargetGroupCondition> Conditions
        {
            get { return _conditions; }
        }


        /// <summary>
        /// Internal method to insert this structure into the supplied XmlDocument.
        /// </summary>
        /// <param name="parentElement">Target for the new XmlElement</param>
        /// <returns>An XmlElement representing this structure.</returns>
        internal XmlElement WriteToElement(XmlElement parentElement)
        {
            // New elements are created from the parent's own document so they can be appended to
            // it.
            XmlDocument xmlDocument = parentElement.OwnerDocument;
            XmlElement cpElement = XmlUtilities.CreateTcmElement(xmlDocument, "ComponentPresentation");
            // The presentation is attached first and filled afterwards. Its children are written
            // in the order Component, ComponentTemplate, Conditions.
            parentElement.AppendChild(cpElement);

            XmlElement componentElement = XmlUtilities.CreateTcmElement(xmlDocument, "Component");
            _component.WriteXLink(componentElement);
            cpElement.AppendChild(componentElement);

            XmlElement compTemplateElement = XmlUtilities.CreateTcmElement(xmlDocument, "ComponentTemplate");
            _componentTemplate.WriteXLink(compTemplateElement);
            cpElement.AppendChild(compTemplateElement);

            // An empty list writes no Conditions element, which the XML constructor reads back as
            // an empty list.
            if (_conditions.Count > 0)
            {
                XmlElement conditionsElement = XmlUtilities.CreateTcmElement(xmlDocument, "Conditions");
                cpElement.AppendChild(conditionsElement);

                foreach (TargetGroupCondition conditionStructure in _conditions)
                {
                    // Each condition is written as a Condition element, regardless of the element
                    // name it was read from.
                    XmlElement conditionElement = XmlUtilities.CreateTcmElement(xmlDocument, "Condition");
                    // XmlConvert writes the boolean as "true" or "false".
                    conditionElement.SetAttribute("Negate", XmlConvert.ToString(conditionStructure.Negate));
                    conditionsElement.AppendChild(conditionElement);

                    XmlElement targetGroupElement = XmlUtilities.CreateTcmElement(xmlDocument, "TargetGroup");
                    // Only the link to the target group is written, not the group's own data.
                    conditionStructure.TargetGroup.WriteXLink(targetGroupElement);
                    conditionElement.AppendChild(targetGroupElement);
                }
            }

            return cpElement;
        }
    }

}
