<%@ Page Language="C#" Inherits="Domain_Addrbook_AddrbookConfig" %>
<%@ Register TagPrefix="mc" TagName="ResourceAccess" Src="~/Domain/Access/ResourceAccess.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>Shared address book</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Shared address book</h3>
        <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <Tabs>
                <telerik:RadTab Text="General" />
                <telerik:RadTab Text="Access" />
            </Tabs>
        </telerik:RadTabStrip>
        <telerik:RadMultiPage ID="RadMultiPage1" runat="server" SelectedIndex="0">
            <telerik:RadPageView ID="PageView1" runat="server">
                <table>
                    <tr><td>ID</td><td><asp:Label ID="IDLabel" runat="server" /></td></tr>
                    <tr><td>Name</td><td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="64" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="NameTextBox" Text="*" /></td></tr>
                    <tr><td>Description</td><td><asp:TextBox ID="DescTextBox" runat="server" MaxLength="256" /></td></tr>
                    <tr><td>Display order</td><td><asp:TextBox ID="ShowOrder" runat="server" Text="0" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ShowOrder" Text="*" />
                        <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="ShowOrder" Type="Integer" MinimumValue="0" MaximumValue="9999" Text="0-9999" /></td></tr>
                </table>
                <asp:CheckBox ID="LdapCheckBox" runat="server" Text="Keep in the LDAP directory" /><br />
                <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" />
            </telerik:RadPageView>
            <telerik:RadPageView ID="PageView2" runat="server">
                <mc:ResourceAccess ID="ResAccess" runat="server" />
            </telerik:RadPageView>
        </telerik:RadMultiPage>
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <telerik:RadButton ID="GoListButton" runat="server" Text="List" CausesValidation="false" OnClick="GoListButton_Click" />
    </form>
</body>
</html>
