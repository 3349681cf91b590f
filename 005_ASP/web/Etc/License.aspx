<%@ Page Language="C#" Inherits="Etc_License" %>
<!DOCTYPE html>
<html>
<head>
    <title>Licence</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Licence</h3>
        <telerik:RadGrid ID="LicenseGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="LicenseGrid_NeedDataSource" OnItemCommand="LicenseGrid_ItemCommand" OnItemDataBound="LicenseGrid_ItemDataBound">
            <MasterTableView DataKeyNames="lic_id" CommandItemDisplay="Top" NoMasterRecordsText="No licence key is entered.">
                <CommandItemTemplate>
                    <asp:LinkButton ID="AddButton" runat="server" CommandName="InitInsert" Text="Enter a licence key" />
                    <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" />
                </CommandItemTemplate>
                <Columns>
                    <telerik:GridBoundColumn DataField="lic_key" HeaderText="Key" />
                    <telerik:GridBoundColumn DataField="lic_type" HeaderText="Licence" />
                    <telerik:GridBoundColumn DataField="lic_count" HeaderText="Users" />
                    <telerik:GridBoundColumn DataField="lic_date" HeaderText="Expires" />
                </Columns>
                <EditFormSettings EditFormType="Template">
                    <FormTemplate>
                        <asp:TextBox ID="LicKeyTextBox" runat="server" Columns="30" />
                        <asp:Button ID="ActivateButton" runat="server" CommandName="PerformInsert" Text="Activate" />
                        <asp:Button ID="CancelButton" runat="server" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
                    </FormTemplate>
                </EditFormSettings>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
