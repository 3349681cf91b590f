<%@ Control Language="C#" Inherits="MailServer_LogOption4Smtps" %>
<%-- Hosted by SmtpsConfig.aspx: where the SMTP send service logs, and whether in detail. --%>
<asp:CheckBox ID="FileCheckBox" runat="server" Text="Log to files" /> <asp:Label ID="DescLabel1" runat="server" /><br />
<asp:CheckBox ID="DbCheckBox" runat="server" Text="Log to the database" /> <asp:Label ID="DescLabel2" runat="server" /><br />
<asp:CheckBox ID="DetailCheckBox" runat="server" Text="Log each transaction in detail" />
