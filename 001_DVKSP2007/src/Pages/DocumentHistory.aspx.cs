/*
 * Layouts page listing where a document was sent and where it was received from. Page_Load
 * resolves the item from the ItemUrl parameter on every request. On the first load it queries the
 * outbox, inbox and archive libraries for message entries that point to the item's ID, adds
 * archived entries to the sent or received set by content type, and binds two repeaters. The
 * public Get* methods format single repeater entries, and btnOK_Click returns to the item's list.
 */
namespace DVK.SP2007.Pages
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Xml.Linq;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Utilities;
    using Microsoft.SharePoint.WebControls;

    using DVK.SP2007.UniversalClient;

    public class DocumentHistory : LayoutsPageBase
    {
        protected EncodedLiteral EncodedLiteral1;
        protected EncodedLiteral EncodedLiteral2;
        protected Label lbErrorMessage;
        protected EncodedLiteral EncodedLiteral3;
        protected EncodedLiteral EncodedLiteral4;
        protected Label lblDocName;
        protected EncodedLiteral EncodedLiteral5;
        protected Label lblDocUrl;
        protected Label PageDocumentHistorySendHistoryHeader;
        protected EncodedLiteral EncodedLiteral6;
        protected EncodedLiteral EncodedLiteral7;
        protected EncodedLiteral EncodedLiteral8;
        protected EncodedLiteral EncodedLiteral13;
        protected Repeater rptSentMessages;
        protected Label PageDocumentHistoryRecieveHistoryHeader;
        protected EncodedLiteral EncodedLiteral9;
        protected EncodedLiteral EncodedLiteral10;
        protected EncodedLiteral EncodedLiteral11;
        protected EncodedLiteral EncodedLiteral12;
        protected Repeater rptReceivedMessages;
        protected PlaceHolder Placeholder1;
        protected Button btnOk;
        protected FormDigest FormDigest1;

        private SPListItem _item;
        protected SPWeb _web;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            string itemUrl = Request.Params["ItemUrl"];
            _web = SPContext.Current.Web;
            // The item is loaded on postbacks too, because btnOK_Click needs its parent list.
            _item = _web.GetListItem(itemUrl);

            if (!IsPostBack)
            {

                lblDocName.Text = SPHttpUtility.HtmlEncode(_item.Name);
                lblDocUrl.Text = SPHttpUtility.HtmlEncode(itemUrl);

                // The three libraries are found by fixed URLs under the current web, so they must
                // exist with these names.
                SPList outbox = _web.GetListFromUrl(_web.Url + "/DvkOutbox/Forms/AllItems.aspx");
                SPList inbox = _web.GetListFromUrl(_web.Url + "/DvkInbox/Forms/AllItems.aspx");
                SPList archive = _web.GetListFromUrl(_web.Url + "/DvkArchive/Forms/AllItems.aspx");

                var outboxItems = GetItems(outbox);
                var inboxItems = GetItems(inbox);
                var archiveItems = GetItems(archive);

                // Each library's content type is picked as the best match for a fixed id, and
                // archived entries are later sorted by the names of these two types.
                SPContentType outMessageAttachmentGroupContentType = outbox.ContentTypes[outbox.ContentTypes.BestMatch(new SPContentTypeId("0x010100BA8F1926190B40C0A02ECC093F1C13F9"))];
                SPContentType inMessageAttachmentGroupContentType = inbox.ContentTypes[inbox.ContentTypes.BestMatch(new SPContentTypeId("0x010100155266E136E64E96882E778E4F5549B1"))];

                // Archived entries are appended after the live ones, so each repeater lists
                // current messages first and archived ones after.
                MergeItems(outboxItems, archiveItems, outMessageAttachmentGroupContentType);
                MergeItems(inboxItems, archiveItems, inMessageAttachmentGroupContentType);

                rptSentMessages.DataSource = outboxItems;
                rptSentMessages.DataBind();

                rptReceivedMessages.DataSource = inboxItems;
                rptReceivedMessages.DataBind();
            }
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            SPUtility.Redirect(_item.ParentList.DefaultViewUrl, SPRedirectFlags.Default, Context);
        }

        /// <summary>
        /// Adds each archived entry whose content type name equals the given type's name; the
        /// comparison is by name only and is case-sensitive.
        /// </summary>
        private void MergeItems(List<SPListItem> items, List<SPListItem> archivedItems, SPContentType contentType)
        {
            foreach(SPListItem item in archivedItems)
            {
                if(item.ContentType.Name.Equals(contentType.Name))
                {
                    items.Add(item);
                }
            }
        }

        /// <summary>
        /// Finds entries whose DocumentLibraryItemId equals the viewed item's numeric ID, searching
        /// subfolders too, with at most 100 rows per library.
        /// </summary>
        private List<SPListItem> GetItems(SPList list)
        {
            List<SPListItem> items = new List<SPListItem>();

            SPQuery spQuery = new SPQuery();
            spQuery.RowLimit = 100;
            spQuery.ViewAttributes = "Scope=\"Recursive\"";
            spQuery.Query = "<Where><Eq><FieldRef Name='DocumentLibraryItemId' /><Value Type='Integer'>"
                                        + _item.ID + "</Value></Eq></Where>";

            SPListItemCollection spListItemCollection = list.GetItems(spQuery);

            foreach (SPListItem item in spListItemCollection)
            {
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// Builds the display form link from the first segment of the item's URL. Example: URL
        /// "DvkArchive/Folder/x.ddoc" with ID 7 gives the web URL +
        /// "/DvkArchive/Forms/DispForm.aspx?ID=7".
        /// </summary>
        public string GetItemLink(object dataItem)
        {
            SPListItem item = dataItem as SPListItem;
            string list = item.Url.Split('/')[0];

            string ret = _web.Url + "/" + list + "/Forms/DispForm.aspx?ID=" + item.ID;
            return ret;
        }

        /// <summary>
        /// Non-string values and empty text both give an empty string, so callers never receive
        /// null.
        /// </summary>
        public string GetMetadata(SPListItem item, string fieldName)
        {
            if (item == null)
            {
                return string.Empty;
            }
            
            string s = item[fieldName] as string;

            if (!string.IsNullOrEmpty(s))
            {
                return s;
            }

            return string.Empty;
        }

        /// <summary>
        /// Overload for repeater data items; anything that is not an SPListItem becomes null and
        /// yields an empty string.
        /// </summary>
        public string GetMetadata(object dataItem, string fieldName)
        {
            return GetMetadata(dataItem as SPListItem, fieldName);
        }

        /// <summary>
        /// Only DateTime values are shown, formatted with the current culture's short date pattern.
        /// </summary>
        public string GetMetadataDate(object dataItem, string fieldName)
        {
            SPListItem item = dataItem as SPListItem;

            System.Nullable<DateTime> d = item[fieldName] as System.Nullable<DateTime>;
            if (d != null)
            {
                return d.Value.ToShortDateString();
            }

            return string.Empty;
        }

        public string GetSenderInfo(object dataItem)
        {
            SPListItem item = dataItem as SPListItem;
            string senderOrgName = GetMetadata(item, "SenderOrganisationName");
            string senderPersonName = GetMetadata(item, "SenderPersonName");
            // The separator is always added, so an entry with neither name shows ", ".
            return senderOrgName + ", " + senderPersonName;   
        }

        /// <summary>
        /// Parses the item's DvkMetaXml and writes one "Organisation, First Last; " part per
        /// addressee.
        /// </summary>
        public string GetRecipientsInfo(object dataItem)
        {
            SPListItem item = dataItem as SPListItem;
            string dvkMetaXML = GetMetadata(item, "DvkMetaXml");
            StringBuilder sb = new StringBuilder(50);

            try
            {
                DvkMetaXmlPart metaXmlPart = new DvkMetaXmlPart(XElement.Parse(dvkMetaXML));
                List<XElement> recipients = metaXmlPart.GetAddressees();

                foreach (XElement recipient in recipients)
                {
                    // Single requires exactly one element of each kind under the addressee; a
                    // missing or repeated element throws and is handled below.
                    XElement person_firstname = recipient.Descendants(DvkMetaXmlPart.ElementNamePersonFirstname).Single();
                    XElement person_surname = recipient.Descendants(DvkMetaXmlPart.ElementNamePersonSurname).Single();
                    XElement organisationName = recipient.Descendants(DvkMetaXmlPart.ElementNameOrganisationName).Single();
                    
                    sb.AppendFormat("{0}, {1} {2}; ", organisationName.Value, person_firstname.Value, person_surname.Value);
                }
            }
            catch (Exception ex)
            {
                // The error goes to lbErrorMessage, and the parts built before the failure are
                // still returned. An empty DvkMetaXml fails to parse and ends up here.
                lbErrorMessage.Text = string.Format(Resources.DvkWeb.DocumentHistory_ErrorRecipientsInfoLoadFailed, ex.ToString());
            }

            return sb.ToString();
        }
    }
}
