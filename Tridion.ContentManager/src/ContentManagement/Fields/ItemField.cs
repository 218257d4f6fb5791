using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Tridion.Localization;

namespace Tridion.ContentManager.ContentManagement.Fields
{
	/// <summary>
	/// Abstract base class for supporting management of field contents of all field types.
	/// </summary>
	public abstract class ItemField
	{
		private Session _session;
		private XmlElement _schemaFieldElement;
		private string _name;
		private ItemFieldDefinition _definition;

		private static Dictionary<string, Type> _typeRegistry;
		private static readonly object _typeRegistryLock = new object();

		internal abstract void ReadFromElement(XmlElement parentElement);
		internal abstract void WriteToElement(XmlElement parentElement);

		/// <summary>
		/// Constructor needs a Schema element for initializing of a field's FieldDefinition and a Session to get objects from TDS.
		/// </summary>
		/// <param name="schemaFieldElement"></param>
		/// <param name="session"></param>
		protected ItemField(XmlElement schemaFieldElement, Session session)
		{
			CommonUtilities.AssertArgumentNotNull(schemaFieldElement, "schemaFieldElement");
			CommonUtilities.AssertArgumentNotNull(session, "session");

			_session = session;
			_schemaFieldElement = schemaFieldElement;

			//read name from provided element
			_name = schemaFieldElement["Name", "http://www.tridion.com/ContentManager/5.0"].InnerText;
		}

		internal static ItemField CreateInstance(XmlElement schemaFieldElement, Session session)
		{
			// Filled lazily under a lock, so no thread sees the registry before it is filled.
			lock (_typeRegistryLock)
			{
				if (_typeRegistry == null)
				{
					InitializeTypeRegistry();
				}
			}

			//look up the managing class and create instance 
			string localName = schemaFieldElement.LocalName;
			Type type;
			if (!_typeRegistry.TryGetValue(localName, out type))
			{
				throw new KernelException(
					new LocalizableMessage("ErrBL_SchemaBL_UnexpectedFieldType", localName),
					TcmErrorCode.UnexpectedFieldType, LogCategory.Data);
			}
			// The constructors are internal, so non-public binding is required; every registered
			// type needs an (XmlElement, Session) constructor.
			return (ItemField)Activator.CreateInstance(type,
				BindingFlags.CreateInstance | BindingFlags.Instance | BindingFlags.NonPublic,
				null, new object[] {schemaFieldElement, session}, null);
		}

		/// <summary>
		/// Name of field used in content and metadata schemata.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// A field's field definition.
		/// </summary>
		public ItemFieldDefinition Definition
		{
			get
			{
				if (_definition == null)
				{
					// Built on first use, since parsing the definition may load linked objects
					// from the server.
					_definition = ItemFieldDefinition.CreateInstance(_schemaFieldElement, _session);
				}
				return _definition;
			}
		}

		/// <summary>
		/// Session object for use in sub classes.
		/// </summary>
		protected Session Session
		{
			get { return _session; }
		}

		/// <summary>
		/// Read-only property on schema-field element over all derived classes.
		/// </summary>
		protected XmlElement SchemaFieldElement
		{
			get { return _schemaFieldElement; }
		}

		/// <summary>
		/// Selects all field elements that represent the value(s) of this content field from a parent element.<BR></BR><BR></BR>
		/// Context node is the given parent element.
		/// </summary>
		/// <param name="parentElement"></param>
		/// <returns></returns>
		protected XmlNodeList GetFieldElements(XmlElement parentElement)
		{
			// Matched by local name only, so a value element in any namespace is picked up; a name
			// containing a quote would break the expression.
			string xpath = string.Format("*[local-name()='{0}']", _name);
			return parentElement.SelectNodes(xpath);
		}

		private static void InitializeTypeRegistry()
		{
			_typeRegistry = new Dictionary<string, Type>();

			//key must correspond to localname of element for that type in schema content field's schema element e. g. "<SingleLineTextField>"
			_typeRegistry.Add("SingleLineTextField", typeof(SingleLineTextField));
			_typeRegistry.Add("MultiLineTextField", typeof(MultiLineTextField));
			_typeRegistry.Add("XHTMLField", typeof(XhtmlField));
			_typeRegistry.Add("NumberField", typeof(NumberField));
			_typeRegistry.Add("DateField", typeof(DateField));
			_typeRegistry.Add("MultimediaLinkField", typeof(MultimediaLinkField));
			_typeRegistry.Add("ComponentLinkField", typeof(ComponentLinkField));
			_typeRegistry.Add("ExternalLinkField", typeof(ExternalLinkField));
			_typeRegistry.Add("EmbeddedSchemaField", typeof(EmbeddedSchemaField));
			_typeRegistry.Add("KeywordField", typeof(KeywordField));
		}
	}
}
