/*
 * Builds and checks target URLs for message files stored in the DVK libraries. GetValidTargetUrl
 * is the entry point. CreateTargetUrl filters the title, prefixes it with the current time and
 * forces a .ddoc extension. CutTargetUrl shortens names over the limits, and a list query appends
 * a numeric suffix when a matching file already exists. The limits are 255 characters for the
 * whole URL and 127 for the part after the last slash.
 */
namespace DVK.SP2007
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Web;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Utilities;

    public class InboxOutboxItemHelper
    {
        public static string CreateTargetUrl(SPWeb web, string folderUrl, string filename)
        {
            // An empty title still yields a name, and since it does not end in .ddoc it becomes
            // "NoTitle.dvkmessage.ddoc" further down.
            if(string.IsNullOrEmpty(filename))
            {
                filename = "NoTitle.dvkmessage";
            }

            filename = CleanFilenameFromInvalidCharacters(web, filename);

            // The prefix holds hours and minutes, day of month and four-digit year, each part
            // followed by an underscore. The same title sent within the same minute therefore
            // gives the same URL, which the query in GetValidTargetUrl resolves with a suffix.
            string targetUrl = folderUrl + "/" + DateTime.Now.ToString("HHmm_ddyyyy_") + filename;

            // The check ignores case, so a name already ending in ".DDOC" is not given a second
            // extension.
            if(!targetUrl.EndsWith(".ddoc", StringComparison.OrdinalIgnoreCase))
            {
                targetUrl += ".ddoc";
            }
            return targetUrl;
        }

        private static string CleanFilenameFromInvalidCharacters(SPWeb web, string filename)
        {
            DvkSettingsRepository repository = new DvkSettingsRepository(web);

            // The setting is a comma-separated list of characters to drop; a null or empty value
            // returns the name unchanged.
            string filenameFilter = repository.QuerySetting("FilenameFilter");

            if (string.IsNullOrEmpty(filenameFilter))
            {
                return filename;
            }

            StringBuilder cleanFilename = new StringBuilder(filename.Length);

            string[] invalidCharacters = filenameFilter.Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            char[] filenameChars = filename.ToCharArray();

            foreach (char c in filenameChars)
            {
                // Each entry is compared with one character as a string, so only one-character
                // entries can match; for example, the filter "/,:" turns "a/b:c" into "abc".
                if(!invalidCharacters.Contains(c.ToString()))
                {
                    cleanFilename.Append(c);
                }
            }

            return cleanFilename.ToString();
        }

        public static bool IsValidTargetUrl(string targetUrl)
        {
            // Valid means at most 255 characters overall and at most 127 after the last slash.
            return !(IsTooLongTargetUrl(targetUrl) || IsTooLongFileName(targetUrl));
        }

        public static bool IsTooLongTargetUrl(string targetUrl)
        {
            return targetUrl.Length >= 256;
        }

        public static bool IsTooLongFileName(string targetUrl)
        {
            // With no slash LastIndexOf gives -1, so the whole string counts as the file name.
            var filename = targetUrl.Substring(targetUrl.LastIndexOf('/') + 1);
            return filename.Length >= 128;
        }

        public static string CutTargetUrl(string targetUrl, int index)
        {
            // The larger of the two excesses is the number of characters to remove. Example: a
            // 270-character URL whose name is 100 characters gives 15 and -27, so 15 characters
            // must go.
            int overflow = targetUrl.Length - 255;
            int fileNameOverflow = targetUrl.Substring(targetUrl.LastIndexOf('/') + 1).Length - 127;

            if(overflow < fileNameOverflow)
            {
                overflow = fileNameOverflow;
            }

            int cutpoint = targetUrl.LastIndexOf('/');

            if (overflow > 0 && cutpoint != -1)
            {
                string cuttable = targetUrl.Substring(cutpoint + 1);

                if (cuttable.Length >= overflow)
                {
                    int lengthOfIndexString = 0;
                    string stringIndex = string.Empty;
                    if(index > 0)
                    {
                        lengthOfIndexString = index.ToString().Length + 1;
                        stringIndex = "_" + index.ToString();
                    }
                    // Cuts off the excess plus room for ".ddoc" and for "_N", then appends both
                    // again. Example: 270 characters, overflow 15, index 2 gives Remove(248) +
                    // "_2" + ".ddoc", exactly 255 characters. An index of 0 or less reserves and
                    // appends no suffix.
                    targetUrl = targetUrl.Remove(targetUrl.Length - overflow - ".ddoc".Length - lengthOfIndexString) + stringIndex + ".ddoc";
                }
                else
                {
                    // When the name part is shorter than the excess, the folder path alone is too
                    // long and no cut of the name can help.
                    throw new DvkException("InboxOutboxItemHelper->CutTargetUrl: Cannot cut filename, because the filename is not long enough to make target path acceptable. Make your folders with shorter name.");
                }
            }
            return targetUrl;
        }

        public static string RemoveDateTimeFromTargetUrl(string targetUrl)
        {
            string fileName = targetUrl.Substring(targetUrl.LastIndexOf('/') + 1);
            // Assumes the name starts with the prefix from CreateTargetUrl; only the length of the
            // format string is used, so the first 12 characters are dropped whatever they are.
            fileName = fileName.Remove(0, "HHmm_ddyyyy_".Length);
            targetUrl = targetUrl.Substring(0, targetUrl.LastIndexOf('/') + 1) + fileName;

            return targetUrl;
        }

        public static string GetValidTargetUrl(SPWeb web, SPList list, string fileName)
        {
            string targetUrl = CreateTargetUrl(web, list.RootFolder.Url, fileName);
            int suffixIndex = -1;

            // The first cut passes -1, so no suffix space is reserved yet.
            if(!IsValidTargetUrl(targetUrl))
            {
                targetUrl = CutTargetUrl(targetUrl, suffixIndex);
            }
            try
            {
                // This is the name without folder and extension, used as the search text below.
                var filename = targetUrl.Remove(targetUrl.LastIndexOf('.')).Substring(targetUrl.LastIndexOf('/') + 1);
                SPQuery spQuery = new SPQuery();
                // Matches names containing the base, or the base with its last two or three
                // characters removed. The shorter forms also find names that CutTargetUrl
                // shortened to fit "_N" or "_NN". Results are newest first and limited to one row.
                spQuery.Query =
                        @"<Where>
                          <Or>
                          <Or>
                          <Contains>
                             <FieldRef Name='FileLeafRef' />
                             <Value Type='File'>" + SPEncode.HtmlEncode(filename) + @"</Value>
                          </Contains>
                          <Contains>
                             <FieldRef Name='FileLeafRef' />
                             <Value Type='File'>" + SPEncode.HtmlEncode(filename.Remove(filename.Length - 2)) + @"</Value>
                          </Contains>
                          </Or>
                          <Contains>
                             <FieldRef Name='FileLeafRef' />
                             <Value Type='File'>" + SPEncode.HtmlEncode(filename.Remove(filename.Length - 3)) + @"</Value>
                          </Contains>
                        </Or>
                        </Where>
                        <OrderBy>
                            <FieldRef Name='Created' Ascending='False' />
                        </OrderBy>";

                spQuery.RowLimit = 1;

                var existingItems = list.GetItems(spQuery);

                if (existingItems.Count > 0)
                {
                    var lastItemCreated = existingItems[0];
                    // Takes the text between the last underscore and the extension. Example:
                    // "..._Report_3.ddoc" gives 3, so the new URL ends "_Report_4.ddoc". A name
                    // without a numeric tail, such as "..._Report.ddoc", gives 0, so "_1" is used.
                    var existingFilename = lastItemCreated.Name.Remove(lastItemCreated.Name.LastIndexOf('.')).Substring(lastItemCreated.Name.LastIndexOf('_') + 1);

                    if(!int.TryParse(existingFilename, out suffixIndex))
                    {
                        suffixIndex = 0;
                    }
                    targetUrl = targetUrl.Remove(targetUrl.LastIndexOf('.')) + "_" + ++suffixIndex + ".ddoc";
                }
            }
            catch (Exception e)
            {
                // A failed query or name parse is reported as a DvkException carrying the original
                // exception.
                throw new DvkException("Failed to validate targetUrl. Couldnt query list for existing items with same targeturl.", e);
            }

            // The added suffix can push the URL over a limit again; cutting with suffixIndex keeps
            // "_N" and shortens the text before it instead.
            if(!IsValidTargetUrl(targetUrl))
            {
                targetUrl = CutTargetUrl(targetUrl, suffixIndex);
            }

            return targetUrl;
        }
    }
}
