using System;
using System.Linq;
using System.Xml.Linq;

namespace DVK.SP2007.UniversalClient
{
    /// <summary>
    /// Represents DVK message, all data needed for DVK handling.
    /// </summary>
    public class DvkMessage : IDvkMessage
    {
        /// <summary>
        /// Stores recipient data.
        /// </summary>
        SenderReceiverInfo _recipient;

        /// <summary>
        /// Stores sender info.
        /// </summary>
        SenderReceiverInfo _sender;

        public int Id { get; set; }

        public int? UnitId { get; set; }

        public int? DhlId { get; set; }

        public int? LocalItemId { get; set; }

        public DvkSendingStatus SendingStatus { get; set; }

        /// <summary>
        /// Stays at 0 when the stored recipient status is null, and 0 is not a named
        /// DvkRecipientStatus value.
        /// </summary>
        public DvkRecipientStatus RecipientStatus { get; set; }

        /// <summary>
        /// Stays false when the stored flag is null.
        /// </summary>
        public bool StatusUpdateNeeded { get; set; }

        public string FolderName { get; set; }

        /// <summary>
        /// Complete xml of DVK message, includes meta and transport.
        /// </summary>
        public DvkXml DataXml { get; set; }

        public string Title { get; set; }

        public string CaseName { get; set; }

        /// <summary>
        /// Datagroup is kept separately in MetaXml property.
        /// </summary>
        public XElement MetaXml { get; set; }

        public DateTime? SendingDate { get; set; }

        public DateTime? ReceivedDate { get; set; }

        /// <summary>
        /// Contains all data about DVK  message recipient.
        /// </summary>
        public SenderReceiverInfo Recipient
        {
            // Creates an empty recipient on first read, so callers can set fields without a null
            // check. The getter never returns null, even after the setter was given null.
            get
            {
                if (_recipient == null)
                {
                    _recipient = new SenderReceiverInfo();
                }
                return _recipient;
            }
            set
            {
                _recipient = value;
            }
        }

        /// <summary>
        /// Contains all data about DVK message sender.
        /// </summary>
        public SenderReceiverInfo Sender
        {
            // Same lazy creation as Recipient, so the getter never returns null.
            get
            {
                if (_sender == null)
                {
                    _sender = new SenderReceiverInfo();
                }
                return _sender;
            }
            set
            {
                _sender = value;
            }
        }

        /// <summary>
        /// Contains fault message in case fault occured at dvk server.
        /// </summary>
        public DvkFault Fault { get; set; }

        /// <summary>
        /// Used to identify message as a message sent from other party
        /// </summary>
        /// <remarks>
        /// stored as dhl_message.is_incoming. Currently used for distinguishing between incoming and sent messages when ID is 0 (hdl_id in DHL and id in DVK are same) 
        /// </remarks>
        public bool IsIncoming { get; set; }
    }
}
