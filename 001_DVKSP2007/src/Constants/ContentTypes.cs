/*
 * Content type ID strings, with one nested class per content type and a single ID constant in
 * each. Any lookup by these values needs them to match exactly the IDs the content types were
 * provisioned with. Editing a value here leaves content types already in lists unchanged.
 */
namespace DVK.SP2007.Constants
{
    public static class ContentTypes
    {
        public static class DvkMetadataMapping
        {
            public const string ID = "0x010038808A0377E4415CA1DF487461E8457B";
        }

        public static class DvkRecipient
        {
            public const string ID = "0x01002C6F5F1304994168B95D5EC13C6DC540";
        }

        public static class InboxDocument
        {
            public const string ID = "0x010100155266E136E64E96882E778E4F5549B1";
        }

        public static class Organisations
        {
            public const string ID = "0x0100BE81588E82DC434A800BA6310CA355B2";
        }

        public static class OutboxDocument
        {
            public const string ID = "0x010100BA8F1926190B40C0A02ECC093F1C13F9";
        }

        public static class Seade
        {
            public const string ID = "0x0100FB95A4E0C49F494D8E2359FE4CD70FA2";
        }
    }
}
