<%@ Page Language="C#" Inherits="Domain_Organization_OrgzTitleEdit" %>
<!DOCTYPE html>
<html>
<head>
    <title>Titles</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Localize ID="Localize1" runat="server" Text="Titles" /></h3>
        <telerik:RadGrid ID="TitleGrid" runat="server" AutoGenerateColumns="false"
            OnNeedDataSource="TitleGrid_NeedDataSource" OnItemCommand="TitleGrid_ItemCommand" OnItemDataBound="TitleGrid_ItemDataBound">
            <MasterTableView DataKeyNames="ort_id" CommandItemDisplay="Top" EditMode="EditForms">
                <CommandItemTemplate>
                    <asp:LinkButton ID="AddButton" runat="server" CommandName="InitInsert" Text="New" />
                    <asp:LinkButton ID="ListButton" runat="server" CommandName="GotoList" Text="List" />
                    <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" />
                </CommandItemTemplate>
                <Columns>
                    <telerik:GridBoundColumn UniqueName="NameColumn" HeaderText="Name" DataField="ort_name" />
                    <telerik:GridBoundColumn UniqueName="OrderColumn" HeaderText="View order" DataField="ort_vieworder" />
                    <telerik:GridButtonColumn UniqueName="EditColumn" CommandName="Edit" Text="Edit" />
                    <telerik:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" Text="Delete" />
                </Columns>
                <EditFormSettings EditFormType="Template">
                    <FormTemplate>
                        <asp:TextBox ID="NameTextBox" runat="server" MaxLength="64" Text='<%# Bind("ort_name") %>' />
                        <telerik:RadComboBox ID="ViewOrderComboBox" runat="server" SelectedValue='<%# Bind("ort_vieworder") %>'>
                            <Items>
                                <telerik:RadComboBoxItem Text="1" Value="1" /><telerik:RadComboBoxItem Text="2" Value="2" />
                                <telerik:RadComboBoxItem Text="3" Value="3" /><telerik:RadComboBoxItem Text="4" Value="4" />
                                <telerik:RadComboBoxItem Text="5" Value="5" /><telerik:RadComboBoxItem Text="6" Value="6" />
                                <telerik:RadComboBoxItem Text="7" Value="7" /><telerik:RadComboBoxItem Text="8" Value="8" />
                                <telerik:RadComboBoxItem Text="9" Value="9" /><telerik:RadComboBoxItem Text="10" Value="10" />
                            </Items>
                        </telerik:RadComboBox>
                        <asp:LinkButton ID="SaveButton" runat="server" Text="OK"
                            CommandName='<%# (Container is Telerik.Web.UI.GridEditFormInsertItem) ? "PerformInsert" : "Update" %>' />
                        <asp:LinkButton ID="CancelButton" runat="server" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
                    </FormTemplate>
                </EditFormSettings>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
