<%@ Page Language="C#" Inherits="LoginUser_LoginUserEdit" %>
<!DOCTYPE html>
<html>
<head>
    <title>New login user</title>
    <script type="text/javascript">
        function Save() { $find('<%= RadAjaxManager.ClientID %>').ajaxRequest('InsertLoginUser'); }
        // Sent back by the page after saving: false when the name is taken.
        function AjaxCallback(saved) {
            if (!saved) { alert('This name is already used.'); return; }
            if (window.opener && window.opener.Refresh)
                window.opener.Refresh(/mode=edit/.test(location.search) ? 'UpdateLoginUser' : 'InsertLoginUser');
            window.close();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager" runat="server" OnAjaxRequest="RadAjaxManager_AjaxRequest" />
        <h3><asp:Label ID="PageTitle" runat="server" Text="New login user" /></h3>
        Name <asp:TextBox ID="LoginUserNameTextBox" runat="server" MaxLength="60" /><br />
        Password <asp:TextBox ID="LoginUserPwdTextBox" runat="server" MaxLength="60" /><br />
        Type <asp:DropDownList ID="TypeDropDownList" runat="server">
            <asp:ListItem Value="1" Text="Administrator" />
            <asp:ListItem Value="2" Text="User" Selected="True" />
        </asp:DropDownList><br />
        <asp:CheckBox ID="UseLoginUserCheckBox" runat="server" Text="In use" Checked="true" /><br />
        Description <asp:TextBox ID="LoginUserDescTextBox" runat="server" MaxLength="250" /><br />
        <input type="button" value="Save" onclick="Save();" />
        <input type="button" value="Cancel" onclick="window.close();" />
    </form>
</body>
</html>
