<%@ Page Language="C#" Inherits="DVK.SP2007.Pages.MapMetadata" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title><SharePoint:EncodedLiteral ID="lblPageTitle" runat="server" Text="<%$Resources:DvkWeb,MapMetadata_lblPageTitle%>" /></title>
</head>
<body>
<form id="form1" runat="server">
    <h1><SharePoint:EncodedLiteral ID="lblPageTitleInTitleArea" runat="server" Text="<%$Resources:DvkWeb,MapMetadata_lblPageTitleInTitleArea%>" /></h1>
    <asp:Label ID="lbErrorMessage" runat="server" CssClass="ms-error" EnableViewState="false" />
    <h2><SharePoint:EncodedLiteral ID="lblPageHeader" runat="server" Text="<%$Resources:DvkWeb,MapMetadata_lblPageHeader%>" /></h2>
    <p>
        <SharePoint:EncodedLiteral ID="lblExistingConfigurations" runat="server" Text="<%$Resources:DvkWeb,MapMetadata_lblExistingConfigurations%>" />
        <asp:DropDownList ID="ddlExistingConfigurations" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlExistingConfigurations_SelectedIndexChanged" />
        <asp:Button ID="btnDeleteConfiguration" runat="server" CausesValidation="false" Text="<%$Resources:DvkWeb,MapMetadata_btnDeleteConfiguration%>" ToolTip="<%$Resources:DvkWeb,MapMetadata_btnDeleteConfigurationToolTip%>" OnClick="btnDeleteConfiguration_Click" />
    </p>
    <p>
        <asp:Label runat="server" AssociatedControlID="txtConfigurationTitle" Text="<%$Resources:DvkWeb,MapMetadata_ConfigTitle%>" />
        <SharePoint:InputFormTextBox ID="txtConfigurationTitle" runat="server" />
        <asp:RequiredFieldValidator ID="rfvTitleMustBeFilled" runat="server" ControlToValidate="txtConfigurationTitle" Text="*" />
    </p>
    <p>
        <asp:Label runat="server" AssociatedControlID="ddlMappingLevel" Text="<%$Resources:DvkWeb,MapMetadata_ConfigMappingLevel%>" />
        <asp:DropDownList ID="ddlMappingLevel" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMappingLevel_SelectedIndexChanged" />
    </p>
    <SharePoint:InputFormControl ID="inIdentifiers" runat="server" LabelText="<%$Resources:DvkWeb,MapMetadata_ConfigIdentifier%>">
        <Template_Control><asp:DropDownList ID="ddlIdentifiers" runat="server" /></Template_Control>
    </SharePoint:InputFormControl>
    <SharePoint:InputFormControl ID="inMappingApplyingTo" runat="server" LabelText="<%$Resources:DvkWeb,MapMetadata_ConfigAppliesTo%>" ExampleText="<%$Resources:DvkWeb,MapMetadata_ConfigAppliesToToolTip%>">
        <Template_Control><asp:DropDownList ID="ddlMappingApplyingTo" runat="server" /></Template_Control>
    </SharePoint:InputFormControl>
    <SharePoint:InputFormControl ID="InputFormControl2" runat="server" LabelText="<%$Resources:DvkWeb,MapMetadata_ConfigCurrentMappingsList%>">
        <Template_Control>
            <asp:ListView ID="listMappings" runat="server">
                <LayoutTemplate><table class="mappings"><tr id="itemPlaceholder" runat="server" /></table></LayoutTemplate>
                <ItemTemplate>
                    <tr>
                        <td><%# Eval("SPFieldName") %></td>
                        <td><%# Eval("ElementName") %></td>
                        <td><%# Eval("ParentElementName") %></td>
                        <td><asp:Button ID="btnDeleteMapping" runat="server" CausesValidation="false" Text="<%$Resources:DvkWeb,MapMetadata_btnDeleteMapping%>" CommandArgument='<%# Eval("SPFieldName") + ";" + Eval("ElementName") + ";" + Eval("Namespace") %>' OnCommand="btnDeleteMapping_Command" /></td>
                    </tr>
                </ItemTemplate>
                <EmptyDataTemplate><asp:Literal runat="server" Text="<%$Resources:DvkWeb,MapMetadata_lblEmptyListText%>" /></EmptyDataTemplate>
            </asp:ListView>
            <p>
                <asp:Label runat="server" AssociatedControlID="ddlSPFields" Text="<%$Resources:DvkWeb,MapMetadata_lblMappingsListSPField%>" />
                <asp:DropDownList ID="ddlSPFields" runat="server" DataTextField="Title" DataValueField="InternalName" />
                <asp:Label runat="server" AssociatedControlID="ddlDvkFields" Text="<%$Resources:DvkWeb,MapMetadata_lblMappingsListDVKField%>" />
                <asp:DropDownList ID="ddlDvkFields" runat="server" DataTextField="Name" DataValueField="SelectionValue" />
                <asp:Button ID="btnAddMapping" runat="server" CausesValidation="false" Text="<%$Resources:DvkWeb,MapMetadata_btnAddMapping%>" OnClick="btnAddMapping_Click" />
            </p>
        </Template_Control>
    </SharePoint:InputFormControl>
    <asp:PlaceHolder ID="Placeholder1" runat="server">
        <asp:Button ID="btnSaveConfiguration" runat="server" Text="<%$Resources:DvkWeb,MapMetadata_btnSaveConfiguration%>" OnClick="btnSaveConfiguration_Click" />
    </asp:PlaceHolder>
    <SharePoint:FormDigest ID="FormDigest1" runat="server" />
</form>
</body>
</html>
