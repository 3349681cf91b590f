<%@ Control Language="C#" Inherits="MailServer_SenderQueue" %>
<%-- Hosted by SmtpsConfig.aspx: the queue of mail waiting to be sent, the message returned for mail
     that can't be, and how the service introduces itself. --%>
Messages queued: <asp:Label ID="MsgCountLabel" runat="server" />
<telerik:RadButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" CausesValidation="false" />
<telerik:RadButton ID="DeleteButton" runat="server" Text="Empty the queue" OnClick="DeleteButton_Click" CausesValidation="false" /><br />
Returned mail: from <asp:TextBox ID="RetFromTextBox" runat="server" /><br />
Subject <asp:TextBox ID="RetSubjectTextBox" runat="server" /><br />
Message <asp:TextBox ID="RetMsgTextBox" runat="server" TextMode="MultiLine" Rows="4" Columns="50" /><br />
HELO domain <asp:TextBox ID="HeloTextBox" runat="server" /><br />
<asp:CheckBox ID="TlsCheckBox" runat="server" Text="Use TLS where the receiving server offers it" />
