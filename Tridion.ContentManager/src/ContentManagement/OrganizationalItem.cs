using System;
using System.Collections.Generic;
using System.Xml;

using Tridion.ContentManager.ContentManagement;
using Tridion.ContentManager.Interop.TDSBL;

namespace Tridion.ContentManager.ContentManagement
{
    /// <summary>
    /// Represents a OrganizationalItem.
    /// </summary>
    public abstract class OrganizationalItem : RepositoryLocalObject
    {
        #region Constructors
        /// <summary>
        /// Constructor to create a new OrganizationalItem.
        /// </summary>
        /// <param name="session">Session instance providing environment to work within</param>
        /// <param name="parentId">
        /// <link Tridion.ContentManager.ContentManagement.Repository, Repository> or 
        /// <link Tridion.ContentManager.ContentManagement.OrganizationalItem, OrganizationalItem>
        /// identifier of object where this new OrganizationalItem should be stored when saved
        /// </param>
        protected OrganizationalItem(Session session, TcmUri parentId)
            : base(session, parentId)
        {
        }

        /// <summary>
        /// Constructor for retreiving an existing OrganizationalItem.
        /// </summary>
        /// <param name="id">Fully qualified identifier of existing object item</param>
        /// <param name="session">Session instance providing environment to work within</param>
        protected OrganizationalItem(TcmUri id, Session session)
            : base(id, session)
        {
        }

        /// <summary>
        /// Constructor to create instance of OrganizationalItem from MPEL of OrganizationalItem.
        /// </summary>
        /// <param name="xmlRepresentation">Xml representation of an OrganizationalItem</param>
        /// <param name="session">Session instance providing environment to work within</param>
        protected OrganizationalItem(XmlElement xmlRepresentation, Session session)
            : base(xmlRepresentation, session)
        {
        }
        #endregion Constructors

        /// <summary>
        /// Returns a new object of a particular type.
        /// </summary>
        /// <typeparam name="T">
        /// Type of object, must be subtype of <link Tridion.ContentManager.ContentManagement.RepositoryLocalObject, RepositoryLocalObject>
        /// </typeparam>
        /// <returns>
        /// New Object of type <typeref name="T"/>
        /// </returns>
        public T GetNewObject<T>() where T : RepositoryLocalObject
        {
            // The new object gets this item as its parent and is only created here, not saved.
            return (T)Activator.CreateInstance(typeof(T), Session, new TcmUri((string)Id));
        }

        #region Custom Methods
        /// <summary>
        /// Retrieves all items inside this OrganizationalItem.
        /// </summary>
        /// <param name="filter">Settings to configure where/how to retrieve used Components</param>
        /// <returns>
        /// A list containing all items as defined by the filter.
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
        /// Gets the items in the Organizational item as an Xml list format
        /// </summary>
        /// <param name="filter">Settings to configure where/how to retrieve used items</param>
        /// <returns>
        /// Returns the document element of a list Xml list. When the returned document element is null then
        /// no items exists in this Organizational item
        /// </returns>
        /// <remarks>
        /// The kernel returns a list that is in fact a one based array. Because of this it will add a additional
        /// element in this list that has to be ignored.
        /// </remarks>
        public XmlElement GetListItems(Filter filter)
        {
            // A null filter is replaced with a default one, so callers may pass null.
            Filter.EnsureInstance(ref filter);
            // The business-layer object must be released in finally on every path, including the
            // error path.
            object blObject = GetBLObject(false);

            try
            {
                // Get values
                string listItems = ((IBLOrganizationalItemST)blObject).GetListData(UserContext, (string)Id,
                    Interop.TDSDefines.EnumListKind.ListItems, filter.GetListColumnFilter(), filter.GetRowFilterXml()
                    );

                XmlDocument listItemsXml = XmlUtilities.GetNewXmlDocument();
                listItemsXml.LoadXml(listItems);

                // Return root element
                return listItemsXml.DocumentElement;
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                // COM failures are turned into kernel exceptions, so callers do not need to handle
                // COMException.
                throw KernelException.CreateFromCOMException(ce);
            }
            finally
            {
                Session.ReleaseBLObject(blObject);
            }
        }
        #endregion Custom Methods
    }
}
