<%@ Page Language="C#" Inherits="Domain_PasswordPolicy" %>
<!DOCTYPE html>
<html>
<head>
    <title>Password policy</title>
    <script type="text/javascript">
        function OptionChangeApplied() { alert('The password policy is saved.'); }
        function AllDomainChangeApplied() { alert('The password policy applies to every domain.'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <table>
            <tr><td>Minimum length</td><td><asp:TextBox ID="MinLenTextBox" runat="server" /></td></tr>
            <tr><td>Maximum age (days)</td><td><asp:TextBox ID="MaxAgeTextBox" runat="server" /></td></tr>
            <tr><td>Character kinds used (upper, lower, digit, other)</td><td>
                <asp:DropDownList ID="MatchCountDropDownList" runat="server">
                    <asp:ListItem Value="2" Text="2 or more" />
                    <asp:ListItem Value="3" Text="3 or more" />
                    <asp:ListItem Value="4" Text="all 4" />
                </asp:DropDownList></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="ApplyAllButton" runat="server" Text="Apply to all domains" OnClick="ApplyAllButton_Click" />
    </form>
</body>
</html>
