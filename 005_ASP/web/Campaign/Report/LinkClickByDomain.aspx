<%@ Page Language="C#" Inherits="Campaign_Report_LinkClickByDomain" %>
<!DOCTYPE html>
<html>
<head>
    <title>Link clicks by domain</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Link clicks by domain: <asp:Label ID="CampaignLabel" runat="server" /></h3>
        <asp:Label ID="LinkNameLabel" runat="server" />
        <asp:HyperLink ID="ReportLink" runat="server" Text="Links" />
        <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true" PageSize="20" AutoGenerateColumns="false" OnNeedDataSource="LogGrid_NeedDataSource" OnItemDataBound="LogGrid_ItemDataBound">
            <MasterTableView NoMasterRecordsText="No clicks.">
                <Columns>
                    <telerik:GridBoundColumn DataField="sl_to_domain" HeaderText="Domain" />
                    <telerik:GridBoundColumn DataField="visit" HeaderText="Recipients" />
                    <telerik:GridBoundColumn DataField="clicks" HeaderText="Clicks" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
