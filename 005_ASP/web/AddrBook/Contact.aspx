<%@ Page Language="C#" Inherits="AddrBook_Contact" %>
<!DOCTYPE html>
<html>
<head>
    <title>Contacts</title>
    <script type="text/javascript">
        var Contact_Book = '<%= _addrBook %>';
        function EditContact(id) { radopen('ContactEdit.aspx?mode=edit&addrBook=' + Contact_Book + '&contact=' + id, 'ContactWindow'); }
        function NewContact() { radopen('ContactEdit.aspx?addrBook=' + Contact_Book, 'ContactWindow'); }
        function ImportContacts(page) { radopen(page + '?addrBook=' + Contact_Book, 'ImportWindow'); }
        function Refresh(command) { $find('<%= RadAjaxManager.ClientID %>').ajaxRequest(command); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager" runat="server" OnAjaxRequest="RadAjaxManager_AjaxRequest" />
        <h3><asp:Label ID="PageTitle" runat="server" /></h3>
        <a href="Default.aspx">Address books</a> |
        <a href="javascript:NewContact();">New contact</a> |
        <a href="javascript:ImportContacts('ImportContacts.aspx');">Import</a> |
        <a href="javascript:ImportContacts('ImportContacts2.aspx');">Import (bulk)</a> |
        <a href="javascript:if (confirm('Delete every contact?')) Refresh('RemoveAllContacts');">Delete all</a> |
        <a href="javascript:if (confirm('Delete the contacts that refuse mail?')) Refresh('RemoveRejectedContacts');">Delete refusing</a><br />
        Name <asp:TextBox ID="FilterNameTextBox" runat="server" />
        E-mail <asp:TextBox ID="FilterEmailTextBox" runat="server" />
        Rows a page <asp:TextBox ID="PageSizeTextBox" runat="server" Columns="4" />
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <telerik:RadGrid ID="ContactGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowCustomPaging="true" PageSize="20"
            OnNeedDataSource="ContactGrid_NeedDataSource" OnDeleteCommand="ContactGrid_DeleteCommand">
            <MasterTableView DataKeyNames="c_id">
                <Columns>
                    <telerik:GridBoundColumn DataField="c_name" HeaderText="Name" />
                    <telerik:GridBoundColumn DataField="c_email" HeaderText="E-mail" />
                    <telerik:GridBoundColumn DataField="c_subscribe" HeaderText="Subscribed" />
                    <telerik:GridTemplateColumn HeaderText="Edit"><ItemTemplate><%# GetContactEdit((int)Eval("c_id")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" Text="Delete" ConfirmText="Delete this contact?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
