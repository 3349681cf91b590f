<%@ Control Language="C#" Inherits="MailServer_Maintenance" %>
<%-- Hosted by MtConfig.aspx: how many days the services keep their logs and old mail. --%>
<table>
<tr><td>SMTP receive log (days)</td><td><asp:TextBox ID="RLogTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="RLogTextBox" Display="Dynamic" ErrorMessage="Give the days." />
    <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="RLogTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" ErrorMessage="Days from 1 to 3650." /></td></tr>
<tr><td>SMTP send log (days)</td><td><asp:TextBox ID="SLogTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="SLogTextBox" Display="Dynamic" ErrorMessage="Give the days." />
    <asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="SLogTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" ErrorMessage="Days from 1 to 3650." /></td></tr>
<tr><td>POP3/IMAP log (days)</td><td><asp:TextBox ID="PLogTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="PLogTextBox" Display="Dynamic" ErrorMessage="Give the days." />
    <asp:RangeValidator ID="RangeValidator3" runat="server" ControlToValidate="PLogTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" ErrorMessage="Days from 1 to 3650." /></td></tr>
<tr><td>Web access log (days)</td><td><asp:TextBox ID="WLogTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="WLogTextBox" Display="Dynamic" ErrorMessage="Give the days." />
    <asp:RangeValidator ID="RangeValidator4" runat="server" ControlToValidate="WLogTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" ErrorMessage="Days from 1 to 3650." /></td></tr>
<tr><td>Event log (days)</td><td><asp:TextBox ID="ELogTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="ELogTextBox" Display="Dynamic" ErrorMessage="Give the days." />
    <asp:RangeValidator ID="RangeValidator6" runat="server" ControlToValidate="ELogTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" ErrorMessage="Days from 1 to 3650." /></td></tr>
<tr><td>Undeliverable mail (days)</td><td><asp:TextBox ID="SFailTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="SFailTextBox" Display="Dynamic" ErrorMessage="Give the days." />
    <asp:RangeValidator ID="RangeValidator5" runat="server" ControlToValidate="SFailTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" ErrorMessage="Days from 1 to 3650." /></td></tr>
<tr><td>Trash (days)</td><td><asp:TextBox ID="TrashTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator7" runat="server" ControlToValidate="TrashTextBox" Display="Dynamic" ErrorMessage="Give the days." />
    <asp:RangeValidator ID="RangeValidator7" runat="server" ControlToValidate="TrashTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" ErrorMessage="Days from 1 to 3650." /></td></tr>
<tr><td>Mass mail attachments (days)</td><td><asp:TextBox ID="MassAttachTextBox" runat="server" Columns="5" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator8" runat="server" ControlToValidate="MassAttachTextBox" Display="Dynamic" ErrorMessage="Give the days." />
    <asp:RangeValidator ID="RangeValidator8" runat="server" ControlToValidate="MassAttachTextBox" Type="Integer" MinimumValue="1" MaximumValue="3650" Display="Dynamic" ErrorMessage="Days from 1 to 3650." /></td></tr>
</table>
<asp:Panel ID="RemoveOldLogPanel" runat="server" Visible="false">
    Remove all mail older than (days, 0: never) <asp:TextBox ID="OldMsgTextBox" runat="server" Columns="5" />
    <asp:RangeValidator ID="RangeValidator9" runat="server" ControlToValidate="OldMsgTextBox" Type="Integer" MinimumValue="0" MaximumValue="36500" Display="Dynamic" ErrorMessage="Days from 0 to 36500." />
</asp:Panel>
