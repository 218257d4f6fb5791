/*
 * Loads a schema's content and metadata field definitions from its web schema XML and can turn
 * them back into an XSD. The constructor copies the session, namespace URI and root element name
 * from the Schema. It then builds one ItemFieldDefinition per child of the Fields and
 * MetadataFields elements. ToXsd writes the definitions into a new TridionWebSchema document and
 * passes its XML to the Schema business-layer object. The ConvertFieldsToXSD result is parsed, and
 * its xsd:schema element is returned.
 */
namespace Tridion.ContentManager.ContentManagement.Fields
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Xml;

    using Tridion.ContentManager.Interop.TDSBL;

    /// <summary>
    /// Wraps the Content and Metadata fields of a Schema.
    /// </summary>
    public class SchemaFields
    {
        // Private/internal fields
        #region Private/internal fields

        private readonly Session _session;
        private readonly string _namespaceUri;
        private readonly string _rootElementName;
        /// <summary>
        /// Null, not empty, when the web schema XML has no tcm:Data/tcm:Fields element; Fields then
        /// returns null and ToXsd writes no Fields element. _metadataFields behaves the same for
        /// tcm:MetadataFields.
        /// </summary>
        private readonly IList<ItemFieldDefinition> _fields;
        private readonly IList<ItemFieldDefinition> _metadataFields;
        #endregion

        // Constructor
        #region Constructor

        /// <summary>
        /// Creates a SchemaFields instance for the given Schema.
        /// </summary>
        /// <param name="schema">The Schema to wrap</param>
        public SchemaFields(Schema schema)
        {
            CommonUtilities.AssertArgumentNotNull(schema, "schema");

            _session = schema.Session;
            _namespaceUri = schema.NamespaceUri;
            _rootElementName = schema.RootElementName;

            // Get the Related XSD information
            XmlElement schemaXml = schema.GetTridionWebSchemaXml(false);
            XmlNamespaceManager nsmgr = XmlUtilities.GetNamespaceManager();

            // Only the first match is used; when the element is missing, _fields stays null.
            XmlElement fieldsElement = (XmlElement)schemaXml.SelectSingleNode("tcm:Data/tcm:Fields", nsmgr);
            if (fieldsElement != null)
            {
                _fields = new List<ItemFieldDefinition>();
                // Each child node is cast to XmlElement, so a comment or text node among the field
                // elements makes the loop throw InvalidCastException; definitions keep document
                // order.
                foreach (XmlElement fieldElement in fieldsElement)
                {
                    ItemFieldDefinition fieldDefinition = ItemFieldDefinition.CreateInstance(fieldElement, _session);
                    _fields.Add(fieldDefinition);
                }
            }

            XmlElement metadataFieldsElement = (XmlElement)schemaXml.SelectSingleNode("tcm:Data/tcm:MetadataFields", nsmgr);
            if (metadataFieldsElement != null)
            {
                _metadataFields = new List<ItemFieldDefinition>();
                foreach (XmlElement fieldElement in metadataFieldsElement)
                {
                    ItemFieldDefinition fieldDefinition = ItemFieldDefinition.CreateInstance(fieldElement, _session);
                    _metadataFields.Add(fieldDefinition);
                }
            }
        }

        #endregion

        // Public properties
        #region Public Properties

        /// <summary>
        /// Gets the list of Schema Fields.
        /// </summary>
        public IList<ItemFieldDefinition> Fields
        {
            get { return _fields; }
        }

        /// <summary>
        /// Gets the list of Metadata Schema Fields
        /// </summary>
        public IList<ItemFieldDefinition> MetadataFields
        {
            get { return _metadataFields;  }
        }
        #endregion

        // Public methods
        #region Public Methods
        
        /// <summary>
        /// Converts the SchemaFields into XSD XML
        /// </summary>
        /// <returns>The XML Schema as an XmlElement</returns>
        public XmlElement ToXsd()
        {
            XmlDocument xmlDoc = XmlUtilities.GetNewXmlDocument();
            XmlElement rootElement = XmlUtilities.CreateTcmElement(xmlDoc, "TridionWebSchema");
            xmlDoc.AppendChild(rootElement);

            XmlElement dataElement = XmlUtilities.CreateTcmElement(xmlDoc, "Data");
            rootElement.AppendChild(dataElement);

            // A null list, as left by a schema without that element, produces no Fields element,
            // while an empty list produces an empty one, so the difference survives the round
            // trip.
            if (_fields != null)
            {
                XmlElement fieldsElement = XmlUtilities.CreateTcmElement(xmlDoc, "Fields");
                dataElement.AppendChild(fieldsElement);
                foreach (ItemFieldDefinition field in _fields)
                {
                    field.WriteToElement(fieldsElement);
                }
            }

            if (_metadataFields != null)
            {
                XmlElement metadataFieldsElement = XmlUtilities.CreateTcmElement(xmlDoc, "MetadataFields");
                dataElement.AppendChild(metadataFieldsElement);
                foreach (ItemFieldDefinition metadataField in _metadataFields)
                {
                    metadataField.WriteToElement(metadataFieldsElement);
                }
            }

            // Convert by using the BL
            string xsdString;
            // Once obtained, the BL object is released by the finally block, whether the cast and
            // the conversion succeed or throw.
            object schemaBL = _session.GetBLObject("Schema", false);
            try
            {
                SchemaBLST schemaBLST = (SchemaBLST)schemaBL;
                xsdString = schemaBLST.ConvertFieldsToXSD(_session.UserContext, xmlDoc.OuterXml, _namespaceUri, _rootElementName, null);
            }
            catch (COMException e)
            {
                // COM errors from the conversion are rethrown as KernelException; other exceptions
                // pass through unchanged after the release.
                throw KernelException.CreateFromCOMException(e);
            }
            finally
            {
                _session.ReleaseBLObject(schemaBL);
            }

            XmlDocument xsdDocument = XmlUtilities.GetNewXmlDocument();
            // LoadXml throws XmlException if the returned string is not well-formed XML.
            xsdDocument.LoadXml(xsdString);
            XmlNamespaceManager nsmgr = XmlUtilities.GetNamespaceManager();
            // SelectSingleNode yields null when the result lacks this path, so ToXsd can return
            // null; the returned element belongs to the new xsdDocument.
            return (XmlElement)xsdDocument.SelectSingleNode("/tcm:Schema/tcm:Data/tcm:XSD/xsd:schema", nsmgr);
        }

        #endregion
    }
}
