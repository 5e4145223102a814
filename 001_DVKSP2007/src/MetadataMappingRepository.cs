/*
 * Reads metadata mapping entries from the web's DvkMetadataMapping list. The query helpers fetch
 * items by mapping level and by the direction they apply to. GetMapping picks one of those items,
 * preferring an exact match over one that applies to All, and deserializes its JSON field into a
 * list of DvkMapping objects. Every lookup resolves the list again through GetMetadataMappingList,
 * so nothing is cached beyond the SPWeb given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using static DVK.SP2007.Constants.Fields;
using Microsoft.SharePoint;
namespace DVK.SP2007
{
    public class MetadataMappingRepository
    {
        SPWeb _web;

        public MetadataMappingRepository(SPWeb web)
        {
            _web = web;
        }

        /// <summary>
        /// The list is found by its AllItems view URL under the web's own URL, so it must live at
        /// Lists/DvkMetadataMapping in this web.
        /// </summary>
        public SPList GetMetadataMappingList()
        {            
            return _web.GetListFromUrl(_web.Url + "/Lists/DvkMetadataMapping/AllItems.aspx");
        }

        /// <summary>
        /// Returns an empty list when the query finds no items or when the chosen item's JSON field
        /// is empty. Example: if the query returns one item marked All and one marked exactly
        /// applyingTo, the exact one wins whatever their order; with only the All item, that one is
        /// used.
        /// </summary>
        public List<DvkMapping> GetMapping(DvkMappingLevel.DvkMappingLevelChoices mappingLevel, string identifier, 
            DvkMappingApplyingTo.DvkMappingApplyingToChoices applyingTo)
        {
            SPListItemCollection foundMapping = GetMetadataMappingItem(mappingLevel,identifier,applyingTo);
            if (foundMapping.Count == 0)
                return new List<DvkMapping>();
            SPListItem mappingItem = null;
            //first try to get the exact mapping for the applyingTo
            foreach (SPListItem item in foundMapping)
            {
                // Matching compares the stored choice text with the enum's ToString name, so the
                // list's choice values must spell the enum member names exactly.
                if ((item["DvkMappingApplyingTo"] as string) == applyingTo.ToString())
                {
                    mappingItem = item;
                    break;
                }
            }
            //if we don't have mapping for the exact applyingTo then try to take one which is applyingTo all
            if (mappingItem == null)
            {
                foreach (SPListItem item in foundMapping)
                {
                    if ((item["DvkMappingApplyingTo"] as string) ==
                        DvkMappingApplyingTo.DvkMappingApplyingToChoices.All.ToString())
                    {
                        mappingItem = item;
                        break;
                    }
                }
            }
            string jsonText = mappingItem["DvkMetadataMapping"] as string;
            // An item with an empty mapping field maps nothing.
            if (string.IsNullOrEmpty(jsonText))
                return new List<DvkMapping>();
            // The field is expected to hold a JSON array whose objects map onto DvkMapping
            // properties by name.
            JavaScriptSerializer ser = new JavaScriptSerializer();
            return ser.Deserialize<List<DvkMapping>>(jsonText);
        }

        public SPListItemCollection GetMetadataMappingItem(DvkMappingLevel.DvkMappingLevelChoices mappingLevel, string identifier, DvkMappingApplyingTo.DvkMappingApplyingToChoices applyingTo)
        {
            SPList mappings = GetMetadataMappingList();           
            SPQuery mappingsQuery = new SPQuery();
            // The CAML filter keeps items at the given level whose applying-to choice is either
            // All or the requested value, which gives GetMapping both candidates to choose from.
            string query = string.Format(
                            @"<Where>
                                    <And>
                                        <Or>
                                            <Eq><FieldRef Name='{0}' /><Value Type='Choice'>{1}</Value></Eq>
                                            <Eq><FieldRef Name='{2}' /><Value Type='Choice'>{3}</Value></Eq>
                                        </Or>
                                        <Eq><FieldRef Name='{4}' /><Value Type='Choice'>{5}</Value></Eq>
                                    </And>
                                  </Where>"
                                        , "DvkMappingApplyingTo",DvkMappingApplyingTo.DvkMappingApplyingToChoices.All.ToString()
                                        , "DvkMappingApplyingTo", applyingTo.ToString()
                                        ,"DvkMappingLevel", mappingLevel.ToString());
            mappingsQuery.Query = query;
            // At most ten matching items come back.
            mappingsQuery.RowLimit = 10;
            SPListItemCollection mappingItems = mappings.GetItems(mappingsQuery);
            return mappingItems;
        }

        /// <summary>
        /// Unlike GetMetadataMappingItem, this matches only the exact applyingTo value, with no All
        /// alternative, and returns at most one item.
        /// </summary>
        public SPListItemCollection GetUniqueMetadataMappingItem(DvkMappingLevel.DvkMappingLevelChoices mappingLevel, string identifier, 
            DvkMappingApplyingTo.DvkMappingApplyingToChoices applyingTo)
        {
            SPList mappings = GetMetadataMappingList();
            SPQuery mappingsQuery = new SPQuery();
            string query = string.Format(
                            @"<Where>
                                    <And>
                                        <Eq><FieldRef Name='{0}' /><Value Type='Choice'>{1}</Value></Eq>
                                        <Eq><FieldRef Name='{2}' /><Value Type='Choice'>{3}</Value></Eq>
                                    </And>
                                  </Where>"
                                        , "DvkMappingApplyingTo", applyingTo.ToString()
                                        , "DvkMappingLevel", mappingLevel.ToString());
            mappingsQuery.Query = query;
            mappingsQuery.RowLimit = 1;
            SPListItemCollection mappingItems = mappings.GetItems(mappingsQuery);
            return mappingItems;
        }

        /// <summary>
        /// Fetches a single mapping item by its list item ID.
        /// </summary>
        public SPListItem GetMetadataMappingItem(int itemId)
        {
            SPList mappings = GetMetadataMappingList();
            return mappings.GetItemById(itemId);
        }

    }
}
