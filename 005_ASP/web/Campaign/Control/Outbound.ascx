<%@ Control Language="C#" Inherits="Campaign_Control_Outbound" %>
<asp:CheckBox ID="ApplyCheckBox" runat="server" Text="Send through an outbound server" />
<table>
    <tr><td>Server</td><td><asp:TextBox ID="ServerTextBox" runat="server" MaxLength="255" /></td></tr>
    <tr><td>Port</td><td><asp:TextBox ID="PortTextBox" runat="server" Columns="5" /></td></tr>
    <tr><td>User</td><td><asp:TextBox ID="AuthIdTextBox" runat="server" MaxLength="255" /></td></tr>
    <tr><td>Password</td><td><asp:TextBox ID="PasswordTextBox" runat="server" TextMode="Password" MaxLength="255" /></td></tr>
</table>
