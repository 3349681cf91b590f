<%@ Page Language="C#" Inherits="Campaign_Report_SendPerDay" %>
<!DOCTYPE html>
<html>
<head>
    <title>Sends per day</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Sends per day: <asp:Label ID="CampaignLabel" runat="server" /></h3>
        <asp:HyperLink ID="ReportLink" runat="server" Text="Reports" />
        <asp:LinkButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <asp:Panel ID="FilterPanel" runat="server">
            <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
            <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        </asp:Panel>
        <telerik:RadChart ID="DayChart" runat="server" EnableViewState="false">
            <Series>
                <telerik:ChartSeries Name="Delivered" Type="Line" />
                <telerik:ChartSeries Name="Failed" Type="Line" />
                <telerik:ChartSeries Name="Opened" Type="Line" />
            </Series>
        </telerik:RadChart>
        <telerik:RadGrid ID="DayGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="DayGrid_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="DateString" HeaderText="Date" />
                    <telerik:GridBoundColumn DataField="SuccessCount" HeaderText="Delivered" />
                    <telerik:GridBoundColumn DataField="FailCount" HeaderText="Failed" />
                    <telerik:GridBoundColumn DataField="SendBytes" HeaderText="Bytes" />
                    <telerik:GridTemplateColumn HeaderText="Opened"><ItemTemplate><%# GetReadCount((int)Eval("SuccessCount"), (int)Eval("ReadCount")) %></ItemTemplate></telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
