<%@ Page Language="C#" Inherits="Campaign_Send_CampaignLink" %>
<!DOCTYPE html>
<html>
<head>
    <title>Traced link</title>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadToolBar ID="ActionToolbar" runat="server" OnButtonClick="ActionToolbar_Click">
            <Items>
                <telerik:RadToolBarButton Text="Add" Value="Add" CommandName="Add" />
            </Items>
        </telerik:RadToolBar>
        <asp:TextBox ID="LinkIDTextBox" runat="server" style="display: none" />
        <table>
            <tr><td>Name</td><td><asp:TextBox ID="LinkNameTextBox" runat="server" MaxLength="500" /></td></tr>
            <tr><td>Address</td><td><asp:TextBox ID="DestURLTextBox" runat="server" MaxLength="1500" Columns="60" /></td></tr>
            <tr><td>Traced address</td><td><asp:TextBox ID="CreatedLinkTextBox" runat="server" Columns="100" /></td></tr>
        </table>
    </form>
</body>
</html>
