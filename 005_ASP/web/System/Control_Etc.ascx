<%@ Control Language="C#" Inherits="System_Control_Etc" %>
<%-- SMTP receive settings: how long the logs are kept. --%>
Keep the log (days) <telerik:RadNumericTextBox ID="KeepLogDayNumeric" runat="server" MinValue="1" MaxValue="3650" /><br />
Keep the relay campaigns' log (days) <telerik:RadNumericTextBox ID="KeepRelayLogDayNumeric" runat="server" MinValue="1" MaxValue="3650" />
