/*
 * Reads the outgoing metadata mapping for a given level and identifier. It pairs each mapped
 * SharePoint field of one list item with its DVK element name and its current value, producing the
 * entries the mapped metadata viewer binds.
 */
namespace DVK.SP2007
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.SharePoint;
    using static DVK.SP2007.Constants.Fields;

    public class OutMappedMetadataProvider : IMappedMetadataProvider
    {
        SPListItem _listitem;

        public OutMappedMetadataProvider(SPListItem item)
        {
            _listitem = item;
        }

        public List<MappedMetadata> GetMappedMetada(DvkMappingLevel.DvkMappingLevelChoices mappingLevel, string identifier)
        {
            // Uses the current request's web, so it only works inside a SharePoint request
            // context.
            var repository = new MetadataMappingRepository(SPContext.Current.Web);
            var mappingList = repository.GetMapping(mappingLevel, identifier, DvkMappingApplyingTo.DvkMappingApplyingToChoices.Out);

            var ret = new List<MappedMetadata>(mappingList.Count);
            foreach(var spMapping in mappingList)
            {
                // A mapping whose field cannot be found on the item, or that fails in any other
                // way, is skipped without error, so the result can hold fewer entries than there
                // are mappings.
                try
                {
                    string title = _listitem.Fields.GetFieldByInternalName(spMapping.SPFieldName).Title;

                    // The target is only the element's local name without namespace, and a null
                    // field value becomes an empty string.
                    ret.Add(new MappedMetadata() { Source = title, Target = spMapping.DvkElementName.LocalName, 
                        FieldValue = _listitem[spMapping.SPFieldName] != null ? _listitem[spMapping.SPFieldName].ToString() : string.Empty});
                }
                catch
                {
                }
            }
            return ret;
        }
    }
}
