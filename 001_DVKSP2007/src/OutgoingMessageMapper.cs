/*
 * Builds an outgoing DVK message from properties set on the mapper and from two list items. The
 * new item supplies only its ID as the local id, and the current item supplies its name and the
 * values for custom field mappings. Map fills the sender, the transport part, the letter metadata
 * and the metainfo of a new DvkXml, then appends the web-level outgoing mappings from
 * MetadataMappingRepository. Sender, Recipients, Organisation and Compilators are used without
 * null checks, so they must be set before Map; Author is checked before its metainfo is written.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DVK.SP2007.UniversalClient;
using DVK.SP2007.Resources;
using static DVK.SP2007.Constants.Fields.DvkMappingLevel;
using static DVK.SP2007.Constants.Fields.DvkMappingApplyingTo;

namespace DVK.SP2007
{
    public class OutgoingMessageMapper : IMessageMapper<IDvkMessage>
    {
        public string DvkFolder { get; set; }

        public string Title { get; set; }

        public DateTime SendDate { get; set; }

        public UnitInfo Organisation { get; set; }

        public PersonMetadata Sender { get; set; }

        public List<SenderReceiverInfo> Recipients { get; set; }

        public PersonMetadata Author { get; set; }

        public List<PersonMetadata> Compilators { get; set; }

        public string DvkType { get; set; }

        public string DocumentVersion { get; set; }

        public string Comments { get; set; }

        public string DocumentLanguage { get; set; }

        public string DocumentType { get; set; }

        public bool UseAuthorOrganisation { get; set; }

        /// <summary>
        /// _newItem is read only for its ID; _currentItem supplies its Name and field values.
        /// </summary>
        private SPListItem _newItem;
        private SPListItem _currentItem;
        private SPWeb _web;

        public OutgoingMessageMapper(SPWeb web, SPListItem currentItem, SPListItem newItem)
        {
            _currentItem = currentItem;
            _newItem = newItem;
            _web = web;
        }

        public IDvkMessage Map()
        {
            var message = new DvkMessage();
            message.FolderName = DvkFolder;
            message.IsIncoming = false;
            message.LocalItemId = _newItem.ID;
            // The message starts queued: status Waiting and a status update requested.
            message.SendingStatus = UniversalClient.DvkSendingStatus.Waiting;
            message.Title = Title;
            message.SendingDate = SendDate;
            message.StatusUpdateNeeded = true;

            message.Sender.Organisation = Organisation;
            message.Sender.Person = new UnitInfo { Code = Sender.PersonCode, Name = Sender.PersonName };
            message.Sender.Email = Sender.Email;
            // The organisation unit gets only a name, taken from the sender's department, with no
            // code.
            message.Sender.OrganisationUnit = new UnitInfo { Name = Sender.DepartmentName };
            message.Sender.JobTitle = Sender.JobTitle;
            message.Sender.Telephone = Sender.Telephone;

            message.DataXml = new DvkXml();

            //Do mapping
            message.DataXml.Transport.AddSender(message.Sender);
            // Each recipient goes both into the transport part and into the metadata as an
            // addressee, so the two lists stay in step.
            foreach (SenderReceiverInfo rec in Recipients)
            {
                message.DataXml.Transport.AddRecipient(rec);
                message.DataXml.MetaXml.AddAddressee(rec);
            }
            // This local time differs from the SendDate property, which only sets SendingDate. One
            // captured value is used for the letter metadata, the signature and both metainfo
            // dates, so they all share the same instant.
            var sendDate = DateTime.Now;
            // The author entry uses the sender organisation's name along with the
            // UseAuthorOrganisation flag.
            message.DataXml.MetaXml.AddAuthor(message.Sender.Organisation.Name, Author, UseAuthorOrganisation);
            message.DataXml.MetaXml.AddCompilators(Compilators);
            message.DataXml.MetaXml.AddEnclosure(Comments);
            message.DataXml.MetaXml.AddOrUpdateLetterMetadata(sendDate, String.Empty, DvkType, DocumentLanguage, message.Title);
            message.DataXml.MetaXml.AddOrUpdateLetterMetadataElement(DvkMetaXmlPart.ElementNameLetterMetadataVersion, DocumentVersion);
            message.DataXml.MetaXml.AddSignature(Sender.FirstName, Sender.SurName, Sender.JobTitle, Sender.Email, Sender.Telephone, sendDate);

            //Add metaInfo
            if (Author != null)
            {
                message.DataXml.Metainfo.AddMetainfo(DvkMetainfoXmlPart.ElementNameAuthorPersonCode, Author.PersonCode);
                message.DataXml.Metainfo.AddMetainfo(DvkMetainfoXmlPart.ElementNameAuthorName, Author.PersonName);
            }

            message.DataXml.Metainfo.AddMetainfo(DvkMetainfoXmlPart.ElementNameSenderDate, XmlHelper.GetISO8601DateTime(sendDate));
            message.DataXml.Metainfo.AddMetainfo(DvkMetainfoXmlPart.ElementNameCompilerDocumentType, DocumentType);
            message.DataXml.Metainfo.AddMetainfo(DvkMetainfoXmlPart.ElementNameCompilerDate, XmlHelper.GetISO8601DateTime(sendDate));
            // The document name comes from the current item, not from the newly created one.
            message.DataXml.Metainfo.AddMetainfo(DvkMetainfoXmlPart.ElementNameCompilerDocumentName, _currentItem.Name);
            message.DataXml.Metainfo.AddMetainfo(DvkMetainfoXmlPart.ElementNameCompilerOrganizationCode, message.Sender.Organisation.Code);
            message.DataXml.Metainfo.AddMetainfo(DvkMetainfoXmlPart.ElementNameCompilerOrganizationName, message.Sender.Organisation.Name);

            //Add custom mappings...
            var mr = new MetadataMappingRepository(_web);
            // Only mappings at Web level that apply to outgoing messages are used, with null as
            // the second argument.
            var rows = mr.GetMapping(DvkMappingLevelChoices.Web, null, applyingTo: DvkMappingApplyingToChoices.Out);
            foreach (var r in rows)
            {
                // Each mapping row copies the current item's value from the field named
                // SPFieldName into an element named DvkElementName under DvkParentElementName.
                message.DataXml.AddElement(r.DvkParentElementName, r.DvkElementName, _currentItem[r.SPFieldName]);
            }

            return message;
        }
    }
}
