/*
 * Layouts page that queues a DVK list item for processing again. After the user posts the
 * confirmation form, it sets the item's processing flags and a waiting-in-DHS status, then
 * redirects to the item's folder.
 */
namespace DVK.SP2007.Pages
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.WebControls;
    using Microsoft.SharePoint.Utilities;
    using DVK.SP2007.UniversalClient;

    public class ProcessAgain : LayoutsPageBase
    {
        protected EncodedLiteral EncodedLiteral1;
        protected EncodedLiteral EncodedLiteral2;
        protected EncodedLiteral Encodedliteral3;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The item is changed only when the user confirms on this page, with its form digest.
            if (!IsPostBack)
            {
                return;
            }
            SPUtility.ValidateFormDigest();
            string itemUrl = Request.Params["ItemUrl"];

            SPWeb web = SPContext.Current.Web;
            // Writes are allowed only around this update and are switched off again in the finally
            // block, even when the update fails.
            web.AllowUnsafeUpdates = true;
            try
            {
                SPListItem item = web.GetListItem(itemUrl);
                item["ToBeProcessed"] = true;
                item["StatusUpdateNeeded"] = true;
                item["SendingStatus"] = (int)DvkSendingStatus.WaitingInDHS;
                // The status text is looked up from resources for the same enum value, so the code
                // and the text stay consistent.
                item["SendingStatusText"] = new AspNetResourceManager().GetResourceBasedOnEnumElement<DvkSendingStatus>(DvkSendingStatus.WaitingInDHS);

                // Overwrites the current version instead of creating a new one.
                item.UpdateOverwriteVersion();
            }
            catch (System.Exception ex)
            {
                // The original exception is kept only as text in the message, and the redirect
                // below is reached only after a successful update.
                throw new DvkException(string.Format("ProcessAgain.aspx: Failed to update the item. Exception details: {0}", ex.ToString()));
            }
            finally
            {
                web.AllowUnsafeUpdates = false;
            }

            // Redirects to ItemUrl up to its last slash, which is the containing folder; for
            // example, "DvkOutbox/x.ddoc" leads to "DvkOutbox".
            SPUtility.Redirect(itemUrl.Substring(0, itemUrl.LastIndexOf('/')), SPRedirectFlags.Default, HttpContext.Current);

        }
    }
}
