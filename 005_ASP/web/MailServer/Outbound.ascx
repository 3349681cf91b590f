<%@ Control Language="C#" Inherits="MailServer_Outbound" %>
<%-- Hosted by SmtpsConfig.aspx: sending all mail through another server (smart host). --%>
<asp:CheckBox ID="OutboundCheckBox" runat="server" Text="Send through this server" /><br />
Server <asp:TextBox ID="IPTextBox" runat="server" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="IPTextBox" Display="Dynamic"
    ValidationExpression="^[A-Za-z0-9.\-]+$" ErrorMessage="Invalid server address." /><br />
Port <asp:TextBox ID="PortTextBox" runat="server" Columns="6" />
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="PortTextBox" Display="Dynamic" ErrorMessage="Give the port." /><br />
Account <asp:TextBox ID="IDTextBox" runat="server" /><br />
Password <asp:TextBox ID="PwdTextBox" runat="server" />
