<%@ Page Language="C#" Inherits="Template_Default" %>
<!DOCTYPE html>
<html>
<head>
    <title>Templates</title>
</head>
<body>
    <form id="form1" runat="server">
        <a href="TemplateEdit.aspx?action=new">New template</a>
        <telerik:RadGrid ID="TemplateGrid" runat="server" AutoGenerateColumns="false"
            OnNeedDataSource="TemplateGrid_NeedDataSource" OnItemDataBound="TemplateGrid_ItemDataBound" OnDeleteCommand="TemplateGrid_DeleteCommand">
            <MasterTableView DataKeyNames="tp_id,tp_ownerid">
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Name"><ItemTemplate><%# GetTemplateName((Guid)Eval("tp_id"), (string)Eval("tp_name"), (string)Eval("tp_ownerid")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="tp_ownerid" HeaderText="Owner" />
                    <telerik:GridTemplateColumn HeaderText="Public"><ItemTemplate><%# GetTemplatePublic((int)Eval("tp_public")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" Text="Delete" ConfirmText="Delete this template?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
