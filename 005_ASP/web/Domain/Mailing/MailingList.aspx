<%@ Page Language="C#" Inherits="Domain_Mailing_MailingList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Mailing lists</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Mailing lists</h3>
        <a href="MailingConfig.aspx?new=true&amp;domain=<%= _domainId %>&amp;page=<%= _page %>">New mailing list</a>
        <telerik:RadGrid ID="MailingGrid" runat="server" AllowPaging="true" AutoGenerateColumns="false" OnNeedDataSource="MailingGrid_NeedDataSource" OnDeleteCommand="MailingGrid_DeleteCommand" OnItemDataBound="MailingGrid_ItemDataBound">
            <MasterTableView DataKeyNames="ml_id,ml_mailId">
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Account"><ItemTemplate><a href="MailingConfig.aspx?mailing=<%# Eval("ml_id") %>&amp;domain=<%# _domainId %>&amp;page=<%# _page %>"><%# HttpUtility.HtmlEncode(Eval("ml_mailId")) %></a></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="ml_name" HeaderText="Name" />
                    <telerik:GridBoundColumn DataField="ml_list" HeaderText="Members" />
                    <telerik:GridButtonColumn CommandName="Delete" Text="Delete" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
