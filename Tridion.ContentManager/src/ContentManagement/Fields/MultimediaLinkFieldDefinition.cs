namespace Tridion.ContentManager.ContentManagement.Fields
{
    using System.Collections.Generic;
    using System.Xml;

    using Tridion;

    /// <summary>
    /// Contains the definition of a Multimedia Link Schema Field.
    /// </summary>
    public class MultimediaLinkFieldDefinition : ItemFieldDefinition
    {
        // Private/internal fields

        #region Private/internal fields

        private Component _defaultValue;
        /// <summary>
        /// Filled only by ReadFromElement and written back by WriteToElement; the list is never
        /// replaced, so its identity stays fixed for the life of the instance.
        /// </summary>
        private readonly IList<Schema> _allowedTargetSchemas = new List<Schema>();

        #endregion

        // Constructor

        #region Constructor

        /// <summary>
        /// Instantiates a new MultimediaLinkFieldDefinition with the given name.
        /// </summary>
        /// <param name="name">Field Name</param>
        public MultimediaLinkFieldDefinition(string name) : base(name)
        {
        }

        #endregion

        // Public properties

        #region Public properties

        /// <summary>
        /// Gets or sets the Default Value.
        /// </summary>
        public Component DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        /// <summary>
        /// Gets the list of Allowed Target Schemas.
        /// </summary>
        private IList<Schema> AllowedTargetSchemas
        {
            get { return _allowedTargetSchemas; }
        }

        #endregion

        // Internal methods

        #region Private/internal methods

        internal override void ReadFromElement(XmlElement schemaFieldElement, Session session)
        {
            // The base element is read first so the shared field settings are in place before the
            // link-specific children are parsed.
            base.ReadFromElement(schemaFieldElement, session);

            // DefaultValue is optional; when it is absent the previous default is kept, which is
            // null on a fresh instance.
            XmlElement defaultValueElement = schemaFieldElement["DefaultValue", "http://www.tridion.com/ContentManager/5.0"];
            if (defaultValueElement != null)
            {
                // The session resolves the element's link to a Component; the cast throws
                // InvalidCastException if the link names another item type.
                _defaultValue = (Component)session.GetObject(defaultValueElement);
            }

            XmlElement allowedTargetSchemasElement = schemaFieldElement["AllowedTargetSchemas", "http://www.tridion.com/ContentManager/5.0"];
            // Every child element counts as a target schema, whatever its name, and entries are
            // appended in document order. Without the element no schemas are added.
            if (allowedTargetSchemasElement != null)
            {
                foreach (XmlElement targetSchemaElement in allowedTargetSchemasElement.SelectNodes("*"))
                {
                    _allowedTargetSchemas.Add((Schema)session.GetObject(targetSchemaElement));
                }
            }
        }
        /// <summary>
        /// Writes the base field element first, then the optional default link and the target
        /// schema list beneath it.
        /// </summary>
        internal override XmlElement WriteToElement(XmlElement parentElement)
        {
            XmlDocument xmlDoc = parentElement.OwnerDocument;

            XmlElement fieldElement = base.WriteToElement(parentElement);

            if (_defaultValue != null)
            {
                XmlElement defaultValueElement = XmlUtilities.CreateTcmElement(xmlDoc, "DefaultValue");
                _defaultValue.WriteXLink(defaultValueElement);
                fieldElement.AppendChild(defaultValueElement);
            }

            //Create AllowedTargetSchemas
            XmlElement allowedTargetSchemasElement = XmlUtilities.CreateTcmElement(xmlDoc, "AllowedTargetSchemas");
            foreach (Schema allowedTargetSchema in _allowedTargetSchemas)
            {
                XmlElement allowedTargetSchemaElement = XmlUtilities.CreateTcmElement(xmlDoc, "AllowedTargetSchema");
                allowedTargetSchema.WriteXLink(allowedTargetSchemaElement);
                allowedTargetSchemasElement.AppendChild(allowedTargetSchemaElement);
            }
            fieldElement.AppendChild(allowedTargetSchemasElement);

            return fieldElement;
        }

        /// <summary>
        /// This name is the XML element tag used for this field type in the schema field XML.
        /// </summary>
        protected override string GetElementName()
        {
            return "MultimediaLinkField";
        }

        #endregion
    }
}
