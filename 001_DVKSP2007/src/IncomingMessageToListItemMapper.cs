/*
 * Copies the fields of an incoming message onto a SharePoint list item, one column per value. The
 * constructor stores the message, the target item and a resource manager. Map then writes every
 * column into that same item without calling Update on it, and returns it.
 */
using DVK.SP2007.UniversalClient;
using Microsoft.SharePoint;

namespace DVK.SP2007
{
    /// <summary>
    /// This class is responsible for mapping incoming message onto listitem
    /// </summary>
    public class IncomingMessageToListitemMapper : IMessageMapper<SPListItem>
    {

        IDvkMessage _message;
        SPListItem _listItem;
        IDvkResourceManager _resourceManager;
        
        /// <summary>
        /// Constructor. Use this class to map IDvkMessage to SPListItem
        /// </summary>
        /// <param name="incomingMessage">Message to map</param>
        /// <param name="newInboxItem">List item where the message must be mapped</param>
        public IncomingMessageToListitemMapper(IDvkMessage incomingMessage, SPListItem newInboxItem, IDvkResourceManager resourceManager)
        {
            _message = incomingMessage;
            _listItem = newInboxItem;
            _resourceManager = resourceManager;
        }

        /// <summary>
        /// Writes the values in place and returns the item given to the constructor, not a new one,
        /// so calling it again overwrites the same columns. Sender and recipient values are read
        /// through their Organisation and Person parts, and the three XML columns hold the ToString
        /// output of each part of DataXml.
        /// </summary>
        public SPListItem Map()
        {
            _listItem["DvkId"] = _message.DhlId;
            _listItem["UkMessageId"] = _message.Id;
            // A missing fault is stored as null rather than as text.
            _listItem["Fault"] = (_message.Fault != null) ? _message.Fault.ToString() : null;
            _listItem["SenderOrganisationCode"] = _message.Sender.Organisation.Code;
            _listItem["SenderOrganisationName"] = _message.Sender.Organisation.Name;
            _listItem["SenderPersonCode"] = _message.Sender.Person.Code;
            _listItem["SenderPersonName"] = _message.Sender.Person.Name;
            _listItem["CaseName"] = _message.CaseName;
            _listItem["RecipientOrganisationName"] = _message.Recipient.Organisation.Name;
            _listItem["RecipientOrganisationCode"] = _message.Recipient.Organisation.Code;
            _listItem["RecipientPersonCode"] = _message.Recipient.Person.Code;
            _listItem["RecipientPersonName"] = _message.Recipient.Person.Name;            
            // Each status is stored twice: as the enum's integer value here, and as a text looked
            // up by the resource manager from the same enum element below.
            _listItem["RecipientStatus"] = (int)_message.RecipientStatus;
            _listItem["SendingStatus"] = (int)_message.SendingStatus;
            _listItem["SendingStatusText"] = _resourceManager.GetResourceBasedOnEnumElement(_message.SendingStatus);
            _listItem["RecipientStatusText"] = _resourceManager.GetResourceBasedOnEnumElement(_message.RecipientStatus);
            _listItem["SendingDate"] = _message.SendingDate;
            _listItem["ReceivedDate"] = _message.ReceivedDate;
            _listItem["DvkMetaXml"] = _message.DataXml.MetaXml.ToString();
            _listItem["DvkMetainfoXml"] = _message.DataXml.Metainfo.ToString();
            _listItem["DvkTransportXml"] = _message.DataXml.Transport.ToString();
            _listItem["UnitId"] = _message.UnitId;
            _listItem["Title"] = _message.Title;
            return _listItem;
        }
     }
}
