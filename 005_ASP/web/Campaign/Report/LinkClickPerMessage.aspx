<%@ Page Language="C#" Inherits="ASP.Campaign_Report_LinkClickPerMessage" %>
<!DOCTYPE html>
<html>
<head>
    <title>Link clicks by recipient</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="MainScriptManager" runat="server" />
        <h3><asp:Image ID="Image1" runat="server" AlternateText="" /> Link clicks by recipient: <asp:Label ID="CampaignLabel" runat="server" /></h3>
        <asp:Label ID="LinkNameLabel" runat="server" />
        <asp:HyperLink ID="ReportLink" runat="server" Text="Links" />
        <asp:Panel ID="FilterPanel" runat="server">
            To <asp:TextBox ID="ToTextBox" runat="server" />
            To domain <asp:TextBox ID="ToDomainTextBox" runat="server" />
            Clicked <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
            <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        </asp:Panel>
        <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true" PageSize="20" AutoGenerateColumns="false" OnNeedDataSource="LogGrid_NeedDataSource" OnItemDataBound="LogGrid_ItemDataBound">
            <MasterTableView NoMasterRecordsText="No clicks.">
                <Columns>
                    <telerik:GridBoundColumn DataField="sl_to" HeaderText="To" />
                    <telerik:GridBoundColumn DataField="sl_time" HeaderText="Sent" />
                    <telerik:GridBoundColumn DataField="sl_read_time" HeaderText="Opened" />
                    <telerik:GridBoundColumn DataField="cl_clicktime" HeaderText="Last click" />
                    <telerik:GridBoundColumn DataField="cl_clickcount" HeaderText="Clicks" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
