<%@ Page Language="C#" Inherits="Domain_Mailbox_MailboxList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Shared mailboxes</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Shared mailboxes</h3>
        <a href="MailboxConfig.aspx?new=true&amp;domain=<%= _domainId %>&amp;page=<%= _page %>">New mailbox</a>
        <telerik:RadGrid ID="MailboxGrid" runat="server" AllowPaging="true" AutoGenerateColumns="false" OnNeedDataSource="MailboxGrid_NeedDataSource" OnDeleteCommand="MailboxGrid_DeleteCommand">
            <MasterTableView DataKeyNames="mb_id,mb_name">
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Name"><ItemTemplate><a href="MailboxConfig.aspx?id=<%# Eval("mb_id") %>&amp;domain=<%# _domainId %>&amp;page=<%# _page %>"><%# HttpUtility.HtmlEncode(Eval("mb_name")) %></a></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="mb_desc" HeaderText="Description" />
                    <telerik:GridBoundColumn DataField="mb_order" HeaderText="Display order" />
                    <telerik:GridTemplateColumn HeaderText="Used"><ItemTemplate><%# GetMailboxUsage((long)Eval("mb_usedSize")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridButtonColumn CommandName="Delete" Text="Delete" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
