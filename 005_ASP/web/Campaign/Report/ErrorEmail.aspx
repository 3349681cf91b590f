<%@ Page Language="C#" Inherits="ASP.Campaign_Report_ErrorEmail" %>
<!DOCTYPE html>
<html>
<head>
    <title>Errors by address</title>
    <script type="text/javascript">
        function ToggleFilter() {
            var f = document.getElementById('Filter');
            f.style.display = f.style.display == 'none' ? '' : 'none';
        }
        // Opens the failed attempts of one send.
        function ShowErrDetail(msg) {
            window.open('ErrLogList.aspx?cno=<%= _campaignNo %>&msg=' + msg, 'ErrLogList', 'width=700,height=400,scrollbars=yes,resizable=yes');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="MainScriptManager" runat="server" />
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
        <telerik:RadAjaxLoadingPanel ID="RadAjaxLoadingPanel1" runat="server" />
        <h3><asp:Image ID="Image1" runat="server" AlternateText="" /> Errors by address: <asp:Label ID="CampaignLabel" runat="server" /></h3>
        <asp:HyperLink ID="ReportLink" runat="server" Text="Reports" />
        <asp:LinkButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <a id="FilterLink" runat="server" href="#" onclick="ToggleFilter(); return false;">Dates</a>
        <asp:HyperLink ID="ExportLink" runat="server" Text="Export" />
        <asp:LinkButton ID="DelFailedMailLink" runat="server" Text="Unsubscribe unknown recipients" OnClick="DelFailedMailLink_Click" />
        <div id="Filter" style="display:none">
            <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
            <asp:CheckBox ID="NoRangeCheckBox" runat="server" Text="All dates" Enabled="false" />
            <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        </div>
        <telerik:RadGrid ID="LogGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="LogGrid_NeedDataSource">
            <MasterTableView NoMasterRecordsText="No errors.">
                <Columns>
                    <telerik:GridBoundColumn DataField="sl_time" HeaderText="Time" />
                    <telerik:GridBoundColumn DataField="sl_to" HeaderText="To" />
                    <telerik:GridTemplateColumn HeaderText="Error"><ItemTemplate><a href="javascript:ShowErrDetail('<%# Eval("sl_msgid") %>')"><%# GetErrorType((int)Eval("sl_errtype")) %></a></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="sl_errcode" HeaderText="Code" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
