<%@ Page Language="C#" Inherits="DVK.SP2007.Pages.MoveDocument" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<%@ Register TagPrefix="DVK" TagName="MappedMetadataViewer" Src="~/_controltemplates/DVK/MappedMetadataViewer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title><SharePoint:EncodedLiteral ID="EncodedLiteral1" runat="server" Text="<%$Resources:DvkWeb,MoveDocument_lblPageTitle%>" /></title>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager runat="server" EnablePartialRendering="false" />
    <h1><SharePoint:EncodedLiteral ID="EncodedLiteral2" runat="server" Text="<%$Resources:DvkWeb,MoveDocument_lblPageTitleInTitleArea%>" /></h1>
    <asp:Label ID="lbErrorMessage" runat="server" CssClass="ms-error" EnableViewState="false" />
    <p>
        <SharePoint:EncodedLiteral ID="EncodedLiteral4" runat="server" Text="<%$Resources:DvkWeb,MoveDocument_lblItemUrl%>" />
        <asp:Label ID="lblItemUrl" runat="server" />
    </p>
    <h2><SharePoint:EncodedLiteral ID="EncodedLiteral6" runat="server" Text="<%$Resources:DvkWeb,MoveDocument_lblSectionHeader%>" /></h2>
    <p>
        <SharePoint:EncodedLiteral ID="EncodedLiteral3" runat="server" Text="<%$Resources:DvkWeb,MoveDocument_lblMovingDetails%>" />
        <asp:Label ID="lblMovingDetails" runat="server" />
    </p>
    <asp:UpdatePanel ID="upLibLocations" runat="server">
        <ContentTemplate>
            <p>
                <asp:Label runat="server" AssociatedControlID="ddlDocLibLocations" Text="<%$Resources:DvkWeb,MoveDocument_lblDocLibLocations%>" />
                <asp:DropDownList ID="ddlDocLibLocations" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDocLibLocations_OnSelectedIndexChanged" />
            </p>
            <p>
                <asp:Label runat="server" AssociatedControlID="ddlContentTypes" Text="<%$Resources:DvkWeb,MoveDocument_lblContentTypes%>" />
                <asp:DropDownList ID="ddlContentTypes" runat="server" />
            </p>
            <h3><asp:Literal runat="server" Text="<%$Resources:DvkWeb,MoveDocument_ifs2Title%>" /></h3>
            <DVK:MappedMetadataViewer ID="mappedMetadata" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:PlaceHolder ID="Placeholder1" runat="server">
        <asp:Button ID="Move" runat="server" Text="<%$Resources:DvkWeb,MoveDocument_btnMoveText%>" OnClick="btnMove_Click" />
    </asp:PlaceHolder>
    <SharePoint:FormDigest ID="FormDigest1" runat="server" />
</form>
</body>
</html>
