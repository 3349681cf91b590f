<%@ Control Language="C#" Inherits="MailServer_BlockSending" %>
<%-- Hosted by SmtpsConfig.aspx: blocking mail to outside domains except those listed, and the
     message returned for blocked mail. --%>
<asp:CheckBox ID="BlockCheckBox" runat="server" Text="Block sending outside, except to these domains" /><br />
<asp:CheckBox ID="AttachCheckBox" runat="server" Text="Block only mail with attachments" /><br />
<asp:TextBox ID="DomainTextBox" runat="server" /> <asp:Button ID="AddButton" runat="server" Text="Add" OnClick="AddButton_Click" CausesValidation="false" /><br />
<asp:ListBox ID="DomainListBox" runat="server" Rows="6" Width="260px" /> <asp:Button ID="DelButton" runat="server" Text="Remove" OnClick="DelButton_Click" CausesValidation="false" /><br />
Returned mail: from <asp:TextBox ID="RetFromTextBox" runat="server" /><br />
Subject <asp:TextBox ID="RetSubjectTextBox" runat="server" /><br />
Message <asp:TextBox ID="RetMsgTextBox" runat="server" TextMode="MultiLine" Rows="4" Columns="50" />
