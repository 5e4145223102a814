using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Microsoft.SharePoint.WebControls;

namespace DVK.SP2007.Pages
{
    public partial class SendToDVK
    {
        protected CheckBox cbUseAuthorCompanyInfo;
        protected EncodedLiteral EncodedLiteral1;
        protected EncodedLiteral EncodedLiteral2;
        protected Label lbErrorMessage;
        protected HtmlGenericControl inputFormContent;
        protected InputFormControl inputTitle;
        protected InputFormTextBox txtTitle;
        protected InputFormControl inputDvkFolder;
        protected InputFormTextBox txtDvkFolder;
        protected InputFormControl inputSendMethod;
        protected DropDownList ddlSendMethod;
        protected InputFormControl inputDocumentType;
        protected InputFormTextBox txtDvkType;
        protected InputFormControl inputSendDate;
        protected HtmlInputText txtSendDate;
        protected InputFormControl inputComments;
        protected InputFormTextBox txtComments;
        protected InputFormControl inputRecipients;
        protected ListView listRecipients;
        protected DropDownList ddlOrganisations;
        protected DropDownList ddlOrganisationPerson;
        protected Button btnAddRecipient;
        protected EncodedLiteral EncodedLiteral3;
        protected Label lblFirstName;
        protected TextBox txtFirstName;
        protected RequiredFieldValidator RequiredFieldValidator1;
        protected Label lblSurName;
        protected TextBox txtSurName;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected Label lblPersonalCode;
        protected TextBox txtPersonalCode;
        protected RequiredFieldValidator RequiredFieldValidator3;
        protected Label lblEmail;
        protected TextBox txtEmail;
        protected RegularExpressionValidator ValidEmail;
        protected Label lblJobTitle;
        protected TextBox txtJobTitle;
        protected Label lblDepartment;
        protected TextBox txtDepartment;
        protected Label lblWorkPhone;
        protected TextBox txtWorkPhone;
        protected Button btnAddNewOrganisationPerson;
        protected Label lblDocumentNameText;
        protected TextBox txtDocumentName;
        protected Label lblCreationDateText;
        protected TextBox txtCreationDate;
        protected Label lblDocumentTypeText;
        protected TextBox txtDocumentType;
        protected Label lblDocumentVersionText;
        protected TextBox txtDocumentVersion;
        protected InputFormControl inputDocumentLanguage;
        protected TextBox txtDocumentLanguage;
        protected InputFormControl inputAuthor;
        protected PeopleEditor peAuthor;
        protected InputFormControl inputCompilators;
        protected PeopleEditor peCompilators;
        protected UserControl mappedMetadata;
        protected PlaceHolder Placeholder1;
        protected Button btnSend;
        protected FormDigest FormDigest1;
    }
}
