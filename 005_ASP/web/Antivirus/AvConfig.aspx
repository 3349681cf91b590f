<%@ Page Language="C#" Inherits="Antivirus_AvConfig" %>
<!DOCTYPE html>
<html>
<head>
    <title>Antivirus</title>
    <script type="text/javascript">function OptionChangeApplied() { alert('The settings are applied.'); }</script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <h3>Antivirus</h3>
        <asp:CheckBox ID="SophosCheckBox" runat="server" Text="Scan mail for viruses" /><br />
        Engine:
        <asp:RadioButton ID="ClamavButton" runat="server" GroupName="Engine" Text="ClamAV" />
        <asp:RadioButton ID="AvastButton" runat="server" GroupName="Engine" Text="Avast" />
        <asp:RadioButton ID="MseButton" runat="server" GroupName="Engine" Text="Microsoft" /><br />
        <asp:CheckBox ID="PreVirusCheckBox" runat="server" Text="Refuse mail with malware" /><br />
        <asp:CheckBox ID="DenyCheckBox" runat="server" Text="Refuse mail with dangerous scripts" /><br />
        <asp:CheckBox ID="DenyVbaCheckBox" runat="server" Text="Refuse mail with VBA macros" /><br />
        Unsafe attachments: <asp:Label ID="UnsafeAttachLabel" runat="server" /><br />
        More unsafe attachments: <asp:TextBox ID="UnsafeAttach2" runat="server" Columns="60" /><br />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
