/*
 * Sends the document behind the view's item to DVK. Send reads recipients from the session,
 * validates the view and picks a target URL in the outbox. It then resolves sender, author and
 * compilators to person metadata with elevated rights and stores the document, wrapped in a
 * signed-doc container, as a new outbox file. Finally it maps the message onto that file's list
 * item. A failure after the file exists deletes it, and the view shows the error instead of
 * redirecting.
 */
namespace DVK.SP2007.Presenters
{
    using System;
    using System.Collections.Generic;
    using System.Web.Script.Serialization;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.WebControls;
    using IXNENOR.SP2007.Moss;
    using DVK.SP2007.UniversalClient;
    using DVK.SP2007.Views;
    using Resources;

    public class SendToDvkPresenter
    {
        #region Private fields and properties

        /// <summary>
        /// Session key under which the recipient list is kept between requests.
        /// </summary>
        protected const string SessionRecipients = "SessionRecipients";

        private ISendToDvkView _view;
        private SPWeb _web;
        private SPListItem _item;

        protected SPListItem CurrentItem
        {
            // The item is loaded once from the view's ItemUrl and cached, so the file and both
            // mappers work on the same object.
            get
            {
                if (_item == null)
                {
                    _item = _web.GetListItem(_view.ItemUrl);
                }
                return _item;
            }
        }

        #endregion

        #region Constructors

        public SendToDvkPresenter(ISendToDvkView view, SPWeb web)
        {
            this._view = view;
            this._web = web;
        }

        #endregion

        #region Public methods

        public void Send()
        {
            SPListItem metadataListItem = null;
            bool result = true;
            var recipients = GetRecipientsFromSession();

            // Every check runs before returning, so the view receives all errors at once.
            if (!IsValidForSending(recipients))
            {
                _view.ShowErrors();
                return;
            }

            SPList outboxList = _web.GetListFromUrl(_web.Url + "/DvkOutbox/Forms/AllItems.aspx");

            try
            {
                // Creating string for more likely sucessful write
                string targetUrl = InboxOutboxItemHelper.GetValidTargetUrl(_web, outboxList, _view.MessageTitle);
                
                // The sender is read before elevation, so it is the signed-in user rather than the
                // elevated account.
                SPUser messageSender = _web.CurrentUser;
                PersonMetadata messageSenderMetadata = null;

                DvkSettingsRepository repository = new DvkSettingsRepository(_web);
                // Both settings are JSON: the person field mapping for the user info manager, and
                // the sender organisation, which is deserialized into UnitInfo below.
                string jsonPersonFieldsMapping = repository.GetSetting("DvkPersonMetadataFieldsMapping");
                string senderOrganisationInfoJson = repository.GetSetting("DvkSenderOrganisationInfo");

                JavaScriptSerializer serializer = new JavaScriptSerializer();
                PersonMetadata author = null;
                bool useAuthorOrganisation = false;

                if(_view.UseAuthorAsCompany)
                {
                    useAuthorOrganisation = true;
                }

                List<PersonMetadata> compilators = new List<PersonMetadata>();

                SPSecurity.RunWithElevatedPrivileges(delegate()
                {
                    // a web opened inside the delegate carries the elevated rights for EnsureUser
                    using (SPSite elevatedSite = new SPSite(_web.Url))
                    using (SPWeb elevatedWeb = elevatedSite.OpenWeb())
                    {
                        // mapping person fields
                        IUserInfoManager<string> userInfoManager = new MossUserInfoManager(new UserInfoFieldMapping(jsonPersonFieldsMapping));
                        // Getting messageSender's metadata, so we could use all the metadata we have
                        messageSenderMetadata = userInfoManager.GetUserInfo(messageSender.LoginName);

                        // Only the first resolved author account is used.
                        if (_view.Author.Accounts.Count > 0)
                        {
                            SPUser loggedInAuthor = elevatedWeb.EnsureUser(_view.Author.Accounts[0].ToString());
                            author = userInfoManager.GetUserInfo(loggedInAuthor.LoginName);
                        }

                        foreach (string accountName in _view.Compilators.Accounts)
                        {
                            // EnsureUser resolves the account and can add it to the web's users,
                            // which is why it runs on the elevated web.
                            SPUser compilator = elevatedWeb.EnsureUser(accountName);
                            compilators.Add(userInfoManager.GetUserInfo(compilator.LoginName));
                        }
                    }
                }
                );

                SPFile currentFile = CurrentItem.File;

                // The file must exist before mapping, because both mappers write onto its list
                // item.
                SPFile dvkFile = CreateDvkMessageAttachmentInOutbox(outboxList, targetUrl, currentFile);

                metadataListItem = dvkFile.Item;
                
                IDvkMessage message = new OutgoingMessageMapper(_web, CurrentItem, metadataListItem)
                {
                    UseAuthorOrganisation = useAuthorOrganisation,
                    Author = author,
                    Comments = _view.Comments,
                    Compilators = compilators,
                    DocumentLanguage = _view.DocumentLanguage,
                    DocumentType = _view.DocumentType,
                    DocumentVersion = _view.DocumentVersion,
                    DvkFolder = _view.DvkFolder,
                    DvkType = _view.DvkType,
                    Organisation = serializer.Deserialize<UnitInfo>(senderOrganisationInfoJson),
                    Recipients = recipients,
                    SendDate = _view.SendDate.HasValue ? _view.SendDate.Value : DateTime.Now,
                    Sender = messageSenderMetadata,
                    Title = _view.MessageTitle
                }
                .Map();

                metadataListItem = new OutgoingMessageToListitemMapper(CurrentItem, message, metadataListItem, new AspNetResourceManager()).Map();

                // A single overwrite update stores all mapped fields without creating an extra
                // version.
                metadataListItem.UpdateOverwriteVersion();
            }
            catch (Exception ex)
            {
                // metadataListItem is set only once the file exists, so failures before that leave
                // nothing to delete.
                if (metadataListItem != null)
                {
                    metadataListItem.Delete();
                }
                _view.ShowError(Resources.DvkWeb.SendToDVK_ErrorSendFailed, ex.ToString());
                result = false;
            }

            if (result)
            {
                _view.RedirectToSource();
            }
        }

        /// <summary>
        /// Wraps the current file's raw bytes as one embedded data file in a SignedDoc, serializes
        /// the container as UTF-8 and adds it at targetUrl in the outbox root with a fixed content
        /// type. The overwrite flag replaces any existing file at that URL.
        /// </summary>
        private SPFile CreateDvkMessageAttachmentInOutbox(SPList outboxList, string targetUrl, SPFile currentFile)
        {
            SPContentTypeId contentTypeId = outboxList.ContentTypes.BestMatch(
                new SPContentTypeId("0x010100BA8F1926190B40C0A02ECC093F1C13F9"));
            byte[] data = currentFile.OpenBinary();

            DigiDocFileData fileData = new DigiDocFileData();
            fileData.Contents = data;
            fileData.ContentType = "EMBEDDED_BASE64";
            fileData.Size = data.Length;
            // The embedded name comes from the view's DocumentName, not from the stored file, and
            // the MIME type is detected from the content, falling back to
            // application/octet-stream.
            fileData.Filename = _view.DocumentName;
            fileData.MimeType = DigiDocFileData.MimeTypeFrom(data, "application/octet-stream");

            SignedDoc doc = new SignedDoc(new[] { fileData });
            data = new System.Text.UTF8Encoding().GetBytes(doc.ToString());

            var properties = new System.Collections.Hashtable { { "ContentTypeId", contentTypeId.ToString() } };
            SPFile dvkFile = outboxList.RootFolder.Files.Add(targetUrl, data, properties, true);

            return dvkFile;
        }

        private bool IsValidForSending(List<SenderReceiverInfo> recipients)
        {
            if (recipients.Count == 0)
            {
                _view.Errors.Add("Recipients", DvkWeb.SendToDVK_ErrorAtLeastOneRecipientIsRequired);
            }

            if(_view.Author.ResolvedEntities.Count == 0)
            {
                _view.Errors.Add("Author", DvkWeb.SendToDVK_ErrorMustEnterAuthor);
            }

            if (_view.Compilators.ResolvedEntities.Count == 0)
            {
                _view.Errors.Add("Compilators", DvkWeb.SendToDVK_ErrorMustEnterCompilators);
            }

            if(_view.Errors.Count > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private List<SenderReceiverInfo> GetRecipientsFromSession()
        {
            List<SenderReceiverInfo> ret = _view.Session[SendToDvkPresenter.SessionRecipients] as List<SenderReceiverInfo>;

            // A missing session entry, or one of another type, becomes an empty list, which
            // validation then reports as no recipients.
            if (ret == null)
            {
                ret = new List<SenderReceiverInfo>();
            }

            return ret;
        }

        private void SetRecipientsToSession(List<SenderReceiverInfo> recipients)
        {
            _view.Session[SessionRecipients] = recipients;
        }
        #endregion
    }
}
