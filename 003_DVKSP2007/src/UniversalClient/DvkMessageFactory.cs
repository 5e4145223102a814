/*
 * Maps one dhl_message database row onto a new DvkMessage. Scalar columns are copied, integer
 * flags become bools, status ids are cast to the status enums, and sender and recipient are each
 * built from organisation and person name and code columns. A fault is attached only when the row
 * has a fault code. Last, the raw data text is split into the SignedDoc bytes and the remaining
 * DVK document, and any failure in that step surfaces as a DvkException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DVK.SP2007.UniversalClient.DataAccess;

namespace DVK.SP2007.UniversalClient
{
    public static class DvkMessageFactory
    {
        public static IDvkMessage CreateMessage(dhl_message message)
        {
            DvkMessage result = new DvkMessage();
            result.DhlId = message.dhl_id;
            result.CaseName = message.case_name;
            result.FolderName = message.dhl_folder_name;
            result.Id = message.dhl_message_id;
            // Only the value 1 means incoming; 0, any other number or null gives false.
            result.IsIncoming = (message.is_incoming == 1 ? true : false);
            result.LocalItemId = message.local_item_id;
            // Null or empty metaxml leaves MetaXml null; otherwise the text must be well-formed
            // XML or XElement.Parse throws here, outside the DvkException wrapping.
            result.MetaXml = string.IsNullOrEmpty(message.metaxml)? null: XElement.Parse(message.metaxml);
            result.Recipient = new SenderReceiverInfo()
            {
                Organisation = new UnitInfo()
                {
                    Name = message.recipient_org_name,
                    Code = message.recipient_org_code
                },
                Person = new UnitInfo()
                {
                    Name = message.recipient_name,
                    Code = message.recipient_person_code
                }                
            };

            result.Sender = new SenderReceiverInfo()
            {
                Organisation = new UnitInfo()
                {
                    Name = message.sender_org_name,
                    Code = message.sender_org_code
                },
                Person = new UnitInfo()
                {
                    Name = message.sender_name,
                    Code = message.sender_person_code
                }

            };
            result.SendingDate = message.sending_date;
            // When the column is null, StatusUpdateNeeded keeps its default false.
            if (message.status_update_needed != null)
            {
                result.StatusUpdateNeeded = message.status_update_needed == 1 ? true : false;
            }
            // A null status leaves the enum at its default 0, which has no named
            // DvkRecipientStatus member because the members start at 1.
            if(message.recipient_status_id != null)
                result.RecipientStatus = (DvkRecipientStatus)message.recipient_status_id;
            result.SendingStatus = (DvkSendingStatus)message.sending_status_id;
            result.SendingDate = message.sending_date;
            result.Title = message.title;

            result.UnitId = message.unit_id;
            result.ReceivedDate = message.received_date;
            // Both null and an empty fault_code mean no fault, and Fault stays null.
            if (!string.IsNullOrEmpty(message.fault_code))
            {
                result.Fault = new DvkFault(message.fault_code, message.fault_actor, message.fault_string, message.fault_detail);
            }
            HandleDvkXmlOn(message, result);
            return result;
        }

        /// <summary>
        /// Cuts out the text from the first "&lt;SignedDoc" up to and including the first
        /// "&lt;/SignedDoc&gt;" by plain string search. For example, in "&lt;a&gt;&lt;SignedDoc
        /// x='1'&gt;..&lt;/SignedDoc&gt;&lt;/a&gt;" startIndex is 3, the end tag is at 22, and
        /// length = 22 - 3 + 12 = 31. Removing those 31 characters leaves "&lt;a&gt;&lt;/a&gt;" to
        /// be parsed as DvkXml, which then needs its metainfo, metaxml and transport children. The
        /// cut-out part gets an XML declaration and is stored as UTF-8 bytes.
        /// </summary>
        private static void HandleDvkXmlOn(dhl_message ukMessage, IDvkMessage dvkMessage)
        {
            try
            {
                string start = "<SignedDoc";
                string end = "</SignedDoc>";
                int startIndex = ukMessage.data.IndexOf(start);
                int length = ukMessage.data.IndexOf(end) - ukMessage.data.IndexOf(start) + end.Length;
                string signedDocInXml = ukMessage.data.Substring(startIndex, length);
                signedDocInXml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine + signedDocInXml;

                string parsedDvkXml = ukMessage.data.Remove(startIndex, length);
                dvkMessage.DataXml = new DvkXml(parsedDvkXml);
                dvkMessage.DataXml.SignedDocInBytes = Encoding.UTF8.GetBytes(signedDocInXml);
            }
            catch (Exception exception)
            {
                // A missing start tag makes IndexOf return -1 and Substring throw, and null data
                // throws as well. Both end up here, with the method name prefixed to the message.
                throw new DvkException(System.Reflection.MethodBase.GetCurrentMethod().Name+": Failed to separate SignedDoc from DVK message. Check if xml data of DVK message is valid xml.", exception);
            }
        }

    }
}
