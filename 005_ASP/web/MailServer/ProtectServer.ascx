<%@ Control Language="C#" Inherits="MailServer_ProtectServer" %>
<%-- Hosted by MtConfig.aspx: refusing mail while the send queue is too long. --%>
<asp:CheckBox ID="SendQueueCheckBox" runat="server" Text="Refuse mail while the send queue holds more than" />
<asp:TextBox ID="SendQueueTextBox" runat="server" Columns="6" /> messages
<asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="SendQueueTextBox" Display="Dynamic" ErrorMessage="Give the number of messages." />
<asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="SendQueueTextBox" Type="Integer" MinimumValue="1" MaximumValue="1000000" Display="Dynamic" ErrorMessage="A number from 1 to 1000000." />
