using System;
using System.ComponentModel;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tridion.ContentManager.Security;

namespace Tridion.ContentManager.ContentManagement
{
	/// <summary>
	/// Represents a search query, allowing you to retrieve items that fulfill criteria.
	/// </summary>
	public class SearchQuery : Query
	{
		/// <summary>
		/// Every child lookup in this class passes this namespace, so an element with the right
		/// local name in any other namespace is treated as absent.
		/// </summary>
		private const string TcmNamespace = "http://www.tridion.com/ContentManager/5.0";

		private readonly XmlDocument _searchInstructionDoc;
		private readonly XmlElement _searchInstructionRoot;
		/// <summary>
		/// Kept apart from the XML and written into the ItemTypes element only when ToXml runs.
		/// </summary>
		private readonly ICollection<ItemType> _itemTypes = new List<ItemType>();

		/// <summary>
		/// Either element can be null after parsing a given instruction; the Get*ParameterElement
		/// helpers create it on the first write.
		/// </summary>
		private XmlElement _generalParamsElement;
		private XmlElement _advancedParamsElement;

		/// <summary>
		/// Initializes a new instance of the <see cref="SearchQuery"/> class.
		/// </summary>
		/// <param name="session">The session.</param>
		public SearchQuery(Session session)
            : base(session)
		{
			// A new query starts with an empty full-text query and a recursive SearchIn.
			// AdvancedParameters is not created until a property first writes to it.
			_searchInstructionDoc = Tridion.XmlUtilities.GetNewXmlDocument();

			_searchInstructionRoot = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "SearchInstruction");
			_searchInstructionDoc.AppendChild(_searchInstructionRoot);

			_generalParamsElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "GeneralParameters");
			_searchInstructionRoot.AppendChild(_generalParamsElement);

			XmlElement searchQueryElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "SearchQuery");
			_generalParamsElement.AppendChild(searchQueryElement);

			XmlElement searchInElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "SearchIn");
			// This is the same href the SearchIn setter writes for null, so a fresh query and one
			// whose SearchIn was cleared produce the same XML.
			Tridion.XmlUtilities.SetXLinkAttribute(searchInElement, "href", "tcm:0-0-0");
			searchInElement.SetAttribute("Recursive", "true");
			_generalParamsElement.AppendChild(searchInElement);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SearchQuery"/> class based on a given &lt;SearchInstruction&gt; element.
		/// </summary>
		/// <param name="searchInstruction">The search instruction.</param>
		/// <param name="session">The session.</param>
		public SearchQuery(XmlElement searchInstruction, Session session) : base(session)
		{
			Tridion.CommonUtilities.AssertArgumentNotNull(searchInstruction, "searchInstruction");

			_searchInstructionDoc = Tridion.XmlUtilities.GetNewXmlDocument();
			// ImportNode with deep set to true copies the element into this query's own document,
			// so later edits never touch the caller's XML.
			_searchInstructionRoot = (XmlElement)_searchInstructionDoc.ImportNode(searchInstruction, true);
			_searchInstructionDoc.AppendChild(_searchInstructionRoot);
			_generalParamsElement = _searchInstructionRoot["GeneralParameters", TcmNamespace];
			_advancedParamsElement = _searchInstructionRoot["AdvancedParameters", TcmNamespace];

			//Parse the given search instruction to retrieve values for derived properties...
			XmlElement itemTypeParentElement = GetAdvancedParameterElement("ItemTypes", false);
			if (itemTypeParentElement != null)
			{
				// Each child's text must be an ItemType name or number, or Enum.Parse throws
				// ArgumentException. ToXml writes numbers, so its own output parses back.
				// Duplicates are kept.
				foreach (XmlElement itemTypeElement in itemTypeParentElement.SelectNodes("*"))
				{
					ItemType itemType = (ItemType)Enum.Parse(typeof(ItemType), itemTypeElement.InnerText);
					_itemTypes.Add(itemType);
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of results.
		/// </summary>
		/// <value>The maximum number of results, or null when not set/to return all results.</value>
		public int? ResultLimit
		{
			get
			{
				int? value = null;
				XmlElement numberOfItemsElement = GetAdvancedParameterElement("NumberOfItems", false);
				if (numberOfItemsElement != null)
				{
					// Text that is not an integer throws FormatException, and a value outside the
					// Int32 range throws OverflowException.
					value = XmlConvert.ToInt32(numberOfItemsElement.InnerText);
				}
				return value;
			}
			set
			{
				// The element is created even for null, so the removal below always has an element
				// to remove.
				XmlElement numberOfItemsElement = GetAdvancedParameterElement("NumberOfItems", true);

				if (value.HasValue)
				{
					numberOfItemsElement.InnerText = XmlConvert.ToString(value.Value);
				}
				else
				{
					// When not specified, remove the element so it will not be serialized
					_advancedParamsElement.RemoveChild(numberOfItemsElement);
				}
			}
		}

		/// <summary>
		/// Gets or sets the container to search in.
		/// </summary>
		/// <value>The container to search in, or null if there is no xlink in the search instruction's SearchIn element</value>
		public IdentifiableObject SearchIn
		{
			get
			{
				XmlElement searchInElement = GetGeneralParameterElement("SearchIn", false);
				if (searchInElement == null)
				{
					return null;
				}
				return Session.GetObject(searchInElement);
			}
			set
			{
				XmlElement searchInElement = GetGeneralParameterElement("SearchIn", true);
				if (value != null)
				{
					value.WriteXLink(searchInElement);
				}
				else
				{
					// Null writes the default constructor's href and blanks the title. The
					// Recursive attribute is left as it was.
					Tridion.XmlUtilities.SetXLinkAttribute(searchInElement, "href", "tcm:0-0-0");
					Tridion.XmlUtilities.SetXLinkAttribute(searchInElement, "title", string.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether subtrees of the container specified in the SearchIn property should also be searched.
		/// </summary>
		/// <value><c>true</c> if subtrees should also be searched; otherwise, <c>false</c>.</value>
		public bool SearchInSubtree
		{
			get
			{
				XmlElement searchInElement = GetGeneralParameterElement("SearchIn", false);
				if (searchInElement == null)
				{
					return false;
				}
				// Recursive must be present. A missing attribute reads as an empty string, and
				// XmlConvert.ToBoolean throws FormatException on that.
				return XmlConvert.ToBoolean(searchInElement.GetAttribute("Recursive"));
			}
			set
			{
				XmlElement searchInElement = GetGeneralParameterElement("SearchIn", true);
				// XmlConvert writes lowercase "true" or "false", which the getter reads back.
				searchInElement.SetAttribute("Recursive", XmlConvert.ToString(value));
			}
		}

		/// <summary>
		/// Gets or sets the query string (for items containing text content).
		/// </summary>
		/// <value>The query string (for items containing text content); returns an empty string when the SearchQuery element is absent.</value>
		public string FullTextQuery
		{
			get
			{
				XmlElement searchQueryElement = GetGeneralParameterElement("SearchQuery", false);
				if (searchQueryElement == null)
				{
					// An absent element reads as an empty string, not null, the same as a null
					// assignment to the setter.
					return string.Empty;
				}
				return searchQueryElement.InnerText;
			}
			set
			{
				XmlElement searchQueryElement = GetGeneralParameterElement("SearchQuery", true);
				if (value != null)
				{
					searchQueryElement.InnerText = value;
				}
				else
				{
					// Null is stored as empty text and the element is kept, so the getter returns
					// string.Empty afterwards.
					searchQueryElement.InnerText = string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets or sets the title query string
		/// </summary>
		/// <value>The title query string, or null if there is no &lt;Name&gt; element in the search instruction.</value>
		public string Title
		{
			get
			{
				var nameElement = GetAdvancedParameterElement("Name", false);
				// Null and empty differ here. Null means there is no Name element and so no title
				// filter; an empty string means the element exists with no text.
				return nameElement == null ? null : nameElement.InnerText;
			}
			set
			{
				XmlElement nameElement = GetAdvancedParameterElement("Name", true);
				if (value != null)
				{
					nameElement.InnerText = value;
				}
				else
				{
					// Removing Name also drops its caseSensitive attribute, so
					// IsTitleCaseSensitive reads false afterwards.
					_advancedParamsElement.RemoveChild(nameElement);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the title query string is to be treated as a case sensitive string.
		/// </summary>
		/// <value>Whether the title query string is to be treated as a case sensitive string.</value>
		public bool IsTitleCaseSensitive
		{
			get
			{
				var nameElement = GetAdvancedParameterElement("Name", false);
				// If Name exists without caseSensitive, the empty attribute value makes ToBoolean
				// throw. Setting Title alone does not add the attribute.
				return nameElement == null ? false : XmlConvert.ToBoolean(nameElement.GetAttribute("caseSensitive"));
			}
			set
			{
				// Setting the flag creates an empty Name element if none exists, after which Title
				// reads "" instead of null.
				XmlElement nameElement = GetAdvancedParameterElement("Name", true);
				nameElement.SetAttribute("caseSensitive", XmlConvert.ToString(value));
			}
		}

		/// <summary>
		/// Gets or sets the description query string
		/// </summary>
		/// <value>The description query string, or null if there is no &lt;Description&gt; element in the search instruction.</value>
		public string Description
		{
			get
			{
				var descriptionElement = GetAdvancedParameterElement("Description", false);
				return descriptionElement == null ? null : descriptionElement.InnerText;
			}
			set
			{
				XmlElement descriptionElement = GetAdvancedParameterElement("Description", true);
				if (value != null)
				{
					descriptionElement.InnerText = value;
				}
				else
				{
					_advancedParamsElement.RemoveChild(descriptionElement);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the description query string is to be treated as a case sensitive string.
		/// </summary>
		/// <value>Whether the description query string is to be treated as a case sensitive string.</value>
		public bool IsDescriptionCaseSensitive
		{
			get
			{
				var descriptionElement = GetAdvancedParameterElement("Description", false);
				// Description follows the same rules as Name: an empty attribute value throws
				// here, and setting the flag alone makes Description read "".
				return descriptionElement == null ? false : XmlConvert.ToBoolean(descriptionElement.GetAttribute("caseSensitive"));
			}
			set
			{
				XmlElement descriptionElement = GetAdvancedParameterElement("Description", true);
				descriptionElement.SetAttribute("caseSensitive", XmlConvert.ToString(value));
			}
		}

		/// <summary>
		/// Gets or sets the user who created the version of the item to search for.
		/// </summary>
		/// <value>The user.</value>
		public User Author
		{
			get
			{
				var authorElement = GetAdvancedParameterElement("Author", false);
				return (User)((authorElement == null) ? null : Session.GetObject(authorElement));
			}
			set
			{
				XmlElement authorElement = GetAdvancedParameterElement("Author", true);
				if (value != null)
				{
					value.WriteXLink(authorElement);
				}
				else
				{
					_advancedParamsElement.RemoveChild(authorElement);
				}
			}
		}

		/// <summary>
		/// Gets the item types to search for.
		/// </summary>
		/// <value>The item types, or an empty collection if there is no &lt;ItemTypes&gt; element in the search instruction.</value>
		public ICollection<ItemType> ItemTypes
		{
			// This is the live collection, not a copy. Changes reach the XML only when ToXml runs.
			get { return _itemTypes; }
		}

		/// <summary>
		/// Gets or sets the keyword that categorizes items to search for.
		/// </summary>
		/// <value>The keyword.</value>
		public Keyword UsedKeyword
		{
			get
			{
				var keywordElement = GetAdvancedParameterElement("Keyword", false);
				return (keywordElement == null) ? null : (Keyword)Session.GetObject(keywordElement);
			}
			set
			{
				XmlElement keywordElement = GetAdvancedParameterElement("Keyword", true);
				if (value != null)
				{
					value.WriteXLink(keywordElement);
				}
				else
				{
					_advancedParamsElement.RemoveChild(keywordElement);
				}
			}
		}

		/// <summary>
		/// Gets or sets a schema on which items to search for are based.
		/// </summary>
		/// <value>The schema.</value>
		public Schema BasedOnSchema
		{
			get
			{
				var schemaSpecElement = GetAdvancedParameterElement("BasedOnSchema", false);
				if (schemaSpecElement == null)
					return null;

				var schemaElement = schemaSpecElement["Schema",
					TcmNamespace];
				return (Schema)(Session.GetObject(schemaElement));
			}
			set
			{
				// The element is created before the null check, so the else branch always has an
				// element to remove.
				XmlElement schemaSpecElement = GetAdvancedParameterElement("BasedOnSchema", true);
				if (value != null)
				{
					XmlElement schemaElement = schemaSpecElement["Schema",
						TcmNamespace];
					if (schemaElement == null)
					{
						schemaElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "Schema");
						schemaSpecElement.AppendChild(schemaElement);
					}
					value.WriteXLink(schemaElement);
				}
				else
				{
					// Removing BasedOnSchema also drops XmlElementName and XmlElementContent,
					// which live inside it.
					_advancedParamsElement.RemoveChild(schemaSpecElement);
				}
			}
		}

		/// <summary>
		/// Gets or sets the XML element name.
		/// </summary>
		/// <value>The XML element name.</value>
		public string XmlElementName
		{
			get
			{
				var schemaSpecElement = GetAdvancedParameterElement("BasedOnSchema", false);
				if (schemaSpecElement == null)
					return null;

				var schemaElement = schemaSpecElement["Schema", TcmNamespace];
				if (schemaElement == null)
					return null;

				var elementElement = schemaElement["Element", TcmNamespace];
				if (elementElement == null)
					return null;

				return elementElement.GetAttribute("baseName");
			}
			set
			{
				if (value == null)
				{
					var schemaSpecElement = GetAdvancedParameterElement("BasedOnSchema", false);
					if (schemaSpecElement != null)
					{
						var schemaElement = schemaSpecElement["Schema", TcmNamespace];
						if (schemaElement != null)
						{
							// Emptying Schema's children removes the Element node and with it both
							// baseName and the content. Attributes on Schema itself are untouched.
							schemaElement.InnerText = string.Empty;
						}
					}
				}
				else
				{
					// Builds BasedOnSchema/Schema/Element as needed. baseName is an attribute of
					// Element and the content is its text, so this property and XmlElementContent
					// share one Element.
					XmlElement schemaSpecElement = GetAdvancedParameterElement("BasedOnSchema", true);
					XmlElement schemaElement = schemaSpecElement["Schema", TcmNamespace];
					if (schemaElement == null)
					{
						schemaElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "Schema");
						schemaSpecElement.AppendChild(schemaElement);
					}
					XmlElement elementElement = schemaElement["Element", TcmNamespace];
					if (elementElement == null)
					{
						elementElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "Element");
						schemaElement.AppendChild(elementElement);
					}
					elementElement.SetAttribute("baseName", value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the XML element content.
		/// </summary>
		/// <value>The XML element content.</value>
		public string XmlElementContent
		{
			get
			{
				var schemaSpecElement = GetAdvancedParameterElement("BasedOnSchema", false);
				if (schemaSpecElement == null)
					return null;

				var schemaElement = schemaSpecElement["Schema", TcmNamespace];
				if (schemaElement == null)
					return null;

				var elementElement = schemaElement["Element", TcmNamespace];
				if (elementElement == null)
					return null;

				return elementElement.InnerText;
			}
			set
			{
				if (value == null)
				{
					var schemaSpecElement = GetAdvancedParameterElement("BasedOnSchema", false);
					if (schemaSpecElement != null)
					{
						var schemaElement = schemaSpecElement["Schema", TcmNamespace];
						if (schemaElement != null)
						{
							schemaElement.InnerText = string.Empty;
						}
					}
				}
				else
				{
					XmlElement schemaSpecElement = GetAdvancedParameterElement("BasedOnSchema", true);
					XmlElement schemaElement = schemaSpecElement["Schema", TcmNamespace];
					if (schemaElement == null)
					{
						schemaElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "Schema");
						schemaSpecElement.AppendChild(schemaElement);
					}
					XmlElement elementElement = schemaElement["Element", TcmNamespace];
					if (elementElement == null)
					{
						elementElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "Element");
						schemaElement.AppendChild(elementElement);
					}
					// Setting InnerText replaces only Element's children, so the baseName
					// attribute survives.
					elementElement.InnerText = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the blueprint status.
		/// </summary>
		/// <value>The blueprint status.</value>
		public SearchBlueprintStatus BlueprintStatus
		{
			get
			{
				XmlElement blueprintElement = GetAdvancedParameterElement("BluePrinting", false);
				if (blueprintElement == null)
				{
					return SearchBlueprintStatus.Unspecified;
				}
				// StatusType must hold an enum name or number. The setter writes the name through
				// ToString.
				return (SearchBlueprintStatus)Enum.Parse(typeof(SearchBlueprintStatus), blueprintElement.GetAttribute("StatusType"));
			}
			set
			{
				XmlElement blueprintElement = GetAdvancedParameterElement("BluePrinting", true);
				// Unspecified is represented by the absence of BluePrinting. Removing it also
				// drops any Publication child, so FromRepository then reads null.
				if (value != SearchBlueprintStatus.Unspecified)
				{
					blueprintElement.SetAttribute("StatusType", value.ToString());
				}
				else
				{
					_advancedParamsElement.RemoveChild(blueprintElement);
				}
			}
		}

		/// <summary>
		/// Gets or sets the repository (publication).
		/// </summary>
		/// <value>The repository.</value>
		public Repository FromRepository
		{
			get
			{
				XmlElement blueprintElement = GetAdvancedParameterElement("BluePrinting", false);
				if (blueprintElement == null)
				{
					return null;
				}
				XmlElement publicationElement = blueprintElement["Publication", TcmNamespace];
				if (publicationElement == null)
				{
					return null;
				}
				return (Repository)Session.GetObject(publicationElement);
			}
			set
			{
				if (value != null)
				{
					// This can create BluePrinting without a StatusType attribute, and
					// BlueprintStatus can only be read back once StatusType has been set.
					XmlElement blueprintElement = GetAdvancedParameterElement("BluePrinting", true);
					XmlElement publicationElement = blueprintElement["Publication", TcmNamespace];
					if (publicationElement == null)
					{
						publicationElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "Publication");
						blueprintElement.AppendChild(publicationElement);
					}
					value.WriteXLink(publicationElement);
				}
				else
				{
					XmlElement blueprintElement = GetAdvancedParameterElement("BluePrinting", false);
					if (blueprintElement != null)
					{
						// Clears the children, i.e. Publication, but keeps the StatusType
						// attribute, so BlueprintStatus is unchanged.
						blueprintElement.InnerText = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the earliest date on which items were last modified that should be included in the results.
		/// </summary>
		/// <value>The earliest date, or null if items are to be included that were last modified in the past.</value>
		public DateTime? ModifiedAfter
		{
			get
			{
				var result = default(DateTime?);

				var modifiedElement = GetAdvancedParameterElement("Modified", false);

				if (modifiedElement != null)
				{
					// Modified holds either BetweenDates or a relative LastMonths/LastDays count.
					// LastMonths is checked first.
					XmlElement betweenDatesElement = modifiedElement["BetweenDates", TcmNamespace];
					if (betweenDatesElement != null)
					{
						XmlElement startDateElement = betweenDatesElement["StartDate", TcmNamespace];
						if (startDateElement != null)
						{
							// Unspecified mode reads and writes the date with no time-zone
							// conversion.
							result = XmlConvert.ToDateTime(startDateElement.InnerText, XmlDateTimeSerializationMode.Unspecified);
						}
					}
					else
					{
						XmlElement lastMonthsElement = modifiedElement["LastMonths", TcmNamespace];
						if (lastMonthsElement != null)
						{
							// Relative counts become a date at read time, keeping the current time
							// of day. For example, LastDays of 7 read on the 10th gives the 3rd,
							// so repeated reads can differ.
							int months = XmlConvert.ToInt32(lastMonthsElement.InnerText);
							result = DateTime.Now.AddMonths(-months);
						}
						else
						{
							XmlElement lastDaysElement = modifiedElement["LastDays", TcmNamespace];
							if (lastDaysElement != null)
							{
								int days = XmlConvert.ToInt32(lastDaysElement.InnerText);
								result = DateTime.Now.AddDays(-days);
							}
						}
					}
				}

				return result;
			}
			set
			{
				XmlElement modifiedElement = GetAdvancedParameterElement("Modified", true);
				if (value != null)
				{
					XmlElement betweenDatesElement = modifiedElement["BetweenDates", TcmNamespace];
					if (betweenDatesElement == null)
					{
						// Switching from a relative form: RemoveAll drops LastMonths/LastDays and
						// any attributes on Modified before BetweenDates is added.
						modifiedElement.RemoveAll();
						betweenDatesElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "BetweenDates");
						modifiedElement.AppendChild(betweenDatesElement);
					}
					XmlElement startDateElement = betweenDatesElement["StartDate", TcmNamespace];
					if (startDateElement == null)
					{
						startDateElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "StartDate");
						betweenDatesElement.AppendChild(startDateElement);
					}
					startDateElement.InnerText = XmlConvert.ToString(value.Value, XmlDateTimeSerializationMode.Unspecified);
				}
				else
				{
					// Removes the whole Modified element, including any EndDate set through
					// ModifiedBefore.
					_advancedParamsElement.RemoveChild(modifiedElement);
				}
			}
		}

		/// <summary>
		/// Gets or sets the latest date on which items were last modified that should be included in the results.
		/// </summary>
		/// <value>The latest date, or null if there is no limitation on most recent modification.</value>
		/// <remarks>Should only be set when &lt;StartDate&gt; has been specified.</remarks>
		public DateTime? ModifiedBefore
		{
			get
			{
				var result = default(DateTime?);

				var modifiedElement = GetAdvancedParameterElement("Modified", false);

				if (modifiedElement != null)
				{
					XmlElement betweenDatesElement = modifiedElement["BetweenDates", TcmNamespace];
					if (betweenDatesElement != null)
					{
						XmlElement endDateElement = betweenDatesElement["EndDate", TcmNamespace];
						if (endDateElement != null)
						{
							// A relative LastMonths/LastDays filter has no end date, so this reads
							// null.
							result = XmlConvert.ToDateTime(endDateElement.InnerText, XmlDateTimeSerializationMode.Unspecified);
						}
					}
				}

				return result;
			}
			set
			{
				XmlElement modifiedElement = GetAdvancedParameterElement("Modified", true);
				if (value != null)
				{
					XmlElement betweenDatesElement = modifiedElement["BetweenDates", TcmNamespace];
					if (betweenDatesElement == null)
					{
						modifiedElement.RemoveAll();
						betweenDatesElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "BetweenDates");
						modifiedElement.AppendChild(betweenDatesElement);
					}
					XmlElement endDateElement = betweenDatesElement["EndDate", TcmNamespace];
					if (endDateElement == null)
					{
						endDateElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "EndDate");
						betweenDatesElement.AppendChild(endDateElement);
					}
					endDateElement.InnerText = XmlConvert.ToString(value.Value, XmlDateTimeSerializationMode.Unspecified);
				}
				else
				{
					// Removes the whole Modified element, including any StartDate set through
					// ModifiedAfter.
					_advancedParamsElement.RemoveChild(modifiedElement);
				}
			}
		}

		/// <summary>
		/// Gets or sets the lock type.
		/// </summary>
		/// <value>The lock type.</value>
		public LockType? LockType
		{
			get
			{
				LockType? result = null;
				var lockStatusElement = GetAdvancedParameterElement("LockStatus", false);
				if (lockStatusElement != null)
				{
					// The setter writes StatusType as a number, and Enum.Parse accepts numeric
					// strings, so the value round-trips.
					result = (LockType?)Enum.Parse(typeof(LockType), lockStatusElement.GetAttribute("StatusType"));
				}
				return result;
			}
			set
			{
				XmlElement lockStatusElement = GetAdvancedParameterElement("LockStatus", true);
				if (value != null)
				{
					// Written as an integer, unlike BluePrinting's StatusType, which is written as
					// the enum name.
					lockStatusElement.SetAttribute("StatusType", XmlConvert.ToString((int)value.Value));
				}
				else
				{
					_advancedParamsElement.RemoveChild(lockStatusElement);
				}
			}
		}

		/// <summary>
		/// Gets or sets the user.
		/// </summary>
		/// <value>The user.</value>
		public User LockUser
		{
			get
			{
				var lockStatusElement = GetAdvancedParameterElement("LockStatus", false);
				if (lockStatusElement == null)
				{
					return null;
				}
				var userElement = lockStatusElement["User", TcmNamespace];
				if (userElement == null)
				{
					return null;
				}
				return (User)Session.GetObject(userElement);
			}
			set
			{
				if (value != null)
				{
					// This can create LockStatus without StatusType, and LockType can only be read
					// back once StatusType has been set.
					XmlElement lockStatusElement = GetAdvancedParameterElement("LockStatus", true);
					XmlElement userElement = lockStatusElement["User", TcmNamespace];
					if (userElement == null)
					{
						userElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "User");
						lockStatusElement.AppendChild(userElement);
					}
					value.WriteXLink(userElement);
				}
				else
				{
					var lockStatusElement = GetAdvancedParameterElement("LockStatus", false);
					if (lockStatusElement != null)
					{
						// Clears the children, i.e. User, but keeps the StatusType attribute, so
						// LockType is unchanged.
						lockStatusElement.InnerText = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this item is published
		/// </summary>
		/// <value><c>true</c> if published; otherwise, <c>false</c>. Or null when search query results should not be filtered by publish state.</value>
		public bool? IsPublished
		{
			get
			{
				var result = default(bool?);
				var publishStateElement = GetAdvancedParameterElement("PublishState", false);
				if (publishStateElement != null)
				{
					// Any text other than "0", including empty text, counts as published.
					result = publishStateElement.InnerText != "0";
				}
				return result;
			}
			set
			{
				XmlElement publishStateElement = GetAdvancedParameterElement("PublishState", true);
				if (value != null)
				{
					publishStateElement.InnerText = value.Value ? "1" : "0";
				}
				else
				{
					_advancedParamsElement.RemoveChild(publishStateElement);
				}
			}
		}

		/// <summary>
		/// Queries Tridion for items that it finds and returns the result as XML element.
		/// </summary>
		/// <param name="startRowIndex">Index to start returning items from</param>
		/// <param name="maxRows">The number of returned objects</param>
		/// <returns>The item as Xml element.</returns>
		public override XmlElement GetListResults(int startRowIndex, int maxRows)
		{
			int rowEndIndex;
			// The end index is inclusive: a start of 10 with maxRows 20 asks for rows 10 to 29. A
			// maxRows of zero or less asks for every row from startRowIndex on.
			if (maxRows > 0)
				rowEndIndex = startRowIndex + maxRows - 1;
			else
				rowEndIndex = int.MaxValue;

			// The back-end object must be released in the finally block on every path, including a
			// failed cast.
			object blObject = Session.GetBLObject("Search", false);

			try
			{
				// The token is passed by reference, but its returned value is not used here.
				String lastUpdateToken = String.Empty;
				var blSearch = (Interop.TDSBL.SearchBLST)blObject;
				String resultXml = blSearch.GetSearchResultsEx(Session.UserContext,
					startRowIndex, rowEndIndex, ToXml().OuterXml, ref lastUpdateToken);//Throws COMException

				XmlDocument doc = Tridion.XmlUtilities.GetNewXmlDocument();
				doc.LoadXml(resultXml);
				return doc.DocumentElement;
			}
			catch (COMException ce)
			{
				// Only COMException is translated. An XmlException from LoadXml passes through
				// unchanged.
				throw KernelException.CreateFromCOMException(ce);
			}
			finally
			{
				Session.ReleaseBLObject(blObject);
			}
		}

		/// <summary>
		/// Converts the search query to a &lt;SearchInstruction&gt; XML element.
		/// </summary>
		public override XmlElement ToXml()
		{
			// The ItemTypes element is re-synced from the collection on every call. An empty
			// collection removes the element; otherwise it is rebuilt, so removals show up and
			// nothing is duplicated.
			if (_itemTypes.Count == 0)
			{
				var itemTypeParentElement = GetAdvancedParameterElement("ItemTypes", false);
				if (itemTypeParentElement != null)
				{
					_advancedParamsElement.RemoveChild(itemTypeParentElement);
				}
			}
			else
			{
				XmlElement itemTypeParentElement = GetAdvancedParameterElement("ItemTypes", true);
				itemTypeParentElement.RemoveAll();

				foreach (ItemType type in _itemTypes)
				{
					var itemTypeElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "ItemType");
					itemTypeElement.InnerText = XmlConvert.ToString((int)type);
					itemTypeParentElement.AppendChild(itemTypeElement);
				}
			}

			// Returns the live root element, not a copy, so a caller's edits change this query.
			return _searchInstructionRoot;
		}

		#region Private methods
		/// <summary>
		/// With forWriting false this never changes the document and may return null. With true it
		/// creates any missing parent or child, appended at the end, so element order follows the
		/// order of first writes.
		/// </summary>
		private XmlElement GetGeneralParameterElement(string name, bool forWriting)
		{
			if (_generalParamsElement == null)
			{
				if (forWriting)
				{
					_generalParamsElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "GeneralParameters");
					_searchInstructionRoot.AppendChild(_generalParamsElement);
				}
				else
				{
					return null;
				}
			}

			XmlElement element = _generalParamsElement[name, TcmNamespace];
			if (element == null)
			{
				if (forWriting)
				{
					element = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, name);
					_generalParamsElement.AppendChild(element);
				}
			}

			return element;
		}
		/// <summary>
		/// Same contract as GetGeneralParameterElement, applied to AdvancedParameters.
		/// </summary>
		private XmlElement GetAdvancedParameterElement(string name, bool forWriting)
		{
			if (_advancedParamsElement == null)
			{
				if (forWriting)
				{
					_advancedParamsElement = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, "AdvancedParameters");
					_searchInstructionRoot.AppendChild(_advancedParamsElement);
				}
				else
				{
					return null;
				}
			}
			XmlElement element = _advancedParamsElement[name, TcmNamespace];
			if (element == null)
			{
				if (forWriting)
				{
					element = Tridion.XmlUtilities.CreateTcmElement(_searchInstructionDoc, name);
					_advancedParamsElement.AppendChild(element);
				}
			}

			return element;
		}
		#endregion
	}
}
