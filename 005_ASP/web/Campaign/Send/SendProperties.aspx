<%@ Page Language="C#" Inherits="Campaign_Send_SendProperties" %>
<%@ Register TagPrefix="mc" TagName="HelpLink" Src="~/Control/HelpLinkButtonControl.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>Campaign</title>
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
        <h3>Campaign <mc:HelpLink ID="HelpLinkButtonControl1" runat="server" HelpIndex="server/cp_send_summary" /></h3>
        <p>
            <a href="SendOptions.aspx?campaign=<%= _campaign %>">Send options</a> |
            <a href="Targeting.aspx?campaign=<%= _campaign %>">Recipients and message</a> |
            <a href="ReportingFrame.aspx?campaign=<%= _campaign %>">Reports</a>
        </p>
        <table>
            <tr><td>Name</td><td><asp:Label ID="CampaignNameLabel" runat="server" /></td></tr>
            <tr><td>Description</td><td><asp:Label ID="CampaignDescLabel" runat="server" /></td></tr>
            <tr><td>ID</td><td><asp:Label ID="CampaignIDLabel" runat="server" /></td></tr>
            <tr><td>No.</td><td><asp:Label ID="CampaignNoLabel" runat="server" /></td></tr>
            <tr><td>Created</td><td><asp:Label ID="CreateTimeLabel" runat="server" /></td></tr>
            <tr><td>Status</td><td><asp:Label ID="StatusLabel" runat="server" />
                <asp:Panel ID="ChangeStatusButtonDiv" runat="server">
                    <asp:Button ID="ChangeStatusButton" runat="server" OnClick="ChangeStatusButton_Click" />
                    <asp:Button ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
                </asp:Panel>
                <asp:Panel ID="PostProcContactButtonDiv" runat="server" Visible="false">
                    <asp:Button ID="PostProcContactButton" runat="server" Text="Unsubscribe unknown recipients" OnClick="PostProcContactButton_Click" />
                </asp:Panel></td></tr>
        </table>
        <asp:Panel ID="NoticePanel" runat="server" Visible="false">
            This campaign has not been sent yet. Choose its recipients and write its message first:
            <asp:LinkButton ID="MoveToTargetingLink" runat="server" Text="Recipients and message" />
        </asp:Panel>
        <h4>Database</h4>
        <table>
            <tr><td>Space used</td><td><asp:Label ID="DatabaseUsageLabel" runat="server" /></td></tr>
            <tr><td>Send log</td><td><asp:Label ID="LogUsageLabel" runat="server" /> (<asp:HyperLink ID="SendLogLink" runat="server" />)</td></tr>
            <tr><td>Send queue</td><td><asp:Label ID="SendQueueUsageLabel" runat="server" /> (<asp:HyperLink ID="SendQueueSizeLink" runat="server" />)</td></tr>
            <tr><td>Message queue file</td><td><asp:Label ID="MqeUsageLabel" runat="server" /></td></tr>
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
