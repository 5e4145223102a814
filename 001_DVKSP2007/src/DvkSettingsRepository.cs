using System;
using System.Linq;
using System.Security;
using Microsoft.SharePoint;
using DVK.SP2007.Constants;

namespace DVK.SP2007
{
    /// <summary>
    /// Responsible for loading, updating and deleting DVK settings from SharePoint list
    /// </summary>
    public class DvkSettingsRepository
    {
        private SPList _settingsList;
        private SPListItemCollection _settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="DvkSettingsRepository"/> class.
        /// </summary>
        /// <param name="web">The web.</param>
        public DvkSettingsRepository(SPWeb web)
        {
            // Resolves the list by URL relative to the given web.
            _settingsList = web.GetList(web.Url + "/Lists/DvkSettings/AllItems.aspx");
        }

        /// <summary>
        /// Gets the setting.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public string GetSetting(string key)
        {
            // Reads every item once per repository instance and then scans them in memory; later
            // list changes are not seen by this instance.
            if (_settings == null)
            {
                _settings = _settingsList.Items;
            }

            foreach (SPListItem setting in _settings)
            {
                var settingId = setting["DvkSettingId"] as string;
                // Matching is exact and case-sensitive; an empty or null key always returns null.
                if (!string.IsNullOrEmpty(key)
                    && !string.IsNullOrEmpty(settingId)
                    && settingId.Equals(key))
                {
                    var settingValue = setting["DvkSettingValue"] as string;
                    return settingValue;
                }
            }

            return null;
        }

        private SPListItem QuerySettingItem(string key)
        {
            SPQuery query = new SPQuery();
            // Returns only the first match, so if a key is duplicated the other items are ignored.
            query.RowLimit = 1;
            // The key is XML-escaped so that characters like '<' or '&' do not break the CAML
            // query.
            query.Query = "<Where><Eq><FieldRef Name='DvkSettingId' /><Value Type='Text'>"
              + SecurityElement.Escape(key) + "</Value></Eq></Where>";
            var results = _settingsList.GetItems(query);
            if (results.Count > 0)
            {
                return results[0];
            }
            return null;
        }

        /// <summary>
        /// Querys the setting.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public string QuerySetting(string key)
        {
            var existingItem = QuerySettingItem(key);
            if(existingItem != null)
            {
                var value = existingItem["DvkSettingValue"] as string;
                return value;
            }
            return null;
        }

        /// <summary>
        /// Adds or updates a setting
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="description">The description.</param>
        public void AddOrUpdateSetting(string key, string value, string description)
        {
                // Updates the first item with the key or adds a new one, so repeated calls do not
                // create duplicates.
                var existingItem = QuerySettingItem(key);
                if (existingItem == null)
                {
                    existingItem = _settingsList.Items.Add();
                }
                existingItem["DvkSettingId"] = key;
                existingItem["DvkSettingValue"] = value;
                existingItem["DvkSettingDescription"] = description;
                existingItem.Update();
        }
    }
}
