// Stand-in for the SharePoint 2007 host (not the real product): CAML queries over a list's items.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public class SPQuery
    {
        public string Query { get; set; }
        /// <summary>
        /// ViewFields is never read in this stub, so every field stays readable on the returned
        /// items, unlike SharePoint, which loads only the named fields.
        /// </summary>
        public string ViewFields { get; set; }
        public string ViewAttributes { get; set; }
        public uint RowLimit { get; set; }

        internal List<SPListItem> Run(SPList list)
        {
            XElement query = XElement.Parse("<Query>" + (Query ?? string.Empty) + "</Query>");
            // Any value containing "Recursive", including RecursiveAll, returns items from all
            // folders with folders left out, unlike SharePoint, where RecursiveAll also returns
            // the folders.
            bool recursive = (ViewAttributes ?? string.Empty).Contains("Recursive");
            IEnumerable<SPListItem> items = list.State.Items
                .Where(i => recursive ? !i.IsFolder : string.Equals(i.FolderUrl, list.State.Url, StringComparison.OrdinalIgnoreCase))
                .Select(i => new SPListItem(list, i));

            XElement where = query.Element("Where");
            if (where != null && where.Elements().Any())
            {
                XElement condition = where.Elements().First();
                items = items.Where(i => Matches(i, condition));
            }

            List<SPListItem> result = items.OrderBy(i => i.ID).ToList();
            XElement orderBy = query.Element("OrderBy");
            if (orderBy != null)
            {
                foreach (XElement fieldRef in orderBy.Elements("FieldRef").Reverse())
                {
                    string name = (string)fieldRef.Attribute("Name");
                    bool descending = string.Equals((string)fieldRef.Attribute("Ascending"), "FALSE", StringComparison.OrdinalIgnoreCase);
                    result = (descending
                        ? result.OrderByDescending(i => ValueOf(i, name), Comparer<object>.Create(Compare))
                        : result.OrderBy(i => ValueOf(i, name), Comparer<object>.Create(Compare))).ToList();
                }
            }
            if (RowLimit > 0)
            {
                result = result.Take((int)RowLimit).ToList();
            }
            return result;
        }

        private static object ValueOf(SPListItem item, string fieldName)
        {
            return item[fieldName];
        }

        private static int Compare(object left, object right)
        {
            if (left == null || right == null)
            {
                return left == null ? (right == null ? 0 : -1) : 1;
            }
            if (left is string || right is string)
            {
                return string.Compare(left.ToString(), right.ToString(), StringComparison.OrdinalIgnoreCase);
            }
            return ((IComparable)left).CompareTo(right);
        }

        private static bool Matches(SPListItem item, XElement condition)
        {
            switch (condition.Name.LocalName)
            {
                case "And":
                    return condition.Elements().All(c => Matches(item, c));
                case "Or":
                    return condition.Elements().Any(c => Matches(item, c));
            }

            string name = (string)condition.Element("FieldRef").Attribute("Name");
            object actual = ValueOf(item, name);
            switch (condition.Name.LocalName)
            {
                case "IsNull":
                    return actual == null || actual.ToString().Length == 0;
                case "IsNotNull":
                    return !(actual == null || actual.ToString().Length == 0);
            }

            XElement valueElement = condition.Element("Value");
            string type = (string)valueElement.Attribute("Type") ?? "Text";
            string text = valueElement.Value.Trim();
            object expected = type == "File" || type == "Lookup" || type == "User" ? text : SPField.Convert(type, text);
            if (actual != null && expected != null && actual.GetType() != expected.GetType())
            {
                actual = SPField.Convert(type, actual);
            }

            switch (condition.Name.LocalName)
            {
                case "Eq": return actual != null && Compare(actual, expected) == 0;
                case "Neq": return actual == null || Compare(actual, expected) != 0;
                case "Lt": return actual != null && Compare(actual, expected) < 0;
                case "Leq": return actual != null && Compare(actual, expected) <= 0;
                case "Gt": return actual != null && Compare(actual, expected) > 0;
                case "Geq": return actual != null && Compare(actual, expected) >= 0;
                case "Contains":
                    return actual != null && actual.ToString().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
                case "BeginsWith":
                    return actual != null && actual.ToString().StartsWith(text, StringComparison.OrdinalIgnoreCase);
            }
            throw new SPException("Unsupported CAML element: " + condition.Name.LocalName);
        }
    }
}
