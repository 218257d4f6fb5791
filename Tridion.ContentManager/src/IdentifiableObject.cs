using System;
using System.Collections.Generic;
using System.Xml;
using Tridion.ContentManager.Interop;
using Tridion.ContentManager.Interop.TDSBL;
using TDSDefines = Tridion.ContentManager.Interop.TDSDefines;
using Tridion.Localization;

namespace Tridion.ContentManager
{
	/// <summary>
	/// IdentifiableObject is the base class for all distributed CMObjects, i.e. all objects 
	/// that have a stable, globally identifiable identity (<see cref="Id" /> property).
	/// <para>All management and publishing objects are IdentifiableObjects, 
	/// also custom defined containers (<see cref="TcmUri.ItemType" />) and base classes (see <see cref="ItemType" />).</para>
	/// <para>This class has <see cref="Load"/> and <see cref="ToXml"/> methods to load and retrieve XML representations.</para>
	/// <para>This class provides various typed <c>Get...</c> and <c>Set...</c> methods to retrieve and update 
	/// members in the XML representation.</para>
	/// </summary>
	public abstract class IdentifiableObject
	{
	    /// <summary>
	    /// Name of the VersionInfo section in the XML.
	    /// </summary>
		protected const string VersionInfoSection = "VersionInfo";
		private readonly Session _session;
		private readonly Interop.cm_sys.UserContext _userContext;
		private TcmUri _id;
		private bool _isNew;

		private LoadFlags _loadFlags;
		private string _preLoadedTitle;
		private XmlDocument _loadedState;
		private XmlDocument _delta;
		private XmlElement _loadedStateDataElement;
		private XmlElement _deltaDataElement;
		private XmlNamespaceManager _nsManager;

		private Dictionary<string, Object> _connectedCollections;

		///<summary>
		/// Initializes a new IdentifiableObject object.
		/// </summary>
		/// <param name="session">The session context for this object.</param>
		protected IdentifiableObject(Session session)
		{
			Tridion.CommonUtilities.AssertArgumentNotNull(session, "session");

			_session = session;
			_userContext = session.UserContext;

			// new Object
			_id = TcmUri.UriNull;
			_isNew = true;
		}

		///<summary>
		/// Initializes a new IdentifiableObject object.
		/// </summary>
		/// <param name="id">The TCM URI of this object.</param>
		/// <param name="session">The session context for this object.</param>
		/// <exception cref="Tridion.ContentManager.InvalidUriException">When the type of the id is not this object's type.</exception>
		protected IdentifiableObject(TcmUri id, Session session)
		{
			Tridion.CommonUtilities.AssertArgumentNotNull(id, "id");
			Tridion.CommonUtilities.AssertArgumentNotNull(session, "session");

			// The id's item type has to map to this exact runtime type; a subclass or base class
			// does not count as a match.
			Type expectedType = Session.GetObjectType(id.ItemType);
			if(!expectedType.Equals(GetType()))
			{
				string message = "ErrGENERAL_UnexpectedItemType";
				object[] args = new object[] { id.ItemType };
				throw new InvalidUriException( new LocalizableMessage(message, args), TcmErrorCode.InvalidURI, LogCategory.Data);
			}

			_session = session;
			_userContext = session.UserContext;

			_id = id;
			_isNew = false;
		}

		/// <summary>
		/// Initializes a new IdentifiableObject object.
		/// This constructor is used by the Tridion.ContentManager library when it constructs objects based on an XML representation.
		/// </summary>
		/// <param name="xmlRepresentation">The XML representation of this object.</param>
		/// <param name="session">The session context for this object.</param>
		/// <exception cref="Tridion.ContentManager.InvalidUriException">When the type defined in the XML representation is not this object's type.</exception>
		/// <exception cref="Tridion.ContentManager.KernelException">When the XML representation is invalid.</exception>
		protected IdentifiableObject(XmlElement xmlRepresentation, Session session)
		{
			Tridion.CommonUtilities.AssertArgumentNotNull(xmlRepresentation, "xmlRepresentation");
			Tridion.CommonUtilities.AssertArgumentNotNull(session, "session");

			_session = session;
			_userContext = session.UserContext;
			_nsManager = Tridion.XmlUtilities.GetNamespaceManager();

			if(xmlRepresentation.NamespaceURI != "http://www.tridion.com/ContentManager/5.0")
			{
				string message = "msgUnexpectedNamespaceURI";
				object[] args = new object[] { xmlRepresentation.NamespaceURI, "http://www.tridion.com/ContentManager/5.0" };
				throw new KernelException( new LocalizableMessage(message, args), TcmErrorCode.UnexpectedRootElement, LogCategory.Data);
			}

			_loadFlags = LoadFlags.None;
			_loadedState = Tridion.XmlUtilities.GetNewXmlDocument();
			// The representation is imported into a document this object owns, so later changes to
			// the caller's XML do not affect it.
			XmlElement rootElement = (XmlElement) _loadedState.ImportNode(xmlRepresentation, true);
			_loadedState.AppendChild(rootElement);
			_loadedStateDataElement = rootElement["Data", "http://www.tridion.com/ContentManager/5.0"];
			if(_loadedStateDataElement == null)
			{
				string message = "msgXmlElementNotFound";
				object[] args = new object[] { "Data", rootElement.OuterXml };
				throw new KernelException( new LocalizableMessage(message, args), TcmErrorCode.ElementNotFound, LogCategory.Data);
			}
			
			string idString = rootElement.GetAttribute("ID");
			if(idString.Length > 0)
			{
				_id = new TcmUri(idString);
				// An ID attribute equal to the null URI also counts as new. In that case the type
				// check below is skipped and a save will create the item.
				_isNew = _id.Equals(TcmUri.UriNull);
			}
			else
			{
				_id = TcmUri.UriNull;
				_isNew = true;
			}

			// Consistency check for the ID attribute in the XML representation:

			if(!_isNew)
			{
				Type idType = Session.GetObjectType(_id.ItemType);
				if (!idType.Equals(GetType()))
				{
					string message = "ErrGENERAL_UnexpectedItemType";
					object[] args = new object[] { _id.ItemType };
					throw new InvalidUriException(new LocalizableMessage(message, args), TcmErrorCode.InvalidURI, LogCategory.Data);
				}
			}
		}

		/// <summary>
		/// The Content Manager session context for this object.
		/// </summary>
		public Session Session
		{ get { return _session; } }

		/// <summary>
		/// The TCM id of this object.
		/// </summary>
		public TcmUri Id
		{ get { return _id; } }

		/// <summary>
		/// Title of this object.
		/// </summary>
		public string Title
		{ 
			get 
			{ 
				// Before the first load, the title can come from a list or link without reading
				// the item from the server. After a load, the XML always wins.
				if (_loadedState == null && _preLoadedTitle != null)
				{
					return _preLoadedTitle;
				}
				return GetPropertyString(GetTitlePropertyName());
			} 
			set { SetProperty(GetTitlePropertyName(), value); } 
		}

		/// <summary>
		/// This objects creation timestamp.
		/// </summary>
		public DateTime CreationDate
		{ get { return GetInfoDateTime("CreationDate", VersionInfoSection); } }

		/// <summary>
		/// This objects timestamp of last revision.
		/// </summary>
		public DateTime RevisionDate
		{ get { return GetInfoDateTime("RevisionDate", VersionInfoSection); } }

		/// <summary>
		/// Loading flags specifying which data has been loaded for this object.
		/// If the object has not been loaded yet, the value is LoadFlags.None.
		/// </summary>
		public LoadFlags LoadFlags
		{ get { return _loadFlags; } }

		/// <summary>
		/// Loads this object from the server.
		/// </summary>
		/// <param name="flags">Result flags indicating which extra data to load.</param>
		/// <exception cref="Tridion.ContentManager.ItemDoesNotExistException"> when this object does not exist or is a placeholder.</exception>
		/// <exception cref="Tridion.ContentManager.KernelException"> when another Content Manager error occured.</exception>
		public virtual void Load(LoadFlags flags)
		{
			// Clearing the loaded state first means that, if the read fails, the next property
			// access tries to load again instead of using stale XML.
			_loadFlags = flags;
			// Once a real load starts, the title comes from the XML and the preloaded title is no
			// longer used.
			_preLoadedTitle = null;
			_loadedState = null;

			// Initialize namespace manager, in case this object was constructed with
			// the xmlRepresentation constructor and Load is used later to load the object.

			if (_nsManager == null)
			{
				_nsManager = Tridion.XmlUtilities.GetNamespaceManager();
			}

			// Check whether the object is in the cache
			ICache cache = Session.Cache;
			string bucket = null;
		    string cacheKey = null;
			// A new object has no stable id, so it is neither looked up in the cache nor added to
			// it.
			if(!_isNew && cache != null)
			{
				bucket = _id.ItemType.ToString();
				// The cache key includes the load flags, so a load with different flags never
				// reuses XML read with other filters. For example, flags 3 on an item give the key
				// "<uri>/3" in the bucket named after its item type.
				cacheKey = string.Format("{0}/{1}", _id, (int) flags);
				_loadedState = (XmlDocument) cache.Get(bucket, cacheKey);
			}

			// When it was not found in the cache, retrieve it from the server
			if(_loadedState == null)
			{
				// set read flags
				
				_loadedState = Tridion.XmlUtilities.GetNewXmlDocument();
				TDSDefines.XMLReadFilter readFilter = 
					TDSDefines.XMLReadFilter.XR_REPOSITORY | TDSDefines.XMLReadFilter.XR_INFO | TDSDefines.XMLReadFilter.XR_PERMISSIONS |
						TDSDefines.XMLReadFilter.XR_CUSTOM_META | TDSDefines.XMLReadFilter.XR_METADATA | TDSDefines.XMLReadFilter.XR_URL;
				if((flags & LoadFlags.WebDavUrls) != LoadFlags.None) readFilter = readFilter | TDSDefines.XMLReadFilter.XR_WEBDAVURL;
				if((flags & LoadFlags.KeywordXlinks) != LoadFlags.None) readFilter = readFilter | TDSDefines.XMLReadFilter.XR_LIB_KEYWORD_XLINKS;
				if((flags & LoadFlags.Expanded) != LoadFlags.None) readFilter = readFilter | TDSDefines.XMLReadFilter.XR_EXPANDED;
				
				object blObj = GetBLObject(false);
				try
				{
					IBLObjectST st = (IBLObjectST) blObj;
					if(_isNew)
					{
						// A new object gets the default XML from the server for its parent, so its
						// Data section exists before any property is read.
						string defaultXml = st.GetDefaultXML(UserContext, GetParentId().ToString(), readFilter);
						_loadedState.LoadXml(defaultXml);
					}
					else
					{
						Interop.msxml4.IXMLDOMDocument2 readDocument = st.Read(UserContext, (string) Id, readFilter);
						_loadedState.LoadXml(readDocument.documentElement.xml);
						if(cache != null)
						{
							// Only XML read for an existing item is cached, under the same bucket
							// and key used for the lookup above.
							cache.Add(bucket, cacheKey, _loadedState);
						}
					}
				}
				catch(System.Runtime.InteropServices.COMException e)
				{
					// Nothing was loaded, so the next property access tries to load again.
					_loadedState = null;
					throw KernelException.CreateFromCOMException(e);
				}
				finally
				{
					// Released in every path, including a failed read, because the caller owns the
					// instance it got from GetBLObject.
					Session.ReleaseBLObject(blObj);
				}
			}
			
			// This assumes every loaded or default document has a Data element. The XML
			// constructor checks for it, but this path does not.
			_loadedStateDataElement = _loadedState.DocumentElement["Data", "http://www.tridion.com/ContentManager/5.0"];
		}

		/// <summary>
		/// Checks whether any items are using (e.g. when this is a schema) or are used (e.g. when this is a component) by at least one item.
		/// <para>This method does not take dependencies of the referring item into account - e.g. it checks 
		/// whether a componenet is directly used in another component, but not whether a component is used 
		/// in a page which contains a component link to it.</para>
		/// </summary>
		/// <param name="filter">Filter that lets you specify what items are considered.</param>
		/// <returns>Value indicating if any items are using or used by this item.</returns>
		/// <exception cref="Tridion.ContentManager.KernelException">For any other Content Manager Kernel error.</exception>
		/// <exception cref="Tridion.TridionNotSupportedException">When this method is not supported by this IdentifiableObject.</exception>
		public bool HasUsingItems(Filter filter)
		{
			// A null filter is replaced by a default instance, so callers may pass null.
			Filter.EnsureInstance(ref filter);

			object blObj = GetBLObject(false);
			try
			{
				// Item types whose backend object does not support where-used queries give a
				// TridionNotSupportedException instead of an invalid cast.
				IBLWhereUsedST whereUsed = blObj as IBLWhereUsedST;
				if(whereUsed == null)
				{
					throw new TridionNotSupportedException();
				}
				return whereUsed.HasUsingItems(UserContext, (string) _id, filter.GetRowFilterXml());
			}
			catch(System.Runtime.InteropServices.COMException e)
			{
				throw KernelException.CreateFromCOMException(e);
			}
			finally
			{
				Session.ReleaseBLObject(blObj);
			}
		}

		/// <summary>
		/// Gets a list of items that this item is used by.
		/// <para>This method does not take dependencies of the referring item into account - e.g. it lists 
		/// only components that contain the requested component directly, but not components that include a 
		/// page that has a link to the requested component.</para>
		/// <para>In version 5.2 and higher, the result does not contain duplicate items.</para>
		/// </summary>
		/// <param name="filter">Filter that lets you specify for what item types to search, the 
		/// fields to include in the result and other options.</param>
		/// <returns>List of all items that use this item (at the time of loading).</returns>
		/// <exception cref="Tridion.ContentManager.KernelException">For any other Content Manager Kernel error.</exception>
		/// <exception cref="Tridion.TridionNotSupportedException">When this method is not supported by this IdentifiableObject.</exception>
		public IList<IdentifiableObject> GetUsingItems(Filter filter)
		{
		    // A copy is made so the caller's filter is left unchanged. Only ids and titles are
		    // needed to build objects, so extra columns are dropped.
		    Filter idFilter = new Filter(filter);
            idFilter.BaseColumns = ListBaseColumns.IdAndTitle;
		    idFilter.AdditionalColumns.Clear();
		    
            XmlElement listXml = GetListUsingItems(idFilter);
            return GetObjectsFromXmlList<IdentifiableObject>(listXml);
		}

		/// <summary>
		/// Gets a list (XML representation) of items that this item is used by.
		/// <para>This method does not take dependencies of the referring item into account - e.g. it lists 
		/// only components that contain the requested component directly, but not components that include a 
		/// page that has a link to the requested component.</para>
		/// <para>In version 5.2 and higher, the result does not contain duplicate items.</para>
		/// </summary>
		/// <param name="filter">Filter that lets you specify for what item types to search, the 
		/// fields to include in the result and other options.</param>
		/// <returns>List of all items that use this item (at the time of loading).</returns>
		/// <exception cref="Tridion.ContentManager.KernelException">For any other Content Manager Kernel error.</exception>
		/// <exception cref="Tridion.TridionNotSupportedException">When this method is not supported by this IdentifiableObject.</exception>
		public XmlElement GetListUsingItems(Filter filter)
		{
			Filter.EnsureInstance(ref filter);

			object blObj = GetBLObject(false);
			try
			{
				IBLWhereUsedST whereUsed = blObj as IBLWhereUsedST;
				if(whereUsed == null)
				{
					throw new TridionNotSupportedException();
				}
			    string listXmlString = whereUsed.GetUsingItems(UserContext, (string) _id, filter.GetListColumnFilter(), filter.GetRowFilterXml());
				XmlDocument listDocument = Tridion.XmlUtilities.GetNewXmlDocument();
				listDocument.LoadXml(listXmlString);
				return listDocument.DocumentElement;
			}
			catch(System.Runtime.InteropServices.COMException e)
			{
				throw KernelException.CreateFromCOMException(e);
			}
			finally
			{
				Session.ReleaseBLObject(blObj);
			}
		}

		/// <summary>
		/// Gets a list of items that this item uses.
		/// <para>In version 5.2 and higher, the result does not contain duplicate items.</para>
		/// </summary>
		/// <param name="filter">Filter that lets you specify for what item types to search, the 
		/// fields to include in the result and other options.</param>
		/// <returns>List of all items that are used by this item (at the time of loading).</returns>
		/// <exception cref="Tridion.ContentManager.KernelException">For any other Content Manager Kernel error.</exception>
		/// <exception cref="Tridion.TridionNotSupportedException">When this method is not supported by this IdentifiableObject.</exception>
		public IList<IdentifiableObject> GetUsedItems(Filter filter)
		{
		    Filter idFilter = new Filter(filter);
            idFilter.BaseColumns = ListBaseColumns.IdAndTitle;
		    idFilter.AdditionalColumns.Clear();

		    XmlElement listXml = GetListUsedItems(idFilter);
            return GetObjectsFromXmlList<IdentifiableObject>(listXml);
		}

		/// <summary>
		/// Gets a list (XML representation) of items that this item uses.
		/// <para>In version 5.2 and higher, the result does not contain duplicate items.</para>
		/// </summary>
		/// <param name="filter">Filter that lets you specify for what item types to search, the 
		/// fields to include in the result and other options.</param>
		/// <returns>List of all items that are used by this item (at the time of loading).</returns>
		/// <exception cref="Tridion.ContentManager.KernelException">For any other Content Manager Kernel error.</exception>
		/// <exception cref="Tridion.TridionNotSupportedException">When this method is not supported by this IdentifiableObject.</exception>
		public XmlElement GetListUsedItems(Filter filter)
		{
			Filter.EnsureInstance(ref filter);

			object blObj = GetBLObject(false);
			try
			{
				IBLWhereUsedST whereUsed = blObj as IBLWhereUsedST;
				if(whereUsed == null)
				{
					throw new TridionNotSupportedException();
				}
                string listXmlString = whereUsed.GetUsedItems(UserContext, (string) _id, filter.GetListColumnFilter(), filter.GetRowFilterXml());
				XmlDocument listDocument = Tridion.XmlUtilities.GetNewXmlDocument();
				listDocument.LoadXml(listXmlString);
				return listDocument.DocumentElement;
			}
			catch(System.Runtime.InteropServices.COMException e)
			{
				throw KernelException.CreateFromCOMException(e);
			}
			finally
			{
				Session.ReleaseBLObject(blObj);
			}
		}

		/// <summary>
		/// Gets the full XML representation of this object.
		/// </summary>
		/// <returns>XML representation (DOM XmlElement) of this object.</returns>
		/// <exception cref="Tridion.ContentManager.KernelException">For any Content Manager Kernel error.</exception>
		public XmlElement ToXml()
		{
			return ToXml(XmlSections.All);
		}

		/// <summary>
		/// Gets the XML representation.
		/// </summary>
		/// <param name="sections">Flags that specify which sections of the XML to include.</param>
		/// <returns>XML representation.</returns>
		/// <exception cref="Tridion.ContentManager.KernelException">For any Content Manager Kernel error.</exception>
		public virtual XmlElement ToXml(XmlSections sections)
		{
			if(_loadedState == null)
			{
				Load(LoadFlags.None);
			}

			XmlDocument document = Tridion.XmlUtilities.GetNewXmlDocument();
			XmlElement resultElement;
			XmlElement loadedElement = _loadedState.DocumentElement;
		
			// With no sections asked for, the whole loaded element is copied deeply. Only when at
			// least one flag is set does the result hold just the chosen sections.
			if(sections == XmlSections.All)
			{
				resultElement = (XmlElement) document.ImportNode(loadedElement, true);
			}
			else
			{
				// A shallow import keeps the root element and its attributes, such as ID, and
				// leaves out all child sections so that only the chosen ones are copied in.
				resultElement = (XmlElement) document.ImportNode(loadedElement, false);
				if((sections & XmlSections.Context) != XmlSections.All)
				{
					CopyXmlSection("Context", loadedElement, resultElement);
				}
				if((sections & XmlSections.Info) != XmlSections.All)
				{
					CopyXmlSection("Info", loadedElement, resultElement);
				}
				if((sections & XmlSections.Data) != XmlSections.All)
				{
					CopyXmlSection("Data", loadedElement, resultElement);
				}
				if((sections & XmlSections.Permissions) != XmlSections.All)
				{
					CopyXmlSection("Permissions", loadedElement, resultElement);
				}
			}
			document.AppendChild(resultElement);
		
			// If data properties have been changed, overrule the loaded state with those changes
			// (the whole element, All, holds the Data section too):
			if((sections == XmlSections.All || (sections & XmlSections.Data) != XmlSections.All) && _deltaDataElement != null)
			{
				XmlElement resultDataElement = resultElement["Data", "http://www.tridion.com/ContentManager/5.0"];
				foreach(XmlElement changedProperty in _deltaDataElement.SelectNodes("*"))
				{
					XmlElement oldProperty = resultDataElement[changedProperty.LocalName, "http://www.tridion.com/ContentManager/5.0"];
					if(oldProperty == null)
					{
						resultDataElement.AppendChild(document.ImportNode(changedProperty, true));
					}
					else
					{
						resultDataElement.ReplaceChild(document.ImportNode(changedProperty, true), oldProperty);
					}
				}
			}

			return resultElement;
		}

		/// <summary>
		/// Returns a value that indicates whether the specified <see cref="Object" /> is equal to this <see cref="IdentifiableObject" />.
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		/// <returns>True when obj is a <see cref="IdentifiableObject" /> with an equal <see cref="Id"/>.</returns>
		override public bool Equals(object obj)
		{
			if(obj is IdentifiableObject)
			{
				IdentifiableObject other = (IdentifiableObject) obj;
				// Two new objects both have the null URI as id, so they compare equal and have the
				// same hash code.
				return other._id.Equals(_id);
			}
			return false;
		}

		/// <summary>
		/// Serves as a hash function for this <see cref="IdentifiableObject" />.
		/// </summary>
		/// <returns>Returns the hash function of the <see cref="Id"/>.</returns>
		override public int GetHashCode()
		{
			return _id.GetHashCode();
		}

		/// <summary>
		/// Returns a <see cref="String" /> that represents the current <see cref="IdentifiableObject" />.
		/// </summary>
		/// <returns>A <see cref="String" /> that represents the current <see cref="IdentifiableObject" />.</returns>
		override public string ToString()
		{
			if(_isNew)
			{
				// New objects have no id, so the parent id is shown to tell them apart.
				return string.Format("New {0} (parent: {1})", GetType().Name, GetParentId());
			}
			else
			{
				return string.Format("{0} {1}", GetType().Name, _id);
			}
		}

		#region Protected stubs

		/// <summary>
		/// Gets an attribute of the root element /tcm:[rootElementName].
		/// </summary>
		/// <param name="name">Attribute name.</param>
		/// <returns>XmlAttribute or null if the attribute does not exist.</returns>
		protected XmlAttribute GetRootAttribute(string name)
		{
			if (_loadedState == null)
			{
				Load(LoadFlags.None);
			}
			return _loadedState.DocumentElement.GetAttributeNode(name);
		}

		/// <summary>
		/// Gets an XML Element node at /tcm:[rootElementName]/tcm:Context/[name].
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Context.</param>
		/// <returns>XmlElement or null if element does not exist.</returns>
		protected XmlElement GetContextElement(string name)
		{
			if (_loadedState == null)
			{
				Load(LoadFlags.None);
			}
			// The name is put into the XPath without escaping, so it must be a plain element name
			// in the tcm namespace.
			string xPath = string.Format("/*/tcm:Context/tcm:{0}", name);
			return (XmlElement) _loadedState.SelectSingleNode(xPath, _nsManager);
		}

		/// <summary>
		/// Gets an XML Element node at /tcm:[rootElementName]/tcm:Info/[sectionName]/[name].
		/// </summary>
		/// <param name="name">Element name.</param>
		/// <param name="sectionName">Subsection (page, component etc.)</param>
		/// <returns>XmlElement or null if element does not exist.</returns>
		protected XmlElement GetInfoElement(string name, string sectionName)
		{
			if(_loadedState == null)
			{
				Load(LoadFlags.None);
			}
			string xPath = string.Format("/*/tcm:Info/tcm:{0}/tcm:{1}", sectionName, name);
			return (XmlElement) _loadedState.SelectSingleNode(xPath, _nsManager);
		}

		/// <summary>
		/// Checks whether an XML Element node exists at /tcm:[rootElementName]/tcm:Data (or delta) /tcm:[name].
		/// </summary>
		/// <param name="propertyName">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <returns>True when the element exists.</returns>
		public bool PropertyExists(string propertyName)
		{
			XmlElement propertyElement = GetPropertyElement(propertyName, false, false);
			return propertyElement != null;
		}
		
		/// <summary>
		/// Gets an XML Element node at /tcm:[rootElementName]/tcm:Data (or delta) /tcm:[name].
		/// </summary>
		/// <param name="propertyName">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <param name="forWriting">Wether the delta XML should be used.</param>
		/// <returns>XmlElement or null if element does not exist.</returns>
		/// <exception cref="Tridion.ContentManager.KernelException">When the Element does not exist.</exception>
		protected XmlElement GetPropertyElement(string propertyName, bool forWriting)
		{
		    return GetPropertyElement(propertyName, forWriting, true);
		}

        /// <summary>
        /// Gets an XML Element node at /tcm:[rootElementName]/tcm:Data (or delta) /tcm:[name].
        /// </summary>
        /// <param name="propertyName">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
        /// <param name="forWriting">Wether the delta XML should be used.</param>
        /// <param name="mustExist">Wether an exception should be raised when the property is not found.</param>
        /// <returns>XmlElement or null if element does not exist.</returns>
        /// <exception cref="Tridion.ContentManager.KernelException">When the element does not exist and mustExist is true.</exception>
		protected XmlElement GetPropertyElement(string propertyName, bool forWriting, bool mustExist)
		{
		    XmlElement propertyElement = null;
			// The delta is read first, so values that were set but not yet saved win over loaded
			// values, both for reading and for writing again.
			if(_deltaDataElement != null)
			{
				propertyElement = _deltaDataElement[propertyName, "http://www.tridion.com/ContentManager/5.0"];
			}
			if(propertyElement == null)
			{
				if(forWriting)
				{
					if(_delta == null)
					{
						InitializeDelta();
					}
					// A property is written by creating a new element in the delta and never by
					// editing the loaded XML. That keeps the loaded state as last read and lets
					// the save send only what changed.
					propertyElement = Tridion.XmlUtilities.CreateTcmElement(_delta, propertyName);
					_deltaDataElement.AppendChild(propertyElement);
				}
				else
				{
					// Reading a property on an object that has not been loaded triggers a load
					// with LoadFlags.None.
					if(_loadedState == null)
					{
						Load(LoadFlags.None);
					}
					propertyElement = _loadedStateDataElement[propertyName, "http://www.tridion.com/ContentManager/5.0"];
				}
			}
			
			if(propertyElement == null)
			{
			    if (mustExist)
			    {
                    string message = "ErrGeneral_ElementNotFound";
			        object[] args = new object[] { propertyName };
					throw new KernelException( new LocalizableMessage(message, args), TcmErrorCode.ElementNotFound, LogCategory.Data);
                }
			}

			return propertyElement;
		}

		/// <summary>
		/// Gets the string value of an element at /tcm:[rootElementName]/tcm:Info/[sectionName]/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Info/[sectionName].</param>
		/// <param name="sectionName">Element name relative to /tcm:[rootElementName]/tcm:Info.</param>
		/// <returns>Element value as string.</returns>
		protected string GetInfoString(string name, string sectionName)
		{
			XmlElement element = GetInfoElement(name, sectionName);
			if(element == null)
			{
				return string.Empty;
			}		
			return element.InnerText;
		}

		/// <summary>
		/// Gets the boolean value of an element at /tcm:[rootElementName]/tcm:Info/[sectionName]/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Info/[sectionName].</param>
		/// <param name="sectionName">Element name relative to /tcm:[rootElementName]/tcm:Info.</param>
		/// <returns>Element value as boolean.</returns>
		protected bool GetInfoBoolean(string name, string sectionName)
		{
			XmlElement element = GetInfoElement(name, sectionName);
			if(element == null)
			{
				// Returns false when the element is missing, the same result as an explicit false.
				return false;
			}		
			return XmlConvert.ToBoolean(element.InnerText);
		}

		/// <summary>
		/// Gets the integer value of an element at /tcm:[rootElementName]/tcm:Info/[sectionName]/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Info/[sectionName].</param>
		/// <param name="sectionName">Element name relative to /tcm:[rootElementName]/tcm:Info.</param>
		/// <returns>Element value as integer. -1 when the element does not exist.</returns>
		protected int GetInfoInteger(string name, string sectionName)
		{
			XmlElement element = GetInfoElement(name, sectionName);
			if(element == null)
			{
				// Returns -1 when the element is missing, so callers cannot tell a missing element
				// from a stored value of -1.
				return -1;
			}		
			return XmlConvert.ToInt32(element.InnerText);
		}

		/// <summary>
		/// Gets the DateTime value of an element at /tcm:[rootElementName]/tcm:Info/[sectionName]/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Info/[sectionName].</param>
		/// <param name="sectionName">Element name relative to /tcm:[rootElementName]/tcm:Info.</param>
		/// <returns>Element value as DateTime. DateTime.MinValue when the element does not exist.</returns>
		protected DateTime GetInfoDateTime(string name, string sectionName)
		{
			XmlElement element = GetInfoElement(name, sectionName);
			if(element == null)
			{
				// Returns DateTime.MinValue when the element is missing, so creation and revision
				// dates read as MinValue for items that have no VersionInfo.
				return DateTime.MinValue;
			}		
			return XmlConvert.ToDateTime(element.InnerText, XmlDateTimeSerializationMode.Unspecified);
		}

		/// <summary>
		/// Gets an IdentifiableObject at /tcm:[rootElementName]/tcm:Info/[sectionName]/[name]. 
		/// </summary>
		/// <typeparam name="T">ActualType of the object (or a parent class).</typeparam>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Info/[sectionName].</param>
		/// <param name="sectionName">Element name relative to /tcm:[rootElementName]/tcm:Info.</param>
		/// <returns>IdentifiableObject.</returns>
		protected T GetInfoObject<T>(string name, string sectionName) 
			where T: IdentifiableObject
		{
			XmlElement element = GetInfoElement(name, sectionName);
			if(element == null)
			{
				return null;
			}		
			return (T) _session.GetObject(element);
		}

		/// <summary>
		/// Gets the string value of XML element at /tcm:[rootElementName]/tcm:Data/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <returns>Element value as string.</returns>
		protected string GetPropertyString(string name)
		{
			// Uses the two-argument overload, so a missing property throws a KernelException
			// rather than returning an empty string.
			XmlElement element = GetPropertyElement(name, false);
			return element.InnerText;
		}

		/// <summary>
		/// Gets the boolean value of XML element at /tcm:[rootElementName]/tcm:Data/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <returns>Element value as boolean.</returns>
		protected bool GetPropertyBoolean(string name)
		{
			XmlElement element = GetPropertyElement(name, false);
			return XmlConvert.ToBoolean(element.InnerText);
		}

		/// <summary>
		/// Gets the integer value of XML element at /tcm:[rootElementName]/tcm:Data/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <returns>Element value as integer.</returns>
		protected int GetPropertyInteger(string name)
		{
			XmlElement element = GetPropertyElement(name, false);
			return XmlConvert.ToInt32(element.InnerText);
		}

		/// <summary>
		/// Gets the DateTime value of XML element at /tcm:[rootElementName]/tcm:Data/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <returns>Element value as DateTime.</returns>
		protected DateTime GetPropertyDateTime(string name)
		{
			XmlElement element = GetPropertyElement(name, false);
			return XmlConvert.ToDateTime(element.InnerText, XmlDateTimeSerializationMode.Unspecified);
		}

		/// <summary>
		/// Gets the subtree of a XML elment at /tcm:[rootElementName]/tcm:Data/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <returns>XML sub-tree (with the single ref-element below the specified one), or null when the property is null.</returns>
		protected XmlElement GetPropertyXml(string name)
		{
			XmlElement element = GetPropertyElement(name, false);
			// Only the first child element is returned, and as a copy in a new document, so
			// changing it does not change this object.
			XmlElement firstChildElement = (XmlElement) element.SelectSingleNode("*");
			if(firstChildElement == null)
			{
				return null;
			}
			XmlDocument document = Tridion.XmlUtilities.GetNewXmlDocument();
			return (XmlElement) document.ImportNode(firstChildElement, true);
		}

		/// <summary>
		/// Gets an enum value from the XMLElement at /tcm:[rootElementName]/tcm:Data/[name].
		/// </summary>
		/// <typeparam name="T">ActualType of the enumeration</typeparam>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <returns>String value of enum as typed value</returns>
		protected T GetPropertyEnum<T>(string name)
		{
			XmlElement element = GetPropertyElement(name, false);
			string value = element.InnerText;
			// The parse is case-sensitive and throws if the stored text is not a member name of T.
			return (T)Enum.Parse(typeof(T), value);

		}

		/// <summary>
		/// Gets the link referenced object from the XML element at /tcm:[rootElementName]/tcm:Data/[name]. 
		/// </summary>
		/// <typeparam name="T">ActualType of the object (or a parent class).</typeparam>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <returns>IdentifiableObject.</returns>
		protected T GetPropertyObject<T>(string name) 
			where T: IdentifiableObject
		{
			XmlElement element = GetPropertyElement(name, false);
			return (T) _session.GetObject(element);
		}

		/// <summary>
		/// Connects a list of IdentifiableObjects to a property.
		/// </summary>
		/// <typeparam name="T">ActualType of the objects in the list (or a parent class).</typeparam>
		/// <param name="propertyName">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <param name="linkElementName">Name of the sub-elements for the link items in the XML representation.</param>
		/// <returns>IdentifiableObject.</returns>
		protected IList<T> GetPropertyObjectList<T>(string propertyName, string linkElementName)
			where T: IdentifiableObject
		{
			if(_connectedCollections == null)
			{
				_connectedCollections = new Dictionary<string, Object>();
			}
			IList<T> list;
			Object o;
			if(_connectedCollections.TryGetValue(propertyName, out o))
			{
				// The list is cached under the property name alone. Asking for the same property
				// with a different T will make this cast fail.
				list = (IList<T>) o;
			}
			else
			{
				// One instance per property makes sure every edit goes through the same delta
				// element. A second instance would start its own copy and overwrite the first
				// one's changes.
				list = new ConnectedCollection<T>(this, propertyName, linkElementName);
				_connectedCollections.Add(propertyName, list);
			}
			return list;
		}

		/// <summary>
		/// Sets the value of an XML element at /tcm:[rootElementName]/tcm:Data/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <param name="value">Element value as string.</param>
		protected void SetProperty(string name, string value)
		{
			// The property name is passed as the argument name, so the exception names the
			// property whose value was null.
			Tridion.CommonUtilities.AssertArgumentNotNull(value, name);

			XmlElement element = GetPropertyElement(name, true);
			element.InnerText = value;
		}

		/// <summary>
		/// Sets the value of an XML element at /tcm:[rootElementName]/tcm:Data/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <param name="value">Element value as boolean.</param>
		protected void SetProperty(string name, bool value)
		{
			XmlElement element = GetPropertyElement(name, true);
			element.InnerText = XmlConvert.ToString(value);
		}

		/// <summary>
		/// Sets the value of an XML element at /tcm:[rootElementName]/tcm:Data/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <param name="value">Element value as integer.</param>
		protected void SetProperty(string name, int value)
		{
			XmlElement element = GetPropertyElement(name, true);
			element.InnerText = XmlConvert.ToString(value);
		}

		/// <summary>
		/// Sets the value of an XML element at /tcm:[rootElementName]/tcm:Data/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <param name="value">Element value as DateTime.</param>
		protected void SetProperty(string name, DateTime value)
		{
			XmlElement element = GetPropertyElement(name, true);
			element.InnerText = XmlConvert.ToString(value, XmlDateTimeSerializationMode.Unspecified);
		}

		/// <summary>
		/// Sets the value of an XML element at /tcm:[rootElementName]/tcm:Data/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <param name="value">XML tree to set as element content. When null, the element is cleared.</param>
		protected void SetProperty(string name, XmlElement value)
		{
			XmlElement element = GetPropertyElement(name, true);
			// The old content is cleared first, so a null value leaves an empty property element,
			// which is still sent as a change.
			element.RemoveAll();
			if(value != null)
			{
				XmlElement importedElement = (XmlElement) element.OwnerDocument.ImportNode(value, true);
				element.AppendChild(importedElement);
			}
		}

		/// <summary>
		/// Sets the value of an XML element at /tcm:[rootElementName]/tcm:Data/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <param name="value">Element value as Enum.</param>
		protected void SetProperty(string name, Enum value)
		{
			XmlElement element = GetPropertyElement(name, true);
			element.InnerText = value.ToString();
		}

		/// <summary>
		/// Sets the value of an XML element at /tcm:[rootElementName]/tcm:Data/[name]. 
		/// </summary>
		/// <param name="name">Element name relative to /tcm:[rootElementName]/tcm:Data.</param>
		/// <param name="value">Element object as IdentifiableObject, or null to null the link.</param>
		protected void SetProperty(string name, IdentifiableObject value)
		{
			XmlElement element = GetPropertyElement(name, true);
			if(value == null)
			{
				// A null link is written as an href to the null URI with an empty title, not by
				// removing the element.
				Tridion.XmlUtilities.SetXLinkAttribute(element, "href", "tcm:0-0-0");
				Tridion.XmlUtilities.SetXLinkAttribute(element, "title", string.Empty);
				return;
			}
			value.WriteXLink(element);
		}

		/// <summary>
		/// Gets the name of the XML element that represents the 
		/// object's title. The default value is Title.
		/// </summary>
		/// <returns>Property name of object's title.</returns>
		protected virtual string GetTitlePropertyName()
		{
			return "Title";
		}

		/// <summary>
		/// Gets the ID of the parent of this object.
		/// </summary>
		/// <returns>TcmUri of parent object.</returns>
		protected virtual TcmUri GetParentId()
		{
			return TcmUri.UriNull;
		}

		/// <summary>
		/// Loads a list of objects from an &lt;xxxItems&gt; XML tree.
		/// </summary>
		/// <typeparam name="T">The desired type of objects in the list (or a parent class).</typeparam>
		/// <param name="listElement">Root element of the xxxItems tree.</param>
		/// <returns>List of objects.</returns>
		protected IList<T> GetObjectsFromXmlList<T>(XmlElement listElement)
			where T: IdentifiableObject
		{
			return _session.GetObjectsFromXmlList<T>(listElement);
		}
		#endregion
		#region stuff that does not really belong to the SDK

		internal string GetTitleIfAvailable()
		{
			if (_loadedState != null)
			{
				return GetPropertyString(GetTitlePropertyName());
			}
			return _preLoadedTitle;
		}

		internal void SetPreLoadedTitle(string title)
		{
			// The preloaded title is ignored once the XML is loaded, and an empty title is never
			// kept, so WriteXLink leaves out the title attribute rather than writing an empty one.
			if (_loadedState == null && !string.IsNullOrEmpty(title))
			{
				_preLoadedTitle = title;
			}
		}

		internal void WriteXLink(XmlElement linkElement)
		{
			Tridion.XmlUtilities.SetXLinkAttribute(linkElement, "href", (string) Id);
			// This never loads the item, so writing a link to an object that has not been loaded
			// costs no server call. The title attribute is simply left out when it is not known.
			string title = GetTitleIfAvailable();
			if(title != null)
			{
				Tridion.XmlUtilities.SetXLinkAttribute(linkElement, "title", title);
			}
		}

		#endregion
		#region private stuff

		private void InitializeDelta()
		{
			_delta = Tridion.XmlUtilities.GetNewXmlDocument();

			// Initialize namespace manager, in case this object was constructed with
			// the xmlRepresentation constructor and Load is used later to load the object.
			if (_nsManager == null)
			{
				_nsManager = Tridion.XmlUtilities.GetNamespaceManager();
			}
			XmlElement elm = Tridion.XmlUtilities.CreateTcmElement(_delta, GetRootElementName());
			// A new object has no id yet, so the root of its delta carries no ID attribute and the
			// save goes through Create.
			if(!_isNew)
			{
				elm.SetAttribute("ID", (string) Id);
			}
			_delta.AppendChild(elm);

			_deltaDataElement = Tridion.XmlUtilities.CreateTcmElement(_delta, "Data");
			elm.AppendChild(_deltaDataElement);
		}

		/// <summary>
		/// Gets the name of the root element in the object's XML representation.
		/// </summary>
		/// <returns>Root element name.</returns>
		protected virtual string GetRootElementName()
		{
			return GetType().Name;
		}

		private static void CopyXmlSection(string sectionName, XmlElement source, XmlElement destination)
		{
			XmlElement sectionElement = source[sectionName, "http://www.tridion.com/ContentManager/5.0"];
			if(sectionElement != null)
			{
				destination.AppendChild( destination.OwnerDocument.ImportNode(sectionElement, true) );
			}
		}

		#endregion

		/// <summary>
		/// Saves this object's modified properties to the repository.
		/// </summary>
		/// <exception cref="Tridion.ContentManager.KernelException">When any Content Manager kernel error occurs.</exception>
		protected void Save()
		{
			// Saving asks for a transactional object, while reads use a non-transactional one.
			// Without any written property, the delta is still built, so it holds no changes.
			if(_delta == null)
			{
				InitializeDelta();
			}
			object blObj = GetBLObject(true);
			try
			{
				IBLObject bl = (IBLObject) blObj;
				if(_isNew)
				{
					// A create returns the new URI, which gives the object its identity. After
					// that, later saves go through Update.
					string newUri = bl.Create(UserContext, _delta.OuterXml);
					_id = new TcmUri(newUri);
					_isNew = false;
				}
				else
				{
					bl.Update(UserContext, _delta.OuterXml);
				}
			}
			catch(System.Runtime.InteropServices.COMException e)
			{
				throw KernelException.CreateFromCOMException(e);
			}
			finally
			{
				Session.ReleaseBLObject(blObj);
			}
			
			// Reinitialize members, so that all data will be reloaded from the server. The cached
			// XML of the item is out of date, so a null replaces it for the reload, and the lists
			// are rebuilt on the new delta.
			_loadedState = null;
			if(Session.Cache != null)
			{
				Session.Cache.Add(_id.ItemType.ToString(), string.Format("{0}/{1}", _id, (int) LoadFlags.None), null);
			}
			InitializeDelta();
			_connectedCollections = null;
		}

		/// <summary>
		/// Gets the Content Manager user this object is running in.
		/// </summary>
		protected Interop.cm_sys.UserContext UserContext
		{ get { return _userContext; } }

		/// <summary>
		/// Gets the COM VersionedItemsBL BLObject class name, to request BLObject instances.
		/// </summary>
		/// <returns>BLObject type name.</returns>
		protected virtual string GetBLClassName()
		{
			return GetType().Name;
		}

		/// <summary>
		/// Gets a COM BLObject instance, specific to this type. The developer of the Content Manager SDK .NET layer may
		/// override this method to return a BLSubclass instance instead of a BLBase class instance.
		/// It is the responsibility of the caller to release the returned instance via Session.ReleaseBLObject(blObj).
		/// </summary>
		/// <param name="transactional">The request is to return a BLObject with transactional data, e.g. updates
		/// are not visible to other users until they are committed.</param>
		/// <returns>The BLObject instance for this type.</returns>
		/// <exception cref="Tridion.ContentManager.KernelException">When a problem occurs requesting the bl object from the Kernel.</exception>
		protected object GetBLObject(bool transactional)
		{
			// We want an object that has the BO for this class as the highest base class, so actually this call
			// always returns a BLBase class. All IBL* interfaces work the same for BLBase and BLSubclass.
			return Session.GetBLObject(GetBLClassName(), transactional);
		}

		/// <summary>
		/// Gets a value indicating whether this IdentifiableObject was instantiated using the default constructor.
		/// </summary>
		protected bool IsNew
		{ get { return _isNew; } }

		/// <summary>
		/// Makes a deep copy of the specified source to become this IdentifiableObject.
		/// </summary>
		/// <param name="source">Source IdentifiableObject to copy.</param>
		protected void CloneState(IdentifiableObject source)
		{
			_id = source._id;
			_isNew = source._isNew;
			_loadFlags = source._loadFlags;

			// The loaded document is shared with the source, not copied. Both objects only read
			// it, and writes go to each object's own delta.
			_loadedState = source._loadedState; // we could clone, but the other object will recreate a new instance
			_loadedStateDataElement = source._loadedStateDataElement;
			_preLoadedTitle = source._preLoadedTitle;

			// Pending changes of the source are not copied. This object starts with no delta and
			// builds one on its first write.
			_delta = null; // when used a bit, this object will recreate it
			_deltaDataElement = null;

			// The source's lists are tied to the source as their container, so they cannot be
			// reused here. They are rebuilt on demand.
			_connectedCollections = null;
		}

		/// <summary>
		/// Represents a collection of objects that are referenced through link elements
		/// in an IdentifiableObject.
		/// </summary>
		/// <typeparam name="T">Type of objects in the collection.</typeparam>
		class ConnectedCollection<T> : System.Collections.ObjectModel.Collection<T>
			where T: IdentifiableObject
		{
			private IdentifiableObject _container;
			private string _propertyName;
			private string _linkElementName;

			private bool _isInitialized;
			private XmlElement _deltaPropertyElement;

			internal ConnectedCollection(IdentifiableObject container, string propertyName, string linkElementName)
			{
				_container = container;
				_propertyName = propertyName;
				_linkElementName = linkElementName;
				Session session = _container.Session;
				// The property must exist in the loaded data; if it is missing, GetPropertyElement
				// throws a KernelException and the list is never built.
				XmlElement propElm = _container.GetPropertyElement(_propertyName, false);
				XmlNodeList links = propElm.SelectNodes("*");
				foreach(XmlElement link in links)
				{
					base.Add( (T) session.GetObject(link));
				}
				_isInitialized = true;
			}

			/// <summary>
			/// Inserts an item into the collection at the specified index.
			/// </summary>
			/// <param name="index">The zero-based index at which item should be inserted.</param>
			/// <param name="item">The object to insert.</param>
			protected override void InsertItem(int index, T item)
			{
				base.InsertItem(index, item);
				// Skipped while the constructor fills the list from the loaded links, so reading a
				// list never creates a delta element or marks the property as changed.
				if (this._isInitialized)
				{
					if (_deltaPropertyElement == null)
					{
						// The first change copies the whole current list, which already includes
						// this item, into the delta. That way the saved property holds every link
						// and not just the new one.
						CreateDeltaPropertyElement(true);
					}
					else
					{
						XmlElement newLink = CreateLinkElement(item);
						// When there is a delta element, the base list already holds the new item,
						// so Count - 1 equals the index exactly when the item went in at the end.
						// For example, inserting at index 3 into a list of 3 gives Count 4 and
						// appends the link.
						if (index == Count - 1)
						{
							_deltaPropertyElement.AppendChild(newLink);
						}
						else
						{
							// XPath positions are one-based, so zero-based index 2 selects "*[3]",
							// the link that the new one must go before.
							string linkPath = string.Format("*[{0}]", (index + 1));
							XmlNode insertBefore = _deltaPropertyElement.SelectSingleNode(linkPath);
							_deltaPropertyElement.InsertBefore(newLink, insertBefore);
						}
					}
				}
			}

			/// <summary>
			/// Sets the object at the specified index of the collection.
			/// </summary>
			/// <param name="index">The zero-based index of the object to set.</param>
			/// <param name="item">The new value for the object at this index.</param>
			protected override void SetItem(int index, T item)
			{
				base.SetItem (index, item);
				if (_deltaPropertyElement == null)
				{
					CreateDeltaPropertyElement(true);
				}
				else
				{
					XmlElement newLink = CreateLinkElement(item);
					// The delta children are kept in the same order as the list, so the one-based
					// XPath position index + 1 finds the link to replace.
					string linkPath = string.Format("*[{0}]", (index + 1));
					XmlNode oldLink = _deltaPropertyElement.SelectSingleNode(linkPath);
					_deltaPropertyElement.ReplaceChild(newLink, oldLink);
				}
			}

			/// <summary>
			/// Removes the object at the specified index of the collection.
			/// </summary>
			/// <param name="index">The zero-based index of the object to remove.</param>
			protected override void RemoveItem(int index)
			{
				base.RemoveItem (index);
				if (_deltaPropertyElement == null)
				{
					CreateDeltaPropertyElement(true);
				}
				else
				{
					// The base removal has already run, but the delta still has the old link at
					// one-based position index + 1. It must be removed here so the two stay in
					// step.
					string linkPath = string.Format("*[{0}]", (index + 1));
					XmlNode oldLink = _deltaPropertyElement.SelectSingleNode(linkPath);
					_deltaPropertyElement.RemoveChild(oldLink);
				}
			}

			/// <summary>
			/// Removes all objects from the collection.
			/// </summary>
			protected override void ClearItems()
			{
				base.ClearItems ();

				if (_deltaPropertyElement == null)
				{
					// Clearing an untouched list still creates an empty delta element. This makes
					// the save write an empty list instead of leaving the stored links in place.
					CreateDeltaPropertyElement(false);
				}
				else
				{
					// Once a delta element exists, it mirrors the list one to one, so removing all
					// child links keeps the two in step.
					_deltaPropertyElement.RemoveAll();
				}
			}

			private void CreateDeltaPropertyElement(bool withContent)
			{
				_deltaPropertyElement = _container.GetPropertyElement(_propertyName, true);
				if (withContent)
				{
					foreach(T io in this)
					{
						XmlElement newLink = CreateLinkElement(io);
						_deltaPropertyElement.AppendChild(newLink);
					}
				}
			}

			private XmlElement CreateLinkElement(IdentifiableObject linkToObject)
			{
				// The link is created in the delta document so that it can be appended to the
				// delta property element without importing.
				XmlElement linkElement = Tridion.XmlUtilities.CreateTcmElement(_deltaPropertyElement.OwnerDocument, _linkElementName);
				linkToObject.WriteXLink(linkElement);
				return linkElement;
			}
		}

	}
}
