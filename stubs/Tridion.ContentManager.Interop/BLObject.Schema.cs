// Stand-in for the content manager's conversion between a schema's XSD and its field definitions,
// by a plain convention of its own: each field is an xsd:element under the root element (the
// schema's RootElementName, or Metadata for metadata fields) with name, minOccurs, maxOccurs and
// an XSD type, and its xsd:annotation/xsd:appinfo keeps the rest of the field definition (the
// field element without Name, MinOccurs and MaxOccurs).
using System;
using System.Collections.Generic;
using System.Xml;
using Tridion.ContentManager.Interop.cm_sys;

namespace Tridion.ContentManager.Interop.TDSBL
{
    internal partial class BLObject : SchemaBLST
    {
        private const string XsdNamespace = "http://www.w3.org/2001/XMLSchema";
        private const string MetadataRootName = "Metadata";

        /// <summary>
        /// The XSD type of the value element of each field type; the others are xsd:anyType.
        /// </summary>
        private static readonly Dictionary<string, string> FieldXsdTypes = new Dictionary<string, string>
        {
            { "SingleLineTextField", "xsd:string" }, { "MultiLineTextField", "xsd:string" }, { "KeywordField", "xsd:string" },
            { "NumberField", "xsd:double" }, { "DateField", "xsd:dateTime" }
        };

        /// <summary>
        /// Rebuilds tcm:Data/tcm:Fields and tcm:Data/tcm:MetadataFields of the given schema data from
        /// its XSD; a section whose root element the XSD lacks is left out. With expandEmbeddedFields,
        /// each embedded-schema field gets the fields of its schema inside tcm:EmbeddedSchema.
        /// </summary>
        public string ConvertXSDToFields(UserContext userContext, string schemaDataXml, bool expandEmbeddedFields)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(schemaDataXml);
            XmlElement data = document.DocumentElement["Data", ItemStore.TcmNamespace];
            foreach (string section in new[] { "Fields", "MetadataFields" })
            {
                XmlElement old = data[section, ItemStore.TcmNamespace];
                if (old != null)
                {
                    data.RemoveChild(old);
                }
            }
            string rootElementName = _store.Text(document.DocumentElement, "tcm:Data/tcm:RootElementName");
            AppendFields(data, "Fields", data, rootElementName, expandEmbeddedFields, new List<string>());
            AppendFields(data, "MetadataFields", data, MetadataRootName, expandEmbeddedFields, new List<string>());
            return document.DocumentElement.OuterXml;
        }

        /// <summary>
        /// Writes the XSD of the given fields (tcm:Data/tcm:Fields under the root element,
        /// tcm:Data/tcm:MetadataFields under Metadata) inside tcm:Schema/tcm:Data/tcm:XSD.
        /// </summary>
        public string ConvertFieldsToXSD(UserContext userContext, string fieldsXml, string namespaceUri, string rootElementName, object reserved)
        {
            XmlDocument fields = new XmlDocument();
            fields.LoadXml(fieldsXml);
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("tcm", "Schema", ItemStore.TcmNamespace);
            root.SetAttribute("xmlns:xlink", ItemStore.XlinkNamespace);
            document.AppendChild(root);
            XmlElement schema = AppendXsd(AppendTcm(AppendTcm(root, "Data"), "XSD"), "schema", null);
            schema.SetAttribute("targetNamespace", namespaceUri);
            schema.SetAttribute("elementFormDefault", "qualified");
            AppendRootElement(schema, fields.DocumentElement.SelectSingleNode("tcm:Data/tcm:Fields", _store.Namespaces), rootElementName);
            AppendRootElement(schema, fields.DocumentElement.SelectSingleNode("tcm:Data/tcm:MetadataFields", _store.Namespaces), MetadataRootName);
            return root.OuterXml;
        }

        /// <summary>
        /// Appends a section of field elements for the xsd:element named rootName in the XSD of the
        /// schema data, when there is one. Schemas in expanding are not expanded again.
        /// </summary>
        private void AppendFields(XmlElement parent, string section, XmlElement schemaData, string rootName, bool expand, List<string> expanding)
        {
            XmlElement root = (XmlElement)schemaData.SelectSingleNode(
                String.Format("tcm:XSD/xsd:schema/xsd:element[@name='{0}']", rootName), _store.Namespaces);
            if (root == null)
            {
                return;
            }
            XmlElement fields = AppendTcm(parent, section);
            foreach (XmlElement element in root.SelectNodes("xsd:complexType/xsd:sequence/xsd:element", _store.Namespaces))
            {
                XmlElement definition = (XmlElement)element.SelectSingleNode("xsd:annotation/xsd:appinfo/*", _store.Namespaces);
                if (definition == null)
                {
                    throw ItemStore.Error(808, String.Format("The element {0} of the XSD has no field definition.", element.GetAttribute("name")));
                }
                XmlElement field = parent.OwnerDocument.CreateElement(definition.Prefix, definition.LocalName, definition.NamespaceURI);
                fields.AppendChild(field);
                AppendTcm(field, "Name").InnerText = element.GetAttribute("name");
                AppendTcm(field, "MinOccurs").InnerText = element.HasAttribute("minOccurs") ? element.GetAttribute("minOccurs") : "1";
                AppendTcm(field, "MaxOccurs").InnerText = element.HasAttribute("maxOccurs") ? element.GetAttribute("maxOccurs") : "1";
                foreach (XmlNode child in definition.ChildNodes)
                {
                    field.AppendChild(parent.OwnerDocument.ImportNode(child, true));
                }
                string embeddedSchema = _store.Link(field, "tcm:EmbeddedSchema");
                if (expand && embeddedSchema != null && !expanding.Contains(embeddedSchema))
                {
                    XmlElement embedded = _store.Get(embeddedSchema);
                    expanding.Add(embeddedSchema);
                    AppendFields(field["EmbeddedSchema", ItemStore.TcmNamespace], "Fields", embedded["Data", ItemStore.TcmNamespace],
                        _store.Text(embedded, "tcm:Data/tcm:RootElementName"), true, expanding);
                    expanding.Remove(embeddedSchema);
                }
            }
        }

        /// <summary>
        /// Appends the xsd:element of a root element with one xsd:element per field, when the fields
        /// section is there.
        /// </summary>
        private void AppendRootElement(XmlElement schema, XmlNode fields, string rootName)
        {
            if (fields == null)
            {
                return;
            }
            XmlElement sequence = AppendXsd(AppendXsd(AppendXsd(schema, "element", rootName), "complexType", null), "sequence", null);
            foreach (XmlElement field in fields.SelectNodes("*"))
            {
                XmlElement element = AppendXsd(sequence, "element", _store.Text(field, "tcm:Name"));
                element.SetAttribute("minOccurs", _store.Text(field, "tcm:MinOccurs"));
                element.SetAttribute("maxOccurs", _store.Text(field, "tcm:MaxOccurs"));
                string type;
                element.SetAttribute("type", FieldXsdTypes.TryGetValue(field.LocalName, out type) ? type : "xsd:anyType");
                XmlElement appinfo = AppendXsd(AppendXsd(element, "annotation", null), "appinfo", null);
                XmlElement definition = (XmlElement)appinfo.AppendChild(schema.OwnerDocument.ImportNode(field, true));
                foreach (string name in new[] { "Name", "MinOccurs", "MaxOccurs" })
                {
                    definition.RemoveChild(definition[name, ItemStore.TcmNamespace]);
                }
            }
        }

        private static XmlElement AppendXsd(XmlElement parent, string localName, string name)
        {
            XmlElement element = parent.OwnerDocument.CreateElement("xsd", localName, XsdNamespace);
            if (name != null)
            {
                element.SetAttribute("name", name);
            }
            parent.AppendChild(element);
            return element;
        }
    }
}
