<%@ Control Language="C#" Inherits="MailServer_NetBind" %>
<%-- Hosted by Pop3Config.aspx and ImapConfig.aspx: the address and ports the service listens on. --%>
<asp:RadioButton ID="AllowAllButton" runat="server" GroupName="NetBind" Text="All addresses" /><br />
<asp:RadioButton ID="AllowIpButton" runat="server" GroupName="NetBind" Text="This address:" />
<asp:TextBox ID="IpTextBox" runat="server" />
<asp:RegularExpressionValidator ID="IpValidator" runat="server" ControlToValidate="IpTextBox" Display="Dynamic"
    ValidationExpression="^((25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)$" ErrorMessage="Invalid IP address." /><br />
Port <asp:TextBox ID="PortTextBox" runat="server" Columns="6" />
<asp:RequiredFieldValidator ID="PortTextBoxRequired" runat="server" ControlToValidate="PortTextBox" Display="Dynamic" ErrorMessage="Give the port." /> <asp:Label ID="PortDescLabel1" runat="server" />
<asp:RegularExpressionValidator ID="PortValidator" runat="server" ControlToValidate="PortTextBox" Display="Dynamic"
    ValidationExpression="^([1-9]\d{0,3}|[1-5]\d{4}|6[0-4]\d{3}|65[0-4]\d\d|655[0-2]\d|6553[0-5])$" ErrorMessage="The port is a number from 1 to 65535." /><br />
<asp:Panel ID="SslPanel" runat="server">
    SSL port <asp:TextBox ID="SslPortTextBox" runat="server" Columns="6" />
<asp:RequiredFieldValidator ID="SslPortTextBoxRequired" runat="server" ControlToValidate="SslPortTextBox" Display="Dynamic" ErrorMessage="Give the port." /> <asp:Label ID="PortDescLabel2" runat="server" />
    <asp:RegularExpressionValidator ID="SslPortValidator" runat="server" ControlToValidate="SslPortTextBox" Display="Dynamic"
        ValidationExpression="^([1-9]\d{0,3}|[1-5]\d{4}|6[0-4]\d{3}|65[0-4]\d\d|655[0-2]\d|6553[0-5])$" ErrorMessage="The port is a number from 1 to 65535." />
</asp:Panel>
<asp:Label ID="PortDescLabel3" runat="server" />
