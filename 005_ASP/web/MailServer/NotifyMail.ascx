<%@ Control Language="C#" Inherits="MailServer_NotifyMail" %>
<%-- Hosted by MtConfig.aspx: the notices the services mail to the administrators and users. --%>
<asp:CheckBox ID="ApplyStgCheckBox" runat="server" Text="Mail the administrators about the storage in use" /><br />
Administrators' addresses <asp:TextBox ID="MailsTextBox" runat="server" Columns="50" /><br />
<asp:CheckBox ID="ApplyMboxLimitCheckBox" runat="server" Text="Warn users whose mailbox is fuller than" />
<asp:TextBox ID="MboxLimitTextBox" runat="server" Columns="4" /> %<br />
<asp:CheckBox ID="PwdExpireCheckBox" runat="server" Text="Warn users whose password expires within" />
<asp:TextBox ID="NotifyDaysTextBox" runat="server" Columns="4" /> days
<asp:CheckBox ID="EverydaySendCheckBox" runat="server" Text="every day" />
