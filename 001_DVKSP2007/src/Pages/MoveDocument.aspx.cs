/*
 * Copies the file of a SharePoint list item, located by the "ItemUrl" request parameter, into a
 * folder of a document library chosen by the user, then fills the new item's fields from the
 * source item's XML fields using web-level incoming mappings. Page_Load sets the item URL and web
 * on every request and fills the folder list only on the first load. Choosing a folder fills the
 * content type list and refreshes the metadata preview. The move handler uploads the file, maps
 * metadata, writes the new item's ID back to the source item, and redirects only if mapping
 * succeeded.
 */
#region Using Directives

using System;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using DVK.SP2007.Constants;
using static DVK.SP2007.Constants.Fields;
using DVK.SP2007.Controls;
using DVK.SP2007.Resources;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;
using Microsoft.SharePoint.Utilities;
using System.Collections;
using DVK.SP2007.UniversalClient;

#endregion

namespace DVK.SP2007.Pages
{
    /// <summary>
    /// Provides functionality of moving a document from message outbox to a document library.
    /// </summary>
    public class MoveDocument : LayoutsPageBase
    {
        /// <summary>
        /// Set on every request by Page_Load; SourceItem looks the item up from it.
        /// </summary>
        private string _itemUrl;
        private SPWeb _web;
        /// <summary>
        /// Per-request cache behind SourceItem, filled on first access.
        /// </summary>
        private SPListItem _item;

        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral1;
        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral2;
        protected System.Web.UI.WebControls.Label lbErrorMessage;
        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral4;
        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral6;
        protected System.Web.UI.WebControls.Label lblItemUrl;
        protected Microsoft.SharePoint.WebControls.EncodedLiteral EncodedLiteral3;
        protected System.Web.UI.WebControls.Label lblMovingDetails;
        protected System.Web.UI.UpdatePanel upLibLocations;
        protected System.Web.UI.WebControls.DropDownList ddlDocLibLocations;
        protected System.Web.UI.WebControls.DropDownList ddlContentTypes;
        protected System.Web.UI.UserControl mappedMetadata;
        protected System.Web.UI.WebControls.PlaceHolder Placeholder1;
        protected System.Web.UI.WebControls.Button Move;
        protected Microsoft.SharePoint.WebControls.FormDigest FormDigest1;

        /// <summary>
        /// Gets source SPListItem, which metadata is used during moving to the destination document library.
        /// </summary>
        protected SPListItem SourceItem
        {
            get
            {
                // The lookup needs _web, so SourceItem only works after Page_Load has run, which
                // ASP.NET does before postback event handlers.
                if (_item == null)
                {
                    _item = _web.GetListItem(_itemUrl);
                }

                return _item;
            }
        }

        #region EventHandlers

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            _itemUrl = Request.Params["ItemUrl"];
            _web = SPContext.Current.Web;

            // On postbacks the dropdown keeps its items from view state, so filling it again would
            // add duplicate entries.
            if (!IsPostBack)
            {
                // The URL comes from the request, so it is HTML-encoded before being shown.
                lblItemUrl.Text = SPHttpUtility.HtmlEncode(_itemUrl);

                FillDocumentLibraryLocations();
            }
        }

        /// <summary>
        /// Handles the click of the move button.
        /// </summary>
        /// <param name="sender">The object reference to the method calling event.</param>
        /// <param name="e">The event variables.</param>
        protected void btnMove_Click(object sender, EventArgs e)
        {
            // The blank first location has an empty value, and the content type list stays empty
            // until a location is chosen, so both checks catch an incomplete form.
            if (String.IsNullOrEmpty(ddlDocLibLocations.SelectedValue) ||
                String.IsNullOrEmpty(ddlContentTypes.SelectedValue))
            {
                ShowError(DvkWeb.MoveDocument_ErrorFolderAndType);
                return;
            }

            // Stays true unless metadata mapping throws; it decides whether the page redirects at
            // the end.
            var moveMetadataAlso = true;
            var sourceFile = SourceItem.File;
            var destinationFolder = _web.GetFolder(ddlDocLibLocations.SelectedValue);
            var destinationDocLibrary = _web.Lists[destinationFolder.ContainingDocumentLibrary];

            // Passing the chosen content type ID as a file property makes the new document use
            // that type.
            var metadata = new Hashtable
                               {
                                   {"ContentTypeId", ddlContentTypes.SelectedItem.Value}
                               };

            // The target URL is the folder URL plus the source item's name, for example
            // "/sites/a/Docs" and "x.pdf" give "/sites/a/Docs/x.pdf", before it goes through
            // RemoveDateTimeFromTargetUrl.
            var newFileUrl = InboxOutboxItemHelper.RemoveDateTimeFromTargetUrl(destinationFolder.ServerRelativeUrl + "/" + SourceItem.Name);

            SPFile newDocLibFile = null;

            try
            {
                using (var sourceStream = sourceFile.OpenBinaryStream())
                {
                    // The true argument lets an existing file at the same URL be overwritten.
                    newDocLibFile = destinationFolder.Files.Add(newFileUrl, sourceStream, metadata, true);
                }
            }
            catch (Exception ex)
            {
                // The exception text fills the placeholder in the resource message.
                ShowError(DvkWeb.MoveDocument_ErrorFailedToMove, ex.ToString());
                return; // Do not continue if there was an error in adding document to desination document library.
            }

            // item of newly created document library
            var destinationListItem = newDocLibFile.Item;

            try
            {
                MetadataMappingRepository repository = new MetadataMappingRepository(_web);

                // Only mappings defined at web level for the incoming direction are used; no list
                // is given.
                var dvkMetadataMapping = repository.GetMapping(DvkMappingLevel.DvkMappingLevelChoices.Web, null, DvkMappingApplyingTo.DvkMappingApplyingToChoices.In);

                // Each argument is the parsed XML of a source field, or null when that field is
                // empty.
                var dvkXml = new DvkXml(GetItemValue(SourceItem, "DvkMetainfoXml"),
                    GetItemValue(SourceItem, "DvkTransportXml"),
                    GetItemValue(SourceItem, "DvkMetaXml"));

                foreach (var mapping in dvkMetadataMapping)
                {
                    // Mappings whose field does not exist on the destination item are skipped.
                    var toSPField = destinationListItem.Fields.GetFieldByInternalName(mapping.SPFieldName);

                    if (toSPField != null)
                    {
                        var incomingValue = dvkXml.GetElementValue(mapping.DvkParentElementName, mapping.DvkElementName);

                        // An empty incoming value leaves the destination field unchanged.
                        if (!String.IsNullOrEmpty(incomingValue))
                        {
                            // Typed fields get parsed values, and a value that fails to parse is
                            // skipped: for an Integer field "12" stores 12, while "12a" stores
                            // nothing.
                            switch (toSPField.Type)
                            {
                                case SPFieldType.DateTime:
                                    DateTime dateTime;
                                    if (DateTime.TryParse(incomingValue, out dateTime))
                                    {
                                        destinationListItem[mapping.SPFieldName] = dateTime;
                                    }
                                    break;
                                case SPFieldType.Integer:
                                    int number;
                                    if (Int32.TryParse(incomingValue, out number))
                                    {
                                        destinationListItem[mapping.SPFieldName] = number;
                                    }
                                    break;
                                case SPFieldType.Boolean:
                                    bool boolean;
                                    if (Boolean.TryParse(incomingValue, out boolean))
                                    {
                                        destinationListItem[mapping.SPFieldName] = boolean;
                                    }

                                    break;
                                default:
                                    destinationListItem[mapping.SPFieldName] = incomingValue;
                                    break;
                            }
                        }
                    }
                }

                // Saves the mapped values onto the file's current version instead of creating
                // another one.
                destinationListItem.UpdateOverwriteVersion();
            }
            catch (Exception ex)
            {
                // The uploaded file stays in the library; clearing the flag keeps the user on the
                // page to see this error.
                ShowError(DvkWeb.MoveDocument_ErrorFailedToMapMetadata, ex.ToString());
                moveMetadataAlso = false;
            }

            // Runs whether or not mapping failed, because the file has already been added and the
            // source item should point to it.
            SourceItem["DocumentLibraryItemId"] = destinationListItem.ID;
            SourceItem.Update();

            if (moveMetadataAlso)
            {
                // Without a redirect, the page re-renders and shows the error label.
                SPUtility.Redirect(destinationFolder.ServerRelativeUrl, SPRedirectFlags.Default, HttpContext.Current);
            }
        }

        /// <summary>
        /// Handles  the selected index change of the drop down list for document library locations.
        /// </summary>
        /// <param name="sender">The object reference to the method calling event.</param>
        /// <param name="e">The event variables.</param>
        protected void ddlDocLibLocations_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // The viewer is updated on every path of this handler, including the empty selection.
            var mdv = mappedMetadata as MappedMetadataViewer;

            // no need do anything, if doc library is not selected
            if (String.IsNullOrEmpty(ddlDocLibLocations.SelectedItem.Value))
            {
                // With no folder chosen the viewer is cleared instead of showing the previous
                // folder's mapping.
                mdv.MappedMetadataProvider = null;
                mdv.RefreshMetadata();
                return;
            }

            var selectedLocation = ddlDocLibLocations.SelectedItem.Value;
            var selectedfolder = _web.GetFolder(selectedLocation);
            var selectedLibrary = _web.Lists[selectedfolder.ContainingDocumentLibrary];

            // Cleared first so content types from an earlier selection do not pile up.
            ddlContentTypes.Items.Clear();

            foreach (SPContentType sct in selectedLibrary.ContentTypes)
            {
                // The value is the content type ID, which btnMove_Click later passes as
                // ContentTypeId.
                ddlContentTypes.Items.Add(new ListItem(sct.Name, sct.Id.ToString()));
            }

            // setting metadata viewer
            var xml = new DvkXml(GetItemValue(SourceItem, "DvkMetainfoXml"),
                    GetItemValue(SourceItem, "DvkMetaXml"),
                    GetItemValue(SourceItem, "DvkTransportXml"));

            // Built from the selected library's fields so the preview reflects the destination's
            // columns.
            mdv.MappedMetadataProvider = new InMappedMetadataProvider(selectedLibrary.Fields, xml);
            mdv.RefreshMetadata();
        }

        #endregion

        #region HelperMethods

        /// <summary>
        /// The setting holds folder URLs separated by ';': "/a/Docs;/b/Files" gives a blank entry
        /// followed by two entries whose text and value are each URL.
        /// </summary>
        private void FillDocumentLibraryLocations()
        {
            DvkSettingsRepository repository = new DvkSettingsRepository(_web);
            var locations = repository.GetSetting("DvkMoveToDocumentLibaryPaths");
            var locationsArray = locations.Split(';');

            // The blank entry means no folder is selected by default, which btnMove_Click rejects.
            ddlDocLibLocations.Items.Add(new ListItem("", ""));
            foreach (var location in locationsArray)
            {
                ddlDocLibLocations.Items.Add(new ListItem(location));
            }
        }

        /// <summary>
        /// Returns null for an empty field; a non-empty value that is not valid XML makes
        /// XElement.Parse throw.
        /// </summary>
        private static XElement GetItemValue(SPListItem item, string fieldName)
        {
            if (item[fieldName] != null)
            {
                return XElement.Parse(item[fieldName] as string);
            }

            return null;
        }

        /// <summary>
        /// The resource text is used as a format string, so the additional values fill its
        /// placeholders.
        /// </summary>
        private void ShowError(string error, params object[] additional)
        {
            lbErrorMessage.Text = string.Format(error, additional);
        }
        #endregion
    }
}
