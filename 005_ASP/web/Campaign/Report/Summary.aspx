<%@ Page Language="C#" Inherits="ASP.Campaign_Report_Summary" %>
<!DOCTYPE html>
<html>
<head>
    <title>Summary</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="MainScriptManager" runat="server" />
        <h3><asp:Image ID="Image1" runat="server" AlternateText="" /> Summary: <asp:Label ID="CampaignLabel" runat="server" /></h3>
        <asp:HyperLink ID="ReportLink" runat="server" Text="Reports" />
        <asp:LinkButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <asp:Panel ID="FilterPanel" runat="server">
            <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
            <asp:CheckBox ID="NoRangeCheckBox" runat="server" Text="All dates" Enabled="false" />
            <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        </asp:Panel>
        <telerik:RadGrid ID="SummaryGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="SummaryGrid_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="Title" HeaderText="" />
                    <telerik:GridBoundColumn DataField="CountString" HeaderText="Count" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <telerik:RadChart ID="SummaryChart" runat="server" EnableViewState="false">
            <Series>
                <telerik:ChartSeries Name="Sends" Type="Pie" />
            </Series>
        </telerik:RadChart>
    </form>
</body>
</html>
