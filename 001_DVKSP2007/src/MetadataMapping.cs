using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;
using Constants=DVK.SP2007.Constants;
using DVK.SP2007.UniversalClient;
using static DVK.SP2007.Constants.Fields.DvkMappingLevel;
using static DVK.SP2007.Constants.Fields.DvkMappingApplyingTo;

namespace DVK.SP2007
{
    /// <summary>
    /// Object used to hold information about matching/mapped DVK xml metadata element's value. 
    /// </summary>
    [Serializable()]
    public class MappedMetadata
    {
        /// <summary>
        /// Target SP field's title. Also used for displaying  
        /// </summary>
        /// <value>The target.</value>
        public string Target { get; set; }

        /// <summary>
        /// Source DVK xml element's local name.
        /// </summary>
        /// <value>The source.</value>
        public string Source { get; set; }

        /// <summary>
        /// Mapped xml element's value.
        /// </summary>
        /// <value>The DVK field value.</value>
        public string FieldValue { get; set; }
    }

    /// <summary>
    /// Default implementation which loads matching metadata from the current web's "list of mappings" 
    /// </summary>
    public class InMappedMetadataProvider : IMappedMetadataProvider
    {

        DvkXml _xml;
        SPFieldCollection _fields;

        /// <summary>
        /// initializes the provider with target fields, and xml object containing the values
        /// </summary>
        /// <param name="fields">fields used for resolving the titles of the mapped target fields</param>
        /// <param name="dvkXml">dvk xml containing the metadata values</param>
        public InMappedMetadataProvider(SPFieldCollection fields, DvkXml dvkXml)
        {
            _fields = fields;
            _xml = dvkXml;
        }

        /// <summary>
        /// Fetches and loads list of metadata where target 'In' field exists in destination web's "metadata mapping list" with value mapped to the
        /// xml element's value
        /// </summary>
        /// <returns>
        /// list of mapped metadata
        /// </returns>
        public List<MappedMetadata> GetMappedMetada(DvkMappingLevelChoices mappingLevel, string identifier)
        {
            List<MappedMetadata> mapped = null;
            // The repository uses the current request's web, not the web owning the passed fields,
            // so this needs an HTTP SharePoint context.
            MetadataMappingRepository mappingRepo = new MetadataMappingRepository(SPContext.Current.Web);
            // Only mappings applying to the "In" direction are loaded for the given level and
            // identifier.
            List<DvkMapping> mappings = mappingRepo.GetMapping(mappingLevel, identifier, DvkMappingApplyingToChoices.In);
            mapped = new List<MappedMetadata>(mappings.Count); 
            string targetTitle;
            string value;
            foreach (DvkMapping map in mappings)
            {
                try
                {
                    // GetFieldByInternalName throws for an unknown name, which the catch below
                    // turns into skipping this mapping.
                    targetTitle = _fields.GetFieldByInternalName(map.SPFieldName).Title;
                    value = _xml.GetElementValue(map.DvkParentElementName, map.DvkElementName);
                    mapped.Add(new MappedMetadata() 
                    { 
                        Source = map.DvkElementName.LocalName,
                        Target = targetTitle,
                        FieldValue = (value != null ? value : string.Empty) 
                    });
                }
                catch
                {
                    // swallow - skip any target which is not found (doesn't exist in list) or where value was not found from xml
                }
            }
            // Never null; it is empty when there are no mappings or every mapping was skipped.
            return mapped;
        }


    }

}
