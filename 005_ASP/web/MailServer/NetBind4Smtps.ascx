<%@ Control Language="C#" Inherits="MailServer_NetBind4Smtps" %>
<%-- Hosted by SmtpsConfig.aspx: the address the SMTP send service sends from. --%>
<asp:RadioButton ID="AllowAllButton" runat="server" GroupName="NetBind" Text="Any address" /><br />
<asp:RadioButton ID="AllowIpButton" runat="server" GroupName="NetBind" Text="This address:" />
<asp:TextBox ID="IpTextBox" runat="server" />
<asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="IpTextBox" Display="Dynamic"
    ValidationExpression="^((25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)$" ErrorMessage="Invalid IP address." />
