<%@ Control Language="C#" Inherits="MailServer_LogOption" %>
<%-- Hosted by SmtprConfig.aspx, Pop3Config.aspx and ImapConfig.aspx: where the service logs. --%>
<asp:CheckBox ID="FileCheckBox" runat="server" Text="Log to files" /> <asp:Label ID="DescLabel1" runat="server" /><br />
<asp:CheckBox ID="DbCheckBox" runat="server" Text="Log to the database" /> <asp:Label ID="DescLabel2" runat="server" />
