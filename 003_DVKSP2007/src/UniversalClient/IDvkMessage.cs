using System;
using System.Linq;
using System.Xml.Linq;

namespace DVK.SP2007.UniversalClient
{
    /// <summary>
    /// These values are cast directly from the stored sending status id, so each number must match
    /// the id used in the database.
    /// </summary>
    public enum DvkSendingStatus
    {
        WaitingInDHS = 0,
        Waiting = 1,
        Sending = 2,
        Sent = 3,
        Canceled = 4,
        Received = 5,
    }

    /// <summary>
    /// Numbering starts at 1. Values are cast from the stored recipient status id, and an id with
    /// no matching member still casts without error.
    /// </summary>
    public enum DvkRecipientStatus
    {
        DocumentsMissing = 1,
        InQueue = 2,
        Waiting = 3,
        Finished = 4,
        Rejected = 5,
        ToBeExecuted = 6,
        Executing = 7,
        Accepted = 8,
        Saved = 9,
        Archived = 10,
        Sent = 11
    }

    /// <summary>
    /// DvkMessage implements this, and DvkMessageFactory fills it from a stored dhl_message row.
    /// </summary>
    public interface IDvkMessage
    {
        /// <summary>
        /// Id of DVK Message.
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// Unit Id for who relates this message
        /// </summary>
        int? UnitId { get; set; }

        /// <summary>
        /// Id of message in DHL database.
        /// </summary>
        int? DhlId { get; set; }

        /// <summary>
        /// Contains documents IDS
        /// </summary>
        int? LocalItemId { get; set; }

        /// <summary>
        /// Status of sending;
        /// </summary>
        DvkSendingStatus SendingStatus { get; set; }

        DvkRecipientStatus RecipientStatus { get; set; }

        bool StatusUpdateNeeded { get; set; }

        string FolderName { get; set; }

        /// <summary>
        /// Complete xml of DVK message, includes meta and transport.
        /// </summary>
        DvkXml DataXml { get; set; }

        string Title { get; set; }

        string CaseName { get; set; }

        XElement MetaXml { get; set; }

        DateTime? SendingDate { get; set; }

        DateTime? ReceivedDate { get; set; }

        SenderReceiverInfo Recipient { get; set; }

        SenderReceiverInfo Sender { get; set; }

        DvkFault Fault { get; set; }

        /// <summary>
        /// Used to identify message as a message sent from other party
        /// </summary>
        bool IsIncoming { get; set; }
    }
}
