<%@ Control Language="C#" Inherits="Campaign_Control_CampaignConfig" %>
<table>
    <tr><td>Name</td><td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="50" /></td></tr>
    <tr><td>Description</td><td><asp:TextBox ID="DescTextBox" runat="server" MaxLength="250" Columns="60" /></td></tr>
</table>
