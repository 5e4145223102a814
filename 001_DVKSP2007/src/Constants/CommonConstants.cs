namespace DVK.SP2007.Constants
{
    /// <summary>
    /// General constants
    /// </summary>
    public static class General
    {
        #region General
        /// <summary>
        /// Maximum field length for inbox and outbox items TargetUrl which is set to be width of the field.
        /// </summary>
        public const int MaxTargetUrlLength = 256;
        /// <summary>
        /// Maximum field length for inbox and outbox items TargetFile which is set to be width of the field.
        /// </summary>
        public const int MaxTargetFileNameLength = 128;
        #endregion

        /// <summary>
        /// Holds end for DDoc extension
        /// </summary>
        public const string DDOCExtension = ".ddoc";

        #region DVK Archive
        /// <summary>
        /// Date time pattern for inbox/outbox filename.
        /// </summary>
        public const string InboxOutboxFilenameDateTimePattern = "HHmm_ddyyyy_";
        #endregion

        #region Resources
        /// <summary>
        /// Constant for Dvk.resx.
        /// </summary>
        public const string DvkResxFileName = "Dvk.resx";
        #endregion
    }
    #region Lists
    /// <summary>
    /// Holds all the Guid-s for DVK custom lists
    /// </summary>
    public static class Lists
    {
        /// <summary>
        /// DVK Settings list related constants.
        /// </summary>
        public static class DvkSettings
        {
            /// <summary>
            /// This is the list Id.
            /// </summary>
            public const string Id = "{21FA5526-9733-4df9-891E-BE3B6F1B9D8F}";
            /// <summary>
            /// This is the url BASED on DVK site.
            /// </summary>
            public const string Url = "Lists/DvkSettings";
        }

        /// <summary>
        /// DVK Organizations list constants.
        /// </summary>
        public static class DvkOrganisations
        {
            /// <summary>
            /// This is the list Id.
            /// </summary>
            public const string Id = "{8B7CABC6-C50E-4D49-913E-D4BFF53A0644}";
            /// <summary>
            /// This is the url BASED on DVK site.
            /// </summary>
            public const string Url = "Lists/DvkOrganisations";
        }

        /// <summary>
        /// DVK Inbox list constants.
        /// </summary>
        public static class DvkInbox
        {
            /// <summary>
            /// This is the list Id.
            /// </summary>
            public const string Id = "{2349DA6C-AECA-4efe-9215-C885289154EC}";
            /// <summary>
            /// This is the url BASED on DVK site.
            /// </summary>
            public const string Url = "DvkInbox";
        }

        /// <summary>
        /// DVK Outbox library constants.
        /// </summary>
        public static class DvkOutbox
        {
            /// <summary>
            /// This is the list Id.
            /// </summary>
            public const string Id = "{ED786248-8BDB-4D59-9D2B-FF2F8734CE5B}";
            /// <summary>
            /// This is the url BASED on DVK site.
            /// </summary>
            public const string Url = "DvkOutbox";
        }

        /// <summary>
        /// DVK Archive library constants.
        /// </summary>
        public static class DvkArchive
        {
            /// <summary>
            /// This is the archive library Id.
            /// </summary>
            public const string Id = "{20777F16-D4F2-40AD-BA9E-C1C9EC36DE27}";
            /// <summary>
            /// This is the url BASED on DVK site.
            /// </summary>
            public const string Url = "DvkArchive";
        }

        /// <summary>
        /// DVK Organization Recipients list constants.
        /// </summary>
        public static class DvkOrganisationRecipients
        {
            /// <summary>
            /// This is the list Id.
            /// </summary>
            public const string Id = "{706AEE86-D9ED-4C25-B03F-66C44FCAB2B0}";
            /// <summary>
            /// This is the url BASED on DVK site.
            /// </summary>
            public const string Url = "Lists/DvkOrganisationRecipients";
        }

        /// <summary>
        /// DVK Metadata mapping list constants.
        /// </summary>
        public static class DvkMetadataMapping
        {
            /// <summary>
            /// This is the list Id.
            /// </summary>
            public const string Id = "{697E28E5-DE27-483E-A788-B96E7C30F354}";
            /// <summary>
            /// This is the url BASED on DVK site.
            /// </summary>
            public const string Url = "Lists/DvkMetadataMapping";
        }
    }
    #endregion

    #region Logging
    /// <summary>
    /// Holds logger sources which can be loaded from Dvk site.
    /// </summary>
    public static class LoggingSources
    {
        /// <summary>
        /// Send Receive Job log source.
        /// </summary>
        public const string SendReceiveJob = "DVK.SP2007.SendReceiveJob";
        /// <summary>
        /// Synchronize Organisations Job log source.
        /// </summary>
        public const string SynchronizeOrganisationsJob = "DVK.SP2007.SynchronizeOrganisationsJob";
        /// <summary>
        /// Dvk Messages Archiving Job log source.
        /// </summary>
        public const string DvkMessagesArchiveJob = "DVK.SP2007.DvkMessagesArchiving";
        /// <summary>
        /// Constatn for TimerJobsFeatureReceiver.
        /// </summary>
        public const string TimerJobsFeatureReceiver = "TimerJobsFeatureReceiver";
        /// <summary>
        /// Constant for GlobalResourcesManager.
        /// </summary>
        public const string GlobalResourcesManager = "DVK.SP2007.GlobalResourcesManager";
        /// <summary>
        /// Dvk Feature Receiver log source.
        /// </summary>
        public const string DvkFeatureReceiver = "DVK.SP2007.DvkFeatureReceiver";
    }
    #endregion

    #region Params
    /// <summary>
    /// Query string parameters.
    /// </summary>
    public static class Params
    {
        /// <summary>
        /// Query string parameter "List" used for passing list Id.
        /// </summary>
        public const string QueryStringParameterListId = "List";
        /// <summary>
        /// Query string parameter nam "Item" used for passing item Id.
        /// </summary>
        public const string QueryStringParameterItemId = "Item";
        /// <summary>
        /// Query string parameter used for passing item url to page.
        /// </summary>
        public const string QueryStringParameterItemUrl = "ItemUrl";
        /// <summary>
        /// Query string parameter used for passing source url for return.
        /// </summary>
        public const string QueryStringParameterSource = "Source";
    }
    #endregion

    #region URL-s
    /// <summary>
    /// General constants for reusing urls.
    /// </summary>
    public static class Urls
    {
        /// <summary>
        /// AllItems.aspx part of list url.
        /// </summary>
        public const string ListAllItemsPart = "AllItems.aspx";
        /// <summary>
        /// Forms/AllItems.aspx part of list url.
        /// </summary>
        public const string ListFormsAllItemsPart = "Forms/AllItems.aspx";
        /// <summary>
        /// Holds path to Settings page
        /// </summary>
        public const string ListSettings = "/Lists/DvkSettings/AllItems.aspx";

        /// <summary>
        /// Holds path to Organisations list
        /// </summary>
        public const string ListOrganisations = "/Lists/DvkOrganisations/AllItems.aspx";

        /// <summary>
        /// Holds path to Inbox list
        /// </summary>
        public const string ListInbox = "/DvkInbox/Forms/AllItems.aspx";

        /// <summary>
        /// Holds path to Outbox list
        /// </summary>
        public const string ListOutbox = "/DvkOutbox/Forms/AllItems.aspx";

        /// <summary>
        /// Holds path to DVK Archive list
        /// </summary>
        public const string ListDvkMessageArchive = "/DvkArchive/Forms/AllItems.aspx";

        /// <summary>
        /// Holds path to Dvk Message Recipients.
        /// </summary>
        public const string ListDvkMessageRecipients = "/Lists/DvkOrganisationRecipients/AllItems.aspx";
        /// <summary>
        /// Holds path to Metadata Mapping.
        /// </summary>
        public const string ListMetadataMapping = "/Lists/DvkMetadataMapping/AllItems.aspx";
        /// <summary>
        /// Holds the path to the site's user information list, which SharePoint keeps under the
        /// _catalogs folder rather than under Lists. Unlike the other paths in this class, it ends
        /// at the list folder and names no AllItems.aspx view page, so code that appends a view
        /// part or matches on one must not assume this path already contains it.
        /// </summary>
        public const string ListUserInformation = "/_catalogs/users";
    }
    #endregion

    #region Settings
    /// <summary>
    /// Holds constants for DVKSettings
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Connection string to database which has lookup tables
        /// </summary>
        public const string DvkUKDatabaseConnectionString = "DvkUKDatabaseConnectionString";

        /// <summary>
        /// Path to Document Library to which documents should be moved and check in
        /// </summary>
        public const string DvkMoveToDocumentLibaryPaths = "DvkMoveToDocumentLibaryPaths";

        /// <summary>
        /// DVK folders in to which document can be put.
        /// </summary>
        public const string DvkFolders = "DVKFolders";

        /// <summary>
        /// DVK dokumendiliigid-s which are loaded from database
        /// </summary>
        public const string DvkDokumendiliigid = "DVKDokumendiliigid";

        /// <summary>
        /// Holds Person meatadata fields used by driver.
        /// </summary>
        public const string DvkPersonMetadataFieldsMapping = "DvkPersonMetadataFieldsMapping";

        /// <summary>
        /// this holds sender organization info to be used.
        /// </summary>
        public const string DvkSenderOrganisationInfo = "DvkSenderOrganisationInfo";

        /// <summary>
        /// this holds number of items (days) after which items are archived in DVK Archive library
        /// </summary>
        public const string ArchiveItemsOlderThanInDays = "ArchiveItemsOlderThanInDays";

        /// <summary>
        /// This holds those SharePoint fields for filtering with can be used in mapping metadata.
        /// </summary>
        public const string DvkFieldsForMapping = "DvkFieldsForMapping";

        /// <summary>
        /// Site URL for DVK
        /// </summary>
        public const string DvkSiteUrl = "SiteUrl";
        /// <summary>
        /// Stores File name filter setting in to database
        /// </summary>
        public const string FilenameFilter = "FilenameFilter";

        /// <summary>
        /// log source for jobs.
        /// </summary>
        public const string JobsLogSourceLevel = "LogSourceLevel";

        /// <summary>
        /// holds SPFieldGroupFilter SharePoint site column group filter value
        /// </summary>
        public const string SPFieldGroupFilter = "SPFieldGroupFilter";
    }
    #endregion
}
