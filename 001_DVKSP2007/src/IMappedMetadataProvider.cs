using System.Collections.Generic;
using DVK.SP2007.Constants;

namespace DVK.SP2007
{
    /// <summary>
    /// Provides mapped metadata information from DvkMetadataMapping list.
    /// </summary>
    public interface IMappedMetadataProvider
    {
        /// <summary>
        /// Returns list of mapped metadata. Filters data based on scope and identifier to get location specific mappings.
        /// </summary>
        /// <param name="mappingLevel">Mapping level</param>
        /// <param name="identifier">Mapping identifier based on level, list name, content type id, web url</param>
        List<MappedMetadata> GetMappedMetada(Fields.DvkMappingLevel.DvkMappingLevelChoices mappingLevel, string identifier);
    }
}
