<%@ Control Language="C#" Inherits="System_Control_Auth" %>
<%-- SMTP receive settings: how senders authenticate. --%>
<asp:CheckBox ID="AnonyCheckBox" runat="server" Text="Anonymous" />
<asp:CheckBox ID="BasicCheckBox" runat="server" Text="Plain text (ID and password)" /><br />
ID <asp:TextBox ID="AuthIdTextBox" runat="server" MaxLength="100" />
Password <asp:TextBox ID="AuthPwdTextBox" runat="server" MaxLength="100" />
