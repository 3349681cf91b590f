<%@ Page Language="C#" Inherits="Domain_Approval_TemplateEdit" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head>
    <title>Approval template</title>
    <script type="text/javascript">
        function ShowErrorDuplicateCode() {
            alert('Another template of this domain has this code.');
        }
        // The approval line editor works on the line kept in the session.
        function OpenAppLineEdit() {
            window.open('AppLineEdit.aspx?domain=<%= _domainId %>', 'AppLineEdit', 'width=760,height=560,resizable=yes');
            return false;
        }
        // Called by the editor when it is done: the line comes back from the session.
        function ApvLineDataCreated(xml) {
            $find('RadAjaxPanel1').ajaxRequest('ApvLineDataUpdated');
        }
    </script>
</head>
<body>
    <form id="TemplateEditForm" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <table>
            <tr><td>Code</td><td><asp:TextBox ID="CodeTextBox" runat="server" MaxLength="64" /></td></tr>
            <tr><td>Name</td><td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="256" Width="300px" /></td></tr>
            <tr><td>Category</td><td><asp:TextBox ID="CategoryTextBox" runat="server" MaxLength="128" /></td></tr>
            <tr><td>Kept (years, 0 for ever)</td><td><asp:TextBox ID="KeepDaysTextBox" runat="server" Text="0" Width="60px" /></td></tr>
            <tr><td>Remark</td><td><asp:TextBox ID="RemarkTextBox" runat="server" MaxLength="512" Width="300px" /></td></tr>
            <tr><td>Referees</td><td><asp:TextBox ID="RefereesTextBox" runat="server" ReadOnly="true" Width="300px" />
                <input type="hidden" id="RefereesHidden" runat="server" /></td></tr>
            <tr><td colspan="2"><asp:CheckBox ID="ApvLineFixCheckBox" runat="server" Text="The approval line cannot be changed" />
                <asp:CheckBox ID="ApplyTemplateCheckBox" runat="server" Text="Not in use" /></td></tr>
        </table>
        <telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server" OnAjaxRequest="RadAjaxPanel1_AjaxRequest">
            <input type="hidden" id="ApvLineHidden" runat="server" />
            <input type="button" value="Approval line" onclick="return OpenAppLineEdit();" />
            <telerik:RadGrid ID="ApvLineGrid" runat="server" AutoGenerateColumns="false"
                OnNeedDataSource="ApvLineGrid_NeedDataSource" OnItemDataBound="ApvLineGrid_ItemDataBound">
                <MasterTableView DataKeyNames="Key">
                    <Columns>
                        <telerik:GridBoundColumn DataField="StepNo" HeaderText="Step" UniqueName="StepNo" />
                        <telerik:GridBoundColumn DataField="AppRightName" HeaderText="Rights" UniqueName="AppRightName" />
                        <telerik:GridBoundColumn DataField="Caption" HeaderText="Caption" />
                        <telerik:GridBoundColumn DataField="Name" HeaderText="Person" />
                        <telerik:GridBoundColumn DataField="Department" HeaderText="Department" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </telerik:RadAjaxPanel>
        <telerik:RadEditor ID="ContentEditor" runat="server" />
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="GoListButton" runat="server" Text="List" OnClick="GoListButton_Click" />
    </form>
</body>
</html>
