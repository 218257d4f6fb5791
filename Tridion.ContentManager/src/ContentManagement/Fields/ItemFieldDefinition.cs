/*
 * Base class for every schema field definition. It holds the name, description, custom URL and
 * minimum and maximum occurrences that all field types share, and reads and writes them as
 * elements in the TCM namespace. CreateInstance chooses the subclass from the local name of the
 * schema field element, using a static registry that is filled once under a lock. It constructs
 * that subclass with the text of the Name element and then calls the virtual ReadFromElement, so
 * each override reads the base settings before its own. WriteToElement creates the element named
 * by GetElementName, writes the shared children, appends the element to the parent and returns it,
 * so that subclasses can add more children. MaxOccurs stores -1 for "unbounded".
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Tridion.ContentManager.ContentManagement.Fields
{
    /// <summary>
    /// Abstract base class for supporting management of field definitions of all field types.
    /// </summary>
    public abstract class ItemFieldDefinition
    {
        private string _name;
        private string _description;
        private string _customUrl;
        /// <summary>
        /// Defaults to 0 until it is set or read.
        /// </summary>
        private int _minOccurs;
        /// <summary>
        /// Defaults to 1. ReadFromElement stores -1 for "unbounded", and WriteToElement writes any
        /// value of zero or less as "unbounded".
        /// </summary>
        private int _maxOccurs = 1;
        /// <summary>
        /// Shared by every instance and keyed by the local name of the element. It stays null until
        /// the first CreateInstance call.
        /// </summary>
        private static Dictionary<string, Type> _typeRegistry;
        private static readonly object _typeRegistryLock = new object();

        protected ItemFieldDefinition(string name)
        {
            CommonUtilities.AssertArgumentNotNull(name, "name");
            _name = name;
        }

        internal static ItemFieldDefinition CreateInstance(XmlElement schemaFieldElement, Session session)
        {
            // Filled lazily under a lock, so no thread sees the registry before it is filled.
            lock (_typeRegistryLock)
            {
                // Only the filling happens inside the lock; the lookup below reads the dictionary
                // after it has been filled.
                if (_typeRegistry == null)
                {
                    InitializeTypeRegistry();
                }
            }

            //look for the managing class and create instance
            string localName = schemaFieldElement.LocalName;
            Type type;
            // An element name that is not registered, such as "FooField", ends in a
            // KernelException with the UnexpectedFieldType code.
            if (!_typeRegistry.TryGetValue(localName, out type))
            {
                throw new KernelException(
                    new Tridion.Localization.LocalizableMessage("ErrBL_SchemaBL_UnexpectedFieldType", localName),
                    TcmErrorCode.UnexpectedFieldType, LogCategory.Data);
            }

            // A missing Name element makes this line throw, because the indexer returns null.
            string name = schemaFieldElement["Name", "http://www.tridion.com/ContentManager/5.0"].InnerText;
            // The chosen type needs a public constructor that takes the name string.
            var result = (ItemFieldDefinition)Activator.CreateInstance(type, name);
            // Calls the override of the concrete type, which in turn calls this base version
            // first.
            result.ReadFromElement(schemaFieldElement, session);
            return result;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the description: UI help text.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string CustomUrl
        {
            get { return _customUrl; }
            set { _customUrl = value; }
        }

        /// <summary>
        /// Gets or sets the minimum occurs.
        /// </summary>
        public int MinOccurs
        {
            get { return _minOccurs; }
            set { _minOccurs = value; }
        }

        /// <summary>
        /// Gets or sets the maximum occurs.
        /// </summary>
        /// <value>The maximum occurs.</value>
        public int MaxOccurs
        {
            get { return _maxOccurs; }
            set { _maxOccurs = value; }
        }

        internal virtual void ReadFromElement(XmlElement schemaFieldElement, Session session)
        {
            // Overwrites the name given to the constructor; on the CreateInstance path it is the
            // same text.
            _name = schemaFieldElement["Name", "http://www.tridion.com/ContentManager/5.0"].InnerText;
            // Description is optional, as WriteToElement leaves it out when it is null.
            XmlElement descriptionElement = schemaFieldElement["Description", "http://www.tridion.com/ContentManager/5.0"];
            if (descriptionElement != null)
            {
                _description = descriptionElement.InnerText;
            }
            XmlElement urlElement = schemaFieldElement["CustomURL", "http://www.tridion.com/ContentManager/5.0"];
            if (urlElement != null)
            {
                _customUrl = urlElement.InnerText;
            }
            // MinOccurs and MaxOccurs are required; unlike Description and CustomURL, they are not
            // checked for null.
            _minOccurs = XmlConvert.ToInt32(schemaFieldElement["MinOccurs", "http://www.tridion.com/ContentManager/5.0"].InnerText);
            string maxOccurs = schemaFieldElement["MaxOccurs", "http://www.tridion.com/ContentManager/5.0"].InnerText;
            // The literal "unbounded" becomes -1, and any other text must be an integer; for
            // example, "3" becomes 3.
            if (maxOccurs == "unbounded")
            {
                _maxOccurs = -1;
            }
            else
            {
                _maxOccurs = XmlConvert.ToInt32(maxOccurs);
            }
        }

        internal virtual XmlElement WriteToElement(XmlElement parentElement)
        {
            XmlDocument doc = parentElement.OwnerDocument;
            XmlElement definitionElement = XmlUtilities.CreateTcmElement(doc, GetElementName());
            XmlElement nameElement = XmlUtilities.CreateTcmElement(doc, "Name");
            nameElement.InnerText = _name;
            definitionElement.AppendChild(nameElement);

            if (_description != null)
            {
                XmlElement descriptionElement = XmlUtilities.CreateTcmElement(doc, "Description");
                descriptionElement.InnerText = _description;
                definitionElement.AppendChild(descriptionElement);
            }

            if (_customUrl != null)
            {
                XmlElement urlElement = XmlUtilities.CreateTcmElement(doc, "CustomURL");
                urlElement.InnerText = _customUrl;
                definitionElement.AppendChild(urlElement);
            }

            XmlElement minOccursElement = XmlUtilities.CreateTcmElement(doc, "MinOccurs");
            minOccursElement.InnerText = XmlConvert.ToString(_minOccurs);
            definitionElement.AppendChild(minOccursElement);

            XmlElement maxOccursElement = XmlUtilities.CreateTcmElement(doc, "MaxOccurs");
            // A value of 0 is written as "unbounded" and read back as -1, so 0 does not survive a
            // round trip.
            if (_maxOccurs > 0)
            {
                maxOccursElement.InnerText = XmlConvert.ToString(_maxOccurs);
            }
            else
            {
                maxOccursElement.InnerText = "unbounded";
            }
            definitionElement.AppendChild(maxOccursElement);

            // Appended here so that subclasses only need to add their children to the returned
            // element.
            parentElement.AppendChild(definitionElement);
            return definitionElement;
        }

        /// <summary>
        /// The returned name must equal a registry key, so that the element written by
        /// WriteToElement can be turned back into the same type by CreateInstance.
        /// </summary>
        protected abstract string GetElementName();

        private static void InitializeTypeRegistry()
        {
            // Maps the same element names as the registry in ItemField, but to the definition
            // classes rather than the value classes.
            _typeRegistry = new Dictionary<string, Type>();

            //key must correspond to localname of element for that type in schemas
            _typeRegistry.Add("SingleLineTextField", typeof(SingleLineTextFieldDefinition));
            _typeRegistry.Add("MultiLineTextField", typeof(MultiLineTextFieldDefinition));
            _typeRegistry.Add("XHTMLField", typeof(XhtmlFieldDefinition));
            _typeRegistry.Add("NumberField", typeof(NumberFieldDefinition));
            _typeRegistry.Add("DateField", typeof(DateFieldDefinition));
            _typeRegistry.Add("MultimediaLinkField", typeof(MultimediaLinkFieldDefinition));
            _typeRegistry.Add("ComponentLinkField", typeof(ComponentLinkFieldDefinition));
            _typeRegistry.Add("ExternalLinkField", typeof(ExternalLinkFieldDefinition));
            _typeRegistry.Add("EmbeddedSchemaField", typeof(EmbeddedSchemaFieldDefinition));
            _typeRegistry.Add("KeywordField", typeof(KeywordFieldDefinition));
        }
    }
}
