<%@ Page Language="C#" Inherits="Spamout_SpamasConfig" %>
<!DOCTYPE html>
<html>
<head>
    <title>SpamAssassin</title>
    <script type="text/javascript">function OptionChangeApplied() { alert('The settings are applied.'); }</script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <h3>SpamAssassin</h3>
        <asp:CheckBox ID="SpamAsCheckBox" runat="server" Text="Check mail with SpamAssassin" /><br />
        Required score: <asp:TextBox ID="ScoreTextBox" runat="server" Columns="6" /><br />
        Largest mail checked (KB): <asp:TextBox ID="LimitTextBox" runat="server" Columns="6" /><br />
        Longest check (seconds): <asp:TextBox ID="WaitTextBox" runat="server" Columns="6" /><br />
        <asp:CheckBox ID="RdnsCheckBox" runat="server" Text="Reverse DNS checks" /><br />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
