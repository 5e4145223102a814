/*
 * Fills a new outbox list item from an outgoing message. It copies sender, status, date, title,
 * folder and case data, stores the source document's item ID, and saves the three DataXml parts as
 * strings. It then marks the item ToBeProcessed. The item is returned without Update being called,
 * so the caller must save it. OutgoingMessageToDvkMessageMapper later reads these fields back.
 */
using DVK.SP2007.Constants;
using DVK.SP2007.UniversalClient;
using Microsoft.SharePoint;

namespace DVK.SP2007
{
    public class OutgoingMessageToListitemMapper : IMessageMapper<SPListItem>
    {
        private readonly SPListItem _listItem;
        private readonly IDvkMessage _message;
        private readonly SPListItem _documentLibraryItem;
        private readonly IDvkResourceManager _resourceManager;

        /// <summary>
        /// Constructor of the mapper class.
        /// </summary>
        /// <param name="documentLibraryItem">Outgoing document's <see cref="SPListItem"/> which was creating</param>
        /// <param name="dvkMessage"><see cref="IDvkMessage"/> which provides message contents.</param>
        /// <param name="newOutboxItem"><see cref="SPListItem"/> that mapper will fill with data.</param>
        /// <param name="resourceManager">Resource manager</param>
        public OutgoingMessageToListitemMapper(SPListItem documentLibraryItem, IDvkMessage dvkMessage, SPListItem newOutboxItem, IDvkResourceManager resourceManager)
        {
            _listItem = newOutboxItem;
            _message = dvkMessage;
            _documentLibraryItem = documentLibraryItem;
            _resourceManager = resourceManager;
        }

        /// <summary>
        /// Maps outgoing <see cref="IDvkMessage"/> to its outbox item in SharePoint.
        /// </summary>
        /// <returns>Mapped <see cref="SPListItem"/>.</returns>
        public SPListItem Map()
        {
            _listItem[Fields.SenderOrganisationCode.Name] = _message.Sender.Organisation.Code;
            _listItem[Fields.SenderOrganisationName.Name] = _message.Sender.Organisation.Name;
            _listItem[Fields.SenderPersonCode.Name] = _message.Sender.Person.Code;
            _listItem[Fields.SenderPersonName.Name] = _message.Sender.Person.Name;
            _listItem[Fields.SendingStatus.Name] = (int)_message.SendingStatus;
            _listItem[Fields.SendingDate.Name] = _message.SendingDate;
            _listItem[Fields.Title.Name] = _message.Title;
            _listItem[Fields.FolderName.Name] = _message.FolderName;
            // Only the ID is stored, which links the outbox entry back to the document library
            // item it was created from.
            _listItem[Fields.DocumentLibraryItemId.Name] = _documentLibraryItem.ID;
            // The resource key is built from the enum's type and value name, as the resource
            // manager's naming convention describes.
            _listItem[Fields.SendingStatusText.Name] = _resourceManager.GetResourceBasedOnEnumElement(_message.SendingStatus);
            // Metainfo, Transport and MetaXml must all be non-null, since ToString is called on
            // each. The strings written here are what the reverse mapper parses back with
            // XElement.Parse.
            _listItem[Fields.DvkMetainfoXml.Name] = _message.DataXml.Metainfo.ToString();
            _listItem[Fields.DvkTransportXml.Name] = _message.DataXml.Transport.ToString();
            _listItem[Fields.DvkMetaXml.Name] = _message.DataXml.MetaXml.ToString();
            // Each new outbox entry is flagged for processing.
            _listItem[Fields.ToBeProcessed.Name] = true;
            _listItem[Fields.StatusUpdateNeeded.Name] = _message.StatusUpdateNeeded;
            _listItem[Fields.CaseName.Name] = _message.CaseName;

            // This is the same item instance passed to the constructor, still unsaved.
            return _listItem;
        }
    }
}
