using System;
using System.Collections.Generic;
using System.Xml;
using Tridion.ContentManager.Interop.TDSBL;
using Tridion.ContentManager.Interop.TDSDefines;
using Tridion.ContentManager.ContentManagement;
using Tridion.Localization;
using Tridion.ContentManager.Workflow;
using Tridion.ContentManager.Security;
using Tridion.Logging;

namespace Tridion.ContentManager.ContentManagement
{
    /// <summary>
    /// Represents a Repository.
    /// </summary>
    public class Repository : SystemWideObject
    {
        #region Constructors
        /// <summary>
        /// Constructor to create a new Repository.
        /// </summary>
        /// <param name="session">Session instance providing environment to work within</param>
        protected Repository(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Constructur for retreiving an existing Repository.
        /// </summary>
        /// <param name="id">Fully qualified identifier of existing object item</param>
        /// <param name="session">Session instance providing environment to work within</param>
        protected Repository(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Constructor to create instance of Repository from MPEL of Repository.
        /// </summary>
        /// <param name="xmlRepresentation">Xml representation of Repository</param>
        /// <param name="session">Session instance providing environment to work within</param>
        protected Repository(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
        {
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// <link Tridion.ContentManager.Security.User, user> that created this Repository.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	no</para>
        /// </summary>
        public User Creator
        {
            get
            {
                // The creator comes from the version info section, not from the editable
                // properties.
                return GetInfoObject<User>("Creator", IdentifiableObject.VersionInfoSection);
            }
        }

        /// <summary>
        /// The <link Tridion.ContentManager.CommunicationManagement.Folder, Folder> that represents
        /// the root of a Publication.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	no</para>
        /// </summary>
        public Folder RootFolder
        {
            get
            {
                // The first listed folder is taken as the root; the result is null when there are
                // none.
                Filter lFilter = new Filter();
                lFilter.Conditions["ItemType"] = ItemType.Folder;
                IList<RepositoryLocalObject> folderCollection = GetItems(lFilter);
                return (folderCollection.Count > 0) ? (Folder)folderCollection[0] : null;
            }
        }

        /// <summary>
        /// XSD Schema with all the categories.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	no</para>
        /// </summary>
        public XmlElement CategoriesXsd
        {
            get
            {
                return GetPropertyXml("CategoriesXSD");
            }
        }

        /// <summary>
        /// Parents of this Repository.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	no</para>
        /// </summary>
        public IList<Repository> Parents
        {
            get
            {
                return GetPropertyObjectList<Repository>("ParentPublications", "ParentPublication");
            }
        }

        /// <summary>
        /// Default multimedia file.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public Schema DefaultMultimediaSchema
        {
            get
            {
                return GetPropertyObject<Schema>("DefaultMultimediaSchema");
            }
            set
            {
                SetProperty("DefaultMultimediaSchema", value);
            }
        }

        /// <summary>
        /// Schema used to hold metadata with items in this Repository.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public Schema MetadataSchema
        {
            get
            {
                return GetPropertyObject<Schema>("MetadataSchema");
            }
            set
            {
                SetProperty("MetadataSchema", value);
            }
        }

        /// <summary>
        /// Metadata for items in this Repository.
        /// This data needs to conform to the schema set on <link Repository.MetadataSchema, MetaDataSchema>.
        /// <para>Readable:	yes</para>
        /// <para>Writable:	yes</para>
        /// </summary>
        public XmlElement Metadata
        {
            get
            {
                return GetPropertyXml("Metadata");
            }
            set
            {
                SetProperty("Metadata", value);
            }
        }

        #endregion Public Properties

        #region Custom Methods
        /// <summary>
        /// Returns a new root organizational item of a given type.
        /// </summary>
        /// <typeparam name="T">
        /// Type of item, must be subtype of <link Tridion.ContentManager.ContentManagement.OrganizationalItem, OrganizationalItem>
        /// </typeparam>
        /// <returns>
        /// New Root organizational item of type <typeref name="T"/>
        /// </returns>
        public T GetNewRootOrganizationalItem<T>() where T : OrganizationalItem
        {
            // Id is this repository, so the new item is placed at the root; nothing is saved.
            return (T)Activator.CreateInstance(typeof(T), Session, Id);
        }

        /// <summary>
        ///   Get an object in this repository. It performs an additional access
        ///   control check for the ACL at a Publication level.
        /// </summary>
        /// <param name="uri">
        ///   ID or URI representing the object to get.
        /// </param>
        /// <returns>
        ///   The <see cref="RepositoryLocalObject" /> or null when an unsupported
        ///   type was specified.
        /// </returns>
        /// <exception><see cref="InvalidCastExceptin" /></exception>
        /// <exception><see cref="NotFoundException" /></exception>
        /// <exception><see cref="UnauthorizedOperationException" /></exception>
        public RepositoryLocalObject GetObject(string uri)
        {
            TcmUri tcmUri;

            // Get the TcmUri for the specified string
            tcmUri = Session.GetTcmUri(uri);

            // Check if it is a valid URI
            if (tcmUri == TcmUri.UriNull)
                return null;

            // Get the type of TOM.NET class we are going to use
            Type itemType = Session.GetObjectType(tcmUri.ItemType);

            // Only repository-local types can be scoped to a publication; any other type throws.
            if (!itemType.IsSubclassOf(typeof(RepositoryLocalObject)))
            {
                throw new InvalidUriException(new LocalizableMessage("ErrGENERAL_UnexpectedItemType",
                    tcmUri.ItemType), TcmErrorCode.UnexpectedItemType, LogCategory.Data
                    );
            }

            // Instantiate a TcmUri object that will ensure the publication id for
            // the TcmUri matches that of this repository
            TcmUri scopedTcmUri = new TcmUri(tcmUri.ItemId, tcmUri.ItemType, Id.ItemId);

            // Instantiate the object from the constructor that takes an existing
            // ID and a session as its arguments
            return (RepositoryLocalObject)Activator.CreateInstance(itemType, scopedTcmUri, Session);

        }

        /// <summary>
        /// Retrieves items inside this Repository.
        /// </summary>
        /// <param name="filter">Settings to configure where/how to retrieve used Components</param>
        /// <returns>
        /// A list containing all pages as defined by the filter.
        /// When this list does not contain any items null will be returned
        /// </returns>
        public IList<RepositoryLocalObject> GetItems(Filter filter)
        {
            // Copied so the caller's filter keeps its own columns.
            Filter lFilter = new Filter(filter);
            lFilter.BaseColumns = ListBaseColumns.IdAndTitle;
            lFilter.AdditionalColumns.Clear();

            XmlElement elementList = GetListItems(lFilter);
            return GetObjectsFromXmlList<RepositoryLocalObject>(elementList);
        }

        /// <summary>
        /// Gets the items in the Repository as an Xml list format
        /// </summary>
        /// <param name="filter">Settings to configure where/how to retrieve used Pages</param>
        /// <returns>
        /// List of components that comply with <paramref name="filter"/>
        /// </returns>
        /// <remarks>
        /// The kernel returns a list that is in fact a one based array. Because of this it will add a additional
        /// element in this list that has to be ignored.
        /// </remarks>
        public XmlElement GetListItems(Filter filter)
        {
            // A null filter is replaced with a default one.
            Filter.EnsureInstance(ref filter);
            object blObject = GetBLObject(false);

            try
            {
                // Get values
                IBLOrganizationalItemST listItemsBl = (IBLOrganizationalItemST)blObject;
                // This goes through the organizational-item list interface, so the business-layer
                // object for this class must support that interface.
                string listItems = listItemsBl.GetListData(UserContext, (string)Id,
                    EnumListKind.ListItems, filter.GetListColumnFilter(), filter.GetRowFilterXml());
                XmlDocument listItemsXml = XmlUtilities.GetNewXmlDocument();
                listItemsXml.LoadXml(listItems);

                // Return root element
                return listItemsXml.DocumentElement;
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                throw KernelException.CreateFromCOMException(ce);
            }
            finally
            {
                Session.ReleaseBLObject(blObject);
            }
        }

        /// <summary>
        /// Retrieves all organizational items inside this Repository.
        /// </summary>
        /// <param name="filter">Settings to configure where/how to retrieve used Components</param>
        /// <returns>
        /// A list containing all <link Tridion.ContentManager.ContentManagement.OrganizationalItem, OrganizationalItem> objects
        /// as defined by the filter.
        /// When this list does not contain any items null will be returned
        /// </returns>
        /// <remarks>
        /// This method will retrieve only <link StructureGroup, structure group> and
        /// <link Tridion.ContentManager.CommunicationManagement.Folder, Folder> items.
        /// </remarks>
        public XmlElement GetListOrganizationalItems(Filter filter)
        {
            Filter.EnsureInstance(ref filter);
            object blObject = GetBLObject(false);

            try
            {
                // The cast assumes the business-layer object is a PublicationBLST, which
                // GetBLClassName("Publication") is expected to provide.
                PublicationBLST listBl = (PublicationBLST)blObject;
                string listItemsList = listBl.GetListOrganizationalItems(UserContext, (string)Id,
                    filter.GetListColumnFilter(), filter.GetRowFilterXml());

                XmlDocument listItemsXml = XmlUtilities.GetNewXmlDocument();
                listItemsXml.LoadXml(listItemsList);

                return listItemsXml.DocumentElement;
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                throw KernelException.CreateFromCOMException(ce);
            }
            finally
            {
                Session.ReleaseBLObject(blObject);
            }
        }

        /// <summary>
        /// Gets the Categories in the Repository.
        /// </summary>
        /// <param name="filter">Settings to configure where/how to retrieve Categories</param>
        /// <returns>
        /// List of possible Categories that this Repository has.
        /// Can return null when a empty list has been retreived.
        /// </returns>
        public IList<Category> GetCategories(Filter filter)
        {
            // Copied so the caller's filter keeps its own columns.
            Filter lFilter = new Filter(filter);
            lFilter.BaseColumns = ListBaseColumns.IdAndTitle;
            lFilter.AdditionalColumns.Clear();

            XmlElement elementList = GetListCategories(lFilter);
            return GetObjectsFromXmlList<Category>(elementList); ;
        }

        /// <summary>
        /// Gets the Categories in the Repository in an Xml list format
        /// </summary>
        /// <param name="filter">Settings to configure where/how to retrieve Categories</param>
        /// <returns>
        /// List of possible Categories that this Repository has.
        /// Can return null when an empty list has been retreived.
        /// </returns>
        /// <remarks>
        /// The kernel returns a list that is in fact a one based array. Because of this it will add a additional
        /// element in this list that has to be ignored.
        /// </remarks>
        public XmlElement GetListCategories(Filter filter)
        {
            // A copy is used so the ItemType condition is not added to the caller's filter.
            Filter lFilter = new Filter(filter);
            // Conditions.Add may fail if the copied filter already has an ItemType condition,
            // unlike the indexer used elsewhere in these files.
            lFilter.Conditions.Add("ItemType", ItemType.Category);

            object blObject = GetBLObject(false);

            try
            {
                // Get values
                string categoryList = ((IBLOrganizationalItemST)blObject).GetListData(UserContext, (string)Id,
                    EnumListKind.Categories, lFilter.GetListColumnFilter(), lFilter.GetRowFilterXml());

                XmlDocument categoryListXml = XmlUtilities.GetNewXmlDocument();
                categoryListXml.LoadXml(categoryList);

                // Return root element
                return categoryListXml.DocumentElement;
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                throw KernelException.CreateFromCOMException(ce);
            }
            finally
            {
                Session.ReleaseBLObject(blObject);
            }
        }

        /// <summary>
        /// Gets the Keywords in the Repository that are not the child of another keyword.
        /// </summary>
        /// <param name="filter">Settings to configure where/how to retrieve Keywords</param>
        /// <returns>
        /// List of all possible non-hierarchal(Orphan) Keywords that this Repository has.
        /// Can return null when a empty list has been retreived.
        /// </returns>
        public IList<Keyword> GetOrphanKeywords(Filter filter)
        {
            Filter lFilter = new Filter(filter);
            lFilter.BaseColumns = ListBaseColumns.IdAndTitle;
            lFilter.AdditionalColumns.Clear();

            XmlElement elementList = GetListOrphanKeywords(lFilter);
            return GetObjectsFromXmlList<Keyword>(elementList); ;
        }

        /// <summary>
        /// Gets the Keywords of all the Taxonomies in the current 
        /// <link Repository, Repository> that are orphan in an Xml list format
        /// that are not the child of another keyword in an Xml list format
        /// </summary>
        /// <param name="filter">Settings to configure where/how to retrieve Keywords</param>
        /// <returns>
        /// List of possible Keywords (which are orphan/top-level) that this Repository has.
        /// Can return null when a empty list has been retreived.
        /// </returns>
        /// <remarks>
        /// The kernel returns a list that is in fact a one based array. Because of this it will add a additional
        /// element in this list that has to be ignored.
        /// </remarks>
        public XmlElement GetListOrphanKeywords(Filter filter)
        {
            Filter.EnsureInstance(ref filter);
            // Taxonomy calls go to a separate "Taxonomy" business-layer object, not the
            // repository's own.
            object blObject = Session.GetBLObject("Taxonomy", false);

            try
            {
                // Get values
                IBLTaxonomyST taxonomyBl = (IBLTaxonomyST)blObject;
                // The keyword sort type from the filter is passed along as well as the column and
                // row filters.
                string keywordList = taxonomyBl.GetListOrphanKeywords(UserContext, (string)Id,
                    filter.GetListColumnFilter(), filter.GetRowFilterXml(), filter.GetKeywordSortType());

                XmlDocument keywordListXml = XmlUtilities.GetNewXmlDocument();
                keywordListXml.LoadXml(keywordList);

                // Return root element
                return keywordListXml.DocumentElement;
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                throw KernelException.CreateFromCOMException(ce);
            }
            finally
            {
                Session.ReleaseBLObject(blObject);
            }
        }

        /// <summary>
        /// Retrieves all taxonomies inside this Repository.
        /// </summary>
        /// <param name="filter">Settings to configure where/how to retrieve taxonomies</param>
        /// <returns>
        /// List of taxonomies defined by the filter.
        /// </returns>
        /// <remarks>
        /// The kernel returns a list that is in fact a one based array. Because of this it will add a additional
        /// element in this list that has to be ignored.
        /// </remarks>
        public XmlElement GetListTaxonomies(Filter filter)
        {
            Filter.EnsureInstance(ref filter);
            object blObject = Session.GetBLObject("Taxonomy", false);

            try
            {
                // Get values
                IBLTaxonomyST taxonomyBl = (IBLTaxonomyST)blObject;
                string taxonomyList = taxonomyBl.GetListTaxonomies(UserContext, (string)Id,
                    filter.GetListColumnFilter(), filter.GetRowFilterXml());

                XmlDocument taxonomyListXml = XmlUtilities.GetNewXmlDocument();
                taxonomyListXml.LoadXml(taxonomyList);

                // Return root element
                return taxonomyListXml.DocumentElement;
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                throw KernelException.CreateFromCOMException(ce);
            }
            finally
            {
                Session.ReleaseBLObject(blObject);
            }
        }

        /// <summary>
        /// Gets the Keywords of all the Taxonomies in the current 
        /// <link Repository, Repository> in OWL Format 
        /// </summary>
        /// <param name="filter">Settings to configure where/how to retrieve Categories</param>
        /// <returns>
        /// List of possible Categories that this Repository has.
        /// Can return null when a empty list has been retreived.
        /// </returns>
        /// <remarks>
        /// The kernel returns a list that is in fact a one based array. Because of this it will add a additional
        /// element in this list that has to be ignored.
        /// OWL Format or Web Ontology Language is the semantic web format to build ontologies.
        /// </remarks>
        public XmlElement GetTaxonomiesOwl(Filter filter)
        {
            Filter.EnsureInstance(ref filter);
            object blObject = Session.GetBLObject("Taxonomy", false);

            try
            {
                // Get values
                IBLTaxonomyST taxonomyBl = (IBLTaxonomyST)blObject;
                // Only the row filter is passed; the column filter has no effect on the OWL
                // output.
                string owlList = taxonomyBl.GetTaxonomies(UserContext, (string)Id, filter.GetRowFilterXml());

                XmlDocument owlXml = XmlUtilities.GetNewXmlDocument();
                owlXml.LoadXml(owlList);

                // Return root element
                return owlXml.DocumentElement;
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                throw KernelException.CreateFromCOMException(ce);
            }
            finally
            {
                Session.ReleaseBLObject(blObject);
            }
        }

        /// <summary>
        /// Gets the path to the category in an Xml list format. The path starts with the specified category and ends
        /// with the top-level category.
        /// </summary>
        /// <param name="category">The starting category for the path.</param>
        /// <param name="filter">Settings to configure where/how to retrieve Categories</param>
        /// <returns>
        /// Path to a specified category as a list.
        /// Can return null when a empty list has been retreived.
        /// </returns>
        /// <remarks>
        /// The kernel returns a list that is in fact a one based array. Because of this it will add a additional
        /// element in this list that has to be ignored.
        /// </remarks>
        /// <exception cref="ArgumentNullException"/>. 
        public XmlElement GetListPathToCategory(Category category, Filter filter)
        {
            // Checked first, because category.Id is needed before the business-layer object is
            // acquired.
            CommonUtilities.AssertArgumentNotNull(category, "category");

            Filter.EnsureInstance(ref filter);
            object blObject = Session.GetBLObject("Taxonomy", false);

            try
            {
                // Get values
                IBLTaxonomyST taxonomyBl = (IBLTaxonomyST)blObject;
                // The path is looked up from the category's own id, not from this repository's Id.
                string pathToCategory = taxonomyBl.GetListPathToCategory(UserContext, (string)category.Id,
                    filter.GetListColumnFilter(), filter.GetRowFilterXml(), filter.GetKeywordSortType());

                XmlDocument pathToCategoryXml = XmlUtilities.GetNewXmlDocument();
                pathToCategoryXml.LoadXml(pathToCategory);

                // Return root element
                return pathToCategoryXml.DocumentElement;
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                throw KernelException.CreateFromCOMException(ce);
            }
            finally
            {
                Session.ReleaseBLObject(blObject);
            }
        }
        #endregion Custom Methods
        /// <summary>
        /// This name selects the business-layer class used by GetBLObject in the repository list
        /// methods.
        /// </summary>
        protected override string GetBLClassName()
        {
            return "Publication";
        }
    }
}
