<%@ Page Language="C#" Inherits="Campaign_Send_SecureMail" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head>
    <title>Secure mail</title>
    <script type="text/javascript">
        function PrevButtonClientClick() { return confirm('Go back to the links? What is written here is not kept.'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadTabStrip ID="TargetingTabStrip" runat="server" SelectedIndex="4">
            <Tabs>
                <telerik:RadTab Text="Recipients" />
                <telerik:RadTab Text="Sender" />
                <telerik:RadTab Text="Message" />
                <telerik:RadTab Text="Links" />
                <telerik:RadTab Text="Secure mail" Visible="false" />
                <telerik:RadTab Text="Send" />
            </Tabs>
        </telerik:RadTabStrip>
        <h3>Secure mail</h3>
        <table>
            <tr><td>Password field</td><td><asp:DropDownList ID="SecurePwdDropDownList" runat="server" /></td></tr>
            <tr><td>Viewer template</td><td><asp:TextBox ID="ActiveXTemplateTextBox" runat="server" TextMode="MultiLine" Rows="8" Columns="100" /></td></tr>
        </table>
        <h4>Encrypted message</h4>
        <telerik:RadEditor ID="EncryptedMsgEditor" runat="server" />
        <asp:Button ID="PrevButton" runat="server" Text="Previous" OnClick="PrevButton_Click" />
        <asp:Button ID="NextButton" runat="server" Text="Next" OnClick="NextButton_Click" />
    </form>
</body>
</html>
