<%@ Control Language="C#" Inherits="Campaign_Control_Etc" %>
<asp:CheckBox ID="DomainConnCheckBox" runat="server" Text="Limit the connections to a domain" /><br />
<asp:CheckBox ID="DomainTimeoutCheckBox" runat="server" Text="Use the domains' time-outs" /><br />
<asp:CheckBox ID="SaveSendLogCheckBox" runat="server" Text="Keep the send log" /><br />
<asp:CheckBox ID="UseMultiSendCheckBox" runat="server" Text="Send one message to several recipients of a domain" />
