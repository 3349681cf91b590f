<%@ Page Language="C#" Inherits="Domain_Organization_OrganizationConfig" %>
<%@ Register TagPrefix="mc" TagName="ResourceAccess" Src="~/Domain/Access/ResourceAccess.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>Organization chart</title>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <Tabs>
                <telerik:RadTab Text="General" />
                <telerik:RadTab Text="Access" />
            </Tabs>
        </telerik:RadTabStrip>
        <telerik:RadMultiPage ID="RadMultiPage1" runat="server" SelectedIndex="0">
            <telerik:RadPageView ID="GeneralPage" runat="server">
                <asp:Label ID="ErrorLabel" runat="server" Visible="false" ForeColor="Red" />
                <table>
                    <tr><td>ID</td><td><asp:Label ID="IDLabel" runat="server" /></td></tr>
                    <tr><td><asp:Localize runat="server" Text="Name" /></td>
                        <td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="64" />
                            <asp:RequiredFieldValidator ID="NameRequired" runat="server" ControlToValidate="NameTextBox" Text="*" /></td></tr>
                    <tr><td><asp:Localize runat="server" Text="Description" /></td>
                        <td><asp:TextBox ID="DescTextBox" runat="server" MaxLength="256" /></td></tr>
                </table>
            </telerik:RadPageView>
            <telerik:RadPageView ID="AccessPage" runat="server">
                <mc:ResourceAccess ID="ResAccess" runat="server" />
            </telerik:RadPageView>
        </telerik:RadMultiPage>
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <telerik:RadButton ID="GoListButton" runat="server" Text="List" OnClick="GoListButton_Click" CausesValidation="false" />
    </form>
</body>
</html>
