<%@ Page Language="C#" Inherits="Domain_PermitSend_List" %>
<!DOCTYPE html>
<html>
<head>
    <title>Send permission</title>
</head>
<body>
    <form id="ListForm" runat="server">
        <a href="Confirmer.aspx?new=true&amp;domain=<%= _domainId %>&amp;page=<%= _page %>">New confirmer</a>
        <a href="Settings.aspx?domain=<%= _domainId %>">Settings</a>
        <telerik:RadGrid ID="PsGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true"
            OnNeedDataSource="PsGrid_NeedDataSource" OnDeleteCommand="PsGrid_DeleteCommand">
            <MasterTableView DataKeyNames="cr_id" NoMasterRecordsText="No confirmers.">
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Confirmer">
                        <ItemTemplate><a href="Confirmer.aspx?domain=<%= _domainId %>&amp;crid=<%# Eval("cr_id") %>&amp;page=<%= _page %>"><%# Server.HtmlEncode(Eval("du_name") + " (" + Eval("du_userId") + ")") %></a></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="cr_name" HeaderText="Description" />
                    <telerik:GridBoundColumn DataField="cr_sendercount" HeaderText="Senders" />
                    <telerik:GridTemplateColumn HeaderText="Held mail">
                        <ItemTemplate><a href="ConfirmerList.aspx?domain=<%= _domainId %>&amp;crid=<%# Eval("cr_id") %>">Messages</a></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridButtonColumn CommandName="Delete" Text="Delete" ButtonType="PushButton" ConfirmText="Delete this confirmer?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
