/*
 * Moves old DVK messages into a monthly archive folder as a SharePoint timer job that runs against
 * one site. Execute builds a logger from the job's Properties, opens the site named by the
 * "SiteUrl" property and gets the target folder once. It reads the age limit in days from the DVK
 * settings list and archives the inbox and then the outbox, passing both the same cutoff date.
 * Errors on single items are logged and skipped, while any other failure ends the run and is
 * logged by Execute, which always logs the elapsed time.
 */
using System;

using System.Linq;
using static DVK.SP2007.Constants.Fields;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;
using System.Diagnostics;

namespace DVK.SP2007
{
    public class DvkMessagesArchiveJob : SPJobDefinition
    {
        private const string LogTypeDvkArchiving = "DVK.SP2007.DvkMessagesArchiving";

        private Logger _logger;

        /// <summary>
        /// Parameterless constructor that SharePoint uses when it loads the persisted job
        /// definition.
        /// </summary>
        public DvkMessagesArchiveJob()
            : base()
        {
          
        }

        public DvkMessagesArchiveJob(string jobName, SPService service, SPServer server, SPJobLockType lockType)
            : base(jobName, service, server, lockType)
        {
          
        }

        /// <summary>
        /// SPJobLockType.Job lets only one server in the farm run the job for each scheduled run.
        /// </summary>
        public DvkMessagesArchiveJob(string jobName, SPWebApplication webApplication)
            : base(jobName, webApplication, null, SPJobLockType.Job)
        {
           
        }

        public override void Execute(Guid targetInstanceId)
        {
            // The logger is rebuilt on every run from the job's Properties, so later helpers in
            // the class depend on Execute having set it first.
            _logger = JobHelper.GetLoggerForSPJob(LogTypeDvkArchiving, Properties);

            _logger.LogInformative(
                "{0}: Logger is logging on {1} level.",
                LogTypeDvkArchiving,
                _logger.Switch.Level.ToString());

            Stopwatch sw = new Stopwatch();
            sw.Start();

            base.Execute(targetInstanceId);

            try
            {
                // Any exception from here on, including a missing or bad site URL, is caught below
                // so the timer service sees a completed run.
                var siteUrl = Properties["SiteUrl"] as string;

                using (var site = new SPSite(siteUrl))
                using (var web = site.RootWeb)
                {
                    // A single monthly folder is shared by both passes, so received and sent items
                    // archived in one run land in the same place.
                    var targetFolder = MessageArchiver.AddOrGetMonthlyFolder(web);
                    var daysToArchive = GetArchiveItemsOlderThanInDays(web);
                    // Example: a limit of 30 days on a run at 12:00 on the 31st gives a cutoff of
                    // 12:00 on the 1st, and only items modified before it qualify.
                    DateTime? archiveDate = DateTime.Now.Subtract(TimeSpan.FromDays(daysToArchive));
                    // The inbox is handled first. An exception other than DvkException there skips
                    // the outbox pass for this run.
                    ArchiveReceived(web, targetFolder, archiveDate);
                    ArchiveSent(web, targetFolder, archiveDate);
                }
            }
            catch (Exception exc)
            {
                _logger.LogError(0, exc, "Message archiving was interrupted.");
            }

            finally
            {
                sw.Stop();
                _logger.LogInformative("Job last runtime: {0} ms.", sw.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Returns Error unless the "LogSourceLevel" property names a SourceLevels member exactly.
        /// "Warning" gives Warning, but "warning" gives Error because the name check is
        /// case-sensitive.
        /// </summary>
        private SourceLevels GetLoggingLevel()
        {
          var loggingLevel = SourceLevels.Error;
          var logSourceLevel = Properties["LogSourceLevel"] as string;

          if (!string.IsNullOrEmpty(logSourceLevel) && Enum.GetNames(typeof(SourceLevels)).Contains(logSourceLevel))
          {
            loggingLevel = (SourceLevels)Enum.Parse(typeof (SourceLevels), logSourceLevel);
          }

          return loggingLevel;
        }

        private void ArchiveSent(SPWeb web, SPFolder targetFolder, DateTime? lessThanDate)
        {
            var outboundMessages = web.GetListFromUrl(web.Url + "/DvkOutbox/Forms/AllItems.aspx");
            var outboundMessagesQuery = new SPQuery();
            // At most 500 items are archived per run, and the rest wait for later runs.
            outboundMessagesQuery.RowLimit = 500;
            // CAML filter that keeps items whose Modified date is before the cutoff, written as an
            // ISO 8601 string.
            outboundMessagesQuery.Query =
                @"<Where><Lt><FieldRef Name='Modified' /><Value Type='DateTime'>"
                +  DVK.SP2007.UniversalClient.XmlHelper.GetISO8601DateTime(lessThanDate) + "</Value></Lt></Where>";
            var outboundMessageCollection = outboundMessages.GetItems(outboundMessagesQuery);
            _logger.LogInformative("{0}: Archiving sent items. Items to move: '{1}'", web.Url, outboundMessageCollection.Count);

            // The try block is the loop body, so one item's DvkException is logged and the loop
            // moves on. Other exception types end the whole pass.
            foreach (SPListItem message in outboundMessageCollection)
            try
            {
              MessageArchiver.ArchiveItem(web, targetFolder, message);
            }
            catch (DvkException exc)
            {
              _logger.LogError(LoggerEvents.ArchivingMessageFailed, exc, "{0}: Failed to archive sent item with Id: {1}, Name: {2}, Source: {3}, Target: {4}.", 
                web.Url, message.ID, message.Name, message.Url, targetFolder);
            }
        }

        /// <summary>
        /// Same steps as ArchiveSent, but for the inbox list.
        /// </summary>
        private void ArchiveReceived(SPWeb web, SPFolder targetFolder, DateTime? lessThanDate)
        {
            var inboundMessages = web.GetListFromUrl(web.Url + "/DvkInbox/Forms/AllItems.aspx");
            var inboundMessagesQuery = new SPQuery();
            inboundMessagesQuery.RowLimit = 500;
            inboundMessagesQuery.Query =
                @"<Where><Lt><FieldRef Name='Modified' /><Value Type='DateTime'>"
                +  DVK.SP2007.UniversalClient.XmlHelper.GetISO8601DateTime(lessThanDate) + "</Value></Lt></Where>";
            var inboundMessageCollection = inboundMessages.GetItems(inboundMessagesQuery);
            _logger.LogInformative("{0}: Archiving received items. Items to move: '{1}'", web.Url, inboundMessageCollection.Count);

            foreach (SPListItem message in inboundMessageCollection)
            try
            {
              MessageArchiver.ArchiveItem(web, targetFolder, message);
            }
            catch (DvkException exc)
            {
              _logger.LogError(LoggerEvents.ArchivingMessageFailed, exc, "{0}: Failed to archive received item with Id: {1}, Name: {2}, Source: {3}, Target: {4}.", 
                web.Url, message.ID, message.Name, message.Url, targetFolder);
            }
        }

        private int GetArchiveItemsOlderThanInDays(SPWeb web)
        {
            int days;
            var repository = new DvkSettingsRepository(web);
            string daysString = repository.QuerySetting("ArchiveItemsOlderThanInDays");
            // A missing or non-numeric setting falls back to 30 days. A value of "-5" gives a
            // cutoff 5 days in the future, so every item modified before then qualifies.
            return Int32.TryParse(daysString, out days) ? days : 30;
        }
    }
}
