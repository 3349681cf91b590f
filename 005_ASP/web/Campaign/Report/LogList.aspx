<%@ Page Language="C#" Inherits="Campaign_Report_LogList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Send log</title>
    <script type="text/javascript">
        // Opens the failed attempts of one send.
        function ShowErrDetail(msg) {
            window.open('ErrLogList.aspx?cno=<%= _campaignNo %>&msg=' + msg, 'ErrLogList', 'width=700,height=400,scrollbars=yes,resizable=yes');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Send log: <asp:Label ID="CampaignLabel" runat="server" /></h3>
        <asp:HyperLink ID="ReportLink" runat="server" Text="Reports" />
        <asp:LinkButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <asp:HyperLink ID="ExportLink" runat="server" Text="Export" />
        <asp:Panel ID="DatePanel" runat="server">
            <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
            <asp:CheckBox ID="NoRangeCheckBox" runat="server" Text="All dates" Enabled="false" />
        </asp:Panel>
        From <asp:TextBox ID="FromTextBox" runat="server" />
        From domain <asp:TextBox ID="FromDomainTextBox" runat="server" />
        To <asp:TextBox ID="ToTextBox" runat="server" />
        To domain <asp:TextBox ID="ToDomainTextBox" runat="server" />
        <asp:DropDownList ID="ErrTypeList" runat="server">
            <asp:ListItem Value="all" Text="All" />
            <asp:ListItem Value="ok" Text="Sent" />
            <asp:ListItem Value="err" Text="Failed" />
            <asp:ListItem Value="smtperr" Text="SMTP errors" />
            <asp:ListItem Value="smtperr4" Text="SMTP 4xx errors" />
            <asp:ListItem Value="smtperr5" Text="SMTP 5xx errors" />
        </asp:DropDownList>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true" PageSize="20" AutoGenerateColumns="false" OnNeedDataSource="LogGrid_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="sl_time" HeaderText="Time" />
                    <telerik:GridTemplateColumn HeaderText="Result"><ItemTemplate><%# GetErrorType((int)Eval("sl_errtype"), (Guid)Eval("sl_msgid"), (byte)Eval("sl_nsend")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="sl_errcode" HeaderText="Code" />
                    <telerik:GridBoundColumn DataField="sl_from" HeaderText="From" />
                    <telerik:GridBoundColumn DataField="sl_to" HeaderText="To" />
                    <telerik:GridBoundColumn DataField="sl_bytes" HeaderText="Size" />
                    <telerik:GridBoundColumn DataField="sl_serverip" HeaderText="Server" />
                    <telerik:GridTemplateColumn HeaderText="Opened"><ItemTemplate><%# GetOpenTime(Eval("sl_read_time")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="sl_nsend" HeaderText="Attempts" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
