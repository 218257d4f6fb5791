using System.Collections.Generic;
using System.Xml;
using Tridion.ContentManager.ContentManagement.Fields;

namespace Tridion.ContentManager.ContentManagement
{
	/// <summary>
	/// Object representing a Category.
	/// </summary>
	public class Category : OrganizationalItem
	{
		private const string KeywordTitleCacheRegionName = "KeywordTitleMapping";

		/// <summary>
		/// Initializes a new instance of the Category class
		/// </summary>
		/// <param name="session">Session to use for loading.</param>
		/// <param name="parentId">ItemID of this Categorys parent.</param>
		public Category(Session session, TcmUri parentId)
			: base(session, parentId)
		{
		}

		/// <summary>
		/// Initializes a new instance of the Category class
		/// </summary>
		/// <param name="id">ItemID of this internal holding a Category object</param>
		/// <param name="session">Session to use for loading.</param>
		public Category(TcmUri id, Session session)
			: base(id, session)
		{
		}

		/// <summary>
		/// Initializes a new instance of the Category class
		/// </summary>
		/// <param name="xmlRepresentation">XML representing this Category.</param>
		/// <param name="session"></param>
		public Category(XmlElement xmlRepresentation, Session session)
			: base(xmlRepresentation, session)
		{
		}

		/// <summary>
		/// Retrieves or sets the XML name of Category.
		/// </summary>
		public string XmlName
		{
			get { return GetPropertyString("XMLName"); }
			set { SetProperty("XMLName", value); }
		}

		/// <summary>
		/// Retrieves or sets whether Category is intended for use in navigation.
		/// </summary>
		public bool UseForNavigation
		{
			get { return GetPropertyBoolean("UseForNavigation"); }
			set { SetProperty("UseForNavigation", value); }
		}

		/// <summary>
		/// Retrieves whether Category is a Schema's Root Category.
		/// </summary>
		public bool IsRoot
		{
			get { return GetPropertyBoolean("IsRoot"); }
		}

		/// <summary>
		/// Retrieves or sets list of Categories that this Category is permitted to inherit from.
		/// </summary>
		public IList<Category> AllowedParentCategories
		{
			get { return GetPropertyObjectList<Category>("AllowedParentCategories", "Category"); }
		}

		/// <summary>
		/// Retrieves or sets the description.
		/// </summary>
		///
		/// <value>
		/// The description.
		/// </value>
		public string Description
		{
			get { return GetPropertyString("Description"); }
			set { SetProperty("Description", value); }
		}

		/// <summary>
		/// Gets a Keyword within this Category by title.
		/// </summary>
		/// <param name="title">Case-sensitive title of the Keyword</param>
		/// <returns>Keyword</returns>
		public Keyword GetKeywordByTitle(string title)
		{
			string keywordId = null;
			string cacheKey = null;
			ICache cache = Session.Cache;
			if (cache != null)
			{
				// Key combines category id and title, e.g. "tcm:1-2-512/Red"; titles are
				// case-sensitive, so "red" gets its own entry.
				cacheKey = string.Format("{0}/{1}", Id, title);
				keywordId = (string)cache.Get(KeywordTitleCacheRegionName, cacheKey);
			}
			// A miss, or running with no cache, goes to the server.
			if (keywordId == null)
			{
				object blCategoryObject = GetBLObject(false);
				try
				{
					Interop.TDSBL.CategoryBLST blCategory = (Interop.TDSBL.CategoryBLST)blCategoryObject;
					keywordId = blCategory.GetKeywordByTitle(UserContext, (string)Id, title);
				}
				catch (System.Runtime.InteropServices.COMException comException)
				{
					throw KernelException.CreateFromCOMException(comException);
				}
				finally
				{
					Session.ReleaseBLObject(blCategoryObject);
				}
				if (cache != null)
				{
					// The id returned is cached even when it is null, so the result of a failed
					// lookup is stored too.
					cache.Add(KeywordTitleCacheRegionName, cacheKey, keywordId);
				}
			}
			if (keywordId == null)
			{
				return null;
			}

			Keyword keyword = (Keyword)Session.GetObject(keywordId);
			// Seeds the title so reading it back needs no extra load.
			keyword.SetPreLoadedTitle(title);
			return keyword;
		}

		/// <summary>
		/// Retrieves or sets this Categorys MetadataSchema.
		/// </summary>
		public Schema KeywordMetadataSchema
		{
			get { return GetPropertyObject<Schema>("KeywordMetadataSchema"); }
			set { SetProperty("KeywordMetadataSchema", value); }
		}

		#region Methods

		/// <summary>
		/// Retrieves keywords within this Category, optionally filtered.
		/// </summary>
		/// <param name="filter">
		/// Optional filter providing criteria on which Categories to return.
		/// </param>
		/// <returns>List of Keywords matching provided filter.</returns>
		public IList<Keyword> GetKeywords(Filter filter)
		{
			// Copied so the caller's filter is not changed by the column overrides below.
			Filter localFilter = new Filter(filter);
			// Only id and title are requested, as that is all that is needed to build the objects.
			localFilter.BaseColumns = ListBaseColumns.IdAndTitle;
			localFilter.AdditionalColumns.Clear();
			XmlElement listElement = GetListKeywords(localFilter);

			return GetObjectsFromXmlList<Keyword>(listElement);
		}

		/// <summary>
		/// Retrieves list of Keywords as an XML list structure.
		/// </summary>
		/// <param name="filter">Criteria to use for filtering results.</param>
		/// <returns>
		/// XML list structure as a XmlElement.
		/// </returns>
		public XmlElement GetListKeywords(Filter filter)
		{
			// Replaces a null filter with a default one so the filter calls below do not fail.
			Filter.EnsureInstance(ref filter);

			object blTaxonomyObject = Session.GetBLObject("Taxonomy", false);
			try
			{
				Interop.TDSBL.IBLTaxonomyST blTaxonomy = (Interop.TDSBL.IBLTaxonomyST)blTaxonomyObject;
				string listXml = blTaxonomy.GetListKeywords(UserContext, (string)Id, filter.GetListColumnFilter(),
				                                             filter.GetRowFilterXml(), filter.GetKeywordSortType());

				XmlDocument resultDoc = Tridion.XmlUtilities.GetNewXmlDocument();
				resultDoc.LoadXml(listXml);
				return resultDoc.DocumentElement;
			}
			catch (System.Runtime.InteropServices.COMException comException)
			{
				throw KernelException.CreateFromCOMException(comException);
			}
			finally
			{
				Session.ReleaseBLObject(blTaxonomyObject);
			}
		}

		/// <summary>
		/// Retrieves child Categories within this Category, optionally filtered.
		/// </summary>
		/// <param name="filter">
		/// Optional filter providing criteria on which Categories to return.
		/// </param>
		/// <returns>List of Categories matching provided filter.</returns>
		public IList<Category> GetChildCategories(Filter filter)
		{
			Filter localFilter = new Filter(filter);
			localFilter.BaseColumns = ListBaseColumns.IdAndTitle;
			localFilter.AdditionalColumns.Clear();
			XmlElement listElement = GetListChildCategories(localFilter);

			return GetObjectsFromXmlList<Category>(listElement);
		}

		/// <summary>
		/// Retrieves list of child Categories as an XML list structure.
		/// </summary>
		/// <param name="filter">Criteria to use for filtering results.</param>
		/// <returns>
		/// XML list structure as a XmlElement.
		/// </returns>
		public XmlElement GetListChildCategories(Filter filter)
		{
			Filter.EnsureInstance(ref filter);

			object blTaxonomyObject = Session.GetBLObject("Taxonomy", false);
			try
			{
				Interop.TDSBL.IBLTaxonomyST blTaxonomy = (Interop.TDSBL.IBLTaxonomyST)blTaxonomyObject;
				// Unlike the keyword list, only the column filter is passed; row filter and sort
				// settings have no effect here.
				string listXml = blTaxonomy.GetListChildCategories(UserContext, (string)Id, filter.GetListColumnFilter());

				XmlDocument resultDoc = Tridion.XmlUtilities.GetNewXmlDocument();
				resultDoc.LoadXml(listXml);
				return resultDoc.DocumentElement;
			}
			catch (System.Runtime.InteropServices.COMException comException)
			{
				throw KernelException.CreateFromCOMException(comException);
			}
			finally
			{
				Session.ReleaseBLObject(blTaxonomyObject);
			}
		}

		#endregion
	}
}
