<%@ Page Language="C#" Inherits="Etc_About" %>
<!DOCTYPE html>
<html>
<head>
    <title>About</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>About</h3>
        <table>
            <tr><td>Version</td><td><asp:Label ID="MainVersionLabel" runat="server" /></td></tr>
            <tr><td>Database schema</td><td><asp:Label ID="SchemaVersionLabel" runat="server" /></td></tr>
            <tr><td>Licence</td><td><asp:Label ID="LicenseTypeLabel" runat="server" /> <asp:Label ID="TrialLabel" runat="server" Visible="false" /></td></tr>
            <tr><td>Maintenance</td><td><asp:Label ID="MaintLicLabel" runat="server" /><asp:BulletedList ID="LicFeatureList" runat="server" /></td></tr>
            <tr><td>Users</td><td><asp:Label ID="UserCountLabel" runat="server" /></td></tr>
            <tr><td>SpamAssassin rules</td><td><asp:Label ID="SaPatternLabel" runat="server" /></td></tr>
            <tr><td>Antivirus engine</td><td><asp:Label ID="AvVerLabel" runat="server" /></td></tr>
            <tr><td>Database</td><td><asp:Label ID="DbUsageLabel" runat="server" /></td></tr>
            <tr><td>Mail storage</td><td><asp:Label ID="MailUsageLabel" runat="server" /></td></tr>
            <tr><td>File storage</td><td><asp:Label ID="FileUsageLabel" runat="server" /></td></tr>
            <tr><td>Archive</td><td><asp:Label ID="ArchiveUsageLabel" runat="server" /></td></tr>
        </table>
        <asp:Literal ID="NewProductLiteral" runat="server" />
        <asp:Panel ID="NewProductPanel" runat="server" Visible="false">
            <asp:Label ID="MessageLabel" runat="server" />
            <asp:HyperLink ID="ReleaseNoteLink" runat="server" Target="_blank" />
            <asp:HyperLink ID="DownloadLink" runat="server" Target="_blank" Text="Download" />
        </asp:Panel>
        <asp:Panel ID="NoNewProductPanel" runat="server" Visible="false">
            <asp:Label ID="NoNewProductMsgLabel" runat="server" />
        </asp:Panel>
        <asp:Button ID="CheckNewButton" runat="server" Text="Check for a new version" OnClick="CheckNewButton_Click" />
    </form>
</body>
</html>
