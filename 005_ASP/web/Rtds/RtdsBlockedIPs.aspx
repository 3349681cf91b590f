<%@ Page Language="C#" Inherits="Rtds_RtdsBlockedIPs" %>
<!DOCTYPE html>
<html>
<head>
    <title>Blocked IPs</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Blocked IPs</h3>
        <telerik:RadButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <telerik:RadButton ID="RemoveAllButton" runat="server" Text="Unblock all" OnClick="RemoveAllButton_Click" OnClientClick="return confirm('Unblock every IP?');" />
        <telerik:RadGrid ID="RtdsGrid" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnNeedDataSource="RtdsGrid_NeedDataSource" OnDeleteCommand="RtdsGrid_DeleteCommand">
            <MasterTableView DataKeyNames="bi_ip">
                <Columns>
                    <telerik:GridBoundColumn DataField="bi_ip" HeaderText="IP" SortExpression="bi_ip_num" />
                    <telerik:GridBoundColumn DataField="bi_overseas" HeaderText="Overseas" />
                    <telerik:GridBoundColumn DataField="bi_category" HeaderText="Service" />
                    <telerik:GridBoundColumn DataField="bi_blocktime" HeaderText="Blocked" DataFormatString="{0:s}" />
                    <telerik:GridBoundColumn DataField="bi_lastblocktime" HeaderText="Last blocked" DataFormatString="{0:s}" />
                    <telerik:GridBoundColumn DataField="bi_blockcount" HeaderText="Count" />
                    <telerik:GridBoundColumn DataField="bi_desc" HeaderText="Reason" />
                    <telerik:GridButtonColumn CommandName="Delete" Text="Unblock" ConfirmText="Unblock this IP?" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
