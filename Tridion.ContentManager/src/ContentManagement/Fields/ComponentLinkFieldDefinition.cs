/*
 * Holds the schema settings of a Component link field: whether links to Multimedia Components are
 * allowed, an optional default Component, and the Schemas that linked Components may be based on.
 * It converts these settings to and from a field element in the TCM namespace. ReadFromElement
 * lets the base class read the shared name, description and occurrence settings first, and then
 * reads the three optional child elements. WriteToElement works the other way round: it adds its
 * children under the element that the base class has already created and appended.
 * ItemFieldDefinition.CreateInstance builds this type for a "ComponentLinkField" element and then
 * calls ReadFromElement.
 */
using System.Collections.Generic;
using System.Xml;

namespace Tridion.ContentManager.ContentManagement.Fields
{
    /// <summary>
    /// Class representing the definition of a field containing one or more links to Components.
    /// </summary>
    public class ComponentLinkFieldDefinition : ItemFieldDefinition
    {
        /// <summary>
        /// Stays false until it is set or read from XML, and WriteToElement always writes it out.
        /// </summary>
        private bool _allowMultimediaLinks;
        /// <summary>
        /// Null means the field has no default, and WriteToElement then leaves out the DefaultValue
        /// element.
        /// </summary>
        private Component _defaultValue;
        /// <summary>
        /// Created once and never replaced, because the property has no setter. ReadFromElement
        /// appends to this list without clearing it first.
        /// </summary>
        private IList<Schema> _allowedTargetSchemas = new List<Schema>();

        /// <summary>
        /// The base constructor rejects a null name.
        /// </summary>
        public ComponentLinkFieldDefinition(string name)
            : base(name)
        {
        }

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether links to Multimedia Components are allowed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [allow multimedia links]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowMultimediaLinks
        {
            get
            {
                return _allowMultimediaLinks;
            }
            set
            {
                _allowMultimediaLinks = value;
            }
        }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        /// <value>The default value.</value>
        public Component DefaultValue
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
        /// Gets the allowed target schemas, if Component links should be limited to Components based on this Schemas.
        /// </summary>
        /// <value>The allowed target schemas.</value>
        public IList<Schema> AllowedTargetSchemas
        {
            get
            {
                return _allowedTargetSchemas;
            }
        }

        #endregion

        internal override void ReadFromElement(XmlElement schemaFieldElement, Session session)
        {
            // The base call runs first, so the shared settings are in place before the
            // type-specific elements are read.
            base.ReadFromElement(schemaFieldElement, session);

            //AllowMultimediaLinks
            XmlElement allowMultimediaLinksElement = schemaFieldElement["AllowMultimediaLinks", "http://www.tridion.com/ContentManager/5.0"];
            // If the element is missing, the current value is kept, which is false for a new
            // instance.
            if (allowMultimediaLinksElement != null)
            {
                // XmlConvert.ToBoolean accepts "true", "false", "1" or "0" and throws a
                // FormatException for any other text.
                _allowMultimediaLinks = XmlConvert.ToBoolean(allowMultimediaLinksElement.InnerText);
            }

            //DefaultValue
            XmlElement defaultValueElement = schemaFieldElement["DefaultValue", "http://www.tridion.com/ContentManager/5.0"];
            if (defaultValueElement != null)
            {
                // The session resolves the link element to an item, and the cast fails if that
                // item is not a Component.
                _defaultValue = (Component)session.GetObject(defaultValueElement);
            }

            //AllowedTargetSchemas
            XmlElement allowedTargetSchemasElement = schemaFieldElement["AllowedTargetSchemas", "http://www.tridion.com/ContentManager/5.0"];
            // AllowedTargetSchemas is optional; without it no schemas are added.
            if (allowedTargetSchemasElement != null)
            {
                // Every child element is taken as one Schema link, whatever its name, while
                // WriteToElement writes each one as AllowedTargetSchema.
                foreach (XmlElement schemaElement in allowedTargetSchemasElement.SelectNodes("*"))
                {
                    _allowedTargetSchemas.Add((Schema)session.GetObject(schemaElement));
                }
            }
        }

        internal override XmlElement WriteToElement(XmlElement parentElement)
        {
            XmlDocument doc = parentElement.OwnerDocument;
            // The base call creates the definition element, adds the shared children and appends
            // it to parentElement, so the children added below end up in the document.
            XmlElement definitionElement = base.WriteToElement(parentElement);

            //AllowMultimediaLinks
            XmlElement allowMultimediaLinksElement = XmlUtilities.CreateTcmElement(doc, "AllowMultimediaLinks");
            // Written even when the value is false, so a round trip keeps the value explicit.
            allowMultimediaLinksElement.InnerText = XmlConvert.ToString(_allowMultimediaLinks);
            definitionElement.AppendChild(allowMultimediaLinksElement);

            //DefaultValue
            if (_defaultValue != null)
            {
                XmlElement defaultValueElement = XmlUtilities.CreateTcmElement(doc, "DefaultValue");
                _defaultValue.WriteXLink(defaultValueElement);
                definitionElement.AppendChild(defaultValueElement);
            }

            //AllowedTargetSchemas
            if (AllowedTargetSchemas != null)
            {
                // The list field is never null, so this element is always written; it is empty
                // when no Schemas are allowed.
                XmlElement allowedTargetSchemasElement = XmlUtilities.CreateTcmElement(doc, "AllowedTargetSchemas");
                foreach (Schema targetSchema in AllowedTargetSchemas)
                {
                    XmlElement targetSchemaElement = XmlUtilities.CreateTcmElement(doc, "AllowedTargetSchema");
                    targetSchema.WriteXLink(targetSchemaElement);
                    allowedTargetSchemasElement.AppendChild(targetSchemaElement);
                }
                definitionElement.AppendChild(allowedTargetSchemasElement);
            }

            return definitionElement;
        }

        protected override string GetElementName()
        {
            // Must match the "ComponentLinkField" key in the ItemFieldDefinition registry, so that
            // the written XML reads back as this type.
            return "ComponentLinkField";
        }
    }
}
