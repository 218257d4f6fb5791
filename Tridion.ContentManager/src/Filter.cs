using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using Tridion.ContentManager.Interop.TDSDefines;

namespace Tridion.ContentManager
{
    /// <summary>
    /// Lets you specify a filter that determines which objects, using the <see cref="Session.GetList(System.Type,Tridion.ContentManager.Filter)"/>
    /// method, for example.
    /// </summary>
    public class Filter
    {
        /// <summary>
        /// Keys become element names under the tcm:Filter root, so each key must be a valid XML
        /// local name. Values may be single values or non-string enumerables.
        /// </summary>
        private Dictionary<String, Object> _conditions;
        private String _sortExpression;
        private ListBaseColumns _baseColumns;
        private List<String> _additionalColumns;

        /// <summary>
        /// Initializes a new instance of the <see cref="Filter"/> class.
        /// </summary>
        public Filter()
        {
            _conditions = new Dictionary<String, Object>();
            _sortExpression = String.Empty;
            _baseColumns = ListBaseColumns.Default;
            _additionalColumns = new List<String>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Filter"/> class based on another Filter.
        /// </summary>
        /// <param name="otherFilter">The existing Filter to use as initial values.</param>
        public Filter(Filter otherFilter)
        {
            // A null source gives the same state as the parameterless constructor.
            if (otherFilter == null)
            {
                _conditions = new Dictionary<String, Object>();
                _sortExpression = String.Empty;
                _baseColumns = ListBaseColumns.Default;
                _additionalColumns = new List<String>();
            }
            else
            {
                // The dictionary and the list are copied, so clearing or adding entries on this
                // filter never changes the source filter. The condition values themselves are
                // shared between both filters.
                _conditions = new Dictionary<String, Object>(otherFilter._conditions);
                _sortExpression = otherFilter._sortExpression;
                _baseColumns = otherFilter._baseColumns;
                _additionalColumns = new List<String>(otherFilter._additionalColumns);
            }
        }

        /// <summary>
        /// Ensures that the <paramref name="filter"/> object has an instance created if it is <see langword="null"/>.
        /// </summary>
        /// <param name="filter">The filter object that will be checked for <see langword="null"/> and 
        /// replaced with a new instance if necessary.</param>
        internal static void EnsureInstance(ref Filter filter)
        {
            // Lets internal callers accept a null filter and treat it as an empty one.
            if (filter == null)
            {
                filter = new Filter();
            }
        }

        /// <summary>
        /// Gets a collection containing the conditions associated with this filter.
        /// </summary>
        /// <value>A collection containing the conditions associated with this filter.</value>
        /// <remarks>This collection is mutable; you can add conditions to it, modify existing ones, or delete
        /// conditions from it.</remarks>
        public IDictionary<String, Object> Conditions
        {
            get { return _conditions; }
        }

        /// <summary>
        /// Gets or sets the SortExpression associated with this filter.
        /// </summary>
        /// <value>A string containing the SortExpression associated with this filter.</value>
        /// <remarks>
        /// Specifies the sorting order of the retrieved objects. It can contain one or more of the follow items. 
        /// Each item is separated by a comma. 
        /// Items are sorted in the order they appear. 
        /// <list type="number">Item formats:
        /// <item>
        /// &lt;column_name&gt; &lt;sort_order&gt; 
        /// <list type="number">Parameters:
        /// <item><code>column_name</code> – one of the list columns in this table</item>
        /// <item><code>sort_order</code> – specifies the sort order, can either be ASC or DESC</item>
        /// </list>
        /// </item>
        /// <item>
        /// ORDER BY (&lt;expression&gt; | &lt;position&gt;) &lt;sort_order&gt; 
        /// <list type="number">Parameters: 
        /// <item><code>expression</code> – specifies a valid expression. This attribute has been provided for future expansion whereby the 
        /// =SortType= will refer to logical sort types rather than database column constructs.</item>
        /// <item><code>position</code> – specifies the database column position, used to identify which column should be used for sorting. 
        /// Expressions and column positions cannot be mixed in one SortType element.</item>
        /// <item><code>sort_order</code> – specifies the sort order, can either be ASC or DESC</item>
        /// </list>
        /// </item>
        /// </list>
        /// Note that only the first SortType is useful, since the following ones will be ignored by the ItemManager.<br/>
        /// It can be used for both raw and normal lists.
        /// </remarks>
        public String SortExpression
        {
            get { return _sortExpression; }
            set
            {
                // Null is rejected. An empty string means no sort, and GetKeywordSortType then
                // returns 0.
                Tridion.CommonUtilities.AssertArgumentNotNull(value, "SortExpression");
                _sortExpression = value;
            }
        }

        /// <summary>
        /// Gets or sets the base columns to include in the returned objects.
        /// </summary>
        /// <value>One of the <see cref="ListBaseColumns"/> values, specifying the base columns to include in 
        /// the returned objects.</value>
        public ListBaseColumns BaseColumns
        {
            get { return _baseColumns; }
            set { _baseColumns = value; }
        }

        /// <summary>
        /// Gets a collection containing the additional columns to include in the returned objects.
        /// </summary>
        /// <value>A collection, specifying the additional columns to include in the 
        /// returned objects.</value>
        /// <remarks><para>This collection will accept the following string values:
        /// <list type="table">
        /// <listheader>
        /// <term>Value</term>
        /// <description>Requires</description>
        /// </listheader>
        /// <item>
        /// <term>Allow</term>
        /// <description>Also include the BasePermissions column.</description>
        /// </item>
        /// <item>
        /// <term>Deny</term>
        /// <description>Also include the BasePermissions column.</description>
        /// </item>
        /// <item>
        /// <term>Managed</term>
        /// <description>Also include the Totals column.</description>
        /// </item>
        /// <item>
        /// <term>Versions</term>
        /// <description>Also include the StatData and IsExtendSource columns.</description>
        /// </item>
        /// <item>
        /// <term>Url</term>
        /// <description>Also include the WebDAVUrl column.</description>
        /// </item>
        /// <item>
        /// <term>XmlName</term>
        /// <description>Also include the Schemas column.</description>
        /// </item>
        /// <item>
        /// <term>CheckoutUser</term>
        /// <description>Include linked objects of the LockedUser type.</description>
        /// </item>
        /// <item>
        /// <term>Path</term>
        /// <description>Only applicable if called on Item XML (e.g. GetListXML on a TCMURI), columns are ignored if called on type XML (e.g. GetListXMLOfType)</description>
        /// </item>
        /// </list>
        /// These values are not case-sensitive.
        /// </remarks>
        public ICollection<String> AdditionalColumns
        {
            get { return _additionalColumns; }
        }

        /// <summary>
        /// Builds one tcm:Filter element with one child per condition, in dictionary enumeration
        /// order. A key that is not a valid XML name makes CreateElement throw here, not when the
        /// condition was added.
        /// </summary>
        internal String GetRowFilterXml()
        {
            XmlDocument document = Tridion.XmlUtilities.GetNewXmlDocument();
            XmlElement root = Tridion.XmlUtilities.CreateTcmElement(document, "Filter");
            document.AppendChild(root);

            foreach (String conditionName in _conditions.Keys)
            {
                String valueText;

                Object value = _conditions[conditionName];

                // Strings are excluded because they are also IEnumerable and would otherwise be
                // split into characters. A list {1, 2, 3} becomes "1 2 3". An empty enumerable
                // becomes an empty element.
                if (value is IEnumerable && !(value is String))
                {
                    valueText = String.Empty;
                    foreach (Object o in (IEnumerable) value)
                    {
                        if (valueText.Length > 0)
                            valueText += " ";
                        valueText += GetConditionValueString(o);
                    }
                }
                else
                {
                    valueText = GetConditionValueString(value);
                }

                XmlElement conditionElement = Tridion.XmlUtilities.CreateTcmElement(document, conditionName);
                conditionElement.InnerText = valueText;
                root.AppendChild(conditionElement);
            }
            return root.OuterXml;
        }

        internal ListColumnFilter GetListColumnFilter()
        {
            ListColumnFilter columnFilter;

            switch (_baseColumns)
            {
                case ListBaseColumns.Id:
                    columnFilter = ListColumnFilter.LCF_ID;
                    break;
                case ListBaseColumns.IdAndTitle:
                    columnFilter = ListColumnFilter.LCF_ID | ListColumnFilter.LCF_TITLE;
                    break;
                case ListBaseColumns.Extended:
                    // Extended takes every column flag except LCF_EXTDATA.
                    columnFilter = ListColumnFilter.LCF_ALL & ~ListColumnFilter.LCF_EXTDATA;
                    break;
                default:
                    columnFilter = ListColumnFilter.LCF_DEFAULT;
                    break;
            }

            foreach (String additionalColumn in _additionalColumns)
            {
                // Names are matched case-insensitively. Repeating a name changes nothing, because
                // OR-ing the same flag again is idempotent. Allow, Deny and Managed all set the
                // same flag.
                switch (additionalColumn.ToLower())
                {
                    case "allow":
                    case "deny":
                    case "managed":
                        columnFilter |= ListColumnFilter.LCF_SECURITYMODEL;
                        break;
                    case "versions":
                        columnFilter |= ListColumnFilter.LCF_STATUS;
                        break;
                    case "url":
                        columnFilter |= ListColumnFilter.LCF_DISKURL;
                        break;
                    case "xmlname":
                        columnFilter |= ListColumnFilter.LCF_XMLNAME;
                        break;
                    case "checkoutuser":
                        columnFilter |= ListColumnFilter.LCF_CHECKOUT_USER;
                        break;
                    case "path":
                        columnFilter |= ListColumnFilter.LCF_PATH;
                        break;
                    default:
                        // Unknown names are only detected here, when a list is requested, not when
                        // they are added to AdditionalColumns.
                        throw new TridionArgumentOutOfRangeException("AdditionalColumns");
                }
            }
            return columnFilter;
        }

        /// <summary>
        /// Only the first column name is used. The ASC/DESC part is matched but ignored. Example:
        /// "Title DESC, Key" gives "SortTypeTitle". Enum.Parse is case-sensitive and throws
        /// ArgumentException if no member has the built name.
        /// </summary>
        internal EnumKeywordSortType GetKeywordSortType()
        {
            EnumKeywordSortType sortType = 0;
            if (!String.IsNullOrEmpty(_sortExpression))
            {
                // The match is not anchored. ColumnName is the first run of word characters found
                // anywhere in the expression.
                Regex regex = new Regex(@"\s*(?<ColumnName>\w+)(?<SortOrder>\s+ASC|\s+DESC|)\s*,?");
                Match match = regex.Match(_sortExpression);

                if (match.Success)
                {
                    String sortTypeName = "SortType" + match.Groups["ColumnName"].Value;

                    sortType = (EnumKeywordSortType) Enum.Parse(typeof (EnumKeywordSortType), sortTypeName);
                }
            }
            return sortType;
        }

        /// <summary>
        /// XmlConvert gives culture-invariant text: "true"/"false" for booleans, and invariant
        /// number and date formats. Enums are written as their integer value, and identifiable
        /// objects as their Id.
        /// </summary>
        private string GetConditionValueString(object value)
        {
            switch (value)
            {
                case bool b:
                    return XmlConvert.ToString(b); 
                case float _:
                    return XmlConvert.ToString((float)value );
                case double _:
                    return XmlConvert.ToString((double)value );
                case DateTime _:
                    // Unspecified mode writes the DateTime as it is, with no time-zone conversion
                    // and no offset.
                    return XmlConvert.ToString((DateTime) value, XmlDateTimeSerializationMode.Unspecified);
                case Enum _:
                    return ((int) value).ToString();
                case IdentifiableObject io:
                    return (String) io.Id;
                default:
                    return value.ToString();
            }
        }
    }
}
