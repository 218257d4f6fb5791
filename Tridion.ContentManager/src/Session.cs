using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Xml;
using Tridion.ContentManager.Interop.TDSBL;
using Tridion.ContentManager.Interop.cm_sys;
using Tridion.ContentManager.Interop.TDSDefines;
using Tridion.Localization;

namespace Tridion.ContentManager
{
    /// <summary>
    /// Represents a session with the Tridion Content Manager Content Delivery Storage subsystem.
    /// </summary>
    /// <remarks>
    /// <para>Any changes made are lost when the Session is disposed of (without committing them first).</para>
    /// <para>Access to the publication information in Tridion Content Manager must be associated with a valid user account in the system.
    /// Read Tridion Content Manager documentation for the details on existing technologies to associate users with thier accounts.</para>
    /// <para>Session objects are stateful and may not be safe for use across thread boundaries.
    /// Threads using this class must be COM thread aware and operate in a STA thread.</para>
    /// </remarks>
    /// <threadsafety static="true" instance="false" />
    public class Session : IDisposable
    {
        /// <summary>
        /// Region used in ICache for the mapping from WebDAV URL to TcmUri. Renaming it would
        /// orphan entries already held by a shared cache.
        /// </summary>
        private const String WebDavUrlCacheRegionName = "WebDavUrlMapping";

        /// <summary>
        /// A stack, so render mode can be nested. Only the outermost activation sets the
        /// TrustedReadOnly variable, and only the matching outermost deactivation removes it.
        /// </summary>
        private readonly Stack<VersionResolvingContext> _versionResolvingContextStack
            = new Stack<VersionResolvingContext>();

        private Broker _blBroker; // local reference of the BL Broker Object
        private UserContext _userContext;                   // local reference of the User Context Object
        private Security.User _user; // local reference of the core service user object
        /// <summary>
        /// Both registries are static, filled once by the static constructor, and shared by every
        /// Session.
        /// </summary>
        private static Dictionary<ItemType, Type> _typeRegistry;         // implements TypeID to Type mapping
        private static Dictionary<Type, EnumListKind> _listKindRegistry; // implements Type to ListKind mapping
        private ICache _cache;

        /// <summary>
        /// Records whether TrustedReadOnly already existed when render mode was first entered, so
        /// that deactivation removes only a variable this session added.
        /// </summary>
        private Boolean _trustedReadOnlySet; // Indicates whether the trusted flag was already set or not

        /// <summary>
        /// False from GetBLObject until ReleaseBLObject. Dispose refuses to run while it is false.
        /// </summary>
        private bool _canDispose = true; // Indicates whether the session can be disposed or not
        /// <summary>
        /// Only used to log a warning when the session is called from another thread. Calls are
        /// never blocked.
        /// </summary>
        private int _hostThreadId;
        private Boolean _isDisposed; // Indicates whether the object has been disposed
        /// <summary>
        /// An external user context belongs to whoever supplied it, so Dispose does not release it.
        /// </summary>
        private bool _userContextIsExternal;

        static Session()
        {
            // Loading the Publishing assembly happens here. If it fails, the type initializer
            // fails and every later use of Session throws TypeInitializationException.
            InitializeTypeRegistry();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Session"/> class.
        /// </summary>
        public Session()
        {
            // The thread id must be captured before InitializeUserContext, because GetBLObject
            // compares against it.
            _hostThreadId = Thread.CurrentThread.ManagedThreadId;
            InitializeUserContext(null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Session"/> class with user impersonation.
        /// </summary>
        /// <param name="userName">The name of the user to impersonate.
        /// The current user MUST be a system administrator in this case.</param>
        public Session(String userName)
        {
            _hostThreadId = Thread.CurrentThread.ManagedThreadId;
            InitializeUserContext(userName);
        }


        /// <summary>
        /// Makes no BL call. The given context is reused and is not released on Dispose.
        /// </summary>
        internal Session(UserContext userContext)
        {
            _hostThreadId = Thread.CurrentThread.ManagedThreadId;
            _userContext = userContext;
            _userContextIsExternal = true;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="Session"/> class.
        /// </summary>
        ~Session()
        {
            // Dispose(bool) does the same work whether it is called from here or from Dispose().
            Dispose(false);
        }

        /// <summary>
        /// Disposes of this Session object and all associated up information and memory usage.
        /// </summary>
        /// <remarks>
        /// Any changes you have made to objects associated with this Session that have not been committed will be lost.
        /// After a Session has been disposed, it cannot be reused.
        /// </remarks>
        /// <seealso cref="Dispose(bool)"/>
        public void Dispose()
        {
            Dispose(true);
            // Prevents the finalizer from running Dispose a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the version of the API assembly.
        /// </summary>
        /// <value>The version of the API assembly.</value>
        /// <remarks>When you are using a development version of API, this property returns the version number of the
        /// last stable release, which should be slightly lower than the actual version of the API.</remarks>
        public static String ApiVersion
        {
            get
            {
                // Only Major.Minor.Build are reported; Revision is dropped.
                Version version = Assembly.GetExecutingAssembly().GetName().Version;

                String result = String.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
                // An assembly built without a version yields "0.0.0", which is replaced by a fixed
                // fallback string.
                if (result == "0.0.0")
                {
                    result = "5.3.0"; // We're using this as a compromise during development 
                }
                return result;
            }
        }

        /// <summary>
        /// Gets or sets the cache used by the CM Core Service to cache CM data.
        /// </summary>
        /// <value>The cache instance.</value>
        /// <remarks>Set this property to <see langword="null"/> to not use any cache whatsoever.</remarks>
        public ICache Cache
        {
            get { return _cache; }
            set
            {
                // Null disables the URL lookup cache in GetTcmUri. Dispose also clears this field.
                _cache = value;
            }
        }

        /// <summary>
        /// Gets the User object representing the user Content Manager is operating on behalf of.
        /// </summary>
        public Security.User User
        {
            get
            {
                // Loaded on first access and then kept for the session's lifetime. The cast
                // assumes UserID resolves to a User item.
                if (_user == null)
                {
                    _user = (Security.User)GetObject(UserContext.UserID);
                }
                return _user;
            }
        }

        #region GetObject(...) and related methods

        /// <summary>
        /// Gets a new instance of an object that was not originally loaded from the database.
        /// </summary>
        /// <typeparam name="T">The expected type of returned items.</typeparam>
        /// <returns>
        /// A new instance of an object that was not originally loaded from the database.</returns>
        /// <example>
        /// <code>
        /// // get a new object
        /// Publication publication = session.GetNewObject&lt;Publication&gt;();
        /// Folder folder1 = session.GetNewObject&lt;Folder&gt;();
        /// Category category1 = session.GetNewObject&lt;Category&gt;();
        /// </code>
        /// </example>
        /// <seealso cref="Session.GetObject(String)"/>
        public T GetNewObject<T>() where T : SystemWideObject
        {
            Type type = typeof(T);
            // T must have a public constructor taking a Session; otherwise Activator throws
            // MissingMethodException.
            return (T)Activator.CreateInstance(type, this);
        }

        /// <summary>
        /// Gets the object for a specified URI.
        /// </summary>
        /// <param name="uri">A string specifying the WebDAV or tcm URI for the object.</param>
        /// <returns>An object that represents the object in the database that the specified URI identifies, or <see langword="null"/> if the TCM uri is idle.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="uri"/> is <see langword="null"/>, 
        /// <see cref="String.Empty"/>, or contains only white space.</exception>
        /// <exception cref="InvalidUriException"><paramref name="uri"/> is not a valid WebDAV or TCM URI.</exception>
        /// <exception cref="InvalidUriTypeException"><paramref name="uri"/> is the URI of an unrecognized type.</exception>
        public IdentifiableObject GetObject(String uri)
        {
            TcmUri tcmUri = GetTcmUri(uri);

            // The null URI yields null instead of an object.
            if (tcmUri == TcmUri.UriNull)
            {
                return null;
            }

            // An item type that is not registered throws KernelException.
            Type type = GetObjectType(tcmUri.ItemType);

            // Every registered type must have a (TcmUri, Session) constructor.
            return (IdentifiableObject)Activator.CreateInstance(type, new object[]{tcmUri, this});
        }

        /// <summary>
        /// Gets the object for a specified URI, optionally preparing the object with its title based on the title in the URI.
        /// </summary>
        /// <param name="linkElement">An xml representation of a xlink element with an href for a WebDAV or tcm URI.</param>
        /// <returns>An object that represents the object in the database that the specified URI identifies.</returns>
        /// <remarks>If the link element has a title, it will be re-used for the returned object.
        /// A title in the link element for an object always matches the title of the object.
        /// The title attribute of the link element does not need to be present.</remarks>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="InvalidUriException"><paramref name="linkElement"/> does not contain a valid link with a WebDAV or TCM URI.</exception>
        public IdentifiableObject GetObject(XmlElement linkElement)
        {
            CommonUtilities.AssertArgumentNotNull(linkElement, "linkElement");

            // A missing href gives an empty string, which is passed on to GetObject unchanged.
            string uri = XmlUtilities.GetXLinkAttribute(linkElement, "href");
            IdentifiableObject item = GetObject(uri);

            if (item != null)
            {
                String title = XmlUtilities.GetXLinkAttribute(linkElement, "title");

                // Without a title, the object's title is left to be loaded later.
                if (!String.IsNullOrEmpty(title))
                    item.SetPreLoadedTitle(title);
            }

            return item;
        }

        /// <summary>
        /// Determines whether a certain WebDAV URL or TCM URI exists.
        /// </summary>
        /// <param name="uri">The WebDAV URL or TCM URI to search for.</param>
        /// <returns><see langword="true"/> if the object the URI is representing exists; otherwise, <see langword="false"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="uri"/> is <see langword="null"/>, 
        /// <see cref="String.Empty"/>, or contains only white space.</exception>
        /// <exception cref="InvalidUriTypeException"><paramref name="uri"/> is the URI of an unrecognized type.</exception>
        public Boolean IsExistingObject(String uri)
        {
            try
            {
                // A TCM URI is parsed locally. Load is what actually checks existence on the
                // server.
                IdentifiableObject item = GetObject(uri);

                if (item == null)
                {
                    return false;
                }

                // Only InvalidUriException and ItemDoesNotExistException map to false. Any other
                // failure, such as an unrecognized type, propagates.
                item.Load(LoadFlags.None);

                return true;
            }
            catch (InvalidUriException)
            {
                return false;
            }
            catch (ItemDoesNotExistException)
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a list of the requested objects, containing the id and title.
        /// </summary>
        /// <typeparam name="T">The expected type of returned items.</typeparam>
        /// <param name="filter">The filter used to filter the results of the request.</param>
        /// <returns>An array of objects of type <typeparamref name="T"/>.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public IList<T> GetObjects<T>(Filter filter) where T : IdentifiableObject
        {
            // Works on a copy so the caller's filter is left unchanged. Only ID and Title are read
            // back, so other columns are cleared to keep the response small.
            Filter localFilter = new Filter(filter);
            localFilter.BaseColumns = ListBaseColumns.IdAndTitle;
            localFilter.AdditionalColumns.Clear();

            XmlElement listElement = GetList(typeof(T), localFilter);

            return GetObjectsFromXmlList<T>(listElement);
        }

        /// <summary>
        /// Returns an <see cref="XmlElement"/> containing the list that the API would return as an array.
        /// </summary>
        /// <param name="objectType">The type of object that was defined by which list to retrieve.</param>
        /// <param name="filter">The filter used to filter the results of the request.</param>
        /// <returns>Element representing the top of the list.</returns>
        /// <exception cref="KernelException">
        /// Thrown if the requested object type represented by <paramref name="objectType"/> 
        /// cannot be listed.
        /// </exception>
        /// <seealso cref="GetObjects{T}(Filter)"/>
        /// <remarks>Only the requested filtered columns are included, as the underlying ITEMS_S_GetListXML() does.</remarks>
        public XmlElement GetList(Type objectType, Filter filter)
        {
            Filter localFilter = new Filter(filter);

            // LK_USER is kept for non-system-wide types. Those are narrowed by the ItemType
            // condition below. RepositoryLocalObject gets no ItemType condition, so items of every
            // kind are listed.
            var listKind = EnumListKind.LK_USER;

            if (objectType.IsSubclassOf(typeof(SystemWideObject)))
            {
                // A SystemWideObject subclass can only be listed if it is registered in
                // _listKindRegistry.
                if (!_listKindRegistry.TryGetValue(objectType, out listKind))
                {
                    throw new KernelException(new LocalizableMessage("msgUnexpectedListKind", new object[] { objectType.FullName }), TcmErrorCode.UnexpectedListType, LogCategory.Data);
                }
            }
            else if (objectType != typeof(ContentManagement.RepositoryLocalObject))
            {
                ItemType itemType = GetItemType(objectType); 

                if (itemType == ItemType.None)
                {
                    throw new KernelException(new LocalizableMessage("msgUnexpectedListKind", new object[] { objectType.FullName }), TcmErrorCode.UnexpectedListType, LogCategory.Data);
                }

                // Dictionary.Add throws ArgumentException if the caller's filter already has an
                // "ItemType" condition. The enum is written as its integer value.
                localFilter.Conditions.Add("ItemType", itemType);
            }

            // Obtained before the try so that the finally block always pairs it with
            // ReleaseBLObject; otherwise the session could no longer be disposed.
            object blObject = GetBLObject("System", false);

            String xmlDataString;
            try
            {

                IBLSystemST systemBL = (IBLSystemST) blObject;

                // An unknown additional column throws here, after the BL object was obtained. The
                // finally block still releases it.
                xmlDataString = systemBL.GetListData(UserContext, listKind, localFilter.GetListColumnFilter(),
                    localFilter.GetRowFilterXml());

                XmlDocument document = XmlUtilities.GetNewXmlDocument();
                document.LoadXml(xmlDataString);
                return document.DocumentElement;

            }
            catch (COMException coEx)
            {
                // COM errors become KernelException types. An XmlException from LoadXml propagates
                // unchanged.
                throw KernelException.CreateFromCOMException(coEx);
            }
            finally
            {
                ReleaseBLObject(blObject);
            }
        }

        #endregion

        #region Properties and Methods for internal use

        /// <summary>
        /// Gets the COM UserContext object that represents the connection to the CMS used by this API.
        /// </summary>
        /// <value>The COM UserContext.</value>
        internal UserContext UserContext
        {
            get
            {
                // Every BL call reads the context through this getter, so any use after Dispose
                // throws ObjectDisposedException.
                if (this._isDisposed)
                {
                    throw new ObjectDisposedException("Session");
                }
                return _userContext;
            }
        }

        /// <summary>
        /// Activates the render mode.
        /// </summary>
        /// <param name="checkDynamicVersion">switch that checks for the dynamic version.</param>
        /// <param name="minApprovalStatus">per component version resolution is only done when the approvalstatus matches the required approval status.</param>
        /// <param name="checkLockUser">Whether to skip returning items that are checked out by someone else (AKA Lock User feature).</param>
        /// <exception cref="ObjectDisposedException">the object is disposed of </exception>
        internal void ActivateRenderMode(Boolean checkDynamicVersion, Tridion.ContentManager.Workflow.ApprovalStatus minApprovalStatus, Boolean checkLockUser)
        {
            // Example: Activate, Activate, Deactivate, Deactivate sets the variable once and
            // removes it on the second Deactivate.
            if (_versionResolvingContextStack.Count == 0)
            {
                _trustedReadOnlySet = UserContext.ExistVariable("TrustedReadOnly");
                if (!_trustedReadOnlySet)
                    UserContext.SetVariable("TrustedReadOnly", true);
            }
            _versionResolvingContextStack.Push(new VersionResolvingContext(checkDynamicVersion, checkLockUser, minApprovalStatus));
        }

        /// <summary>
        /// Deactivates the render mode.
        /// </summary>
        /// <exception cref="InvalidOperationException">The rendermode is not active.</exception>
        /// <exception cref="ObjectDisposedException">the object is disposed of </exception>
        internal void DeActivateRenderMode()
        {
            // Popping an empty stack throws InvalidOperationException. The pop must come before
            // the count check so the outermost call is detected.
            _versionResolvingContextStack.Pop();
            if (_versionResolvingContextStack.Count == 0)
            {
                // A variable that existed before render mode is left in place.
                if (!_trustedReadOnlySet)
                    UserContext.DeleteVariable("TrustedReadOnly");
            }
        }

        internal VersionResolvingContext VersionResolvingContext
        {
            get
            {
                // Null means render mode is off. When activations are nested, the innermost
                // context applies.
                if (_versionResolvingContextStack.Count == 0)
                {
                    return null;
                }
                return _versionResolvingContextStack.Peek();
            }
        }

        /// <summary>
        /// Gets the object type that the typeID represents.
        /// </summary>
        /// <param name="typeId">A typeID for which to return the representational object type.</param>
        /// <returns>The type of object referenced by the typeID.</returns>
        internal static Type GetObjectType(ItemType typeId)
        {
            Type objectType;
            if (!_typeRegistry.TryGetValue(typeId, out objectType))
            {
                 throw new KernelException(new LocalizableMessage("ErrGENERAL_UnexpectedItemType", new object[] { typeId.ToString() }), TcmErrorCode.UnexpectedItemType, LogCategory.Data);
            }

            return objectType;
        }

        /// <summary>
        /// A linear scan over the registry. An unregistered type gives None, which GetList treats
        /// as not listable.
        /// </summary>
        internal static ItemType GetItemType(Type objectType)
        {
            foreach (KeyValuePair<ItemType, Type> item in _typeRegistry)
            {
                if (item.Value.Equals(objectType))
                {
                    return item.Key;
                }
            }
            return ItemType.None;
        }

        /// <summary>
        /// Converts an URI to a tcmURI. 
        /// </summary>
        /// <param name="uri">String value containing a URI to be converted.</param>
        /// <returns>A TcmUri representation of the provided URI.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="uri"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidUriException"><paramref name="uri"/> is not a valid URI.</exception>
        internal TcmUri GetTcmUri(String uri)
        {
            CommonUtilities.AssertArgumentNotNull(uri, "uri");

            TcmUri tcmUri = null;
            String convertedUri;

            // TCM URIs are parsed locally without the server or the cache. Anything else is
            // treated as a WebDAV URL.
            if (TcmUri.IsValid(uri))
            {
                tcmUri = new TcmUri(uri);
            }
            else
            {
                var cache = this.Cache;
                // Keyed by the URL exactly as given, so differently spelled URLs get separate
                // entries. A null result counts as a miss.
                if (cache != null) tcmUri = (TcmUri)cache.Get(WebDavUrlCacheRegionName, uri);
                if (tcmUri == null)
                {
                    object blObject = GetBLObject("System", false);

                    try
                    {
                        // The inner catch turns COM errors into KernelException types. The finally
                        // block releases the BL object. The outer catch rethrows
                        // InvalidUriException with the URL in the message and keeps the original
                        // as the inner exception.
                        try
                        {
                            try
                            {
                                IBLSystemST systembl = (IBLSystemST)blObject;
                                convertedUri = systembl.ConvertURLToURI(UserContext, uri);
                            }
                            catch (System.Runtime.InteropServices.COMException coex)
                            {
                                throw KernelException.CreateFromCOMException(coex);
                            }
                        }
                        finally
                        {
                            ReleaseBLObject(blObject);
                        }
                    }
                    catch (InvalidUriException invalidUriEx)
                    {
                        throw new InvalidUriException(new LocalizableMessage("ErrGENERAL_InvalidURI", new object[] { uri }), TcmErrorCode.InvalidURI, LogCategory.Data, invalidUriEx);
                    }

                    // Only successful conversions are cached, so a failing URL goes to the server
                    // on every call.
                    tcmUri = new TcmUri(convertedUri);
                    if (cache != null) cache.Add(WebDavUrlCacheRegionName, uri, tcmUri);
                }
            }

            return tcmUri;
        }

        /// <summary>
        /// Converts a common discrete list <see cref="XmlElement"/> into an array of the relevant objects.
        /// </summary>
        /// <param name="listElement">The <see cref="XmlElement"/> containing the list.</param>
        /// <returns>An array of objects represented by the list.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="listElement"/> is <see langword="null"/>.</exception>
        internal IList<T> GetObjectsFromXmlList<T>(XmlElement listElement) where T : IdentifiableObject
        {
            // Every child element is treated as one item and must carry an ID attribute. Casting
            // to T throws InvalidCastException if the list holds another type.
            XmlNodeList childNodes = listElement.SelectNodes("*");
            var itemCountTotal = childNodes.Count;
            var objectsList = new List<T>(itemCountTotal);

            foreach (XmlElement childNode in childNodes)
            {
                IdentifiableObject item = GetObject(childNode.GetAttribute("ID"));
                // Preloading the title from the list avoids a separate load per item just to read
                // it.
                if (childNode.HasAttribute("Title"))
					item.SetPreLoadedTitle(childNode.GetAttribute("Title"));
                objectsList.Add((T) item);
            }

            return objectsList;
        }

        /// <summary>
        /// Retrieves one of the BL objects used by the BL Broker.
        /// </summary>
        /// <param name="className">Used to specify which BL object to retrieve.  i.e. "System" or "Items"</param>
        /// <param name="transactional"> flags whether the call will take place within a DB transaction</param>
        /// <returns>An instance of the requested BL object.</returns>
        protected internal virtual object GetBLObject(string className, bool transactional)
        {
            var currentThread = Thread.CurrentThread;
            var currentManagedThreadId = currentThread.ManagedThreadId;
            if(currentManagedThreadId != _hostThreadId)
                TcmLogger.Write(
                    $"Session is used on another thread ({currentManagedThreadId}) than it was created on ({_hostThreadId}). Session objects are not thread-safe!",
                    LogCategory.General, TraceEventType.Warning );

            if (this._isDisposed)
            {
                throw new ObjectDisposedException("Session");
            }

            // The broker is created lazily, once per session, and reused for every later BL
            // object.
            if (this._blBroker == null)
            {
                if (currentThread.GetApartmentState() != ApartmentState.STA)
                {
                    TcmLogger.Write(
                        $"Session is not on a STA thread (Managed thread ID: {currentManagedThreadId}). This may result in suboptimal performance.",
                        LogCategory.General, TraceEventType.Warning);
                }

                _blBroker = new BrokerClass();
            }

            // Cleared before the broker is used; ReleaseBLObject sets it back, and so does a failed
            // retry, which hands out no BL object.
            this._canDispose = false;
            // One retry with a new broker. A second failure propagates to the caller.
            try
            {
                return _blBroker.GetBLObject(className, transactional);
            }
            catch (Exception ex)
            {
                TcmLogger.Write(ex, TraceEventType.Warning );
                // try again with a new broker instance, releasing the failed one
                if (Marshal.IsComObject(_blBroker))
                    Marshal.ReleaseComObject(_blBroker);
                _blBroker = null;
                try
                {
                    _blBroker = new BrokerClass();
                    return _blBroker.GetBLObject(className, transactional);
                }
                catch
                {
                    this._canDispose = true;
                    throw;
                }
            }
        }

        /// <summary>
        /// Releases an instance of one of the BL objects used by the BL Broker.
        /// </summary>
        /// <param name="blObject">The instance of the BL object to release.</param>
        /// <seealso cref="GetBLObject"/>
        protected internal virtual void ReleaseBLObject(object blObject)
        {
            // Releases only the BL object. The broker stays alive for further calls.
            if (Marshal.IsComObject(blObject))
                System.Runtime.InteropServices.Marshal.ReleaseComObject(blObject);
            // We're still holding the broker, so we can receive calls to further BL objects.

            this._canDispose = true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Each key may be added only once. A duplicate makes Add throw and the type initializer
        /// fail.
        /// </summary>
        private static void InitializeTypeRegistry()
        {
            _typeRegistry = new Dictionary<ItemType, Type>();

            // Predefined SystemWideObjects are registered per SystemWide item type
            _typeRegistry.Add(ItemType.Publication,         typeof(CommunicationManagement.Publication));
            _typeRegistry.Add(ItemType.Folder,              typeof(ContentManagement.Folder));
            _typeRegistry.Add(ItemType.StructureGroup,      typeof(CommunicationManagement.StructureGroup));
            _typeRegistry.Add(ItemType.Schema,              typeof(ContentManagement.Schema));
            _typeRegistry.Add(ItemType.Component,           typeof(ContentManagement.Component));
            _typeRegistry.Add(ItemType.ComponentTemplate,   typeof(CommunicationManagement.ComponentTemplate));
            _typeRegistry.Add(ItemType.Page,                typeof(CommunicationManagement.Page));
            _typeRegistry.Add(ItemType.PageTemplate,        typeof(CommunicationManagement.PageTemplate));
            _typeRegistry.Add(ItemType.TargetGroup,         typeof(AudienceManagement.TargetGroup));
            _typeRegistry.Add(ItemType.Category,            typeof(ContentManagement.Category));
            _typeRegistry.Add(ItemType.Keyword,             typeof(ContentManagement.Keyword));
            _typeRegistry.Add(ItemType.TemplateBuildingBlock, typeof(CommunicationManagement.TemplateBuildingBlock));

            // Special virtual folder is shared amongst all virtual (non-predefined) folders no matter what the schema type is.
            _typeRegistry.Add(ItemType.VirtualFolder,       typeof(ContentManagement.VirtualFolder));

            // Security principals 
            _typeRegistry.Add(ItemType.User,                typeof(Security.User));
            _typeRegistry.Add(ItemType.Group,               typeof(Security.Group));

			// multimedia type 
			_typeRegistry.Add(ItemType.MultimediaType, typeof(ContentManagement.MultimediaType));

            // PublicationTarget
            _typeRegistry.Add( ItemType.PublicationTarget, typeof( CommunicationManagement.PublicationTarget ) );

            // TargetType 
            _typeRegistry.Add( ItemType.TargetType, typeof( CommunicationManagement.TargetType ) );

            // ApprovalStatus
            _typeRegistry.Add( ItemType.ApprovalStatus, typeof( Workflow.ApprovalStatus ) );

            // GetList consults this map only for SystemWideObject subclasses. Types missing here
            // cannot be listed.
            _listKindRegistry = new Dictionary<Type, EnumListKind>();
            _listKindRegistry.Add(typeof(Workflow.ApprovalStatus), EnumListKind.LK_APPROVAL_STATUS_SET);
			_listKindRegistry.Add(typeof(ContentManagement.MultimediaType), EnumListKind.LK_MULTIMEDIA_TYPE);
            _listKindRegistry.Add(typeof(CommunicationManagement.Publication), EnumListKind.LK_PUBLICATIONS);
            _listKindRegistry.Add(typeof(CommunicationManagement.PublicationTarget), EnumListKind.LK_PUBLICATION_TARGET_LIST);
            _listKindRegistry.Add(typeof(CommunicationManagement.TargetType), EnumListKind.LK_TARGETTYPES);
            _listKindRegistry.Add(typeof(Security.User), EnumListKind.LK_USERS);
            _listKindRegistry.Add(typeof(Security.Group), EnumListKind.LK_GROUPS);

            // Same version, culture and public key as this assembly; only the name changes. The
            // Publishing assembly must therefore match this assembly's identity.
            var assemblyName = Assembly.GetExecutingAssembly().GetName();
            assemblyName.Name = "Tridion.ContentManager.Publishing";
            Assembly asm = Assembly.Load(assemblyName);

            if (asm != null)
            {

                // Resolved by name so that this assembly needs no compile-time reference to
                // Publishing.
                Type publishTransactionType = asm.GetType("Tridion.ContentManager.Publishing.PublishTransaction");

                _typeRegistry.Add(ItemType.PublicationXAction, publishTransactionType);
                _listKindRegistry.Add(publishTransactionType, EnumListKind.LK_PUBLICATIONTXS);
            }
        }

        /// <summary>
        /// Initializes the user context.
        /// </summary>
        /// <param name="impersonateUserName">The username to impersonate, or <see langword="null"/> 
        /// if the current Windows identity is used.</param>
        private void InitializeUserContext(String impersonateUserName)
        {
            // The identity of the current thread, which reflects any Windows impersonation in
            // effect.
            string windowsUserName = WindowsIdentity.GetCurrent().Name;
            object blObject = GetBLObject("System", false);
            try
            {
                IBLSecurityST security = (IBLSecurityST) blObject;

                // A null or empty name uses the Windows user. Otherwise the named user is
                // impersonated, and the Windows user is passed as the second argument.
                _userContext = String.IsNullOrEmpty(impersonateUserName)
                    ? security.GetUserContext(windowsUserName, String.Empty)
                    : security.GetUserContext(impersonateUserName, windowsUserName);
            }
            catch (COMException coEx)
            {
                throw KernelException.CreateFromCOMException(coEx);
            }
            finally
            {
                ReleaseBLObject(blObject);
            }
        }

        private void Dispose(Boolean disposing)
        {
            // While a BL object is out, disposal is skipped with a warning and the session stays
            // usable.
            if (!this._canDispose)
            {
                TcmLogger.Write("Unable to dispose Session, since it is still in use.", LogCategory.General, TraceEventType.Warning);
                return;
            }

            // Set first, so the UserContext getter throws from here on.
            this._isDisposed = true;
            _cache = null;
            if (!_userContextIsExternal)
            {
                if (_userContext != null && Marshal.IsComObject(_userContext))
                {
                    Marshal.ReleaseComObject(_userContext);
                }
            }
            // Cleared in both cases, whether or not this session released it.
            _userContext = null;

            if (this._blBroker != null)
            {
                if (Marshal.IsComObject(this._blBroker))
                    Marshal.ReleaseComObject(this._blBroker);
                this._blBroker = null;
            }
        }
        #endregion
    }
}
