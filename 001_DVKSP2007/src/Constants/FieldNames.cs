/*
 * Names of item fields and of one file property that code reads by name rather than by ID.
 */
namespace DVK.SP2007.Constants
{
    public static class FieldNames
    {
        public const string SPFileContentTypeIdProperty = "ContentTypeId";
        public const string ItemFieldCreatedDate = "Created";
        public const string ItemFieldModified = "Modified";
    }
}
