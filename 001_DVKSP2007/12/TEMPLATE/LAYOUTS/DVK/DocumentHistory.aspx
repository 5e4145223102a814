<%@ Page Language="C#" Inherits="DVK.SP2007.Pages.DocumentHistory" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title><SharePoint:EncodedLiteral ID="EncodedLiteral1" runat="server" Text="<%$Resources:DvkWeb,DocumentHistory_lblPageTitle%>" /></title>
</head>
<body>
<form id="form1" runat="server">
    <h1><SharePoint:EncodedLiteral ID="EncodedLiteral2" runat="server" Text="<%$Resources:DvkWeb,DocumentHistory_lblPageTitleInTitleArea%>" /></h1>
    <asp:Label ID="lbErrorMessage" runat="server" CssClass="ms-error" />
    <h2><SharePoint:EncodedLiteral ID="EncodedLiteral3" runat="server" Text="<%$Resources:DvkWeb,DocumentHistoryDocumentInfo%>" /></h2>
    <p><SharePoint:EncodedLiteral ID="EncodedLiteral4" runat="server" Text="<%$Resources:DvkWeb,SendToDVK_lblDocumentNameText%>" />: <asp:Label ID="lblDocName" runat="server" /></p>
    <p><SharePoint:EncodedLiteral ID="EncodedLiteral5" runat="server" Text="<%$Resources:DvkWeb,MoveDocument_lblItemUrl%>" /> <asp:Label ID="lblDocUrl" runat="server" /></p>

    <h2><asp:Label ID="PageDocumentHistorySendHistoryHeader" runat="server" Text="<%$Resources:DvkWeb,DocumentHistorySendHistoryHeader%>" /></h2>
    <table class="sent">
        <tr>
            <th><SharePoint:EncodedLiteral ID="EncodedLiteral6" runat="server" Text="<%$Resources:DvkWeb,DocumentHistorySendHistorySender%>" /></th>
            <th><SharePoint:EncodedLiteral ID="EncodedLiteral7" runat="server" Text="<%$Resources:DvkWeb,DocumentHistorySendHistorySendDate%>" /></th>
            <th><SharePoint:EncodedLiteral ID="EncodedLiteral8" runat="server" Text="<%$Resources:DvkWeb,DocumentHistorySendHistoryTitle%>" /></th>
            <th><SharePoint:EncodedLiteral ID="EncodedLiteral13" runat="server" Text="<%$Resources:DvkWeb,DocumentHistorySendHistoryRecipients%>" /></th>
        </tr>
        <asp:Repeater ID="rptSentMessages" runat="server">
            <ItemTemplate>
                <tr class="sent-message">
                    <td><a href="<%# GetItemLink(Container.DataItem) %>"><%# Server.HtmlEncode(GetSenderInfo(Container.DataItem)) %></a></td>
                    <td><%# GetMetadataDate(Container.DataItem, "SendingDate") %></td>
                    <td><%# Server.HtmlEncode(GetMetadata(Container.DataItem, "Title")) %> (<%# Server.HtmlEncode(GetMetadata(Container.DataItem, "SendingStatusText")) %>)</td>
                    <td><%# Server.HtmlEncode(GetRecipientsInfo(Container.DataItem)) %></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>

    <h2><asp:Label ID="PageDocumentHistoryRecieveHistoryHeader" runat="server" Text="<%$Resources:DvkWeb,DocumentHistoryRecieveHistoryHeader%>" /></h2>
    <table class="received">
        <tr>
            <th><SharePoint:EncodedLiteral ID="EncodedLiteral9" runat="server" Text="<%$Resources:DvkWeb,DocumentHistorySendHistorySender%>" /></th>
            <th><SharePoint:EncodedLiteral ID="EncodedLiteral10" runat="server" Text="<%$Resources:DvkWeb,DocumentHistoryRecieveHistoryRecieveDate%>" /></th>
            <th><SharePoint:EncodedLiteral ID="EncodedLiteral11" runat="server" Text="<%$Resources:DvkWeb,DocumentHistorySendHistoryTitle%>" /></th>
            <th><SharePoint:EncodedLiteral ID="EncodedLiteral12" runat="server" Text="<%$Resources:DvkWeb,DocumentHistorySendHistoryRecipients%>" /></th>
        </tr>
        <asp:Repeater ID="rptReceivedMessages" runat="server">
            <ItemTemplate>
                <tr class="received-message">
                    <td><a href="<%# GetItemLink(Container.DataItem) %>"><%# Server.HtmlEncode(GetSenderInfo(Container.DataItem)) %></a></td>
                    <td><%# GetMetadataDate(Container.DataItem, "ReceivedDate") %></td>
                    <td><%# Server.HtmlEncode(GetMetadata(Container.DataItem, "Title")) %> (<%# Server.HtmlEncode(GetMetadata(Container.DataItem, "SendingStatusText")) %>)</td>
                    <td><%# Server.HtmlEncode(GetRecipientsInfo(Container.DataItem)) %></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <asp:PlaceHolder ID="Placeholder1" runat="server">
        <asp:Button ID="btnOk" runat="server" Text="<%$Resources:DvkWeb,DocumentHistory_btnOkText%>" OnClick="btnOK_Click" />
    </asp:PlaceHolder>
    <SharePoint:FormDigest ID="FormDigest1" runat="server" />
</form>
</body>
</html>
