<%@ Control Language="C#" Inherits="MailServer_NetBind4Smtpr" %>
<%-- Hosted by SmtprConfig.aspx: the address and port the SMTP receive service listens on. --%>
<asp:RadioButton ID="AllowAllButton" runat="server" GroupName="NetBind" Text="All addresses" /><br />
<asp:RadioButton ID="AllowIpButton" runat="server" GroupName="NetBind" Text="This address:" />
<asp:TextBox ID="IpTextBox" runat="server" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="IpTextBox" Display="Dynamic"
    ValidationExpression="^((25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)$" ErrorMessage="Invalid IP address." /><br />
Port <asp:TextBox ID="PortTextBox" runat="server" Columns="6" />
<asp:RequiredFieldValidator ID="PortTextBoxRequired" runat="server" ControlToValidate="PortTextBox" Display="Dynamic" ErrorMessage="Give the port." />
<asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="PortTextBox" Display="Dynamic"
    ValidationExpression="^([1-9]\d{0,3}|[1-5]\d{4}|6[0-4]\d{3}|65[0-4]\d\d|655[0-2]\d|6553[0-5])$" ErrorMessage="The port is a number from 1 to 65535." /><br />
<asp:CheckBox ID="Port587CheckBox" runat="server" Text="Also listen on port 587 (submission)" /><br />
<asp:CheckBox ID="NoAuth25CheckBox" runat="server" Text="No authentication on port 25" />
