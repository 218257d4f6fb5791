using System.Collections.Generic;
using System.Xml;

namespace Tridion.ContentManager
{
	/// <summary>
	/// A query to retrieve repository items.
	/// </summary>
	public abstract class Query
	{
		private Session _session;

		/// <summary>
		/// Returns a list containing the XML representations of the repository items that match this Query.
		/// </summary>
		/// <param name="startRowIndex">The zero-based index of the first row to retrieve.</param>
		/// <param name="maxRows">The maximum number of results to return.</param>
		/// <returns>The repository items as an XML list (an element named <code>tcm:ListItems</code>).</returns>
		public abstract XmlElement GetListResults(int startRowIndex, int maxRows);

		/// <summary>
		/// Returns the XML representation of this Query.
		/// </summary>
		/// <returns>The XML representation of this Query.</returns>
		public abstract XmlElement ToXml();

		/// <summary>
		/// Initializes a new instance of the <see cref="Query"/> class.
		/// </summary>
		/// <param name="session">The session to use for executing this Query.</param>
		protected Query(Session session)
		{
			// Every query needs a session, since GetResults builds its objects through it.
			CommonUtilities.AssertArgumentNotNull(session, "session");

			_session = session;
		}

		/// <summary>
		/// The Session that is used for executing this Query.
		/// </summary>
		public Session Session
		{
			get
			{
				return _session;
			}
		}

		/// <summary>
		/// Returns a list containing the titles and repository access URIs of the repository items that match this Query.
		/// </summary>
		/// <returns>The repository items as a collection of <see cref="IdentifiableObject"/> instances.</returns>
		public IList<IdentifiableObject> GetResults()
		{
			// Fetches every matching row, then turns each list item into an object via the
			// session.
			return _session.GetObjectsFromXmlList<IdentifiableObject>(GetListResults());
		}

		/// <summary>
		/// Returns a list containing the XML representations of the repository items that match this Query.
		/// </summary>
		/// <returns>The repository items as an XML list.</returns>
		/// <remarks>Same as calling <seealso cref="GetListResults(int,int)"/> with <code>startRowIndex</code> equal to 0 and <code>maxRows</code> equal to 0 (for all rows)</remarks>
		public XmlElement GetListResults()
		{
			// A maxRows of 0 means no limit, starting at the first row.
			return GetListResults(0, 0);
		}
	}
}
