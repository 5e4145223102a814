/*
 * Copies every file matching FileSearchPattern from the SharePoint setup Resources folder into the
 * App_GlobalResources folder of each IIS zone of the site's web application. Existing files are
 * overwritten. One try block wraps the whole loop, so the first failure stops the remaining zones.
 * It is logged together with the last source and destination paths.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;

namespace DVK.SP2007
{
    /// <summary>
    /// Class responsible for copying resources under app_globalresources folders.
    /// </summary>
    public class GlobalResourcesManager
    {
        private readonly SPSite _site;
        private readonly Logger _logger;
        /// <summary>
        /// These three public fields can be changed after construction, but they only affect a copy
        /// started after the change.
        /// </summary>
        public string FileSearchPattern = "Dvk*.resx";
        public string ResourcesFilepathPart = "Resources";
        public string GlobalResourcesFilepathPart = "App_GlobalResources";

        public GlobalResourcesManager(SPSite site)
        {
            _site = site;
            _logger = new Logger("DVK.SP2007.GlobalResourcesManager", SourceLevels.Information);
        }

        /// <summary>
        /// Copies resources from 12 folder to every web application's app_globalresources folders.
        /// </summary>
        public void CopyResourcesUnderWebApp()
        {
            // Both paths start out empty so the error log always has a value, even when the
            // failure happens before the first zone is reached.
            string sourceFilepath = string.Empty;
            string destinationFilepath = string.Empty;

            try
            {
                SPWebApplication webapp = _site.WebApplication;

                // Each zone (for example Default or Intranet) may have its own IIS directory, so
                // the files are copied once per zone.
                foreach (SPUrlZone zone in webapp.IisSettings.Keys)
                {
                    SPIisSettings settings = webapp.IisSettings[zone];

                    // The source is the same for every zone; only the destination depends on the
                    // zone's settings.
                    sourceFilepath = SPUtility.GetGenericSetupPath(ResourcesFilepathPart);
                    destinationFilepath = Path.Combine(settings.Path.ToString(), GlobalResourcesFilepathPart);

                    string[] files = Directory.GetFiles(sourceFilepath, FileSearchPattern);

                    foreach (string file in files)
                    {
                        string fileName = Path.GetFileName(file);
                        // Overwrite is true, so running this again replaces files copied earlier
                        // instead of throwing on existing names.
                        File.Copy(file, Path.Combine(destinationFilepath, fileName), true);
                    }

                    _logger.LogInformative("{0}: Found '{1}' RESX files. Source: {2}, Destination: {3}",
                                           _site.Url, files.Length, sourceFilepath, destinationFilepath);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(LoggerEvents.FailedToCopyResourcesToWebApp, ex, "{0}: Failed to copy resx files. Source: {1}, destination: {2}.",
                                 _site.Url, sourceFilepath, destinationFilepath);
            }
        }
    }
}
