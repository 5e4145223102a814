/*
 * Code-behind for a SharePoint layouts page that sends one list item to DVK, acting as the
 * ISendToDvkView used by SendToDvkPresenter. Page_Load resolves the web, list and item from the
 * request and refuses folders. On first load it prefills the document fields, the author pickers,
 * the organisation dropdown and an empty recipient list. The recipient list lives in session state
 * and is updated and rebound on each add or delete postback. The send button hands control to the
 * presenter, and the page exposes Errors, ShowErrors, ShowError and RedirectToSource as public
 * members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using DVK.SP2007.Controls;
using DVK.SP2007.Presenters;
using DVK.SP2007.Resources;
using DVK.SP2007.Views;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;
using System.Linq;

namespace DVK.SP2007.Pages
{
    public partial class SendToDVK : LayoutsPageBase, ISendToDvkView
    {
        /// <summary>
        /// Session key for the recipient list. Because the key is fixed, the session holds one list
        /// per user session, and each first (non-postback) load of the page replaces it with an
        /// empty list.
        /// </summary>
        protected const string SessionRecipients = "SessionRecipients";
        Dictionary<string, string> _errors = null;
        protected SPWeb _web = null;
        protected string _listId = null;
        protected string _itemUrl = null;
        SPListItem _item = null;
        SPList _list = null;

        /// <summary>
        /// Created on first access, so callers can add entries without a null check; ShowErrors
        /// displays only the values.
        /// </summary>
        public Dictionary<string, string> Errors
        {
            get
            {
                if (_errors == null)
                {
                    _errors = new Dictionary<string, string>();
                }
                return _errors;
            }
        }

        public PeopleEditor Author
        {
            get { return peAuthor; }
        }

        public PeopleEditor Compilators
        {
            get { return peCompilators; }
        }

        public string DocumentName
        {
            get { return txtDocumentName.Text; }
        }

        public string Comments
        {
            get { return txtComments.Text; }
        }

        public string DocumentLanguage
        {
            get { return txtDocumentLanguage.Text; }
        }

        public string DocumentType
        {
            get { return txtDocumentType.Text; }
        }

        public string DocumentVersion
        {
            get { return txtDocumentVersion.Text; }
        }

        public string DvkFolder
        {
            get { return txtDvkFolder.Text; }
        }

        public string DvkType
        {
            get { return txtDvkType.Text; }
        }

        public string MessageTitle
        {
            get { return txtTitle.Text; }
        }

        public bool UseAuthorAsCompany
        {
            get { return cbUseAuthorCompanyInfo.Checked; }
        }

        public DateTime? SendDate
        {
            get
            {
                // Parsed with DateTime.TryParse under the current culture, so an empty or
                // unreadable field yields null instead of throwing.
                string strValue = txtSendDate.Value;
                DateTime result;
                return (DateTime.TryParse(strValue, out result) ? (DateTime?)result : null);
            }
            set
            {
                // Setting null leaves the field as it is. A value is written as a short date in
                // the current culture, which the getter can read back under that same culture.
                if (value.HasValue)
                    txtSendDate.Value = value.Value.ToShortDateString();
            }
        }

        public string ItemUrl
        {
            get { return this._itemUrl; }
        }

        public string ListId
        {
            get { return this._listId; }
        }

        protected SPList CurrentList
        {
            get
            {
                // Resolved lazily from the List request parameter, which must be a GUID string;
                // _web and _listId must already be set by Page_Load.
                if (_list == null)
                {
                    _list = _web.Lists[new Guid(_listId)];
                }
                return _list;
            }
        }

        protected SPListItem CurrentItem
        {
            get
            {
                // Looked up once from the ItemUrl parameter and cached for the rest of the
                // request; _web must already be set.
                if (_item == null)
                {
                    _item = _web.GetListItem(_itemUrl);
                }
                return _item;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The request parameters and the web must be read before anything touches CurrentItem
            // or CurrentList, since both depend on them.
            _listId = Request.Params["List"];
            _itemUrl = Request.Params["ItemUrl"];
            _web = SPContext.Current.Web;
            // Folders cannot be sent, so the form and send button are hidden and the rest of
            // loading is skipped, including recipient setup.
            if (CurrentItem.FileSystemObjectType == SPFileSystemObjectType.Folder)
            {
                ShowError(DvkWeb.SendToDVK_ErrorCannotSendFolder);
                this.inputFormContent.Visible = false;
                this.btnSend.Visible = false;
                return;
            }
            // Controls are populated only on the first request. On postbacks they keep their
            // posted state, and the recipients come from session.
            if (!IsPostBack)
            {
                FillDefaultFields();
                FillAuthorAndCompilatorFields(CurrentItem.File);
                var mappingProvider = new OutMappedMetadataProvider(CurrentItem);
                (mappedMetadata as MappedMetadataViewer).MappedMetadataProvider = mappingProvider;
                var organisationRepository = new OrganisationRepository(_web);
                var organisations = organisationRepository.GetDvkCapableOrganisations();
                ddlOrganisations.DataTextField = "Name";
                ddlOrganisations.DataValueField = "Code";
                // Selects the first organisation so that the person list below is filled for it.
                ddlOrganisations.SelectedIndex = 0;
                ddlOrganisations.DataSource = organisations;
                ddlOrganisations.DataBind();
                // With no organisations, the person dropdown is left empty, since FillPersonsList
                // reads the selected organisation.
                if (organisations.Count > 0)
                    FillPersonsList(organisations.First(), null);
                var recipients = new List<SenderReceiverInfo>();
                this.listRecipients.DataSource = recipients;
                this.listRecipients.DataBind();
                // Resets the session copy so that recipients from an earlier visit in the same
                // session do not carry over.
                SetRecipientsToSession(recipients);
            }
            // Validate peoplePickers
            this.peAuthor.Validate();
            this.peCompilators.Validate();
        }

        /// <summary>
        /// Fills the organisation recipient selection list.
        /// </summary>
        protected void ddlOrganisations_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Reloads the person dropdown for the newly chosen organisation, with no person
            // preselected.
            FillPersonsList(new UnitInfo() { Name = ddlOrganisations.SelectedItem.Text, Code = ddlOrganisations.SelectedItem.Value },
                null);
        }

        protected void btnAddNewOrganisationPerson_Click(object sender, System.EventArgs e)
        {
            var repository = new OrganisationRecipientsRepository(_web);
            // The new person is stored for the selected organisation. The person list is then
            // reloaded with that person preselected by personal code, and the entry form is
            // cleared.
            repository.AddNewOrganisationRecipient(txtPersonalCode.Text, ddlOrganisations.SelectedItem.Value, txtFirstName.Text, txtSurName.Text, txtEmail.Text, txtJobTitle.Text, txtDepartment.Text, txtWorkPhone.Text);
            FillPersonsList(new UnitInfo{Name = ddlOrganisations.SelectedItem.Text, Code = ddlOrganisations.SelectedItem.Value}, txtPersonalCode.Text);
            CleanPersonForm();
        }

        protected void btnAddRecipient_Click(object sender, System.EventArgs e)
        {
            // SelectedIndex is -1 when the dropdown has no items, for example when no
            // organisations were found.
            if (ddlOrganisations.SelectedIndex == -1)
            {
                ShowError(DvkWeb.SendToDVK_OrganisationMustBeSelected);
                return;
            }
            var recipients = GetRecipientsFromSession();
            //check whether such organisation/person combination already exists in recipients list
            var personCode = String.Empty;
            // An unselected person and the blank first entry added by FillPersonsList both leave
            // personCode empty, which means an organisation-level recipient.
            if (ddlOrganisationPerson.SelectedIndex != -1)
                personCode = ddlOrganisationPerson.SelectedItem.Value;
            // A recipient counts as a duplicate when the organisation code matches and either both
            // have no person or the person codes match. Example: with an entry for organisation A
            // and no person, adding A again without a person fails, while adding A with person X
            // succeeds; adding A with X a second time then fails.
            foreach (var recipient in recipients)
            {
                //if organisation and person do not differ then error
                if (recipient.Organisation.Code == ddlOrganisations.SelectedItem.Value)
                {
                    if (recipient.Person == null && personCode == String.Empty)
                    {
                        ShowError(DvkWeb.SendToDVK_ErrorCannotAddSameRecipientTwice);
                        return;
                    }
                    else if (recipient.Person != null && recipient.Person.Code == personCode)
                    {
                        ShowError(DvkWeb.SendToDVK_ErrorCannotAddSameRecipientTwice);
                        return;
                    }
                }
            }
            var repository = new OrganisationRecipientsRepository(_web);
            var personItem = repository.FindRecipient(ddlOrganisations.SelectedItem.Value, personCode);

            var recipient2 = new SenderReceiverInfo();
            recipient2.Organisation = new UnitInfo()
            {
                Code = ddlOrganisations.SelectedItem.Value,
                Name = ddlOrganisations.SelectedItem.Text
            };
            // When a stored person record is found, the person, contact details and department are
            // copied from it; otherwise only the organisation is set.
            if (personItem != null)
            {
                recipient2.Person = new UnitInfo()
                {
                    Code = ddlOrganisationPerson.SelectedItem.Value,
                    Name = ddlOrganisationPerson.SelectedItem.Text
                };
                recipient2.Email = personItem["Email"] as string;
                recipient2.JobTitle = personItem["JobTitle"] as string;
                recipient2.Telephone = personItem["WorkPhone"] as string;
                recipient2.OrganisationUnit = new UnitInfo()
                {
                    Name =
                        personItem["Department"] as string
                };
            }
            // The updated list is saved back to session and rebound so the recipient list shows
            // it.
            recipients.Add(recipient2);
            SetRecipientsToSession(recipients);
            this.listRecipients.DataSource = recipients;
            this.listRecipients.DataBind();
        }


        protected void btnDelete_Command(object sender, System.Web.UI.WebControls.CommandEventArgs e)
        {
            string strValue = e.CommandArgument as string;
            // CommandArgument holds "organisationCode;personCode", with an empty person part for
            // organisation-level recipients. Example: "ABC;" splits into "ABC" and "", which
            // matches the ABC entry with no person, while "ABC;X1" matches the ABC entry whose
            // person code is X1.
            string[] splitValues = strValue.Split(new char[] {';'});
            //organisation code;person code
            string organisationCode = splitValues[0];
            string personCode = splitValues[1];
            var recipients = GetRecipientsFromSession();
            SenderReceiverInfo foundRecipient = null;
            foreach (var recipient in recipients)
            {
                //if organisation/person combination key matches
                if (recipient.Organisation.Code == organisationCode)
                {
                    if (recipient.Person == null && personCode == String.Empty)
                    {
                        foundRecipient = recipient;
                        break;
                    }
                    if (recipient.Person != null && recipient.Person.Code == personCode)
                    {
                        foundRecipient = recipient;
                        break;
                    }
                }
            }
            // When nothing matches, the session list and the displayed recipients are left
            // untouched.
            if (foundRecipient == null)
                return;
            // Only the first match is removed; the duplicate check when adding keeps each
            // organisation and person pair unique.
            recipients.Remove(foundRecipient);
            this.listRecipients.DataSource = recipients;
            this.listRecipients.DataBind();
            SetRecipientsToSession(recipients);
        }

        protected void btnSaada_Click(object sender, System.EventArgs e)
        {
            // This page is passed to the presenter as its ISendToDvkView, together with the
            // current web, and Send runs within the same postback.
            SendToDvkPresenter presenter = new SendToDvkPresenter(this, _web);
            presenter.Send();
        }

        public void RedirectToSource()
        {
            // Without a Source parameter the page stays where it is. With one, the CheckUrl flag
            // makes SharePoint check the URL before redirecting.
            string redirectUrl = Request.Params["Source"];
            if (!String.IsNullOrEmpty(redirectUrl))
            {                
                SPUtility.Redirect(redirectUrl, SPRedirectFlags.CheckUrl, HttpContext.Current);
            }
        }

        #region Private methods

        /// <summary>
        /// Prefills the form from the current item: the title and content type name, today as the
        /// send date, the root "/" as the DVK folder, and the item's created date, name and file
        /// version label.
        /// </summary>
        private void FillDefaultFields()
        {
            txtTitle.Text = CurrentItem.Title;
            txtDvkType.Text = CurrentItem.ContentType.Name;
            SendDate = DateTime.Now;//default to today
            txtDvkFolder.Text = "/";//default root

            var file = CurrentItem.File;
            txtCreationDate.Text = ((DateTime)CurrentItem["Created"]).ToShortDateString();                
            txtDocumentName.Text = CurrentItem.Name;
            txtDocumentType.Text = CurrentItem.ContentType.Name;
            txtDocumentVersion.Text = file.UIVersionLabel;            
        }

        /// <summary>
        /// Both pickers start with the file author's login name as their only entry, and each
        /// picker gets its own ArrayList.
        /// </summary>
        private void FillAuthorAndCompilatorFields(SPFile file)
        {
            // fill author and compilator people editor's
            ArrayList authorEntities = new ArrayList();
            authorEntities.Add(new PickerEntity()
            {
                Key = file.Author.LoginName
            });
            this.peAuthor.UpdateEntities(authorEntities);
            ArrayList compilatorEntities = new ArrayList();
            compilatorEntities.Add(new PickerEntity()
            {
                Key = file.Author.LoginName
            });
            this.peCompilators.UpdateEntities(compilatorEntities);
        }

        /// <summary>
        /// Rebuilds the person dropdown for the organisation currently selected in
        /// ddlOrganisations. Each stored recipient is listed as first name and surname, with the
        /// value RecipientPersonCode.
        /// </summary>
        private void FillPersonsList(UnitInfo organisation, string personCode)
        {
            var repository = new OrganisationRecipientsRepository(this._web);
            var borroweres = repository.GetOrganisationRecipients(ddlOrganisations.SelectedItem.Value);
            ddlOrganisationPerson.Items.Clear();
            // The blank first item, with an empty value, stands for no person;
            // btnAddRecipient_Click treats that empty value as an organisation-level recipient.
            ddlOrganisationPerson.Items.Add(new System.Web.UI.WebControls.ListItem() { Text = string.Empty, Value = string.Empty });
            foreach (SPListItem borrower in borroweres)
            {
                var name = (borrower["FirstName"] as string) + " " + (borrower["SurName"] as string);
                var key = borrower["RecipientPersonCode"] as string;
                // Only the item whose code equals a non-empty personCode is preselected; with a
                // null or empty personCode, the blank item stays selected.
                var selected = !String.IsNullOrEmpty(personCode) && (personCode == key);
                ddlOrganisationPerson.Items.Add(new System.Web.UI.WebControls.ListItem()
                {
                    Text = name,
                    Value = key,
                    Selected = selected
                });
            }
        }

        protected void CleanPersonForm()
        {            
            txtPersonalCode.Text = String.Empty;
            txtFirstName.Text = String.Empty;
            txtSurName.Text = String.Empty;
            txtEmail.Text = String.Empty;
            txtJobTitle.Text = String.Empty;
            txtDepartment.Text = String.Empty;
            txtWorkPhone.Text = String.Empty;
        }

        private List<SenderReceiverInfo> GetRecipientsFromSession()
        {
            // A missing session entry yields a fresh empty list, which is stored only when
            // SetRecipientsToSession is called.
            var recipients = Session[SessionRecipients] as List<SenderReceiverInfo>;
            if (recipients == null)
                recipients = new List<SenderReceiverInfo>();
            return recipients;
        }

        private void SetRecipientsToSession(List<SenderReceiverInfo> recipients)
        {
            Session[SessionRecipients] = recipients;
        }

        #endregion

        /// <summary>
        /// Shows all errors by appending them to the error-label
        /// </summary>
        public void ShowErrors()
        {
            // Appends rather than replaces, so text already set by ShowError stays in front of the
            // list. Each message is HTML-encoded before it goes into the label.
            lbErrorMessage.Text += @"<ul>";
            foreach (var error in Errors)
            {
                lbErrorMessage.Text += @"<li>" + SPHttpUtility.HtmlEncode(error.Value) + @"</li>";
            }
            lbErrorMessage.Text += @"</ul>";
        }

        public void ShowError(string text, params object[] data)
        {
            // Replaces any earlier label text with text built by string.Format, so braces in text
            // act as format placeholders.
            lbErrorMessage.Text = string.Format(text, data);
        }
    }
}
