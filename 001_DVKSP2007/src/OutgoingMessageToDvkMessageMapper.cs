/*
 * Builds an outgoing DvkMessage from an outbox list item. This reads back the fields that
 * OutgoingMessageToListitemMapper writes. Plain fields are copied with `as` casts, so an empty or
 * mistyped field becomes null. Every message starts as Waiting. The optional custom meta XML and
 * three stored XML fragments are parsed into the message. Finally, the item's file bytes are
 * attached as the signed document.
 */
using System.Xml.Linq;
using DVK.SP2007.UniversalClient;
using Microsoft.SharePoint;

namespace DVK.SP2007
{
    /// <summary>
    /// Maps outgoing <see cref="SPListItem"/> to <see cref="IDvkMessage"/>
    /// </summary>
    public class OutgoingMessageToDvkMessageMapper : IMessageMapper<IDvkMessage>
    {
        private readonly SPListItem _listItem;
        private readonly IDvkResourceManager _resourceManager;

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="outboxItem">Message's outbox entry.</param>
        /// <param name="resourceManager">Resource manager</param>
        public OutgoingMessageToDvkMessageMapper(SPListItem outboxItem, IDvkResourceManager resourceManager)
        {
            _listItem = outboxItem;
            _resourceManager = resourceManager;
        }

        #region IMessageMapper members
        /// <summary>
        /// Maps outgoing item in SharePoint to <see cref="IDvkMessage"/>.
        /// </summary>
        /// <returns><see cref="IDvkMessage"/></returns>
        public IDvkMessage Map()
        {
            // The text and nullable fields tolerate empty values. StatusUpdateNeeded is cast
            // directly to bool, so that field must hold a value or the cast throws.
            var message = new DvkMessage
                              {
                                  FolderName = _listItem[Constants.Fields.FolderName.Name] as string,
                                  CaseName = _listItem[Constants.Fields.CaseName.Name] as string,
                                  LocalItemId = _listItem.ID,
                                  IsIncoming = false,
                                  Title = _listItem.Title,
                                  UnitId = _listItem[Constants.Fields.UnitId.Name] as int?,
                                  Sender = new SenderReceiverInfo
                                               {
                                                   Organisation = new UnitInfo
                                                                      {
                                                                          Code = _listItem[Constants.Fields.SenderOrganisationCode.Name] as string,
                                                                          Name = _listItem[Constants.Fields.SenderOrganisationName.Name] as string
                                                                      },
                                                   Person = new UnitInfo
                                                                {
                                                                    Code = _listItem[Constants.Fields.SenderPersonCode.Name] as string,
                                                                    Name = _listItem[Constants.Fields.SenderPersonName.Name] as string
                                                                }
                                               },
                                  SendingDate = _listItem[Constants.Fields.SendingDate.Name] as System.DateTime?,
                                  SendingStatus = DvkSendingStatus.Waiting,
                                  StatusUpdateNeeded = (bool)_listItem[Constants.Fields.StatusUpdateNeeded.Name]
                              };

            string customMetaXml = _listItem[Constants.Fields.DvkCustomMetaXml.Name] as string;
            // An empty or missing custom meta XML leaves MetaXml unset. Any non-empty value must
            // be well-formed XML, or Parse throws.
            if (!string.IsNullOrEmpty(customMetaXml))
            {
                message.MetaXml = XElement.Parse(customMetaXml);
            }

            // The document element receives its children in a fixed order: metainfo, transport,
            // then meta. A field with no value contributes null, and LINQ to XML skips null
            // content, so that child is simply absent. A non-null value must be a well-formed XML
            // string.
            message.DataXml = new DvkXml(new XElement(DvkXml.ElementNameDvkDocument,
                                                      (_listItem[Constants.Fields.DvkMetainfoXml.Name] != null) ? XElement.Parse(_listItem[Constants.Fields.DvkMetainfoXml.Name] as string) : null, // Metainfo
                                                      (_listItem[Constants.Fields.DvkTransportXml.Name] != null) ? XElement.Parse(_listItem[Constants.Fields.DvkTransportXml.Name] as string) : null, // Transport
                                                      (_listItem[Constants.Fields.DvkMetaXml.Name] != null) ? XElement.Parse(_listItem[Constants.Fields.DvkMetaXml.Name] as string) : null // Meta
                                                                                           ));

            // The list item must have a file, so this mapper only works on items in a document
            // library.
            SPFile file = _listItem.File;
            // OpenBinary loads the whole file into memory at once.
            message.DataXml.SignedDocInBytes = file.OpenBinary();
            return message;
        }
        #endregion
    }
}
