<%@ Control Language="C#" Inherits="MailServer_Pop3Retr" %>
<%-- Hosted by MtConfig.aspx: fetching the users' outside POP3 mailboxes. --%>
<asp:CheckBox ID="Pop3CheckBox" runat="server" Text="Fetch the users' outside POP3 mailboxes" /><br />
Every <asp:TextBox ID="IntervalTextBox" runat="server" Columns="4" /> minutes (5-120),
at most <asp:TextBox ID="RetrCountTextBox" runat="server" Columns="4" /> messages (10-100),
timeout <asp:TextBox ID="TimeoutTextBox" runat="server" Columns="4" /> seconds (30-300)
