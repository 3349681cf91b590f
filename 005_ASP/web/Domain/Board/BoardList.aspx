<%@ Page Language="C#" Inherits="Domain_Board_BoardList" %>
<%@ Import Namespace="TORVINIA.MailCarrier.WebSDK.Board" %>
<!DOCTYPE html>
<html>
<head>
    <title>Shared boards</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Shared boards</h3>
        <a href="BoardConfig.aspx?new=true&amp;domain=<%= _domainId %>&amp;page=<%= _page %>">New board</a>
        <telerik:RadGrid ID="BoardGrid" runat="server" AllowPaging="true" AutoGenerateColumns="false" OnNeedDataSource="BoardGrid_NeedDataSource" OnDeleteCommand="BoardGrid_DeleteCommand">
            <MasterTableView DataKeyNames="b_id,b_name">
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Name"><ItemTemplate><a href="BoardConfig.aspx?id=<%# Eval("b_id") %>&amp;domain=<%# _domainId %>&amp;page=<%# _page %>"><%# HttpUtility.HtmlEncode(Eval("b_name")) %></a></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="b_foldername" HeaderText="Folder" />
                    <telerik:GridBoundColumn DataField="b_desc" HeaderText="Description" />
                    <telerik:GridTemplateColumn HeaderText="Type"><ItemTemplate><%# GetBoardType((Board.BoardType)Eval("b_boardType")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="b_order" HeaderText="Display order" />
                    <telerik:GridTemplateColumn HeaderText="Used"><ItemTemplate><%# GetBoardUsage((long)Eval("b_usedSize")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn HeaderText="Push"><ItemTemplate><%# ((int)Eval("b_flag") & 1) != 0 ? "Yes" : "" %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="b_id" HeaderText="ID" Visible="false" />
                    <telerik:GridButtonColumn CommandName="Delete" Text="Delete" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
