<%@ Control Language="C#" Inherits="DVK.SP2007.Controls.MappedMetadataViewer" %>
<asp:ListView ID="listMappedMetadata" runat="server">
    <LayoutTemplate>
        <table class="mapped-metadata">
            <tr>
                <th><asp:Literal runat="server" Text="<%$Resources:DvkWeb,MappedMetadataViewer_lblListHeaderSource%>" /></th>
                <th><asp:Literal runat="server" Text="<%$Resources:DvkWeb,MappedMetadataViewer_lblListHeaderTarget%>" /></th>
                <th><asp:Literal runat="server" Text="<%$Resources:DvkWeb,MappedMetadataViewer_lblListHeaderValue%>" /></th>
            </tr>
            <tr id="itemPlaceholder" runat="server" />
        </table>
    </LayoutTemplate>
    <ItemTemplate>
        <tr class="mapped"><td><%# Eval("Source") %></td><td><%# Eval("Target") %></td><td><%# Eval("FieldValue") %></td></tr>
    </ItemTemplate>
    <EmptyDataTemplate><asp:Literal runat="server" Text="<%$Resources:DvkWeb,MappedMetadataViewer_lblEmptyList%>" /></EmptyDataTemplate>
</asp:ListView>
