<%@ Page Language="C#" Inherits="DVK.SP2007.Pages.SendToDVK" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<%@ Register TagPrefix="DVK" TagName="MappedMetadataViewer" Src="~/_controltemplates/DVK/MappedMetadataViewer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title><SharePoint:EncodedLiteral ID="EncodedLiteral1" runat="server" Text="<%$Resources:DvkWeb,SendToDVK_lblPageTitle%>" /></title>
</head>
<body>
<form id="form1" runat="server">
    <h1><SharePoint:EncodedLiteral ID="EncodedLiteral2" runat="server" Text="<%$Resources:DvkWeb,SendToDVK_lblPageTitleInTitleAre%>" /></h1>
    <asp:Label ID="lbErrorMessage" runat="server" CssClass="ms-error" EnableViewState="false" />
    <div id="inputFormContent" runat="server">
        <h2><asp:Literal runat="server" Text="<%$Resources:DvkWeb,SendToDVK_ifsMessageTitle%>" /></h2>
        <SharePoint:InputFormControl ID="inputTitle" runat="server" LabelText="<%$Resources:DvkWeb,SendToDVK_lblMessageTitle%>">
            <Template_Control><SharePoint:InputFormTextBox ID="txtTitle" runat="server" /></Template_Control>
        </SharePoint:InputFormControl>
        <SharePoint:InputFormControl ID="inputDvkFolder" runat="server" LabelText="<%$Resources:DvkWeb,SendToDVK_lblMessageDVKFolder%>">
            <Template_Control><SharePoint:InputFormTextBox ID="txtDvkFolder" runat="server" /></Template_Control>
        </SharePoint:InputFormControl>
        <SharePoint:InputFormControl ID="inputSendMethod" runat="server" LabelText="<%$Resources:DvkWeb,SendToDVK_lblMessageSendMethod%>">
            <Template_Control><asp:DropDownList ID="ddlSendMethod" runat="server"><asp:ListItem Text="DVK" Value="DVK" /></asp:DropDownList></Template_Control>
        </SharePoint:InputFormControl>
        <SharePoint:InputFormControl ID="inputDocumentType" runat="server" LabelText="<%$Resources:DvkWeb,SendToDVK_lblMessageDocumentType%>">
            <Template_Control><SharePoint:InputFormTextBox ID="txtDvkType" runat="server" /></Template_Control>
        </SharePoint:InputFormControl>
        <SharePoint:InputFormControl ID="inputSendDate" runat="server" LabelText="<%$Resources:DvkWeb,SendToDVK_lblMessageSendDate%>">
            <Template_Control><input type="text" id="txtSendDate" runat="server" /></Template_Control>
        </SharePoint:InputFormControl>
        <SharePoint:InputFormControl ID="inputComments" runat="server" LabelText="<%$Resources:DvkWeb,SendToDVK_lblMessageComments%>">
            <Template_Control><SharePoint:InputFormTextBox ID="txtComments" runat="server" TextMode="MultiLine" /></Template_Control>
        </SharePoint:InputFormControl>

        <h2><asp:Literal runat="server" Text="<%$Resources:DvkWeb,SendToDVK_ifsDocumentInformationTitle%>" /></h2>
        <SharePoint:InputFormControl ID="inputRecipients" runat="server">
            <Template_Control>
                <asp:ListView ID="listRecipients" runat="server">
                    <LayoutTemplate>
                        <table class="recipients">
                            <tr>
                                <th><asp:Literal runat="server" Text="<%$Resources:DvkWeb,SendToDVK_lblRecipientOrgName%>" /></th>
                                <th><asp:Literal runat="server" Text="<%$Resources:DvkWeb,SendToDVK_lblRecipientOrgCode%>" /></th>
                                <th><asp:Literal runat="server" Text="<%$Resources:DvkWeb,SendToDVK_lblRecipientPersonName%>" /></th>
                                <th><asp:Literal runat="server" Text="<%$Resources:DvkWeb,SendToDVK_lblRecipientPersonCode%>" /></th>
                                <th></th>
                            </tr>
                            <tr id="itemPlaceholder" runat="server" />
                        </table>
                    </LayoutTemplate>
                    <ItemTemplate>
                        <tr class="recipient">
                            <td><%# Eval("Organisation.Name") %></td>
                            <td><%# Eval("Organisation.Code") %></td>
                            <td><%# Eval("Person") == null ? "" : Eval("Person.Name") %></td>
                            <td><%# Eval("Person") == null ? "" : Eval("Person.Code") %></td>
                            <td><asp:Button ID="btnDelete" runat="server" CausesValidation="false" Text="<%$Resources:DvkWeb,SendToDVK_btnDeleteText%>" CommandArgument='<%# Eval("Organisation.Code") + ";" + (Eval("Person") == null ? "" : Eval("Person.Code")) %>' OnCommand="btnDelete_Command" /></td>
                        </tr>
                    </ItemTemplate>
                    <EmptyDataTemplate><asp:Literal runat="server" Text="<%$Resources:DvkWeb,SendToDVK_listRecipientsEmptyText%>" /></EmptyDataTemplate>
                </asp:ListView>
                <p>
                    <asp:DropDownList ID="ddlOrganisations" runat="server" AutoPostBack="true" ToolTip="<%$Resources:DvkWeb,SendToDVK_ddlOrganisationsToolTip%>" OnSelectedIndexChanged="ddlOrganisations_SelectedIndexChanged" />
                    <asp:DropDownList ID="ddlOrganisationPerson" runat="server" ToolTip="<%$Resources:DvkWeb,SendToDVK_ddlOrganisationPersonToolTip%>" />
                    <asp:Button ID="btnAddRecipient" runat="server" CausesValidation="false" Text="<%$Resources:DvkWeb,SendToDVK_btnAddRecipientText%>" OnClick="btnAddRecipient_Click" />
                </p>
                <fieldset>
                    <legend><SharePoint:EncodedLiteral ID="EncodedLiteral3" runat="server" Text="<%$Resources:DvkWeb,SendToDVK_lblNewSenderFormHeader%>" /></legend>
                    <asp:Label ID="lblFirstName" runat="server" AssociatedControlID="txtFirstName" Text="<%$Resources:DvkWeb,SendToDVK_lblNewSenderFormFirstName%>" />
                    <asp:TextBox ID="txtFirstName" runat="server" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtFirstName" ValidationGroup="NewPerson" Text="*" />
                    <asp:Label ID="lblSurName" runat="server" AssociatedControlID="txtSurName" Text="<%$Resources:DvkWeb,SendToDVK_lblNewSenderFormSurName%>" />
                    <asp:TextBox ID="txtSurName" runat="server" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtSurName" ValidationGroup="NewPerson" Text="*" />
                    <asp:Label ID="lblPersonalCode" runat="server" AssociatedControlID="txtPersonalCode" Text="<%$Resources:DvkWeb,SendToDVK_lblNewSenderFormPersonalCode%>" />
                    <asp:TextBox ID="txtPersonalCode" runat="server" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtPersonalCode" ValidationGroup="NewPerson" Text="*" />
                    <asp:Label ID="lblEmail" runat="server" AssociatedControlID="txtEmail" Text="<%$Resources:DvkWeb,SendToDVK_lblNewSenderFormEmail%>" />
                    <asp:TextBox ID="txtEmail" runat="server" />
                    <asp:RegularExpressionValidator ID="ValidEmail" runat="server" ControlToValidate="txtEmail" ValidationGroup="NewPerson" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" Text="*" />
                    <asp:Label ID="lblJobTitle" runat="server" AssociatedControlID="txtJobTitle" Text="<%$Resources:DvkWeb,SendToDVK_lblNewSenderFormJobTitle%>" />
                    <asp:TextBox ID="txtJobTitle" runat="server" />
                    <asp:Label ID="lblDepartment" runat="server" AssociatedControlID="txtDepartment" Text="<%$Resources:DvkWeb,SendToDVK_lblNewSenderFormDepartment%>" />
                    <asp:TextBox ID="txtDepartment" runat="server" />
                    <asp:Label ID="lblWorkPhone" runat="server" AssociatedControlID="txtWorkPhone" Text="<%$Resources:DvkWeb,SendToDVK_lblNewSenderFormWorkPhone%>" />
                    <asp:TextBox ID="txtWorkPhone" runat="server" />
                    <asp:Button ID="btnAddNewOrganisationPerson" runat="server" ValidationGroup="NewPerson" Text="<%$Resources:DvkWeb,SendToDVK_btnAddNewOrganisationPersonText%>" OnClick="btnAddNewOrganisationPerson_Click" />
                </fieldset>
            </Template_Control>
        </SharePoint:InputFormControl>

        <p>
            <asp:Label ID="lblDocumentNameText" runat="server" AssociatedControlID="txtDocumentName" Text="<%$Resources:DvkWeb,SendToDVK_lblDocumentNameText%>" />
            <asp:TextBox ID="txtDocumentName" runat="server" />
            <asp:Label ID="lblCreationDateText" runat="server" AssociatedControlID="txtCreationDate" Text="<%$Resources:DvkWeb,SendToDVK_lblCreationDateText%>" />
            <asp:TextBox ID="txtCreationDate" runat="server" ReadOnly="true" />
            <asp:Label ID="lblDocumentTypeText" runat="server" AssociatedControlID="txtDocumentType" Text="<%$Resources:DvkWeb,SendToDVK_lblDocumentTypeText%>" />
            <asp:TextBox ID="txtDocumentType" runat="server" />
            <asp:Label ID="lblDocumentVersionText" runat="server" AssociatedControlID="txtDocumentVersion" Text="<%$Resources:DvkWeb,SendToDVK_lblDocumentVersionText%>" />
            <asp:TextBox ID="txtDocumentVersion" runat="server" />
        </p>
        <SharePoint:InputFormControl ID="inputDocumentLanguage" runat="server" LabelText="<%$Resources:DvkWeb,SendToDVK_lblDocumentLanguage%>">
            <Template_Control><asp:TextBox ID="txtDocumentLanguage" runat="server" /></Template_Control>
        </SharePoint:InputFormControl>
        <SharePoint:InputFormControl ID="inputAuthor" runat="server" LabelText="<%$Resources:DvkWeb,SendToDVK_lblDocumentAuthor%>">
            <Template_Control>
                <SharePoint:PeopleEditor ID="peAuthor" runat="server" MultiSelect="false" />
                <asp:CheckBox ID="cbUseAuthorCompanyInfo" runat="server" Text="<%$Resources:DvkWeb,SendToDVK_UseAuthorsCompanyText%>" />
            </Template_Control>
        </SharePoint:InputFormControl>
        <SharePoint:InputFormControl ID="inputCompilators" runat="server" LabelText="<%$Resources:DvkWeb,SendToDVK_lblDocumentCompilers%>">
            <Template_Control><SharePoint:PeopleEditor ID="peCompilators" runat="server" MultiSelect="true" /></Template_Control>
        </SharePoint:InputFormControl>
        <h2><asp:Literal runat="server" Text="<%$Resources:DvkWeb,SendToDVK_MetadataMappingsTitle%>" /></h2>
        <DVK:MappedMetadataViewer ID="mappedMetadata" runat="server" />
    </div>
    <asp:PlaceHolder ID="Placeholder1" runat="server">
        <asp:Button ID="btnSend" runat="server" CausesValidation="false" Text="<%$Resources:DvkWeb,SendToDVK_btnSendText%>" OnClick="btnSaada_Click" />
    </asp:PlaceHolder>
    <SharePoint:FormDigest ID="FormDigest1" runat="server" />
</form>
</body>
</html>
