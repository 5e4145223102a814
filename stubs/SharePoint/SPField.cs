// Stand-in for the SharePoint 2007 host (not the real product): fields and content types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Microsoft.SharePoint
{
    public enum SPFieldType
    {
        Invalid,
        Integer,
        Text,
        Note,
        DateTime,
        Counter,
        Choice,
        Lookup,
        Boolean,
        Number,
        Currency,
        URL,
        Computed,
        Guid,
        MultiChoice,
        Calculated,
        File,
        User,
        ContentTypeId,
    }

    public class SPField
    {
        internal readonly FieldState State;

        internal SPField(FieldState state)
        {
            State = state;
        }

        public string InternalName { get { return State.Name; } }

        public string Title { get { return State.Title ?? State.Name; } }

        public string Group { get { return State.Group; } }

        public SPFieldType Type
        {
            get
            {
                SPFieldType type;
                return Enum.TryParse(State.Type, out type) ? type : SPFieldType.Text;
            }
        }

        /// <summary>Makes a value what a field of the given type holds: bool, int, double, DateTime or string.</summary>
        internal static object Convert(string type, object value)
        {
            bool typed = type == "Boolean" || type == "Integer" || type == "Counter" || type == "Number" || type == "Currency" || type == "DateTime";
            if (value == null || (typed && value is string && ((string)value).Trim().Length == 0))
            {
                return null;
            }
            switch (type)
            {
                case "Boolean":
                    if (value is bool) return value;
                    if (value is string)
                    {
                        string text = ((string)value).Trim();
                        return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
                    }
                    return System.Convert.ToInt32(value, CultureInfo.InvariantCulture) != 0;
                case "Integer":
                case "Counter":
                    return System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
                case "Number":
                case "Currency":
                    return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case "DateTime":
                    if (value is DateTime) return value;
                    return DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                default:
                    if (value is bool) return (bool)value ? "1" : "0";
                    if (value is DateTime) return ((DateTime)value).ToString("s", CultureInfo.InvariantCulture);
                    return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }

    public class SPFieldCollection : IEnumerable
    {
        private readonly List<FieldState> _fields;

        internal SPFieldCollection(List<FieldState> fields)
        {
            _fields = fields;
        }

        public SPField GetFieldByInternalName(string strName)
        {
            FieldState field = _fields.FirstOrDefault(f => f.Name == strName);
            if (field == null)
            {
                throw new ArgumentException("Value does not fall within the expected range. Field: " + strName);
            }
            return new SPField(field);
        }

        public bool ContainsField(string strName)
        {
            return _fields.Any(f => f.Name == strName || f.Title == strName);
        }

        public IEnumerator GetEnumerator()
        {
            return _fields.Select(f => new SPField(f)).ToList().GetEnumerator();
        }
    }

    public struct SPContentTypeId
    {
        private readonly string _id;

        public SPContentTypeId(string id)
        {
            // Only the case is normalised, with no format check. SharePoint rejects a string that
            // is not a content type id, while here any text is kept and null throws
            // NullReferenceException.
            _id = id.Length > 2 ? id.Substring(0, 2).ToLowerInvariant() + id.Substring(2).ToUpperInvariant() : id;
        }

        /// <summary>
        /// This is internal here, while SharePoint's IsChildOf is public.
        /// </summary>
        internal bool IsChildOf(SPContentTypeId id)
        {
            return _id.StartsWith(id._id, StringComparison.Ordinal);
        }

        public override string ToString()
        {
            return _id;
        }

        public override bool Equals(object obj)
        {
            return obj is SPContentTypeId && ((SPContentTypeId)obj)._id == _id;
        }

        public override int GetHashCode()
        {
            return _id == null ? 0 : _id.GetHashCode();
        }

        public static bool operator ==(SPContentTypeId left, SPContentTypeId right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SPContentTypeId left, SPContentTypeId right)
        {
            return !left.Equals(right);
        }
    }

    public class SPContentType
    {
        internal readonly ContentTypeState State;

        internal SPContentType(ContentTypeState state)
        {
            State = state;
        }

        public SPContentTypeId Id { get { return new SPContentTypeId(State.Id); } }

        public string Name { get { return State.Name; } }

    }

    public class SPContentTypeCollection : IEnumerable
    {
        private readonly List<ContentTypeState> _contentTypes;

        internal SPContentTypeCollection(List<ContentTypeState> contentTypes)
        {
            _contentTypes = contentTypes;
        }

        public SPContentType this[SPContentTypeId id]
        {
            get
            {
                ContentTypeState state = _contentTypes.FirstOrDefault(c => new SPContentTypeId(c.Id) == id);
                return state == null ? null : new SPContentType(state);
            }
        }

        /// <summary>The content type itself or its child, else its nearest ancestor in the collection.</summary>
        public SPContentTypeId BestMatch(SPContentTypeId id)
        {
            SPContentTypeId[] ids = _contentTypes.Select(c => new SPContentTypeId(c.Id)).ToArray();
            SPContentTypeId found = ids.FirstOrDefault(c => c == id);
            if (found.ToString() != null) return found;
            found = ids.Where(c => c.IsChildOf(id)).OrderBy(c => c.ToString().Length).FirstOrDefault();
            if (found.ToString() != null) return found;
            found = ids.Where(c => id.IsChildOf(c)).OrderByDescending(c => c.ToString().Length).FirstOrDefault();
            return found.ToString() != null ? found : new SPContentTypeId("0x01");
        }

        public IEnumerator GetEnumerator()
        {
            return _contentTypes.Select(c => new SPContentType(c)).ToList().GetEnumerator();
        }
    }
}
