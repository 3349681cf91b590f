<%@ Page Language="C#" Inherits="Campaign_Report_ErrorDomain2" %>
<!DOCTYPE html>
<html>
<head>
    <title>Domains with most errors</title>
    <script type="text/javascript">
        function ToggleFilter() {
            var f = document.getElementById('Filter');
            f.style.display = f.style.display == 'none' ? '' : 'none';
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Domains with most errors: <asp:Label ID="CampaignLabel" runat="server" /></h3>
        <asp:HyperLink ID="ReportLink" runat="server" Text="Reports" />
        <asp:LinkButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <a id="FilterLink" runat="server" href="#" onclick="ToggleFilter(); return false;">Dates</a>
        <asp:HyperLink ID="ExportLink" runat="server" Text="Export" />
        <div id="Filter" style="display:none">
            <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
            <asp:CheckBox ID="NoRangeCheckBox" runat="server" Text="All dates" Enabled="false" />
            <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        </div>
        <telerik:RadGrid ID="DomainGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="DomainGrid_NeedDataSource">
            <MasterTableView NoMasterRecordsText="No sends.">
                <Columns>
                    <telerik:GridBoundColumn DataField="No" HeaderText="No" />
                    <telerik:GridTemplateColumn HeaderText="Domain"><ItemTemplate><a href="ErrDomainDetail.aspx?cno=<%# _campaignNo %>&amp;domain=<%# HttpUtility.UrlEncode((string)Eval("Domain")) %>&amp;begin=<%# _begin %>&amp;end=<%# _end %>"><%# HttpUtility.HtmlEncode(Eval("Domain")) %></a></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="FailCount" HeaderText="Failed" />
                    <telerik:GridBoundColumn DataField="DnsErrorCount" HeaderText="DNS" />
                    <telerik:GridBoundColumn DataField="TcpErrorCount" HeaderText="TCP" />
                    <telerik:GridBoundColumn DataField="SmtpErrorCount" HeaderText="SMTP" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
