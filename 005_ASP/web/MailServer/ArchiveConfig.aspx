<%@ Page Language="C#" Inherits="MailServer_ArchiveConfig" %>
<!DOCTYPE html>
<html>
<head>
    <title>Archive server</title>
    <script type="text/javascript">
        function OptionChangeApplied() { alert('The settings are saved.'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <h3>Archive server</h3>
        <table>
            <tr><td>Server</td><td><asp:TextBox ID="HostTextBox" runat="server" /> port <asp:TextBox ID="PortTextBox" runat="server" Columns="6" /></td></tr>
            <tr><td>Addresses allowed (a;b/mask)</td><td><asp:TextBox ID="IpFilterTextBox" runat="server" Columns="50" /></td></tr>
            <tr><td>Archive mail received by</td><td><asp:CheckBox ID="RecvFlagCheckBox1" runat="server" Text="SMTP receive" />
                <asp:CheckBox ID="RecvFlagCheckBox2" runat="server" Text="SMTP send" /> <asp:CheckBox ID="RecvFlagCheckBox4" runat="server" Text="local delivery" />
                <asp:CheckBox ID="RecvFlagCheckBox5" runat="server" Text="POP3 retrieval" /></td></tr>
            <tr><td>Archive mail sent by</td><td><asp:CheckBox ID="SendFlagCheckBox1" runat="server" Text="SMTP receive" />
                <asp:CheckBox ID="SendFlagCheckBox2" runat="server" Text="SMTP send" /> <asp:CheckBox ID="SendFlagCheckBox5" runat="server" Text="POP3 retrieval" /></td></tr>
            <tr><td>Store folder</td><td><asp:TextBox ID="SaveFolderTextBox" runat="server" Columns="50" /></td></tr>
            <tr><td>Days kept</td><td><asp:TextBox ID="DaysTextBox" runat="server" Columns="6" /></td></tr>
            <tr><td>Cache (MB)</td><td><asp:TextBox ID="CacheTextBox" runat="server" Columns="6" /></td></tr>
            <tr><td>Store version</td><td><asp:Label ID="AsDbVerLabel" runat="server" Text="-" /></td></tr>
            <tr><td>Store file</td><td><asp:Label ID="AsDbFileSizeLabel" runat="server" Text="-" /></td></tr>
            <tr><td>Data</td><td><asp:Label ID="AsDbDataSizeLabel" runat="server" Text="-" /></td></tr>
            <tr><td>Disk free/total</td><td><asp:Label ID="AsDiskSizeLabel" runat="server" Text="-" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
