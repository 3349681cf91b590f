<%@ Page Language="C#" Inherits="Campaign_Relay_SendProperties" %>
<!DOCTYPE html>
<html>
<head>
    <title>Relay campaign</title>
    <script type="text/javascript">
        function RefreshSummary() {
            $find('<%= RadAjaxManager.ClientID %>').ajaxRequest('');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <telerik:RadAjaxManager ID="RadAjaxManager" runat="server" OnAjaxRequest="RadAjaxManager_AjaxRequest" />
        <telerik:RadAjaxLoadingPanel ID="RadAjaxLoadingPanel1" runat="server" />
        <asp:Timer ID="SendQTimer" runat="server" Interval="10000" Enabled="false" OnTick="SendQTimer_Tick" />
        <h3>Relay campaign</h3>
        <p>
            <a href="SendOptions.aspx?campaign=<%= _campaign %>">Send options</a> |
            <a href="ReportingFrame.aspx?campaign=<%= _campaign %>">Reports</a>
        </p>
        <table>
            <tr><td>Name</td><td><asp:Label ID="CampaignNameLabel" runat="server" /></td></tr>
            <tr><td>Description</td><td><asp:Label ID="CampaignDescLabel" runat="server" /></td></tr>
            <tr><td>ID</td><td><asp:Label ID="CampaignIDLabel" runat="server" /></td></tr>
            <tr><td>No.</td><td><asp:Label ID="CampaignNoLabel" runat="server" /></td></tr>
            <tr><td>Created</td><td><asp:Label ID="CreateTimeLabel" runat="server" /></td></tr>
            <tr><td>Status</td><td><asp:Label ID="StatusLabel" runat="server" />
                <span>
                    <asp:Button ID="ChangeStatusButton" runat="server" OnClick="ChangeStatusButton_Click" />
                    <asp:Button ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
                </span></td></tr>
        </table>
        <h4>Database</h4>
        <table>
            <tr><td>Space used</td><td><asp:Label ID="DatabaseUsageLabel" runat="server" /></td></tr>
            <tr><td>Send log</td><td><asp:Label ID="LogUsageLabel" runat="server" /> (<asp:HyperLink ID="SendLogLink" runat="server" />) <asp:Button ID="DeleteLogButton" runat="server" Text="Delete" OnClick="DeleteLogButton_Click" /></td></tr>
            <tr><td>Send queue</td><td><asp:Label ID="SendQueueUsageLabel" runat="server" /> (<asp:HyperLink ID="SendQueueSizeLink" runat="server" />) <asp:Button ID="DeleteSendQueueButton" runat="server" Text="Delete" OnClick="DeleteSendQueueButton_Click" /></td></tr>
        </table>
        <h4>Result</h4>
        <asp:Panel ID="SummaryPanel" runat="server">
            <telerik:RadGrid ID="SummaryGrid" runat="server" AutoGenerateColumns="false"
                OnNeedDataSource="SummaryGrid_NeedDataSource" OnItemCreated="SummaryGrid_ItemCreated">
                <MasterTableView>
                    <Columns>
                        <telerik:GridBoundColumn DataField="Title" UniqueName="Title" HeaderText="" />
                        <telerik:GridBoundColumn DataField="CountString" UniqueName="CountString" HeaderText="Count" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </asp:Panel>
        <h4>Events</h4>
        <telerik:RadGrid ID="EventLogGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10"
            OnNeedDataSource="EventLogGrid_NeedDataSource">
            <MasterTableView NoMasterRecordsText="No events">
                <Columns>
                    <telerik:GridBoundColumn DataField="el_time" HeaderText="Time" />
                    <telerik:GridTemplateColumn HeaderText="Type"><ItemTemplate><%# GetEventType((int)Eval("el_type")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="el_msg" HeaderText="Event" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
