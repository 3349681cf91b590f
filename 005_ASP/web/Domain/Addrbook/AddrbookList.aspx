<%@ Page Language="C#" Inherits="Domain_Addrbook_AddrbookList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Shared address books</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Shared address books</h3>
        <a href="AddrbookConfig.aspx?new=true&amp;domain=<%= _domainId %>&amp;page=<%= _page %>">New address book</a>
        <telerik:RadGrid ID="BookGrid" runat="server" AllowPaging="true" AutoGenerateColumns="false" OnNeedDataSource="BookGrid_NeedDataSource" OnDeleteCommand="BookGrid_DeleteCommand">
            <MasterTableView DataKeyNames="ab_id,ab_name">
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Name"><ItemTemplate><a href="AddrbookConfig.aspx?id=<%# Eval("ab_id") %>&amp;domain=<%# _domainId %>&amp;page=<%# _page %>"><%# HttpUtility.HtmlEncode(Eval("ab_name")) %></a></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="ab_desc" HeaderText="Description" />
                    <telerik:GridButtonColumn CommandName="Delete" Text="Delete" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
