<%@ Page Language="C#" Inherits="ASP.Campaign_Report_LinkClick" %>
<!DOCTYPE html>
<html>
<head>
    <title>Link clicks</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="MainScriptManager" runat="server" />
        <h3><asp:Image ID="Image1" runat="server" AlternateText="" /> Link clicks: <asp:Label ID="CampaignLabel" runat="server" /></h3>
        <asp:HyperLink ID="ReportLink" runat="server" Text="Reports" />
        <asp:LinkButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <telerik:RadGrid ID="LogGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="LogGrid_NeedDataSource">
            <MasterTableView NoMasterRecordsText="No tracked links.">
                <Columns>
                    <telerik:GridBoundColumn DataField="cl_name" HeaderText="Link" />
                    <telerik:GridTemplateColumn HeaderText="Address"><ItemTemplate><%# GetDestUrl((string)Eval("cl_desturl")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn HeaderText="Clicks"><ItemTemplate><%# GetClickCount((Guid)Eval("cl_id"), (int)Eval("clickcount")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn HeaderText="Recipients"><ItemTemplate><%# GetVisitCount((Guid)Eval("cl_id"), (int)Eval("visitcount")) %></ItemTemplate></telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
