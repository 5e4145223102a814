/*
 * Feature receiver that manages three timer jobs on the web application of the feature's site:
 * message archiving, send/receive, and organisation synchronisation. On activation it resolves a
 * web, deletes any jobs with the configured names, and then adds the jobs in a fixed order. Each
 * job gets its name and schedule from the feature definition's properties, plus the site URL and a
 * log level. Deactivation deletes the jobs by the same names. Jobs are matched by name across the
 * whole web application.
 */
using System.Collections.Generic;
using System.Diagnostics;
using DVK.SP2007.Constants;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace DVK.SP2007
{
    public class TimerJobsFeatureReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Each of these keys must be defined in the feature definition's properties, because every
        /// one is read and its Value used directly.
        /// </summary>
        private const string PropertySendReceiveJobTime = "SendReceiveJobTime";
        private const string PropertySynchronizeOrganisationsTime = "SynchronizeOrganisationsTime";
        private const string PropertySendReceiveJobName = "SendReceiveJobName";
        private const string PropertySynchronizeOrganisationsJobName = "SynchronizeOrganisationsJobName";
        private const string PropertyDvkMessagesArchiveJobTime = "DvkMessagesArchiveJobTime";
        private const string PropertyDvkMessagesArchiveJobName = "DvkMessagesArchiveJobName";

        /// <summary>
        /// This value is passed unchanged into every job's Properties under the same key.
        /// </summary>
        private const string PropertyLogSourceLevel = "LogSourceLevel";
        /// <summary>
        /// Set in FeatureActivated before any Add method runs; the Add methods depend on that order
        /// to get their titles.
        /// </summary>
        private JobsResourceManager _resourceManager;

        /// <summary>
        /// Occurs after a Feature is activated.
        /// </summary>
        /// <param name="properties"></param>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            Logger _logger = new Logger("TimerJobsFeatureReceiver", SourceLevels.Information);
            
            SPSite site = null;
            SPWeb web = null;
            try
            {
                // A site-scoped feature works on the site's root web; a web-scoped feature uses
                // the web itself.
                if (properties.Feature.Parent is SPSite)
                {
                    site = properties.Feature.Parent as SPSite;
                    web = site.RootWeb;
                }
                else if (properties.Feature.Parent is SPWeb)
                {
                    web = properties.Feature.Parent as SPWeb;
                }
                else
                {
                    // For any other scope nothing is created or deleted; the problem is only
                    // logged.
                    _logger.LogError(LoggerEvents.InvalidFeatureParent, "{0}: Scope '{1}' not supported.",
                                     properties.Feature.Parent, properties.Feature.Definition.Scope.ToString());
                    return;
                }

                FeatureReceiverHelper.CreateEventLogSource("TimerJobsFeatureReceiver");
                _logger.LogInformative("{0}: Successfully created eventlog source for '{1}'.", web.Url, "TimerJobsFeatureReceiver");

                _resourceManager = new JobsResourceManager();

                // Deleting first means each activation starts with no jobs of these names, so
                // reactivating replaces the jobs rather than adding more of them.
                DeleteJobs(properties, web, _logger);
                // There is no catch, so an exception in one Add call propagates and leaves the
                // jobs after it not added. Jobs already saved stay in place.
                AddArchiveDvkMessagesJob(properties.Definition.Properties, web);
                _logger.LogInformative("{0}: Successfully added ArchiveDvkMessagesJob.", web.Url);

                AddSendReceiveJob(properties.Definition.Properties, web);
                _logger.LogInformative("{0}: Successfully added SendReceiveJob.", web.Url);

                AddSynchronizeOrganisationsJob(properties.Definition.Properties, web);
                _logger.LogInformative("{0}: Successfully added SynchronizeOrganisationsJob.", web.Url);
            }
            finally
            {
                // The web and site belong to the feature parent, which the platform keeps using,
                // so they are not disposed here.
            }
        }

        /// <summary>
        /// Adds archiving job
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="web"></param>
        private void AddArchiveDvkMessagesJob(SPFeaturePropertyCollection properties, SPWeb web)
        {
            // The schedule text comes only from the feature property, so changing a schedule means
            // changing the feature definition and activating again.
            SPSchedule schedule = SPSchedule.FromString(properties[PropertyDvkMessagesArchiveJobTime].Value);

            // The job belongs to the web application, not to the site, so its name must be unique
            // within that web application.
            var timerJob = new DvkMessagesArchiveJob(properties[PropertyDvkMessagesArchiveJobName].Value, web.Site.WebApplication)
                               {
                                   Schedule = schedule,
                                   Title = _resourceManager.GetString("JobTitleMessageArchiving")
                               };
            // The site URL is stored on the job itself, because the job is defined at web
            // application level and not tied to one site.
            timerJob.Properties.Add("SiteUrl", web.Site.Url);
            timerJob.Properties.Add(PropertyLogSourceLevel, properties[PropertyLogSourceLevel].Value);

            // The event log source for this job is created before the job is saved.
            FeatureReceiverHelper.CreateEventLogSource("DVK.SP2007.DvkMessagesArchiving");
            // Update saves the job definition; until it runs, the job is not registered.
            timerJob.Update();
        }

        /// <summary>
        /// Adds synchronize organisations job
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="web"></param>
        private void AddSynchronizeOrganisationsJob(SPFeaturePropertyCollection properties, SPWeb web)
        {
            // Follows the same steps as the archiving job, with its own schedule, name, title and
            // event log source.
            SPSchedule schedule = SPSchedule.FromString(properties[PropertySynchronizeOrganisationsTime].Value);

            SynchronizeOrganisationsJob timerJob = new SynchronizeOrganisationsJob(properties[PropertySynchronizeOrganisationsJobName].Value, web.Site.WebApplication)
                                                       {
                                                           Schedule = schedule,
                                                           Title = _resourceManager.GetString("JobTitleSynchronizeOrganisations")
                                                       };
            timerJob.Properties.Add("SiteUrl", web.Site.Url);
            timerJob.Properties.Add(PropertyLogSourceLevel, properties[PropertyLogSourceLevel].Value);

            FeatureReceiverHelper.CreateEventLogSource("DVK.SP2007.SynchronizeOrganisationsJob");
            timerJob.Update();
        }

        /// <summary>
        /// Adds sending and receiving job
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="web"></param>
        private void AddSendReceiveJob(SPFeaturePropertyCollection properties, SPWeb web)
        {
            // Follows the same steps as the archiving job, with its own schedule, name, title and
            // event log source.
            SPSchedule schedule = SPSchedule.FromString(properties[PropertySendReceiveJobTime].Value);

            var timerJob = new SendReceiveJob(properties[PropertySendReceiveJobName].Value, web.Site.WebApplication)
                               {
                                   Schedule = schedule,
                                   Title = _resourceManager.GetString("JobTitleSendReceive")
                               };
            timerJob.Properties.Add("SiteUrl", web.Site.Url);
            timerJob.Properties.Add(PropertyLogSourceLevel, properties[PropertyLogSourceLevel].Value);

            FeatureReceiverHelper.CreateEventLogSource("DVK.SP2007.SendReceiveJob");
            timerJob.Update();
        }

        /// <summary>
        /// Occurs before a Feature is deactivated.
        /// </summary>
        /// <param name="properties"></param>
        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            // As on activation, a site-scoped feature uses the root web; the parent is not disposed.
            SPWeb web = properties.Feature.Parent as SPWeb ?? ((SPSite)properties.Feature.Parent).RootWeb;
            Logger _logger = new Logger("TimerJobsFeatureReceiver", SourceLevels.Information);

            // Uses the same name-based deletion as activation, so any job with a configured name
            // is removed from the web application.
            DeleteJobs(properties, web, _logger);
        }

        /// <summary>
        /// Only the job name is compared, so jobs with these names created from another site in the
        /// same web application are deleted too.
        /// </summary>
        private static void DeleteJobs(SPFeatureReceiverProperties properties, SPWeb web, Logger logger)
        {
            var jobNames = new List<string>(3)
                               {
                                   properties.Definition.Properties[PropertySendReceiveJobName].Value,
                                   properties.Definition.Properties[PropertySynchronizeOrganisationsJobName].Value,
                                   properties.Definition.Properties[PropertyDvkMessagesArchiveJobName].Value
                               };
            
            // Deletes our job's timerjobs.
            foreach (SPJobDefinition job in web.Site.WebApplication.JobDefinitions)
            {
                // List.Contains uses exact, case-sensitive string equality.
                if (jobNames.Contains(job.Name))
                {
                    // The message is logged before Delete runs, so it is written even if Delete
                    // then throws.
                    logger.LogInformative("{0}: Successfully deleted '{1}' timer job.", web.Url, job.Name);
                    job.Delete();
                }
            }
        }

        /// <summary>
        /// Occurs after a Feature is installed.
        /// </summary>
        /// <param name="properties"></param>
        public override void FeatureInstalled(SPFeatureReceiverProperties properties)
        {

        }
        
        /// <summary>
        /// Occurs when a Feature is uninstalled.
        /// </summary>
        /// <param name="properties"></param>
        public override void FeatureUninstalling(SPFeatureReceiverProperties properties)
        {

        }

    }
}
