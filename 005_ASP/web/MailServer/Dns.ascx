<%@ Control Language="C#" Inherits="MailServer_Dns" %>
<%-- Hosted by SmtprConfig.aspx and SmtpsConfig.aspx: the DNS servers the service asks. --%>
First DNS server <asp:TextBox ID="Dns1TextBox" runat="server" /><br />
Second DNS server <asp:TextBox ID="Dns2TextBox" runat="server" />
