<%@ Control Language="C#" Inherits="Campaign_Control_Retry" %>
Tries <asp:TextBox ID="MaxSendTextBox" runat="server" Columns="3" />
every <asp:TextBox ID="RetryIntervalTextBox" runat="server" Columns="3" /> minutes
