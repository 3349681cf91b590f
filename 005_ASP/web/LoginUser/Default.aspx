<%@ Page Language="C#" Inherits="LoginUser_Default" %>
<!DOCTYPE html>
<html>
<head>
    <title>Login users</title>
    <script type="text/javascript">
        // The edit page (a pop-up) hands its command back here when it has saved.
        function EditLoginUser(id) { radopen('LoginUserEdit.aspx?mode=edit&loginUser=' + id, 'LoginUserWindow'); }
        function NewLoginUser() { radopen('LoginUserEdit.aspx', 'LoginUserWindow'); }
        function Refresh(command) { $find('<%= RadAjaxManager.ClientID %>').ajaxRequest(command); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager" runat="server" OnAjaxRequest="RadAjaxManager_AjaxRequest" />
        <a href="javascript:NewLoginUser();">New login user</a>
        <telerik:RadGrid ID="LoginUserGrid" runat="server" AutoGenerateColumns="false"
            OnNeedDataSource="LoginUserGrid_NeedDataSource" OnDeleteCommand="LoginUserGrid_DeleteCommand" OnItemDataBound="LoginUserGrid_ItemDataBound">
            <MasterTableView DataKeyNames="lu_id,lu_name">
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Name"><ItemTemplate><%# GetLoginUserName((Guid)Eval("lu_id"), (string)Eval("lu_name")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn HeaderText="Type"><ItemTemplate><%# GetLoginType((int)Eval("lu_type")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="lu_desc" HeaderText="Description" />
                    <telerik:GridButtonColumn UniqueName="DeleteColumn" ButtonType="ImageButton" CommandName="Delete" Text="Delete" ConfirmText="Delete this login user?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
