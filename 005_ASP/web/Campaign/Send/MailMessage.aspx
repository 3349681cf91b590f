<%@ Page Language="C#" Inherits="Campaign_Send_MailMessage" %>
<!DOCTYPE html>
<html>
<head>
    <title>Sender</title>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadTabStrip ID="TargetingTabStrip" runat="server" SelectedIndex="1">
            <Tabs>
                <telerik:RadTab Text="Recipients" />
                <telerik:RadTab Text="Sender" />
                <telerik:RadTab Text="Message" />
                <telerik:RadTab Text="Links" />
                <telerik:RadTab Text="Secure mail" Visible="false" />
                <telerik:RadTab Text="Send" />
            </Tabs>
        </telerik:RadTabStrip>
        <h3>Sender and recipient fields</h3>
        <table>
            <tr><td>From address</td><td><asp:TextBox ID="FromTextBox" runat="server" MaxLength="128" /></td></tr>
            <tr><td>From name</td><td><asp:TextBox ID="FromNameTextBox" runat="server" MaxLength="128" /></td></tr>
            <tr><td>Recipient's address field</td><td><asp:DropDownList ID="ToAddrDropDownList" runat="server" /></td></tr>
            <tr><td>Recipient's name field</td><td><asp:DropDownList ID="ToNameDropDownList" runat="server" /></td></tr>
        </table>
        <asp:Button ID="PrevButton" runat="server" Text="Previous" OnClick="PrevButton_Click" />
        <asp:Button ID="NextButton" runat="server" Text="Next" OnClick="NextButton_Click" />
    </form>
</body>
</html>
