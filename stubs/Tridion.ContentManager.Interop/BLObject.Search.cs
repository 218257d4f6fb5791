// Stand-in for the business layer's search: every criterion of a search instruction (the
// tcm:SearchInstruction that the object API's SearchQuery writes) applied to the current stored
// items, the matches in URI order, then the requested rows. The author of an item is its
// Revisor (its Creator when it has none); an item counts as published when its
// tcm:Info/tcm:PublishInfo/tcm:IsPublished is true.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Tridion.ContentManager.Interop.cm_sys;

namespace Tridion.ContentManager.Interop.TDSBL
{
    internal partial class BLObject : SearchBLST
    {
        private const string VersionInfoPath = "tcm:Info/tcm:VersionInfo/";

        /// <summary>
        /// The matching items from row startRow up to and including row endRow (both zero-based).
        /// </summary>
        public string GetSearchResultsEx(UserContext userContext, int startRow, int endRow, string searchInstructionXml, ref string lastUpdateToken)
        {
            // The userContext argument is ignored in this stub, so every stored item can match;
            // the content manager's search returns only items that the user is allowed to read.
            XmlDocument document = new XmlDocument();
            document.LoadXml(searchInstructionXml);
            XmlElement instruction = document.DocumentElement;
            List<Func<XmlElement, bool>> criteria = new List<Func<XmlElement, bool>>();

            string text = _store.Text(instruction, "tcm:GeneralParameters/tcm:SearchQuery");
            if (!String.IsNullOrWhiteSpace(text))
            {
                string[] terms = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                criteria.Add(item => terms.All(term => Contains(DataText(item), term, false)));
            }
            XmlElement name = Parameter(instruction, "Name");
            if (name != null)
            {
                criteria.Add(item => Contains(_store.Title(item), name.InnerText, IsTrue(name, "@caseSensitive")));
            }
            XmlElement description = Parameter(instruction, "Description");
            if (description != null)
            {
                criteria.Add(item => Contains(_store.Text(item, "tcm:Data/tcm:Description"), description.InnerText, IsTrue(description, "@caseSensitive")));
            }
            string author = _store.Link(instruction, "tcm:AdvancedParameters/tcm:Author");
            if (author != null)
            {
                criteria.Add(item => (_store.Link(item, VersionInfoPath + "tcm:Revisor") ?? _store.Link(item, VersionInfoPath + "tcm:Creator")) == author);
            }
            List<string> types = instruction.SelectNodes("tcm:AdvancedParameters/tcm:ItemTypes/*", _store.Namespaces)
                .Cast<XmlNode>().Select(type => type.InnerText.Trim()).ToList();
            if (types.Count > 0)
            {
                criteria.Add(item => types.Contains(ItemStore.TypeOf(_store.Id(item)).ToString()));
            }
            string keyword = _store.Link(instruction, "tcm:AdvancedParameters/tcm:Keyword");
            if (keyword != null)
            {
                criteria.Add(item => IsClassified(item, keyword));
            }
            AddSchemaCriteria(instruction, criteria);
            AddBluePrintCriteria(instruction, criteria);
            AddModifiedCriteria(instruction, criteria);
            AddLockCriteria(instruction, criteria);
            XmlElement publishState = Parameter(instruction, "PublishState");
            if (publishState != null)
            {
                criteria.Add(item => IsTrue(item, "tcm:Info/tcm:PublishInfo/tcm:IsPublished") == (publishState.InnerText != "0"));
            }

            IEnumerable<XmlElement> results = SearchIn(instruction).Where(item => criteria.All(criterion => criterion(item)))
                .OrderBy(item => _store.Id(item), StringComparer.Ordinal);
            string numberOfItems = _store.Text(instruction, "tcm:AdvancedParameters/tcm:NumberOfItems");
            if (numberOfItems != null)
            {
                results = results.Take(XmlConvert.ToInt32(numberOfItems));
            }
            return _store.List(results.Where((item, row) => row >= startRow && row <= endRow), null);
        }

        /// <summary>
        /// The items of the SearchIn container (with Recursive its whole subtree), or every
        /// current item when there is none.
        /// </summary>
        private IEnumerable<XmlElement> SearchIn(XmlElement instruction)
        {
            string container = _store.Link(instruction, "tcm:GeneralParameters/tcm:SearchIn");
            if (container == null || container == "tcm:0-0-0")
            {
                return _store.Items;
            }
            _store.Get(container);
            return _store.Children(container, IsTrue(Parameter(instruction, "SearchIn", "GeneralParameters"), "@Recursive"));
        }

        private void AddSchemaCriteria(XmlElement instruction, List<Func<XmlElement, bool>> criteria)
        {
            string schema = _store.Link(instruction, "tcm:AdvancedParameters/tcm:BasedOnSchema/tcm:Schema");
            if (schema != null)
            {
                criteria.Add(item => _store.Link(item, "tcm:Data/tcm:Schema") == schema || _store.Link(item, "tcm:Data/tcm:MetadataSchema") == schema);
            }
            XmlElement field = (XmlElement)instruction.SelectSingleNode("tcm:AdvancedParameters/tcm:BasedOnSchema/tcm:Schema/tcm:Element", _store.Namespaces);
            if (field != null && field.GetAttribute("baseName").Length > 0)
            {
                criteria.Add(item => item.SelectNodes("tcm:Data/tcm:Content//* | tcm:Data/tcm:Metadata//*", _store.Namespaces).Cast<XmlElement>()
                    .Any(element => element.LocalName == field.GetAttribute("baseName") && Contains(element.InnerText, field.InnerText, false)));
            }
        }

        private void AddBluePrintCriteria(XmlElement instruction, List<Func<XmlElement, bool>> criteria)
        {
            XmlElement bluePrinting = Parameter(instruction, "BluePrinting");
            if (bluePrinting == null)
            {
                return;
            }
            const string bluePrintInfoPath = "tcm:Info/tcm:BluePrintInfo/";
            switch (bluePrinting.GetAttribute("StatusType"))
            {
                case "Local":
                    criteria.Add(item => !IsTrue(item, bluePrintInfoPath + "tcm:IsShared") && !IsTrue(item, bluePrintInfoPath + "tcm:IsLocalized"));
                    break;
                case "Localized":
                    criteria.Add(item => IsTrue(item, bluePrintInfoPath + "tcm:IsLocalized"));
                    break;
                case "Shared":
                    criteria.Add(item => IsTrue(item, bluePrintInfoPath + "tcm:IsShared"));
                    break;
            }
            string publication = _store.Link(bluePrinting, "tcm:Publication");
            if (publication != null)
            {
                criteria.Add(item => _store.Link(item, bluePrintInfoPath + "tcm:OwningPublication") == publication);
            }
        }

        /// <summary>
        /// The revision date between StartDate and EndDate (inclusive), or within the last months
        /// or days.
        /// </summary>
        private void AddModifiedCriteria(XmlElement instruction, List<Func<XmlElement, bool>> criteria)
        {
            XmlElement modified = Parameter(instruction, "Modified");
            if (modified == null)
            {
                return;
            }
            DateTime start = DateTime.MinValue;
            DateTime end = DateTime.MaxValue;
            string startDate = _store.Text(modified, "tcm:BetweenDates/tcm:StartDate");
            string endDate = _store.Text(modified, "tcm:BetweenDates/tcm:EndDate");
            string lastMonths = _store.Text(modified, "tcm:LastMonths");
            string lastDays = _store.Text(modified, "tcm:LastDays");
            if (startDate != null)
            {
                start = XmlConvert.ToDateTime(startDate, XmlDateTimeSerializationMode.Unspecified);
            }
            if (endDate != null)
            {
                end = XmlConvert.ToDateTime(endDate, XmlDateTimeSerializationMode.Unspecified);
            }
            if (lastMonths != null)
            {
                start = DateTime.Now.AddMonths(-XmlConvert.ToInt32(lastMonths));
            }
            else if (lastDays != null)
            {
                start = DateTime.Now.AddDays(-XmlConvert.ToInt32(lastDays));
            }
            criteria.Add(item =>
            {
                string revisionDate = _store.Text(item, VersionInfoPath + "tcm:RevisionDate");
                if (revisionDate == null)
                {
                    return false;
                }
                DateTime date = XmlConvert.ToDateTime(revisionDate, XmlDateTimeSerializationMode.Unspecified);
                return date >= start && date <= end;
            });
        }

        /// <summary>
        /// StatusType 0 asks for items without a lock, any other number for items holding one of
        /// its lock bits; User for items locked by that user.
        /// </summary>
        private void AddLockCriteria(XmlElement instruction, List<Func<XmlElement, bool>> criteria)
        {
            XmlElement lockStatus = Parameter(instruction, "LockStatus");
            if (lockStatus == null)
            {
                return;
            }
            const string itemLockPath = VersionInfoPath + "tcm:ItemLock";
            if (lockStatus.HasAttribute("StatusType"))
            {
                int wanted = XmlConvert.ToInt32(lockStatus.GetAttribute("StatusType"));
                criteria.Add(item =>
                {
                    string type = _store.Text(item, itemLockPath + "/@Type");
                    int lockType = String.IsNullOrEmpty(type) ? 0 : XmlConvert.ToInt32(type);
                    return wanted == 0 ? lockType == 0 : (lockType & wanted) != 0;
                });
            }
            string user = _store.Link(lockStatus, "tcm:User");
            if (user != null)
            {
                criteria.Add(item => _store.Link(item, itemLockPath + "/tcm:User") == user);
            }
        }

        private XmlElement Parameter(XmlElement instruction, string name, string section = "AdvancedParameters")
        {
            return (XmlElement)instruction.SelectSingleNode(String.Format("tcm:{0}/tcm:{1}", section, name), _store.Namespaces);
        }

        /// <summary>
        /// Whether the node at the path holds true; a missing node is false.
        /// </summary>
        private bool IsTrue(XmlElement element, string path)
        {
            string value = element == null ? null : _store.Text(element, path);
            return !String.IsNullOrEmpty(value) && XmlConvert.ToBoolean(value.Trim());
        }

        /// <summary>
        /// The text of an item's Data section, its text nodes separated by spaces.
        /// </summary>
        private string DataText(XmlElement item)
        {
            return String.Join(" ", item.SelectNodes("tcm:Data//text()", _store.Namespaces).Cast<XmlNode>().Select(node => node.Value));
        }

        private static bool Contains(string text, string part, bool caseSensitive)
        {
            return text != null && text.IndexOf(part, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
