using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace DVK.SP2007
{
    /// <summary>
    /// Provides functionality for sending outbox messages and mapping incoming messages to document libraries.
    /// </summary>
    public class SendReceiveJob : SPJobDefinition
    {
        private IDvkResourceManager _resourceManager;
        private Logger _logger;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SendReceiveJob"/> class.
        /// </summary>
        /// <remarks>
        /// This method should not be called within user code.It is called only during SPJobDefinition deserialization.
        /// </remarks>
        public SendReceiveJob()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SendReceiveJob"/> class.
        /// </summary>
        /// <remarks>
        /// Constructor used to create a job instance.
        /// </remarks>
        public SendReceiveJob(string jobName, SPService service, SPServer server, SPJobLockType lockType)
            : base(jobName, service, server, lockType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SendReceiveJob"/> class.
        /// </summary>
        /// <remarks>
        ///  Constructor used to create a job instance for service application.
        /// </remarks>
        public SendReceiveJob(string jobName, SPWebApplication webApplication)
            : base(jobName, webApplication, null, SPJobLockType.Job)
        {
        }

        #endregion

        #region SPJobDefinition

        /// <summary>
        /// When overridden in a derived class, defines what happens when the job definition target executes.
        /// </summary>
        /// <param name="targetInstanceId">The unique identifier of the job target.</param>
        public override void Execute(Guid targetInstanceId)
        {
            // The logger is built from the job's stored Properties on each run, so a change in
            // logging level takes effect on the next run.
            _logger = JobHelper.GetLoggerForSPJob("DVK.SP2007.SendReceiveJob", Properties);

            _logger.LogInformative("{0}: Logger is logging on {1} level.", "DVK.SP2007.SendReceiveJob", _logger.Switch.Level.ToString());

            Stopwatch stopwatch = new Stopwatch();

            stopwatch.Start();
            base.Execute(targetInstanceId);
            _resourceManager = new JobsResourceManager();
            
            try
            {
                var url = Properties["SiteUrl"] as string;

                using (SPSite spsite = new SPSite(url))
                {
                    using (SPWeb web = spsite.RootWeb)
                    {
                        _logger.LogInformative("{0}: Started job.", web.Url);

                        var repository = new DvkSettingsRepository(web);
                        var connectionstring = repository.QuerySetting("DvkUKDatabaseConnectionString");

                        // Only a missing setting stops the run here; an empty string goes on to
                        // the DAO.
                        if (connectionstring == null)
                        {
                            _logger.LogError(LoggerEvents.ConnectionStringIsNotConfigured,
                                "{0}: ConnectionString is null.", web.Url);

                            return;
                        }

                        // Status updates run before sending. Items sent in this run set
                        // StatusUpdateNeeded and are therefore first checked on the next run.
                        UpdateSentDocuments(web, connectionstring);
                        ReceiveDocuments(web, connectionstring);
                        SendDocuments(web, connectionstring);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(LoggerEvents.UnhandledExceptionEncountered, ex, "SendReceive was interrupted.");
            }
            finally
            {
                stopwatch.Stop();

                _logger.LogInformative("Job last runtime: {0} ms.", stopwatch.ElapsedMilliseconds);
            }
        }
        #endregion


        /// <summary>
        /// Receives new messages and writes them to document libraries.
        /// </summary>
        /// <param name="web">The web.</param>
        /// <param name="connectionstring">The connectionstring.</param>
        private void ReceiveDocuments(SPWeb web, string connectionstring)
        {
            _logger.LogInformative("{0}:ReceiveDocuments started", web.Url);
            var inboxList = web.GetListFromUrl(web.Url + "/DvkInbox/Forms/AllItems.aspx");
            // The inbox's content type that best matches this id is used, so inboxes with a child
            // of that type also work.
            var contentTypeId = inboxList.ContentTypes.BestMatch(new SPContentTypeId("0x010100155266E136E64E96882E778E4F5549B1"));

            using (var dao = new UniversalClient.DataAccess.UniversalClientDao(connectionstring))
            {
                IList<UniversalClient.IDvkMessage> incomingMessages = new List<UniversalClient.IDvkMessage>();

                try
                {
                    incomingMessages = dao.GetIncomingMessages();
                }
                catch (Exception ex)
                {
                    _logger.LogError(LoggerEvents.ReceiveDocumentFailed, "{0}: Failed to get incoming messages for processing. Exception details: {1}.", web.Url, ex.ToString());
                    // The run still goes on to sending, because Execute calls SendDocuments after
                    // this returns.
                    return; // no reason to go further, if incoming messages can't be read from UK database
                }

                _logger.LogInformative("{0}: Incoming messages to process: {1}.", web.Url, incomingMessages.Count);

                // Start processing one incoming message, before proceeding to the next one.
                // Message in database will be updated, so it will be removed from database query results next time,
                // if reference for local item is written. Otherwise job would process the same message over and over again.
                // That is why processing item should be updated be think about what to do in case of failures.
                foreach (var incomingMessage in incomingMessages)
                {
                    SPListItem destinationListItem = null;
                    try
                    {
                        var validTargetUrl = InboxOutboxItemHelper.GetValidTargetUrl(web, inboxList, incomingMessage.Title);
                        var metadata = new Hashtable { { "ContentTypeId", contentTypeId.ToString() } };
                        // Overwrite is on, so GetValidTargetUrl decides whether an existing file
                        // with that name is kept.
                        var newFile = inboxList.RootFolder.Files.Add(validTargetUrl, incomingMessage.DataXml.SignedDocInBytes, metadata, true);

                        // item of newly created document library .
                        destinationListItem = newFile.Item;
                        
                        var incomingMessageMapper = new IncomingMessageToListitemMapper(incomingMessage, destinationListItem, _resourceManager);

                        destinationListItem = incomingMessageMapper.Map();

                        // The DVK database is updated only after the item is saved, so a crash in
                        // between leaves the message to be received again.
                        destinationListItem.UpdateOverwriteVersion();

                        // update dvk database with new local message information - database would then not contain unprocessed incoming message

                        dao.UpdateMessageLocalItemReference(incomingMessage, destinationListItem.ID);
                    }
                    catch (Exception ex)
                    {
                        // Log error and....
                        _logger.LogError(LoggerEvents.ReceiveDocumentFailed, ex, "{0}: DvkMessageId={1}, Title={2}.", web.Url, incomingMessage.Id, incomingMessage.Title);

                        // if item was create, it has to be deleted.
                        if (destinationListItem != null)
                        {
                            // The file created by the upload is removed, so a failed message
                            // leaves no partial inbox entry.
                            destinationListItem.Delete();
                        }

                        // ... and update the information of incoming message in DVK database.
                        dao.UpdateMessageLocalItemReference(incomingMessage, 0);
                    }
                }
            }
            _logger.LogInformative("{0}: ReceiveDocuments ended.", web.Url);
        }

        /// <summary>
        /// Sends items in the outbox which have yet to be send.
        /// </summary>
        private void SendDocuments(SPWeb web, string connectionstring)
        {
            _logger.LogInformative("{0}: SendDocuments started.", web.Url);
            var sentList = web.GetListFromUrl(web.Url + "/DvkOutbox/Forms/AllItems.aspx");
            var query = new SPQuery();

            // At most 100 outbox items are sent per run; the rest wait for later runs.
            query.RowLimit = 100;
            query.Query = "<Where><Eq><FieldRef Name='ToBeProcessed' /><Value Type='Boolean'>" + 1 + "</Value></Eq></Where>";

            var unprocessedMessages = sentList.GetItems(query);

            _logger.LogInformative("{0}: Items to send: {1}.", web.Url, unprocessedMessages.Count);
            
            if (unprocessedMessages.Count == 0)
            {
                return;
            }

            // Start processing one item, before proceeding to the next one.
            // Message in database will be updated, so it will be removed from database query results
            // when message id is written to source list item.
            foreach (SPListItem item in unprocessedMessages)
            {
                try
                {
                    // A new connection is opened for each item, so one failed item does not affect
                    // the others.
                    using (var dao = new UniversalClient.DataAccess.UniversalClientDao(connectionstring))
                    {
                        var outgoingMessageMapper = new OutgoingMessageToDvkMessageMapper(item, _resourceManager);
                        var dvkMessage = outgoingMessageMapper.Map();

                        dao.AddMessage(dvkMessage);

                        _logger.LogInformative("{0}: Message added for sending. Message Id: {1}", web.Url, dvkMessage.Id);

                        // If AddMessage succeeded but this Update fails, ToBeProcessed stays true
                        // and the item is sent again on the next run.
                        item["UkMessageId"] = dvkMessage.Id;
                        item["SendingStatus"] = (int)dvkMessage.SendingStatus;
                        item["SendingStatusText"] = _resourceManager.GetResourceBasedOnEnumElement(dvkMessage.SendingStatus);
                        item["ToBeProcessed"] = false;
                        item["StatusUpdateNeeded"] = true;
                        item.Update();
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(LoggerEvents.SendDocumentFailed, ex, "{0}: Item sending failed (ItemId={1}, Name={2}).", web.Url, item.ID, item.Name);
                }
            }
            _logger.LogInformative("{0}: SendDocuments ended.", web.Url);
        }


        /// <summary>
        /// Updates the items in the outbox that have been sent.
        /// </summary>
        private void UpdateSentDocuments(SPWeb web, string connectionString)
        {
            _logger.LogInformative("{0}: UpdateSentDocuments started.", web.Url);
            var sentList = web.GetListFromUrl(web.Url + "/DvkOutbox/Forms/AllItems.aspx");
            var query = new SPQuery();

            // At most 100 items have their status checked per run.
            query.RowLimit = 100;
            query.Query = "<Where><Eq><FieldRef Name='StatusUpdateNeeded' /><Value Type='Boolean'>" + 1 + "</Value></Eq></Where>";

            var sentItems = sentList.GetItems(query);

            if (sentItems.Count == 0)
            {
                return;
            }

            foreach (SPListItem item in sentItems)
            {
                var ukMessageId = (int?)-1;
                try
                {
                    ukMessageId = item["UkMessageId"] as int?;

                    // -1 and null both mean the item was never handed to DVK, so there is nothing
                    // to query.
                    if (!ukMessageId.HasValue || (ukMessageId.HasValue && ukMessageId.Value == -1))
                    {
                        _logger.LogInformative(
                                  "{0}: UpdateSentDocuments skipped because items message id was missing (-1 or null). Item id: {1}, name: {2}.", web.Url,
                                  item.ID, item.Name);

                        continue;
                    }

                    var statusUpdateRequired = false;

                    UniversalClient.DvkSendingStatus outUkSendingStatus;
                    UniversalClient.DvkFault outUkFault;

                    using (var dao = new UniversalClient.DataAccess.UniversalClientDao(connectionString))
                    {
                        dao.UpdateSentMessageStatus(ukMessageId.Value, out outUkSendingStatus, out outUkFault);
                    }

                    var fault = item["Fault"] as string;
                    var newFault = outUkFault == null ? string.Empty : outUkFault.ToString();

                    _logger.LogInformative("{0}: UpdateSentDocuments - new sendingstatus: '{1}', '{2}'; new fault: '{3}'.", web.Url,
                        (int)outUkSendingStatus, outUkSendingStatus.ToString(), newFault);

                    // The fault is written only when a new, non-empty fault differs from the
                    // stored one. An empty new fault never clears an old one.
                    if ((!string.IsNullOrEmpty(newFault) && !string.IsNullOrEmpty(fault) && !fault.Equals(newFault)) 
                        || (!string.IsNullOrEmpty(newFault) && string.IsNullOrEmpty(fault)))
                    {
                        item["Fault"] = newFault;
                        statusUpdateRequired = true;
                    }

                    int? currentSendingStatus = item["SendingStatus"] as int?;
                    int newSendingStatus = (int) outUkSendingStatus;

                    if ((currentSendingStatus.HasValue && currentSendingStatus.Value != newSendingStatus) || !currentSendingStatus.HasValue)
                    {
                        item["SendingStatus"] = (int)outUkSendingStatus;
                        item["SendingStatusText"] = _resourceManager.GetResourceBasedOnEnumElement(outUkSendingStatus);

                        statusUpdateRequired = true;
                    }

                    // if message is delivered, then no need to do status checking again
                    if (outUkSendingStatus == UniversalClient.DvkSendingStatus.Sent)
                    {
                        item["StatusUpdateNeeded"] = false;
                        statusUpdateRequired = true;
                    }

                    // Update is called only when something changed, which avoids new versions on
                    // every poll.
                    if (statusUpdateRequired)
                    {
                        item.Update();
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(LoggerEvents.UpdateDocumentStatusFailed, ex, "{0}: Sent item status updating failed (ItemId={1}, Name={2}, Message id: {3}).", web.Url,
                        item.ID, item.Name, ukMessageId.Value);
                }
            }
            _logger.LogInformative("{0}: UpdateSentDocuments ended.", web.Url);
        }
    }
}
