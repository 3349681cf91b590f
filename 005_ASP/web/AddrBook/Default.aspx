<%@ Page Language="C#" Inherits="AddrBook_Default" %>
<!DOCTYPE html>
<html>
<head>
    <title>Address books</title>
    <script type="text/javascript">
        // The edit page (a pop-up) hands its command back here when it has saved.
        function EditAddrBook(id) { radopen('AddrBookEdit.aspx?mode=edit&addrBook=' + id, 'AddrBookWindow'); }
        function NewAddrBook() { radopen('AddrBookEdit.aspx', 'AddrBookWindow'); }
        function Refresh(command) { $find('<%= RadAjaxManager.ClientID %>').ajaxRequest(command); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager" runat="server" OnAjaxRequest="RadAjaxManager_AjaxRequest" />
        <a href="javascript:NewAddrBook();">New address book</a>
        <telerik:RadGrid ID="AddrBookGrid" runat="server" AutoGenerateColumns="false"
            OnNeedDataSource="AddrBookGrid_NeedDataSource" OnItemDataBound="AddrBookGrid_ItemDataBound" OnDeleteCommand="AddrBookGrid_DeleteCommand">
            <MasterTableView DataKeyNames="ab_id,ab_ownerid">
                <Columns>
                    <telerik:GridHyperLinkColumn DataTextField="ab_name" HeaderText="Name" DataNavigateUrlFields="ab_id" DataNavigateUrlFormatString="Contact.aspx?addrBook={0}" />
                    <telerik:GridBoundColumn DataField="ab_desc" HeaderText="Description" />
                    <telerik:GridBoundColumn DataField="ab_count" HeaderText="Contacts" />
                    <telerik:GridTemplateColumn HeaderText="Public"><ItemTemplate><%# GetAddrBookPublic((int)Eval("ab_public")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="ab_ownerid" HeaderText="Owner" />
                    <telerik:GridTemplateColumn HeaderText="Edit"><ItemTemplate><%# GetAddrBookEdit((Guid)Eval("ab_id")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" Text="Delete" ConfirmText="Delete this address book?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
