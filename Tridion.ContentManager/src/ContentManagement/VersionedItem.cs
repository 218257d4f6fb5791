using System;
using System.Runtime.InteropServices;
using Tridion.ContentManager.Interop.TDSBL;
using System.Xml;
using System.Collections.Generic;
using Tridion.ContentManager.Security;
using Tridion.ContentManager.Workflow;

namespace Tridion.ContentManager.ContentManagement
{
    /// <summary>
    /// Represents any item that is check-in/check-out capable.
    /// </summary>
    public abstract class VersionedItem : RepositoryLocalObject
	{
		/// <summary>
		/// Constructor to be used for new items.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">If <paramref name="parentId" /> is <see langword="null" />.</exception>
		/// <exception cref="TcmResultException(TcmErrorCode.UnexpectedItemType)">If <paramref name="parentId" /> is not an organizational item and the subclass is not an organizational item. 
		/// If the subclass is an organizational item, organizational items are allowed to have repositories (e.g. <see cref="Publication"/>) as parents.</exception>
		/// <exception cref="InvalidUriException">If the ID represents a repository and <see cref="Repository" /> is not assignable from the subclass..</exception>
		protected VersionedItem(Session session, TcmUri parentId) : base(session, parentId)
		{}

        /// <summary>
		/// Constructor to be used for existing items.
		/// ParentID (OrganizationalItem) will be resolved when requested.
		/// </summary>
		/// <exception cref="System.ArgumentNullException">If <paramref name="id" /> is <see langword="null" />.</exception>
		protected VersionedItem(TcmUri id, Session session) : base(id, session)
		{}
		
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
		//   <tcm:BluePrintInfo OwningPublication="tcm:0-0-0" OwningFolder="tcm:0-0-0" IsShared="False" IsLocalized="False" />
		// </tcm:Data>
		// </tcm:Item></ROOT>
		// ]]></code>
		/// </remarks>
		/// <exception cref="KernelException" type="MissingAttribute">if the mandatory "href" attribute is not found on the Context/OrganizationalItem uri.</exception>
		/// <param name="xmlRepresentation">A structured xml representating all the data.</param>
		/// <param name="session">Session</param>
        protected VersionedItem(XmlElement xmlRepresentation, Session session) : base(xmlRepresentation, session)
		{}

		/// <summary>
		/// Gets a value indicating whether this item is checked out.
		/// </summary>
		public bool IsCheckedOut
        {
            get
            {
                XmlElement xmlItemLock = GetInfoElement("ItemLock", VersionInfoSection);
                // need this check because for brand new versions we don't get ItemLock.
                if (xmlItemLock == null)
                    return false;

                // The Type attribute holds the lock type as decimal text of its integer value.
                // Anything other than the number of LockType.None, even a member name, counts as
                // checked out.
                return xmlItemLock.GetAttribute("Type") != ((int)LockType.None).ToString();
			}
		}

		/// <summary>
		/// Gets the check out date.
		/// </summary>
		public DateTime CheckOutDate
		{
			get
			{
                XmlElement xmlItemLock = GetInfoElement("ItemLock", VersionInfoSection);
				// need this check because for brand new versions we don't get ItemLock.
				if (xmlItemLock == null)
					return DateTime.MinValue;

                // DateTime.MinValue stands for "no lock" or "no date", so callers test for that
                // value rather than for null.
                XmlElement xmlDate = xmlItemLock["Date", "http://www.tridion.com/ContentManager/5.0"];
				if (xmlDate == null)
					return DateTime.MinValue;

				// Malformed date text throws a FormatException.
				return XmlConvert.ToDateTime(xmlDate.InnerText, XmlDateTimeSerializationMode.Unspecified);
			}
		}

		/// <summary>
		/// Gets the current session check out user.
		/// </summary>
		public User CheckOutUser
		{
			get
			{
                XmlElement xmlItemLock = GetInfoElement("ItemLock", VersionInfoSection);
				// need this check because for brand new versions we don't get ItemLock.
				if (xmlItemLock == null)
					return null;

                // A lock without a User element yields null, the same as a missing lock.
                XmlElement xmlUser = xmlItemLock["User", "http://www.tridion.com/ContentManager/5.0"];
				if(xmlUser == null)
					return null;

                string href = XmlUtilities.GetXLinkAttribute(xmlUser, "href");
				// The user is obtained from the session on every call.
				return (User) Session.GetObject(href);
			}
		}

		/// <summary>
		/// Gets the lock type.
		/// </summary>
		public LockType LockType
		{
			get
			{
                XmlElement xmlItemLock = GetInfoElement("ItemLock", VersionInfoSection);
				// need this check because for brand new versions we don't get ItemLock.
				if (xmlItemLock == null)
					return LockType.None;

				// Enum.Parse accepts the numeric text also compared in IsCheckedOut. A number with
				// no named member still parses, while empty or unknown text throws
				// ArgumentException.
				return (LockType) Enum.Parse(typeof (LockType), xmlItemLock.GetAttribute("Type"));
			}
		}
		
        /// <summary>
		/// Gets the version.
		/// </summary>
		public int Version
		{
			// Read from VersionInfo on every call.
			get { return GetInfoInteger("Version", VersionInfoSection); }
		}
		
        /// <summary>
		/// Gets the revision.
		/// </summary>
		public int Revision
		{
			get { return GetInfoInteger("Revision", VersionInfoSection); }
		}
		
        /// <summary>
		/// Gets the revisor.
		/// </summary>
		public User Revisor
		{
            get { return GetInfoObject<User>("Revisor", VersionInfoSection); }
		}

		/// <summary>Retrieves a list containing the versions of this Item</summary>
		/// <remarks>
		/// The returned result is an XML document fragment. A list of versions has the following structure:
		/// <code><![CDATA[
		/// <tcm:ListVersions xmlns:tcm="http://www.tridion.com/ContentManager/5.0" xmlns:xlink="http://www.w3.org/1999/xlink">
		///   <tcm:Version>
		///     <tcm:Property name="Id">tcm:1-13-16777232</tcm:Property>
		///     <tcm:Property name="Title" />
		///   </tcm:Version>
		/// </tcm:ListVersions>
		/// ]]></code>
		/// </remarks>
		/// <param name="filter">Condition for selecting versions</param>
		/// <returns>List of versions.</returns>
		public IList<VersionedItem> GetVersions(Filter filter)
		{
		    // Same column rule as GetUsedKeywords. The rows are parsed into VersionedItem objects,
		    // so only ID and title are requested.
		    Filter myFilter = new Filter(filter);
			myFilter.BaseColumns = ListBaseColumns.IdAndTitle;
			myFilter.AdditionalColumns.Clear();

		    XmlElement xmlList = GetListVersions(myFilter);
		    return GetObjectsFromXmlList<VersionedItem>(xmlList);
		}

        /// <summary>Retrieves a list containing the versions of this Item in XML format.</summary>
		/// <remarks>
		/// The returned result is an XML document fragment. A list of versions has the following structure:
		/// <code><![CDATA[
		/// <tcm:ListVersions xmlns:tcm="http://www.tridion.com/ContentManager/5.0" xmlns:xlink="http://www.w3.org/1999/xlink">
		///   <tcm:Version>
		///     <tcm:Property name="Id">tcm:1-13-16777232</tcm:Property>
		///     <tcm:Property name="Title" />
		///   </tcm:Version>
		/// </tcm:ListVersions>
		/// ]]></code>
		/// </remarks>
		/// <param name="filter">Condition for selecting versions</param>
		/// <returns>XML list of versions.</returns>
		public XmlElement GetListVersions(Filter filter)
		{
            Filter.EnsureInstance(ref filter);
			// Every path from here ends in the finally block, which releases this object,
			// including the not-supported and COM error cases.
			object blVersioning = this.GetBLObject(false);
			try
			{
                IBLVersioningST iBLVersioning = blVersioning as IBLVersioningST;
				// Items whose business object lacks the versioning interface cannot list versions.
				if (iBLVersioning == null)
					throw new TridionNotSupportedException();

                // The reply is an XML string, and its document element is returned.
                string reply = iBLVersioning.GetVersionList(UserContext, filter.GetListColumnFilter(), Id);

				XmlDocument xmlDoc = XmlUtilities.GetNewXmlDocument();
				xmlDoc.LoadXml(reply);
				return xmlDoc.DocumentElement;
			}
			catch (COMException ex)
			{
				// Only COM errors are converted to KernelException. An XmlException from LoadXml
				// passes through unchanged.
				throw KernelException.CreateFromCOMException(ex);
			}
			finally
			{
				Session.ReleaseBLObject(blVersioning);
			}
		}

        /// <summary>
        /// Gets a listing of all rollback comments for this item.
        /// </summary>
        /// <returns>
        /// If no comments were found, a empty list is returned:
        /// <code>
        /// <tcm:ListRollbackComments xmlns:tcm="http://www.tridion.com/ContentManager/5.0"/>
        /// </code>
        /// If comments were found, the following XML structure is returned:
        /// <code><![CDATA[
        /// <tcm:ListRollbackComments xmlns:tcm="http://www.tridion.com/ContentManager/5.0">
        ///   <tcm:RollbackComment xmlns:tcm="http://www.tridion.com/ContentManager/5.0">
        ///     <tcm:Comment>additional info about the comment</tcm:Comment>
        ///     <tcm:Date>2006-11-28T14:14:00.848+05:00</tcm:Date>
        ///     <tcm:Property name="Id" xmlns:tcm="http://www.tridion.com/ContentManager/5.0">tcm:1-12-16777221-v1</tcm:Property>
        ///     <tcm:Property name="RollbackReason" xmlns:tcm="http://www.tridion.com/ContentManager/5.0">reason for the rollback</tcm:Property>
        ///     <tcm:Property name="Title" xmlns:tcm="http://www.tridion.com/ContentManager/5.0">Property ItemTitle, drop1</tcm:Property>
        ///     <tcm:Property name="TitleFromWorkflow" xmlns:tcm="http://www.tridion.com/ContentManager/5.0">NULL</tcm:Property>
        ///     <tcm:Property name="Username" xmlns:tcm="http://www.tridion.com/ContentManager/5.0">Administrator</tcm:Property>
        ///     <tcm:Property name="WorkflowId" xmlns:tcm="http://www.tridion.com/ContentManager/5.0">112</tcm:Property>
        ///   </tcm:RollbackComment>
        /// </tcm:ListRollbackComments>
        /// ]]></code>
        /// </returns>
		public XmlElement GetRollbackComments()
		{
			object blVersioning = GetBLObject(false);
			try
			{
                // Same pattern as GetListVersions: interface check, COM errors wrapped, object
                // released in finally.
                IBLVersioningST iBLVersioning = blVersioning as IBLVersioningST;
				if (iBLVersioning == null)
					throw new TridionNotSupportedException();

                string reply = iBLVersioning.GetRollbackComments(UserContext, Id);

                XmlDocument xmlDoc = XmlUtilities.GetNewXmlDocument();
				xmlDoc.LoadXml(reply);
				return xmlDoc.DocumentElement;
			}
			catch (COMException ex)
			{
				throw KernelException.CreateFromCOMException(ex);
			}
			finally
			{
				Session.ReleaseBLObject(blVersioning);
			}
		}

        /// <summary>
        /// Ensure that repeatable reads will always get the same version even if latest-version changes.
        /// </summary>
        /// <param name="flags"></param>
        public override void Load(LoadFlags flags)
        {
            // The base load runs first so that IsNew and LockType below reflect the loaded data.
            base.Load(flags);

            // Nothing to do if we already have a version id, or are a new item, or if there is no lock involved.
            if (Id.Version >= 0 || IsNew || this.LockType == Tridion.ContentManager.ContentManagement.LockType.None) return;
            VersionResolvingContext context = Session.VersionResolvingContext;
            // Runs only when the session's resolving context asks for it. Without a context the
            // loaded state stays as it is.
            if (context != null && context.CheckDynamicVersion)
            {
                // Lets clone a nice non-latest version as based on our current lock-state
                TcmUri uri = new TcmUri(Id.ItemId, Id.ItemType, Id.PublicationId, 0);
                // The URI keeps item, type and publication and sets version 0. Because 0 passes
                // the Id.Version >= 0 test, the nested Load on that object returns early and
                // cannot recurse.
                VersionedItem dynamicVersion = (VersionedItem)Session.GetObject(uri.ToString());
                dynamicVersion.Load(flags);

                // optionally check useDynamicVersion conditions
                bool useDynamicVersion = true;
                // With CheckLockUser set, this object takes over state only when the lock belongs
                // to the session user. A lock with no user fails as well.
                if (context.CheckLockUser && (dynamicVersion.CheckOutUser == null || !dynamicVersion.CheckOutUser.Equals(Session.User)))
                {
                    useDynamicVersion = false;
                }
                else if (context.MinApprovalStatus != null && dynamicVersion is IWorkflowItem)
                {
                    // Reached only when the lock-user test passed or was off. Items without
                    // workflow skip this test.
                    ApprovalStatus status = ((IWorkflowItem)dynamicVersion).ApprovalStatus;
                    // A Position lower than the minimum status rejects the version-0 object.
                    if (status.Position < context.MinApprovalStatus.Position)
                    {
                        useDynamicVersion = false;
                    }
                }

                if (useDynamicVersion)
                {
                    // Only when every enabled check passes does this object take over state from
                    // the version-0 object.
                    CloneState(dynamicVersion);
                }
            }
        }        
    }
}
