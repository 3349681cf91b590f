<%@ Page Language="C#" Inherits="Domain_DomainList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Domains</title>
    <script type="text/javascript">
        function ShowErrorDupDomain() { alert('The domain exists already.'); }
        // The tree is in the frame that holds this page.
        function RefreshMainTree() { if (window.parent != window && window.parent.RefreshMainTree) window.parent.RefreshMainTree(); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
        <telerik:RadGrid ID="DomainGrid" runat="server" AutoGenerateColumns="false"
            OnNeedDataSource="DomainGrid_NeedDataSource" OnItemCommand="DomainGrid_ItemCommand">
            <MasterTableView DataKeyNames="dm_id,dm_name" CommandItemDisplay="Top">
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Domain">
                        <ItemTemplate><%# GetDomainText((string)Eval("dm_name"), (int)Eval("dm_default")) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="dm_desc" HeaderText="Description" />
                    <telerik:GridTemplateColumn HeaderText="Users">
                        <ItemTemplate><%# Eval("dm_sumuser") %> / <%# GetMaxUserText((int)Eval("dm_maxuser")) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn HeaderText="Mailboxes">
                        <ItemTemplate><%# GetMaxMboxText((long)Eval("dm_maxmbox")) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" Text="Delete" ConfirmText="Delete the domain with all its users and their mail?" />
                </Columns>
                <EditFormSettings EditFormType="Template">
                    <FormTemplate>
                        Domain <asp:TextBox ID="DomainTextBox" runat="server" />
                        Description <asp:TextBox ID="DescTextBox" runat="server" />
                        <asp:Button ID="InsertButton" runat="server" Text="Add" CommandName="PerformInsert" />
                        <asp:Button ID="CancelButton" runat="server" Text="Cancel" CommandName="Cancel" CausesValidation="false" />
                    </FormTemplate>
                </EditFormSettings>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
