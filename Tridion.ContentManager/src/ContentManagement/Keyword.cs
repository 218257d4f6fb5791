using System.Collections.Generic;
using System.Xml;

namespace Tridion.ContentManager.ContentManagement
{
	/// <summary>
	/// Represents a Tridion Keyword.
	/// </summary>
	public class Keyword : RepositoryLocalObject
	{
		/// <summary>
		/// Constructor. Use this constructor to create a new Keyword.
		/// </summary>
		/// <param name="session">The session to use</param>
		/// <param name="parentId">The Category to create the Keyword in</param>
		public Keyword(Session session, TcmUri parentId) : base(session, parentId)
		{
		}

		/// <summary>
		/// Constructor. Use this constructor to create an object representation based on an existing repository item.
		/// </summary>
		/// <param name="id">The TCM URI of the Keyword</param>
		/// <param name="session">The session to use</param>
		public Keyword(TcmUri id, Session session) : base(id, session)
		{
		}

		/// <summary>
		/// Constructor. Use this constructor to create an object representation from an existing XML representation.
		/// </summary>
		/// <param name="xmlRepresentation">The XML representation of the Keyword</param>
		/// <param name="session">The session to use</param>
		public Keyword(XmlElement xmlRepresentation, Session session) : base(xmlRepresentation, session)
		{
		}

		/// <summary>
		/// The (optional) description of the Keyword.
		/// </summary>
		public string Description
		{
			get
			{
				return GetPropertyString("Description");
			}
			set
			{
				SetProperty("Description", value);
			}
		}

		/// <summary>
		/// (Read-Write) Whether the Keyword is Abstract. If true, the Keyword cannot be used to classify items. Usually used to organize Keywords.
		/// </summary>
		public bool IsAbstract
		{
			get
			{
				return GetPropertyBoolean("IsAbstract");
			}
			set
			{
				SetProperty("IsAbstract", value);
			}
		}

		/// <summary>
		/// The optional Key of the Keyword. Often used when there is an "identification scheme", e.g. ISBN numbers for books, or existing key values (e.g. in accounting).
		/// </summary>
		public string Key
		{
			get
			{
				return GetPropertyString("Key");
			}
			set
			{
				SetProperty("Key", value);
			}
		}

		/// <summary>
		/// The parent Keywords of this Keyword.
		/// </summary>
		public IList<Keyword> ParentKeywords
		{
			get
			{
				return GetPropertyObjectList<Keyword>("ParentKeywords", "ParentKeyword");
			}
		}

		/// <summary>
		/// The related Keywords of this Keyword. A Keyword is related to another Keyword, if it is "more specific" than the parent Keyword.
		/// </summary>
		public IList<Keyword> RelatedKeywords
		{
			get
			{
				return GetPropertyObjectList<Keyword>("RelatedKeywords", "RelatedKeyword");
			}
		}

		/// <summary>
		/// (Read-Only) Whether the Keyword is a Taxonomy root, i.e. it exists directly under the Category.
		/// </summary>
		public bool IsRoot
		{
			get
			{
				return GetPropertyBoolean("IsRoot");
			}
		}

		/// <summary>
		/// Returns the child Keywords of this Keyword, as a collection of <see cref="Keyword"/> objects.
		/// </summary>
		/// <param name="filter">The Keyword filter to use</param>
		/// <returns>A collection of Keywords, containing the child Keywords of this Keyword.</returns>
		public IList<Keyword> GetChildKeywords(Filter filter)
		{
			// The caller's filter is copied so the column changes below do not alter it.
			Filter childKeywordFilter = new Filter(filter);
			// Only ID and title are requested, which is all needed to build the Keyword objects.
			childKeywordFilter.BaseColumns = ListBaseColumns.IdAndTitle;
			childKeywordFilter.AdditionalColumns.Clear();
			XmlElement listElement = GetListChildKeywords(childKeywordFilter);
			return this.GetObjectsFromXmlList<Keyword>(listElement);
		}

		/// <summary>
		/// Retrieves an XML list of the child Keywords of this Keyword object.
		/// </summary>
		/// <param name="filter">The Keyword filter to use</param>
		/// <returns>An XML representation of the child Keyword objects of this Keyword object.</returns>
		public XmlElement GetListChildKeywords(Filter filter)
		{
			// Replaces a null filter with a default instance so the filter calls below can run.
			Filter.EnsureInstance(ref filter);
			// The business layer object is a COM object and must be released in every path, hence
			// the finally block.
			object blTaxonomyObject = Session.GetBLObject("Taxonomy", false);
			try
			{
				Interop.TDSBL.IBLTaxonomyST blTaxonomy = ((Interop.TDSBL.IBLTaxonomyST)(blTaxonomyObject));
				string listChildKeywordsXml;
				listChildKeywordsXml = blTaxonomy.GetListChildKeywords(UserContext, Id, filter.GetListColumnFilter(), filter.GetRowFilterXml(), filter.GetKeywordSortType());

				XmlDocument xmlDoc = XmlUtilities.GetNewXmlDocument();
				xmlDoc.LoadXml(listChildKeywordsXml);
				return xmlDoc.DocumentElement;
			}
			catch (System.Runtime.InteropServices.COMException ce)
			{
				// COM failures are converted to KernelException so callers see one exception type.
				throw KernelException.CreateFromCOMException(ce);
			}
			finally
			{
				// Runs after the return value is built and also when parsing or the call throws.
				Session.ReleaseBLObject(blTaxonomyObject);
			}
		}

		/// <summary>
		/// Returns the Components and Pages that are classified with this Keyword, as a collection of RepositoryLocalObjects.
		/// </summary>
		/// <param name="filter">The Keyword filter to use</param>
		/// <returns>A collection of RepositoryLocalObjects containing Components and Pages that are classified with this Keyword.</returns>
		public IList<RepositoryLocalObject> GetClassifiedItems(Filter filter)
		{
			// Copied so the caller's filter keeps its own columns.
			Filter classifiedItemFilter = new Filter(filter);
			classifiedItemFilter.BaseColumns = ListBaseColumns.IdAndTitle;
			classifiedItemFilter.AdditionalColumns.Clear();
			XmlElement listElement = GetListClassifiedItems(classifiedItemFilter);
			return this.GetObjectsFromXmlList<RepositoryLocalObject>(listElement);
		}

		/// <summary>
		/// Retrieves an XML list of the Components and Pages that are classified with this Keyword object.
		/// </summary>
		/// <param name="filter">The Keyword filter to use</param>
		/// <returns>An XML representation of the Components and Pages that are classified with this Keyword object.</returns>
		public XmlElement GetListClassifiedItems(Filter filter)
		{
			// A null filter becomes a default one.
			Filter.EnsureInstance(ref filter);
			object blTaxonomyObject = Session.GetBLObject("Taxonomy", false);
			try
			{
				Interop.TDSBL.IBLTaxonomyST blTaxonomy = ((Interop.TDSBL.IBLTaxonomyST)(blTaxonomyObject));
				string listClassifiedItemsXml;
				// Unlike the child keyword list, no sort type is passed for classified items.
				listClassifiedItemsXml = blTaxonomy.GetListClassifiedItems(UserContext, Id, filter.GetListColumnFilter(), filter.GetRowFilterXml());

				XmlDocument xmlDoc = XmlUtilities.GetNewXmlDocument();
				xmlDoc.LoadXml(listClassifiedItemsXml);
				return xmlDoc.DocumentElement;
			}
			catch (System.Runtime.InteropServices.COMException ce)
			{
				// Converted so callers handle only KernelException.
				throw KernelException.CreateFromCOMException(ce);
			}
			finally
			{
				// Released whether the call, parsing or the conversion succeeds or fails.
				Session.ReleaseBLObject(blTaxonomyObject);
			}
		}
	}
}
