/*
 * Lets a user create, edit and delete metadata mapping configurations. Each configuration links
 * SharePoint fields to DVK XML elements and is stored as an item in a web's mapping list. The
 * mappings being edited live in session state between postbacks: EmptyForm and SetMappingsList
 * write them there, and the add, delete and save handlers read them back through GetMappingList.
 * Dropdown sources come from the DVK settings list and the web's fields, and both are cached
 * application-wide for each web URL. A successful save writes title, level, target and the
 * mappings as JSON into a new or existing item and redirects to settings.aspx.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;
using DVK.SP2007.Constants;
using static DVK.SP2007.Constants.Fields;
using DVK.SP2007.Resources;
using Microsoft.SharePoint.WebControls;
using System.Linq;
using System.Web;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using System.Web.UI.WebControls;
using System.Web.Script.Serialization;

namespace DVK.SP2007.Pages
{
    /// <summary>
    /// ASPX page code behind class
    /// </summary>
    public partial class MapMetadata : LayoutsPageBase
    {
        /// <summary>
        /// Session key for the mapping list being edited. One key serves the whole session, so two
        /// open pages in one browser session share the same list.
        /// </summary>
        private const string SessionCurrentDvkMappings = "SessionCurrentDvkMappings";
        /// <summary>
        /// Value of the "new configuration" entry in the dropdown. int.Parse turns it into -1,
        /// which btnSaveConfiguration_Click treats as "create a new item".
        /// </summary>
        private const string NewConfigurationItemValue = "-1";
        private const string MetadataMappingListUrl = "/Lists/DvkMetadataMapping/AllItems.aspx";
        // |---------------------------------------------------------------------------------------
        // | Private data

        private SPWeb _web;

        /// <summary>
        /// Controls declared in the page markup, which ASP.NET assigns to these fields by matching
        /// control IDs.
        /// </summary>
        protected EncodedLiteral lblPageTitle;
        protected EncodedLiteral lblPageTitleInTitleArea;
        protected Label lbErrorMessage;
        protected EncodedLiteral lblPageHeader;
        protected EncodedLiteral lblExistingConfigurations;
        protected DropDownList ddlExistingConfigurations;
        protected Button btnDeleteConfiguration;
        protected InputFormTextBox txtConfigurationTitle;
        protected RequiredFieldValidator rfvTitleMustBeFilled;
        protected DropDownList ddlMappingLevel;
        protected InputFormControl inIdentifiers;
        protected DropDownList ddlIdentifiers;
        protected InputFormControl inMappingApplyingTo;
        protected DropDownList ddlMappingApplyingTo;
        protected InputFormControl InputFormControl2;
        protected ListView listMappings;
        protected DropDownList ddlSPFields;
        protected DropDownList ddlDvkFields;
        protected Button btnAddMapping;
        protected PlaceHolder Placeholder1;
        protected Button btnSaveConfiguration;
        protected FormDigest FormDigest1;

        // |---------------------------------------------------------------------------------------
        // | Public methods

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The web is set on every request, including postbacks, because all event handlers use
            // it.
            _web = SPContext.Current.Web;
            // Dropdowns are filled only on the first request. On postbacks they keep their items
            // through view state, and the mappings come from session.
            if (!IsPostBack)
            {
                LoadConfigurations();
                LoadDvkFields();
                EmptyForm();
            }
        }
        /// <summary>
        /// Handles the Click event of the btnDeleteConfiguration control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnDeleteConfiguration_Click(object sender, EventArgs e)
        {
            // The "new" entry has no list item behind it, so there is nothing to delete.
            if(ddlExistingConfigurations.SelectedValue == NewConfigurationItemValue)
            {
                ShowErrorText(DvkWeb.MapMetadata_ErrorCannotDeleteConfigNew);
                return;
            }
            var configurationsList = _web.GetListFromUrl(_web.Url + MetadataMappingListUrl);
            var existingItem = configurationsList.GetItemById(int.Parse(ddlExistingConfigurations.SelectedValue));
            existingItem.Delete();
            // The dropdown is rebuilt so the deleted item disappears, and the form goes back to
            // the "new" state that LoadConfigurations selects.
            LoadConfigurations();
            EmptyForm();
        }
        /// <summary>
        /// Handles the SelectedIndexChanged event of the ddlExistingConfigurations control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void ddlExistingConfigurations_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing the "new" entry clears the form and resets the session mappings to an empty
            // list.
            if (ddlExistingConfigurations.SelectedValue == NewConfigurationItemValue)
            {
                EmptyForm();
                return;
            }
            var metadataMappingItemId = int.Parse(ddlExistingConfigurations.SelectedValue);
            var mappingRepo = new MetadataMappingRepository(_web);
            var existingMapping = mappingRepo.GetMetadataMappingItem(metadataMappingItemId);
            // Title, mapping level, applying-to and mappings are restored.
            txtConfigurationTitle.Text = existingMapping["Title"] as string;
            ddlMappingLevel.SelectedValue = existingMapping["DvkMappingLevel"] as string;

            var mappingXml = existingMapping["DvkMetadataMapping"] as string;
            var mappingApplyingTo = existingMapping["DvkMappingApplyingTo"] as string;

            if(!string.IsNullOrEmpty(mappingApplyingTo))
            {
                // The old selection is cleared first, because a DropDownList with two selected
                // items throws when it renders.
                ddlMappingApplyingTo.SelectedIndex = -1;
                ddlMappingApplyingTo.Items.FindByValue(mappingApplyingTo).Selected = true;
            }
            var j = new JavaScriptSerializer();
            // The field holds JSON written by JavaScriptSerializer in btnSaveConfiguration_Click,
            // despite its name. SetMappingsList then shows the mappings and replaces the session
            // list with them.
            var dvkMappingList = j.Deserialize<List<DvkMapping>>(mappingXml);
            SetMappingsList(dvkMappingList);
        }
        /// <summary>
        /// Handles the SelectedIndexChanged event of the ddlMappingLevel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void ddlMappingLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The dropdown values are the enum names added in EmptyForm, so Enum.Parse matches
            // them exactly.
            var selectedMappingLevel = (DvkMappingLevel.DvkMappingLevelChoices)Enum.Parse(typeof(DvkMappingLevel.DvkMappingLevelChoices), ddlMappingLevel.SelectedValue);
            switch (selectedMappingLevel)
            {
                // Only the Web level reloads the SharePoint field list. List and ContentType leave
                // the current choices as they are.
                case DvkMappingLevel.DvkMappingLevelChoices.Web:
                    LoadAllSPFields();
                    break;
                case DvkMappingLevel.DvkMappingLevelChoices.List:
                case DvkMappingLevel.DvkMappingLevelChoices.ContentType:
                    break;
            }
        }

        /// <summary>
        /// The command argument has the form "spField;element;namespace", for example
        /// "MyField;title;urn:x", giving tokens[0]="MyField", tokens[1]="title" and
        /// tokens[2]="urn:x".
        /// </summary>
        protected void btnDeleteMapping_Command(object sender, CommandEventArgs e)
        {
            var dvkMappingList = GetMappingList();
            if (dvkMappingList == null || dvkMappingList.Count == 0)
            {
                return;
            }
            var tokens = e.CommandArgument.ToString().Split(';');
            var spFieldName = tokens[0];
            var elementName = tokens[1];
            var namespaceName = tokens[2];
            foreach (var m in dvkMappingList)
            {
                if (m.ElementName == elementName && m.Namespace == namespaceName && m.SPFieldName == spFieldName)
                {
                    // The break is needed because removing from a list during foreach would throw
                    // on the next step. It also means only the first match is removed.
                    dvkMappingList.Remove(m);
                    break;
                }
            }
            SetMappingsList(dvkMappingList);
        }

        protected void btnAddMapping_Click(object sender, EventArgs e)
        {
            // Uses the session list set by EmptyForm or SetMappingsList; if the session has
            // expired it starts empty.
            var dvkMappingList = GetMappingList();
            var spFieldName = ddlSPFields.SelectedValue;
            var elementNameWithNamespace = ddlDvkFields.SelectedValue;
            // The dropdown value has the form "element;parent", each part written as
            // "{namespace}local" so that XName.Get splits them. Example:
            // "{urn:x}title;{urn:x}meta" gives ElementName "title", Namespace "urn:x" and
            // ParentElementName "meta". With no ';' in the value, First and Last are the same
            // string, so the parent equals the element.
            var elementName = XName.Get(elementNameWithNamespace.Split(';').First());
            var parentElementName = XName.Get(elementNameWithNamespace.Split(';').Last());
            var mapping = new DvkMapping()
                              {
                                  SPFieldName = spFieldName,
                                  ParentElementName = parentElementName.LocalName,
                                  ParentNamespace = parentElementName.NamespaceName,
                                  ElementName = elementName.LocalName,
                                  Namespace = elementName.NamespaceName
                              };

            // Duplicates are judged by field, element and namespace only. A mapping that differs
            // only in its parent element still counts as a duplicate.
            foreach (var m in dvkMappingList)
            {
                if (m.SPFieldName == mapping.SPFieldName && m.Namespace == mapping.Namespace &&
                    m.ElementName == mapping.ElementName)
                {
                    ShowErrorText(DvkWeb.MapMetadata_ErrorCannotAddSameMappingTwice);
                    return;
                }
            }
            dvkMappingList.Add(mapping);
            SetMappingsList(dvkMappingList);
        }

        protected void btnSaveConfiguration_Click(object sender, EventArgs e)
        {
            var mappings = GetMappingList();
            // An expired session gives an empty list, so saving asks for a mapping.
            if (mappings.Count == 0)
            {
                ShowErrorText(DvkWeb.MapMetadata_ErrorAtLeastOneMappingIsRequiredForSaving);
                return;
            }

            SPListItem targetItem = null;
            var existingItemId = -1;
            try
            {
                var configurationsList = _web.GetListFromUrl(_web.Url + MetadataMappingListUrl);
                existingItemId = int.Parse(ddlExistingConfigurations.SelectedValue);
                // -1 comes from the "new" entry. In that case a new item is allowed only if no
                // configuration exists yet for the chosen level and target.
                if (existingItemId == -1)
                {
                    // ignoreCase is true here, so the parse succeeds even when the stored text
                    // differs from the enum name in case.
                    var level = (DvkMappingLevel.DvkMappingLevelChoices) Enum.Parse(typeof (DvkMappingLevel.DvkMappingLevelChoices), ddlMappingLevel.SelectedValue, true);
                    var applyingTo = (DvkMappingApplyingTo.DvkMappingApplyingToChoices) Enum.Parse(typeof (DvkMappingApplyingTo.DvkMappingApplyingToChoices), ddlMappingApplyingTo.SelectedValue, true);
                    var mappingRepo = new MetadataMappingRepository(_web);
                    // The identifier argument is null, so the uniqueness check covers the whole
                    // level and target pair.
                    var existingMappingItems = mappingRepo.GetUniqueMetadataMappingItem(level, null, applyingTo);

                    if(existingMappingItems.Count > 0)
                    {
                        var mappingTitle = existingMappingItems[0]["Title"] as string;
                        ShowErrorText(string.Format(DvkWeb.MapMetadata_DeleteOrModifyExistingItem, mappingTitle));
                        return;
                    }

                    targetItem = configurationsList.Items.Add();
                }
                else
                {
                    targetItem = configurationsList.GetItemById(existingItemId);
                }

                targetItem["Title"] = txtConfigurationTitle.Text;
                targetItem["DvkMappingLevel"] = ddlMappingLevel.SelectedValue;
                targetItem["DvkMetadataMapping"] = new JavaScriptSerializer().Serialize(mappings);
                targetItem["DvkMappingApplyingTo"] = ddlMappingApplyingTo.SelectedValue;
                // UpdateOverwriteVersion saves the changes without creating a new item version.
                targetItem.UpdateOverwriteVersion();
            }
            catch (Exception exc)
            {
                // Only a newly added item is deleted on failure. An existing item that fails to
                // save is left in place. If int.Parse fails, targetItem is still null and nothing
                // is deleted.
                if (targetItem != null && existingItemId == -1)
                {
                    targetItem.Delete();
                }
                ShowErrorText(string.Format(DvkWeb.MapMetadata_ErrorOccuredOnSaving, exc.ToString()));
                return;
            }

            
            // The redirect happens only after a successful save. Every error path returns earlier
            // so the message stays on this page.
            SPUtility.Redirect("settings.aspx", SPRedirectFlags.RedirectToPostBackUrl, HttpContext.Current);
        }

        #region Private Members

        private void LoadDvkFields()
        {
            // Application-wide cache kept per web for 60 minutes, so changes to the
            // DvkFieldsForMapping setting appear only after it expires.
            var cachedItems = Cache["CachedDvkFieldsForMappingList" + _web.Url] as List<DvkElement> ;
            if(cachedItems == null)
            {
                var settingsRepo = new DvkSettingsRepository(_web);
                
                // The setting holds a JSON array of DvkElement. A missing setting or invalid JSON
                // shows an error and leaves the DVK field dropdown unbound.
                var dvkFieldsSettingValue = settingsRepo.QuerySetting("DvkFieldsForMapping");
                if (dvkFieldsSettingValue == null)
                {
                    ShowErrorText(DvkWeb.MapMetadata_ErrorDvkFieldsMissingFromSettings);
                    return;
                }
                var j = new JavaScriptSerializer();
                try
                {
                    cachedItems = j.Deserialize<List<DvkElement>>(dvkFieldsSettingValue);
                }
                catch
                {
                    ShowErrorText(DvkWeb.MapMetadata_ErrorDvkFieldsConfigurationIsInvalidInSettings);
                    return;
                }
                // The entry expires 60 minutes after it is added, with no sliding expiration, and
                // is shared by all users of the same web URL.
                Cache.Add("CachedDvkFieldsForMappingList" + _web.Url, cachedItems, null, DateTime.Now.AddMinutes(60), TimeSpan.Zero, System.Web.Caching.CacheItemPriority.Normal, null);
            }
            ddlDvkFields.DataSource = cachedItems;
            ddlDvkFields.DataBind();
        }

        /// <summary>
        /// The label holds one message, so a later call replaces an earlier one within the same
        /// request.
        /// </summary>
        private void ShowErrorText(string text)
        {
            lbErrorMessage.Text = text;
        }

        /// <summary>
        /// Resets the form to the "new configuration" state: it rebuilds both enum dropdowns,
        /// clears identifiers, reloads the SharePoint fields and stores an empty mapping list in
        /// session.
        /// </summary>
        private void EmptyForm()
        {
            txtConfigurationTitle.Text = "";
            var mappingLevelEnum = Enum.GetNames(typeof (DvkMappingLevel.DvkMappingLevelChoices));
            ddlMappingLevel.Items.Clear();
            foreach (var level in mappingLevelEnum)
            {
                ddlMappingLevel.Items.Add(new ListItem(level));
            }
            ddlIdentifiers.Items.Clear();

            LoadAllSPFields();
            var mappingItemsEnum = Enum.GetNames(typeof (DvkMappingApplyingTo.DvkMappingApplyingToChoices));
            ddlMappingApplyingTo.Items.Clear();
            foreach (var item in mappingItemsEnum)
            {
                ddlMappingApplyingTo.Items.Add(new ListItem(item));
            }

            SetMappingsList(new List<DvkMapping>());
        }

        private void LoadAllSPFields()
        {
            // Cached application-wide for 60 minutes per web, so each site sees its own fields.
            var cachedItems = Cache["CachedWebSPFieldsForMappingList" + _web.Url] as List<SPField> ;
            if (cachedItems == null)
            {
                var allSpFields = _web.Fields;
                cachedItems = new List<SPField>();
                var settingsRepo = new DvkSettingsRepository(_web);

                // "SPFieldGroupFilter" is a ';'-separated list of field group names. For example,
                // "Custom;Base" keeps only fields in those two groups.
                var filterFieldsSettingValue = settingsRepo.QuerySetting("SPFieldGroupFilter");
                if (filterFieldsSettingValue == null)
                {
                    filterFieldsSettingValue = string.Empty; // no filter, all eligable fields will be shown
                }
                var filters = filterFieldsSettingValue.Split(';');

                foreach (SPField field in allSpFields)
                {
                    // Fields in the "SPDVK" group are always left out, whatever the filter says.
                    if(field.Group == "SPDVK")
                    {
                        continue;
                    }
                    // The IsNullOrEmpty test matters because splitting an empty string gives one
                    // empty entry. Without the test, every field whose group is not empty would be
                    // dropped.
                    if (!string.IsNullOrEmpty(filterFieldsSettingValue) && filters.Contains(field.Group) == false)
                    {
                        continue; // not eligable column
                    }
                    cachedItems.Add(field);
                }

                // Fields are sorted by display title using the culture-aware string comparison.
                var comparison = new Comparison<SPField>((f1, f2) => f1.Title.CompareTo(f2.Title));
                cachedItems.Sort(comparison);
                Cache.Add("CachedWebSPFieldsForMappingList" + _web.Url, cachedItems, null, DateTime.Now.AddMinutes(60), TimeSpan.Zero, System.Web.Caching.CacheItemPriority.Normal, null);
            }
            ddlSPFields.DataSource = cachedItems;
            ddlSPFields.DataBind();
        }

        /// <summary>
        /// Binding and storing happen together so the displayed list and the session list stay the
        /// same. Every later add, delete or save reads this stored list.
        /// </summary>
        private void SetMappingsList(List<DvkMapping> list)
        {
            listMappings.DataSource = list;
            listMappings.DataBind();
            Session[SessionCurrentDvkMappings] = list;
        }

        private List<DvkMapping> GetMappingList()
        {
            // Never returns null. When the session has lost the list, a new empty list is
            // returned.
            return Session[SessionCurrentDvkMappings] as List<DvkMapping> ?? new List<DvkMapping>();
        }

        private void LoadConfigurations()
        {
            ddlExistingConfigurations.Items.Clear();
            var configurationsList = _web.GetListFromUrl(_web.Url + MetadataMappingListUrl);
            var query = new SPQuery();
            // Only the first 100 configurations are listed, and only their titles are loaded.
            query.RowLimit = 100;
            query.ViewFields = "<FieldRef Name='Title'/>";
            // The "new" entry is added first and selected, so a fresh page or a page after a
            // delete starts in create mode.
            ddlExistingConfigurations.Items.Add(new ListItem() { Text = DvkWeb.MapMetadata_NewConfigurationText, Value = NewConfigurationItemValue, Selected = true });
            var existingSets = configurationsList.GetItems(query);
            foreach (SPListItem item in existingSets)
            {
                ddlExistingConfigurations.Items.Add(new ListItem(item["Title"].ToString(), item.ID.ToString()));
            }
        }

        #endregion

    }
}
