<%@ Page Language="C#" Inherits="AddrBook_AddrBookEdit" %>
<!DOCTYPE html>
<html>
<head>
    <title>New address book</title>
    <script type="text/javascript">
        function Save() {
            if (document.getElementById('AddrBookNameTextBox').value.trim() == '') { alert('Enter the name.'); return; }
            $find('<%= RadAjaxManager.ClientID %>').ajaxRequest('InsertAddrBook');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager" runat="server" OnAjaxRequest="RadAjaxManager_AjaxRequest" />
        <h3><asp:Label ID="PageTitle" runat="server" Text="New address book" /></h3>
        Name <asp:TextBox ID="AddrBookNameTextBox" runat="server" MaxLength="60" /><br />
        Description <asp:TextBox ID="AddrBookDescTextBox" runat="server" MaxLength="250" /><br />
        <asp:DropDownList ID="PublicDropDownList" runat="server">
            <asp:ListItem Value="1" Text="Public" />
            <asp:ListItem Value="0" Text="Private" Selected="True" />
        </asp:DropDownList><br />
        <input type="button" value="Save" onclick="Save();" />
        <input type="button" value="Close" onclick="if (window.opener && window.opener.Refresh) window.opener.Refresh(/mode=edit/.test(location.search) ? 'UpdateAddrBook' : 'InsertAddrBook'); window.close();" />
    </form>
</body>
</html>
