/*
 * Runs when the feature is activated. It registers three event log sources and, if the feature's
 * parent is a site collection, copies global resources under the web application through
 * GlobalResourcesManager. Deactivation, installation and uninstallation do nothing.
 */
namespace DVK.SP2007
{
    using System.Diagnostics;
    using System.Web;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.Administration;
    using Microsoft.SharePoint.Utilities;
    using Microsoft.SharePoint.WebPartPages;

    public class DvkFeatureReceiver : SPFeatureReceiver
    {
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // The sources are registered first because the Logger created below writes under one
            // of these names.
            FeatureReceiverHelper.CreateEventLogSource("DVK.SP2007");
            FeatureReceiverHelper.CreateEventLogSource("DVK.SP2007.DvkFeatureReceiver");
            FeatureReceiverHelper.CreateEventLogSource("DVK.SP2007.GlobalResourcesManager");

            Logger logger = new Logger("DVK.SP2007.DvkFeatureReceiver", SourceLevels.Information);

            SPSite topSite = properties.Feature.Parent as SPSite;
            // Any other parent is logged as an error and the method returns normally, so
            // activation is not failed but no resources are copied.
            if (topSite == null)
            {
                logger.LogError(LoggerEvents.InvalidFeatureParent, "Invalid parent. Must be SPSite (scope='Site'). Is of type '{0}'.",
                    properties.Feature.Parent.GetType().ToString());
                return;
            }

            GlobalResourcesManager resourcesManager = new GlobalResourcesManager(topSite);
            resourcesManager.CopyResourcesUnderWebApp();
        }

        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
        }

        public override void FeatureInstalled(SPFeatureReceiverProperties properties) { }

        public override void FeatureUninstalling(SPFeatureReceiverProperties properties) { }
    }
}
