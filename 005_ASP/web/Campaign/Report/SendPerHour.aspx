<%@ Page Language="C#" Inherits="Campaign_Report_SendPerHour" %>
<!DOCTYPE html>
<html>
<head>
    <title>Sends per hour</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Sends per hour: <asp:Label ID="CampaignLabel" runat="server" /></h3>
        <asp:HyperLink ID="ReportLink" runat="server" Text="Reports" />
        <asp:LinkButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <asp:Panel ID="FilterPanel" runat="server">
            <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
            <asp:CheckBox ID="NoRangeCheckBox" runat="server" Text="All dates" Enabled="false" />
            <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        </asp:Panel>
        <telerik:RadChart ID="HourChart" runat="server" EnableViewState="false">
            <Series>
                <telerik:ChartSeries Name="Failed" Type="Bar" />
                <telerik:ChartSeries Name="Delivered" Type="Bar" />
                <telerik:ChartSeries Name="Opened" Type="Line" />
            </Series>
        </telerik:RadChart>
        <telerik:RadGrid ID="HourGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="HourGrid_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="Hour" HeaderText="Hour" />
                    <telerik:GridBoundColumn DataField="TotalCount" HeaderText="Sent" />
                    <telerik:GridBoundColumn DataField="SuccessCount" HeaderText="Delivered" />
                    <telerik:GridBoundColumn DataField="FailCount" HeaderText="Failed" />
                    <telerik:GridBoundColumn DataField="DnsErrorCount" HeaderText="DNS" />
                    <telerik:GridBoundColumn DataField="TcpErrorCount" HeaderText="TCP" />
                    <telerik:GridBoundColumn DataField="SmtpErrorCount" HeaderText="SMTP" />
                    <telerik:GridTemplateColumn HeaderText="Opened"><ItemTemplate><%# GetReadCount((int)Eval("SuccessCount"), (int)Eval("ReadCount")) %></ItemTemplate></telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
