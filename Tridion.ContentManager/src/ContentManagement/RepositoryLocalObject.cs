using System;
using System.Xml;
using Tridion.ContentManager.Security;

namespace Tridion.ContentManager.ContentManagement
{
    /// <summary>
    /// Represents an item stored in a certain repository (such as a <see cref="Publication"/> or <see cref="BluePrintNode"/>).
    /// </summary>
	[PublishableAttribute(true)]
	public abstract class RepositoryLocalObject : IdentifiableObject
	{
        protected const string LocationInfoSection = "LocationInfo";
        protected const string BlueprintInfoSection = "BluePrintInfo";
		private readonly TcmUri _parentId;
		
        /// <summary>
		/// Constructor to be used for new items.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">If <paramref name="parentId" /> is <see langword="null" />.</exception>
		/// <exception cref="TcmResultException(TcmErrorCode.UnexpectedItemType)">If <paramref name="parentId" /> is not an organizational item and the subclass is not an organizational item. 
		/// If the subclass is an organizational item, organizational items are allowed to have repositories (e.g. <see cref="Publication"/>) as parents.</exception>
		/// <exception cref="InvalidUriException">If the ID represents a repository and <see cref="Repository" /> is not assignable from the subclass..</exception>
        protected RepositoryLocalObject(Session session, TcmUri parentId) : base(session)
		{
			// Checked first because the type lookup below dereferences parentId.
			CommonUtilities.AssertArgumentNotNull(parentId, "parentId");

            // The parent's item type is mapped to its object type so the allowed parent kinds can
            // be tested by inheritance.
            Type parentType = Session.GetObjectType(parentId.ItemType);
            // Only organizational items and repositories can be parents. Any other item type is
            // rejected here.
            if (!parentType.IsSubclassOf(typeof(OrganizationalItem)) && !parentType.IsSubclassOf(typeof(Repository)))
                throw new InvalidUriException(
                    new Tridion.Localization.LocalizableMessage("ErrGENERAL_UnexpectedItemType", parentId.ItemType),
                    TcmErrorCode.UnexpectedItemType, LogCategory.Data);
            else if (!parentType.IsSubclassOf(typeof(OrganizationalItem)) && !GetType().IsSubclassOf(typeof(OrganizationalItem))) //Specific types that are allowed to have a repository as parent (e.g. PublicationTarget)
            {
                throw new InvalidUriException(
                    new Tridion.Localization.LocalizableMessage("ErrGENERAL_UnexpectedItemType", parentId.ItemType),
                    TcmErrorCode.UnexpectedItemType, LogCategory.Data);
            }

			// Kept so GetParentId can report the parent of an item that has not been saved yet.
			_parentId = parentId;
		}
		
        /// <summary>
		/// Constructor to be used for existing items.
        /// ParentID (OrganizationalItem) will be resolved when requested.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">If <paramref name="id" /> is <see langword="null" />.</exception>
        protected RepositoryLocalObject(TcmUri id, Session session) : base(id, session)
		{
			// No parent is known for items created from an ID, so GetParentId returns null for
			// them.
			_parentId = null;
		}
		
        /// <summary>
		/// Constructor to be used for existing items, when the contents are already known.
		/// </summary>
		/// <remarks>
		/// <code><![CDATA[
		/// <ROOT><tcm:Item ID="tcm:110-116" Title="Dynamic Tasty Fake Computing" IsShared="false" IsLocalized="false" RevisionDate="2006-10-31T19:06:55" MetadataSchema="tcm:0-0-0" Metadata="&lt;Metadata&gt;&lt;bb:Source /&gt;&lt;/Metadata&gt;" xmlns:tcm="http://www.tridion.com/ContentManager/5.0" xmlns:xlink="http://www.w3.org/1999/xlink">
		// <tcm:Context>
		//   <tcm:OrganizationalItem xlink:href="tcm:110-114-2"/><tcm:Publication xlink:href="tcm:110-110-1"/>
		// </tcm:Context>
		// <tcm:Data>
		//   <tcm:LocationInfo Path="/xml" WebDAVUrl="http://localhost/webdav/system/Dynamic%20Tasty%20Fake%20Computing/xml" />
		//   <tcm:VersionInfo Version="1.0" Revision="2" Revisor="tcm:0-2-65552" />
		//   <tcm:BluePrintInfo OwningPublication="tcm:0-0-0" OwningOrginazationalItem="tcm:0-0-0" IsShared="False" IsLocalized="False" />
		// </tcm:Data>
		// </tcm:Item></ROOT>
		// ]]></code>
		/// </remarks>
		/// <exception cref="KernelException" type="MissingAttribute">if the mandatory "href" attribute is not found on the Context/OrganizationalItem uri.</exception>
		/// <param name="xmlRepresentation">A structured xml representating all the data.</param>
		/// <param name="session">Session</param>
        protected RepositoryLocalObject(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
		{
			XmlNamespaceManager nsmgr = XmlUtilities.GetNamespaceManager();

			// The path is relative to xmlRepresentation, so the item may sit inside a larger
			// document, as in the sample above.
			XmlAttribute xlinkAttribute = (XmlAttribute) xmlRepresentation.SelectSingleNode("tcm:Context/tcm:OrganizationalItem/@xlink:href", nsmgr);
			// A missing parent link is an error rather than a null parent, so items built from XML
			// always carry a parent ID.
			if (xlinkAttribute == null)
				throw new KernelException(new Tridion.Localization.LocalizableMessage("msgMissingAttribute", "xlink:href", "OrganizationalItem"), TcmErrorCode.MissingAttribute, LogCategory.Data);

			_parentId = new TcmUri(xlinkAttribute.Value);
		}
		
        /// <summary>
		/// Gets the repository in context.
		/// </summary>
		public Repository ContextRepository
		{
			get
			{
                // Read from the Context/Publication link of the loaded data and resolved through
                // the session on every call.
                XmlElement publicationElement = GetContextElement("Publication");
                string href = XmlUtilities.GetXLinkAttribute(publicationElement, "href");
                return (Repository)Session.GetObject(href);
			}
		}

		/// <summary>
        /// Gets the ID of the repository that this BluePrint item is owned by.
        /// </summary>
        public Repository OwningRepository
        {
            get
            {
                // Read from the OwningPublication entry of BluePrintInfo, not from the Context
                // links used by ContextRepository.
                return GetInfoObject<Repository>("OwningPublication", BlueprintInfoSection);
            }
        }

        /// <summary>
		/// Gets the organizational item in which this item resides. (In context)
		/// </summary>
        public OrganizationalItem OrganizationalItem
		{
            get
            {
                XmlElement organizationalItemElement = GetContextElement("OrganizationalItem");
                string href = XmlUtilities.GetXLinkAttribute(organizationalItemElement, "href");
                TcmUri parentId = new TcmUri(href);

                // An item directly under a Publication has no organizational item in context, so
                // null is returned instead of the Publication.
                if (parentId.ItemType == ItemType.Publication)
                    return null;

                return (OrganizationalItem)Session.GetObject(parentId.ToString());
            }
		}
		
        /// <summary>
		/// Gets the path to this item within the context of the outer-most Content Repository
		/// </summary>
		/// <remarks>
		/// For publications the path is the publication url (path is populated with a dash ('-') if not available), 
		/// for the other items the path is the relative path from the outer-most ancestor (publication) of this item. E.g./organzationalItem/image.gif
		/// Note that the path uses forward slash and has a leading slash, but not trailing slash.
		/// </remarks>
		public string Path
		{
			get { return GetInfoString("Path", LocationInfoSection); }
		}
		
        /// <summary>
		/// Gets the WebDAV URL of the item in the current Content Repository
		/// </summary>
		/// <remarks>
		/// WebDAV URL will contain the name of the publication as a path and not its url. It will only contain the URL for Publications.
		/// There is no path component, but there might be a querystring component. E.g. http://server/webdav/st2004/categories/categories.xml
		/// Note that the publication URL is used instead of the name of the publication
		/// </remarks>
		public string WebDavUrl
		{
			get { return GetInfoString("WebDAVURL", LocationInfoSection); }
		}

		/// <summary>
		/// Gets a value indicating whether this item is a shared item.
		/// </summary>
		public bool IsShared
		{
			get { return GetInfoBoolean("IsShared", BlueprintInfoSection); }
		}

		/// <summary>
		/// Gets a value indicating whether this item is a localized item.
		/// </summary>
		public bool IsLocalized
		{
			get { return GetInfoBoolean("IsLocalized", BlueprintInfoSection); }
		}

		/// <summary>
		/// Gets the creator of the item.
		/// </summary>
		public User Creator
		{
            get { return GetInfoObject<User>("Creator", VersionInfoSection); }
		}
		
        /// <summary>
		/// Represents the Metadata schema of the item, is null if no Metadata schema exists.
		/// </summary>
        /// <remarks>Note that setting a different metadata schema does not change any Metadata in the Item, so use it with caution.</remarks>
        /// <value>Tridion.ContentManager.ContentManagement.Schema</value>
		public virtual Schema MetadataSchema
		{ 
			get { return GetPropertyObject<Schema>("MetadataSchema"); }
			set { SetProperty("MetadataSchema", value);}
		}
		
        /// <summary>
		/// Represents the Metadata of the item.
		/// </summary>
		public virtual XmlElement Metadata
		{ 
			get { return GetPropertyXml("Metadata"); }
			set { SetProperty("Metadata", value);}
		}
		
        /// <summary>
		/// Retrieves the Keywords that are used by this item and match the filter
		/// </summary>
		/// <param name="filter">Criteria to select keywords</param>
		/// <example><para>Make sure that you do not specify any additional columns for the filter, because the parsing
		/// tries to parse them all as Keyword objects.
		/// <code><![CDATA[
		/// KeywordFilter filter = new KeywordFilter(session.User.LastCheckedInSession);
		/// filter.Conditions.Clear();
		/// IList<Keyword> result = Component.GetUsedKeywords(filter);
		/// ]]></code></para></example>
		public System.Collections.Generic.IList<Keyword> GetUsedKeywords(Filter filter)
		{
			// The result is parsed into Keyword objects, so the columns are forced to ID and title
			// and any additional columns are dropped.
			Filter myFilter = new Filter(filter);
			myFilter.BaseColumns = ListBaseColumns.IdAndTitle;
			myFilter.AdditionalColumns.Clear();

			XmlElement xmlList = GetListUsedKeywords(myFilter);
			return GetObjectsFromXmlList<Keyword>(xmlList);
		}

		/// <summary>
		/// Retrieves the Keywords that are used by this item and match the filter. The resulting list is in XML format.
		/// </summary>
		/// <param name="filter">Criteria to select Keywords</param>
		/// <example><para>Make sure that you do not specify any additional columns for the filter, because the parsing
		/// tries to parse them all as keyword objects.
		/// <code><![CDATA[
		/// KeywordFilter filter = new KeywordFilter(session.User.LastCheckedInSession);
		/// filter.Conditions.Clear();
		/// IList<Keyword> result = Component.GetUsedKeywords(filter);
		/// ]]></code></para></example>
		public XmlElement GetListUsedKeywords(Filter filter)
		{
			Filter myFilter = new Filter(filter);
			// The ItemType condition is always overwritten, so a caller cannot widen this list
			// beyond keywords.
			myFilter.Conditions["ItemType"] = ItemType.Keyword;

            return GetListUsedItems(myFilter);
		}

		/// <summary>
		/// This method is used to get the beloning parent Id.
		/// </summary>
		protected override TcmUri GetParentId()
		{
			// Null only for items created from an ID. It is set for new items and for items built
			// from XML.
			return _parentId;
		}
    }
}
