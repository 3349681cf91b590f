<%@ Control Language="C#" Inherits="MailServer_Auth" %>
<%-- Hosted by SmtprConfig.aspx, Pop3Config.aspx and ImapConfig.aspx: the logon methods offered. --%>
<asp:CheckBox ID="AnonyCheckBox" runat="server" Text="Anonymous" /><br />
<asp:CheckBox ID="BasicCheckBox" runat="server" Text="Plain text (LOGIN, PLAIN, USER/PASS)" /><br />
<asp:CheckBox ID="CramCheckBox" runat="server" Text="CRAM-MD5" /><br />
<asp:CheckBox ID="SpaCheckBox" runat="server" Text="NTLM (SPA)" />
