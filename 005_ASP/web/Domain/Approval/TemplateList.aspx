<%@ Page Language="C#" Inherits="Domain_Approval_TemplateList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Approval templates</title>
</head>
<body>
    <form id="TemplateListForm" runat="server">
        <%-- Mono's ScriptManager keeps no browser history (no EnableHistory, Navigate or AddHistoryPoint):
             RadScriptManager1_OnNavigate and ApvTemplateGrid_PageIndexChanged stay unwired. --%>
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <a href="TemplateEdit.aspx?new=true&amp;domain=<%= _domainId %>">New template</a>
        <telerik:RadGrid ID="ApvTemplateGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true"
            OnNeedDataSource="ApvTemplateGrid_NeedDataSource" OnDeleteCommand="ApvTemplateGrid_DeleteCommand">
            <MasterTableView DataKeyNames="apt_id,apt_code" NoMasterRecordsText="No templates.">
                <Columns>
                    <telerik:GridBoundColumn DataField="apt_code" HeaderText="Code" />
                    <telerik:GridTemplateColumn HeaderText="Name">
                        <ItemTemplate><%# GetTemplateEdit((Guid)Eval("apt_id"), Server.HtmlEncode((string)Eval("apt_name"))) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="apt_category" HeaderText="Category" />
                    <telerik:GridTemplateColumn HeaderText="Kept">
                        <ItemTemplate><%# GetKeepDays((int)Eval("apt_keepdays")) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn HeaderText="In use">
                        <ItemTemplate><%# GetTemplateApply(Eval("apt_flag")) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridButtonColumn CommandName="Delete" Text="Delete" ButtonType="PushButton" ConfirmText="Delete this template?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
