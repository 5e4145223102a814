/*
 * Wraps one LINQ to SQL data context over the message store. AddMessage turns an outgoing message
 * and its recipients into rows and writes the new id back to the message. Later calls look rows up
 * by that id, either to set a local item reference or to read the sending status and fault.
 * GetIncomingMessages turns unclaimed incoming rows into message objects. All methods share the
 * single context created in the constructor, which keeps tracking every row it loaded until
 * Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;

namespace DVK.SP2007.UniversalClient.DataAccess
{
    using DVK.SP2007.UniversalClient;
    using System.Linq.Expressions;

    /// <summary>
    /// Data access object for UniversalClient DB operations.
    /// Uses generated DAO code from LinqToSql.
    /// </summary>
    public class UniversalClientDao : IDisposable
    {
        private string _connectionString;

        /// <summary>
        /// The LinqToSql data context
        /// </summary>
        private UniversalClientDataContext _dataContext;

        /// <summary>
        /// Creates instance of UniversalClientDao for performing operations over DB.
        /// </summary>
        public UniversalClientDao(string connectionString)
        {
            _connectionString = connectionString;
            // The context is built once here and reused by every method, so entities loaded by one
            // call stay attached and a later SubmitChanges persists their edits.
            _dataContext = new UniversalClientDataContext(_connectionString);
            // CommandTimeout is in seconds: 360 lets each command run for up to six minutes before
            // it fails.
            _dataContext.CommandTimeout = 360;
        }

        #region Sending messages methods


        public void AddMessage(IDvkMessage dvkMessage)
        {
            EntitySet<dhl_message_recipient> recipients = new EntitySet<dhl_message_recipient>();
            // Recipient person data is optional: a missing person, name or code becomes an empty
            // string. Organisation is dereferenced directly, so each recipient must carry one.
            foreach (var recipient in dvkMessage.DataXml.Transport.GetRecipients())
            {
                var xmlRecipient = new dhl_message_recipient()
                {
                    recipient_name = (recipient.Person != null && recipient.Person.Name != null) ? recipient.Person.Name : String.Empty,
                    recipient_person_code =  (recipient.Person != null && recipient.Person.Code != null) ? recipient.Person.Code : String.Empty,
                    recipient_org_code = recipient.Organisation.Code,
                    recipient_org_name = recipient.Organisation.Name
                };
                recipients.Add(xmlRecipient);
            }

            // Sender person fields fall back to null rather than to an empty string as recipient
            // fields do. A missing UnitId is stored as 0, and StatusUpdateNeeded maps to 1 or 0.
            var message = new dhl_message()
            {
                case_name = dvkMessage.CaseName,
                data = dvkMessage.DataXml.ToString(),
                dhl_folder_name = dvkMessage.FolderName,
                dhl_id = null,
                metaxml = (dvkMessage.MetaXml != null) ? dvkMessage.MetaXml.ToString() : null,
                title = dvkMessage.Title,
                unit_id = (dvkMessage.UnitId.HasValue) ? dvkMessage.UnitId.Value : 0,
                sender_org_name = dvkMessage.Sender.Organisation.Name,
                sender_org_code = dvkMessage.Sender.Organisation.Code,
                sender_name = (dvkMessage.Sender.Person != null) ? dvkMessage.Sender.Person.Name : null,
                sender_person_code = (dvkMessage.Sender.Person != null) ? dvkMessage.Sender.Person.Code : null,
                sending_date = dvkMessage.SendingDate,
                dhl_message_recipients = recipients,
                local_item_id = dvkMessage.LocalItemId,
                sending_status_id = (int)dvkMessage.SendingStatus,
                status_update_needed = (dvkMessage.StatusUpdateNeeded) ? 1 : 0
            };

            _dataContext.dhl_messages.InsertOnSubmit(message);
            // One SubmitChanges inserts the message and, through the attached recipient set, its
            // recipient rows. The database-assigned key is present on message only after this
            // call, so the id is copied back next.
            _dataContext.SubmitChanges();
            dvkMessage.Id = message.dhl_message_id;
        }

        public void UpdateMessageLocalItemReference(IDvkMessage dvkMessage, int localItemId)
        {
            try
            {
                // Single throws when no row or more than one row matches. That failure and any
                // submit failure surface as a DvkException that carries the message id, with the
                // original exception as inner exception.
                var record = (from msg in _dataContext.dhl_messages
                              where msg.dhl_message_id == dvkMessage.Id
                              select msg).Single();

                record.local_item_id = localItemId;

                _dataContext.SubmitChanges();
            }
            catch(Exception ex)
            {
                throw new DvkException("UpdateMessageLocalItemReference: Query dident return any value or update failed. messageId=" + dvkMessage.Id, ex);
            }
        }

        public IList<IDvkMessage> GetIncomingMessages()
        {
            // An incoming row counts as unclaimed when local_item_id is null or 0. The query runs
            // only when the loop enumerates it, and an empty result gives an empty list.
            var dhlMessageRecords = from dhlMessage in _dataContext.dhl_messages
                                    where dhlMessage.is_incoming == 1 && (dhlMessage.local_item_id == null || dhlMessage.local_item_id.Value == 0)
                                    select dhlMessage;

            IList<IDvkMessage> messageList = new List<IDvkMessage>();
            foreach (var dhlMessage in dhlMessageRecords)
            {
                IDvkMessage outMessage = DvkMessageFactory.CreateMessage(dhlMessage);
                messageList.Add(outMessage);
            }

            return messageList;
        }

        public void UpdateSentMessageStatus(int messageId, out DvkSendingStatus sendingStatus, out DvkFault fault)
        {
            fault = null;

            // Single throws here, without wrapping, if the id is missing or matches more than one
            // row.
            var foundMessage = (from message in _dataContext.dhl_messages
                                where message.dhl_message_id == messageId
                                select message).Single();

            sendingStatus = (DvkSendingStatus)foundMessage.sending_status_id;
            // Only a Sent status clears the update flag; any other status sets it to 1.
            if (sendingStatus == DvkSendingStatus.Sent)
            {
                foundMessage.status_update_needed = 0;
            }
            else
            {
                foundMessage.status_update_needed = 1;
            }

            // A fault is built only when fault_code is non-empty; otherwise fault stays null.
            // DvkFault replaces empty parts with its missing marker.
            if (!string.IsNullOrEmpty(foundMessage.fault_code))
            {
                fault = new DvkFault(foundMessage.fault_code, foundMessage.fault_actor, foundMessage.fault_string, foundMessage.fault_detail);
            }

            // Persists the flag set above on the tracked row.
            _dataContext.SubmitChanges();
        }
        #endregion

        #region Reading settings methods


        /// <summary>
        /// Get all organisation definitions from DB.
        /// </summary>
        public List<dhl_organization> GetAllOrganisations()
        {
            var collection = _dataContext.dhl_organizations;
            // Builds the identity lambda organisation => organisation as an expression tree, so
            // Select returns each row unchanged and ToList runs the query, loading every
            // organisation row.
            ParameterExpression param = Expression.Parameter(typeof(dhl_organization), "organisation");
            return collection.Select(Expression.Lambda<Func<dhl_organization, dhl_organization>>(param, param)).ToList();
        }

        #endregion

        /// <summary>
        /// Dispose object.
        /// </summary>
        public void Dispose()
        {
            _dataContext.Dispose();
        }

    }

}
