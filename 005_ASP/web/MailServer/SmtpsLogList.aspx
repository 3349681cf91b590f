<%@ Page Language="C#" Inherits="MailServer_SmtpsLogList" %>
<!DOCTYPE html>
<html>
<head>
    <title>SMTP send log</title>
    <script type="text/javascript">
        // Opens the session's lines of the service's log file of that day.
        function ShowLogWindow(sid, date) {
            window.open('LogSessionView.aspx?type=smtps&sid=' + sid + '&date=' + date, 'LogSessionView', 'width=800,height=600,scrollbars=yes,resizable=yes');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3>SMTP send log</h3>
        <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        From <asp:TextBox ID="FromTextBox" runat="server" />
        To <asp:TextBox ID="ToTextBox" runat="server" />
        <asp:DropDownList ID="ErrTypeList" runat="server">
            <asp:ListItem Value="all" Text="All" />
            <asp:ListItem Value="ok" Text="OK" />
            <asp:ListItem Value="dns" Text="DNS" />
            <asp:ListItem Value="tcp" Text="TCP" />
            <asp:ListItem Value="smtp" Text="SMTP" />
        </asp:DropDownList>
        Rows a page <asp:TextBox ID="PageTextBox" runat="server" Columns="3" />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true" AutoGenerateColumns="false" OnNeedDataSource="LogGrid_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="sl_time" HeaderText="Time" DataFormatString="{0:s}" />
                    <telerik:GridBoundColumn DataField="sl_from" HeaderText="From" />
                    <telerik:GridBoundColumn DataField="sl_to" HeaderText="To" />
                    <telerik:GridTemplateColumn HeaderText="Result"><ItemTemplate><%# GetErrorType((int)Eval("sl_errtype")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="sl_errmsg" HeaderText="Message" />
                    <telerik:GridTemplateColumn HeaderText="Log"><ItemTemplate><%# GetLogViewLink((Guid)Eval("sl_sessionid"), (DateTime)Eval("sl_time")) %></ItemTemplate></telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
