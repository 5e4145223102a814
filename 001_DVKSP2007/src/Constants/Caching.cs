/*
 * Cache key strings. OrganisationRepository stores its organisation list and its raw list items
 * under two of these keys, each with a 15-minute absolute expiry. Each key must stay unique,
 * because all entries share one cache.
 */
namespace DVK.SP2007.Constants
{
    public static class Caching
    {
        public const string DvkCapableOrganisationList = "CachedDvkCapableOrganisationList";
        public const string DvkOrganisationListitems = "CachedDvkOrganisationListitems";
        public const string DvkFieldsForMappingList = "CachedDvkFieldsForMappingList";
        public const string WebSPFieldsForMappingList = "CachedWebSPFieldsForMappingList";
        public const string JobsResources = "CachedJobsResources";
        public const string DvkMetadataMappingsList = "CachedDvkMetadataMappingsList";
    }
}
