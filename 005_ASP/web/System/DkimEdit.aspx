<%@ Page Language="C#" Inherits="System_DkimEdit" %>
<!DOCTYPE html>
<html>
<head>
    <title>DKIM</title>
</head>
<body>
    <form id="form1" runat="server">
        Domain <asp:Label ID="DomainLabel" runat="server" /><br />
        Selector <asp:TextBox ID="SelectorTextBox" runat="server" MaxLength="100" /><br />
        Private key<br /><asp:TextBox ID="PrivateKeyTextBox" runat="server" TextMode="MultiLine" Rows="12" Columns="70" /><br />
        Public key<br /><asp:TextBox ID="PublicKeyTextBox" runat="server" TextMode="MultiLine" Rows="5" Columns="70" /><br />
        <asp:Button ID="SaveButton" runat="server" Text="Save" OnClick="SaveButton_Click" />
        <input type="button" value="Cancel" onclick="window.close();" />
    </form>
</body>
</html>
