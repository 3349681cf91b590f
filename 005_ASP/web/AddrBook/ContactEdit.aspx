<%@ Page Language="C#" Inherits="AddrBook_ContactEdit" %>
<!DOCTYPE html>
<html>
<head>
    <title>New contact</title>
    <script type="text/javascript">
        function Save() {
            if (document.getElementById('ContactEmailTextBox').value.trim() == '') { alert('Enter the e-mail address.'); return; }
            $find('<%= RadAjaxManager.ClientID %>').ajaxRequest('InsertContact');
        }
        function Done() { if (window.opener && window.opener.Refresh) window.opener.Refresh('InsertContact'); window.close(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager" runat="server" OnAjaxRequest="RadAjaxManager_AjaxRequest" />
        <h3><asp:Label ID="PageTitle" runat="server" Text="New contact" /></h3>
        Name <asp:TextBox ID="ContactNameTextBox" runat="server" MaxLength="128" /><br />
        E-mail <asp:TextBox ID="ContactEmailTextBox" runat="server" MaxLength="128" /><br />
        <asp:CheckBox ID="UseContactCheckBox" runat="server" Text="Takes the mail" Checked="true" /><br />
        usrcol01 <asp:TextBox ID="TextBox1" runat="server" MaxLength="100" /><br />
        usrcol02 <asp:TextBox ID="TextBox2" runat="server" MaxLength="100" /><br />
        usrcol03 <asp:TextBox ID="TextBox3" runat="server" MaxLength="100" /><br />
        usrcol04 <asp:TextBox ID="TextBox4" runat="server" MaxLength="100" /><br />
        usrcol05 <asp:TextBox ID="TextBox5" runat="server" MaxLength="100" /><br />
        <input type="button" value="Save" onclick="Save();" />
        <input type="button" value="Close" onclick="Done();" />
    </form>
</body>
</html>
