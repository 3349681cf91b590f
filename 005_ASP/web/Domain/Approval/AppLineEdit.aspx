<%@ Page Language="C#" Inherits="Domain_Approval_AppLineEdit" %>
<!DOCTYPE html>
<html>
<head>
    <title>Approval line</title>
    <script type="text/javascript">
        function OpenPersonSelectDialog(key, domain) {
            window.open('PersonSelectDialog.aspx?key=' + key + '&domain=' + domain, 'PersonSelectDialog', 'width=360,height=480,resizable=yes');
            return false;
        }
        function OpenCaptionDialog(key) {
            window.open('CaptionDialog.aspx?key=' + key, 'CaptionDialog', 'width=360,height=120');
            return false;
        }
        // The dialogs hand their choice back here.
        function SetPerson(key, name, department, duid) {
            $find('RadAjaxPanel1').ajaxRequest('SetPerson|' + key + '|' + name + '|' + department + '|' + duid);
        }
        function SetCaption(key, caption) {
            $find('RadAjaxPanel1').ajaxRequest('SetCaption|' + key + '|' + caption);
        }
        // OK: the template's page takes the line over and this window closes.
        function ApvLineDataCreated(xml) {
            if (window.opener && window.opener.ApvLineDataCreated)
                window.opener.ApvLineDataCreated(xml);
            window.close();
        }
    </script>
</head>
<body>
    <form id="AppLineEditForm" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server" OnAjaxRequest="RadAjaxPanel1_AjaxRequest">
            <asp:Button ID="AddApvLineButton" runat="server" Text="Add step" OnClick="AddApvLineButton_Click" />
            <asp:Button ID="DelApvLineButton" runat="server" Text="Remove last step" OnClick="DelApvLineButton_Click" />
            Step <telerik:RadNumericTextBox ID="StepNoTextBox" runat="server" MinValue="2" Width="50px" />
            <telerik:RadComboBox ID="RightsComboBox" runat="server">
                <Items>
                    <telerik:RadComboBoxItem Text="Approver" Value="2" />
                    <telerik:RadComboBoxItem Text="Agreement" Value="3" />
                    <telerik:RadComboBoxItem Text="Reception" Value="4" />
                </Items>
            </telerik:RadComboBox>
            <asp:Button ID="AddApvPersonButton" runat="server" Text="Add person" OnClick="AddApvPersonButton_Click" />
            <telerik:RadGrid ID="ApvLineGrid" runat="server" AutoGenerateColumns="false"
                OnNeedDataSource="ApvLineGrid_NeedDataSource" OnItemDataBound="ApvLineGrid_ItemDataBound" OnDeleteCommand="ApvLineGrid_DeleteCommand">
                <MasterTableView DataKeyNames="Key">
                    <Columns>
                        <telerik:GridBoundColumn DataField="StepNo" HeaderText="Step" UniqueName="StepNo" />
                        <telerik:GridBoundColumn DataField="AppRightName" HeaderText="Rights" UniqueName="AppRightName" />
                        <telerik:GridBoundColumn DataField="Caption" HeaderText="Caption" />
                        <telerik:GridBoundColumn DataField="Name" HeaderText="Person" />
                        <telerik:GridBoundColumn DataField="Department" HeaderText="Department" />
                        <telerik:GridButtonColumn UniqueName="AddPerson" Text="Person..." ButtonType="PushButton" />
                        <telerik:GridButtonColumn UniqueName="AddCaption" Text="Caption..." ButtonType="PushButton" />
                        <telerik:GridButtonColumn UniqueName="Delete" CommandName="Delete" Text="Delete" ButtonType="PushButton" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </telerik:RadAjaxPanel>
        <asp:Button ID="OKButton" runat="server" Text="OK" OnClick="OKButton_Click" />
        <input type="button" value="Cancel" onclick="window.close();" />
    </form>
</body>
</html>
