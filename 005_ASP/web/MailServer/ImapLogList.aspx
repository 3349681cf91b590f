<%@ Page Language="C#" Inherits="MailServer_ImapLogList" %>
<!DOCTYPE html>
<html>
<head>
    <title>IMAP log</title>
    <script type="text/javascript">
        // Opens the session's lines of the service's log file of that day.
        function ShowLogWindow(sid, date) {
            window.open('LogSessionView.aspx?type=imap&sid=' + sid + '&date=' + date, 'LogSessionView', 'width=800,height=600,scrollbars=yes,resizable=yes');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3>IMAP log</h3>
        <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        Client IP <asp:TextBox ID="ClientipTextBox" runat="server" />
        User <asp:TextBox ID="UserTextBox" runat="server" />
        <asp:DropDownList ID="ErrCodeList" runat="server">
            <asp:ListItem Value="all" Text="All" />
            <asp:ListItem Value="ok" Text="OK" />
            <asp:ListItem Value="authenticationfail" Text="Authentication failed" />
            <asp:ListItem Value="servicestop" Text="Service stopped" />
            <asp:ListItem Value="rtds" Text="RTDS" />
            <asp:ListItem Value="overseas" Text="Overseas IP" />
        </asp:DropDownList>
        <asp:CheckBox ID="ExceptRtdsCheckBox" runat="server" Text="Leave out mail checks (RTDS)" />
        Rows a page <asp:TextBox ID="PageTextBox" runat="server" Columns="3" />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true" AutoGenerateColumns="false" OnNeedDataSource="LogGrid_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Session"><ItemTemplate><%# GetSessionTime((DateTime)Eval("sl_btime"), (DateTime)Eval("sl_etime")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="sl_clientip" HeaderText="Client IP" />
                    <telerik:GridBoundColumn DataField="sl_user" HeaderText="User" />
                    <telerik:GridTemplateColumn HeaderText="Result"><ItemTemplate><%# GetErrorCode((int)Eval("sl_errcode")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn HeaderText="Log"><ItemTemplate><%# GetLogViewLink((Guid)Eval("sl_sessionid"), (DateTime)Eval("sl_btime")) %></ItemTemplate></telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
