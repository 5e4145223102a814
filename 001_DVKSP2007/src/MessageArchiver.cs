using System;
using Microsoft.SharePoint;
using DVK.SP2007.UniversalClient;
using DVK.SP2007.Resources;

namespace DVK.SP2007
{
    /// <summary>
    /// Functionality for creating and filling monthly folders (based on current month).
    /// </summary>
    public static class MessageArchiver
    {
        /// <summary>
        /// Returns the archive list's folder for the current month, creating it if it does not exist yet.
        /// </summary>
        /// <param name="web"></param>
        public static SPFolder AddOrGetMonthlyFolder(SPWeb web)
        {
            SPList inboxList = web.GetListFromUrl(web.Url + "/DvkArchive/Forms/AllItems.aspx");

            // Folder names are month then four-digit year, e.g. March 2024 gives "032024", and use
            // the server's local time.
            string currentMonthInDvkDatabaseFormat = DateTime.Now.ToString("MMyyyy");

            // Only direct subfolders of the list root are searched; a match must be exact,
            // including case.
            foreach (SPFolder folder in inboxList.RootFolder.SubFolders)
            {
                if (folder.Name == currentMonthInDvkDatabaseFormat)
                {
                    return folder;
                }
            }

            SPFolder createdFolder = inboxList.RootFolder.SubFolders.Add(currentMonthInDvkDatabaseFormat);
            return createdFolder;
        }

        public static void ArchiveItem(SPWeb web, SPFolder targetFolder, SPListItem itemToArchive)
        {
            // LastIndexOf keeps only the final extension: "a.b.txt" splits into "a.b" and ".txt";
            // a name without a dot gets the ID appended at the end.
            int extensionIndex = itemToArchive.Name.LastIndexOf('.');
            string archivableFileExtension = extensionIndex >= 0 ? itemToArchive.Name.Substring(extensionIndex) : string.Empty;
            string archivableFileName = extensionIndex >= 0 ? itemToArchive.Name.Remove(extensionIndex) : itemToArchive.Name;

            // The item ID goes between name and extension so archived copies of same-named files
            // never collide, e.g. "report.pdf" with ID 42 becomes "report_42.pdf" inside the month
            // folder.
            string targetUrl = string.Format("{0}/{1}/{2}_{3}{4}",
                                              web.Url, targetFolder.Url, archivableFileName, itemToArchive.ID, archivableFileExtension);

            try
            {
                itemToArchive.CopyTo(targetUrl);
                // Delete runs only after CopyTo succeeds, so a failed copy leaves the original in
                // place; a failed delete can leave both copies.
                itemToArchive.Delete();
            }
            catch (Exception e)
            {
                string message = string.Format("Failed to archive item (targetUrl={0}; itemToArchive={1}; itemId={2})\n",
                    targetUrl, itemToArchive.Name, itemToArchive.ID);
                throw new DvkException(message, e);
            }
        }

        public static void CheckOutboxAndMoveToHistory(SPWeb web, string targetUrl)
        {
            SPListItem checkable = null;
            // A lookup failure is treated the same as "no item at this URL", meaning there is
            // nothing in the way of the new file.
            try
            {
                checkable = web.GetListItem(targetUrl);
            }
            catch
            {
                return;
            }
            if (checkable == null)
            {
                return;
            }

            // The cast unboxes the field value directly, so the SendingStatus column must hold a
            // value boxed as DvkSendingStatus; a null or differently typed value throws here.
            DvkSendingStatus itemSendingStatus = (DvkSendingStatus)checkable["SendingStatus"];
            if (itemSendingStatus == DvkSendingStatus.Sent)
            {
                //if the item has already got the sending status "sent", move it to monthly folder
                SPFolder folder = AddOrGetMonthlyFolder(web);
                ArchiveItem(web, folder, checkable);
            }
            else
            {
                //if not, then it means that there is such file (with the same filename in target list) and the user should be
                //informed about this and not send the file
                if (itemSendingStatus == DvkSendingStatus.Canceled || itemSendingStatus == DvkSendingStatus.Waiting)
                {
                    throw new DvkException(DvkWeb.SendToDVK_ExceptionItemWithTheFilenameExists);
                }
            }
        }

        public static void CheckInboxAndMoveToHistory(SPWeb web, string targetUrl)
        {
            SPListItem checkable = null;
            try
            {
                // A lookup failure is treated the same as "no item at this URL".
                checkable = web.GetListItem(targetUrl);
            }
            catch
            {
                return;
            }
            if (checkable == null)
            {
                return;
            }
            // The "as int?" test is false for null or non-int values, so a missing id counts as
            // "not yet moved" and the method throws.
            if (checkable["DocumentLibraryItemId"] as int? > 0)
            {
                //if the item has already been moved to document library, move it to monthly folder
                SPFolder folder = AddOrGetMonthlyFolder(web);
                ArchiveItem(web, folder, checkable);
            }
            else
            {
                throw new DvkException(String.Format("{0}: Inbox list contains document with the same filename and " +
                                                     "which has not yet been moved to document library. Cannot accept " +
                                                     "a new file with the same name. (targetUrl: {1}, Name: {2})",
                                                     web.Url, targetUrl, checkable.Name));
            }
        }

    }
}
