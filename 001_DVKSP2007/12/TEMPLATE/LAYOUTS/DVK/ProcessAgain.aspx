<%@ Page Language="C#" Inherits="DVK.SP2007.Pages.ProcessAgain" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title><SharePoint:EncodedLiteral ID="EncodedLiteral1" runat="server" Text="<%$Resources:DvkWeb,ProcessAgain_lblPageTitle%>" /></title>
</head>
<body>
<form id="form1" runat="server">
    <h1><SharePoint:EncodedLiteral ID="EncodedLiteral2" runat="server" Text="<%$Resources:DvkWeb,ProcessAgain_lblPageTitleInTitleAre%>" /></h1>
    <p><SharePoint:EncodedLiteral ID="Encodedliteral3" runat="server" Text="<%$Resources:DvkWeb,ProcessAgain_lblPageDesc%>" /></p>
    <asp:Button ID="btnProcessAgain" runat="server" Text="<%$Resources:DvkWeb,ProcessAgain_lblPageTitle%>" />
    <SharePoint:FormDigest ID="FormDigest1" runat="server" />
</form>
</body>
</html>
