<%@ Control Language="C#" Inherits="MailServer_UserLock" %>
<%-- Hosted by the SMTP receive, POP3 and IMAP settings pages: locking a user out after failed logons. --%>
<asp:Label ID="ServerLabel" runat="server" /><br />
<asp:CheckBox ID="LockCheckBox" runat="server" Text="<%$ Resources:UseLock %>" /><br />
<asp:Localize runat="server" Text="<%$ Resources:LockFail %>" /> <asp:TextBox ID="LockFailTextBox" runat="server" Columns="4" /><br />
<asp:Localize runat="server" Text="<%$ Resources:LockTime %>" /> <asp:TextBox ID="LockTimeTextBox" runat="server" Columns="4" />
