<%@ Page Language="C#" Inherits="System_DkimConfig" %>
<!DOCTYPE html>
<html>
<head>
    <title>DKIM</title>
    <script type="text/javascript">
        function EditDkim(id) { radopen('DkimEdit.aspx?dkim=' + id, 'DkimWindow'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager" runat="server" OnAjaxRequest="RadAjaxManager_AjaxRequest" />
        <telerik:RadGrid ID="DkimGrid" runat="server" AutoGenerateColumns="false"
            OnNeedDataSource="DkimGrid_NeedDataSource" OnDeleteCommand="DkimGrid_DeleteCommand">
            <MasterTableView DataKeyNames="dk_id">
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Domain"><ItemTemplate><%# GetDomainName((Guid)Eval("dk_id"), (string)Eval("dk_domain")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="dk_selector" HeaderText="Selector" />
                    <telerik:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" Text="Delete" ConfirmText="Delete this domain's DKIM keys?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
