<%@ Page Language="C#" Inherits="MailServer_SmtprLogList" %>
<!DOCTYPE html>
<html>
<head>
    <title>SMTP receive log</title>
    <script type="text/javascript">
        // Opens the session's lines of the service's log file of that day.
        function ShowLogWindow(sid, date) {
            window.open('LogSessionView.aspx?type=smtpr&sid=' + sid + '&date=' + date, 'LogSessionView', 'width=800,height=600,scrollbars=yes,resizable=yes');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3>SMTP receive log</h3>
        <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        Client IP <asp:TextBox ID="ClientipTextBox" runat="server" />
        From <asp:TextBox ID="FromaddTextBox" runat="server" />
        To <asp:TextBox ID="ToAddrTextBox" runat="server" />
        <asp:DropDownList ID="SpamTypeList" runat="server">
            <asp:ListItem Value="all" Text="All" />
            <asp:ListItem Value="0" Text="Normal" />
            <asp:ListItem Value="1" Text="DNS A" />
            <asp:ListItem Value="2" Text="DNS MX" />
            <asp:ListItem Value="3" Text="SPF" />
            <asp:ListItem Value="4" Text="RBL" />
            <asp:ListItem Value="5" Text="SPAMAS" />
            <asp:ListItem Value="6" Text="CONTENT" />
            <asp:ListItem Value="7" Text="VIRUS" />
            <asp:ListItem Value="8" Text="CHARSET" />
            <asp:ListItem Value="9" Text="FINCONSIST" />
            <asp:ListItem Value="10" Text="USRBLACK" />
            <asp:ListItem Value="11" Text="FRONT" />
            <asp:ListItem Value="12" Text="ATTACH" />
        </asp:DropDownList>
        <asp:CheckBox ID="ExceptRtdsCheckBox" runat="server" Text="Leave out RTDS checks" />
        Rows a page <asp:TextBox ID="PageTextBox" runat="server" Columns="3" />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true" AutoGenerateColumns="false" OnNeedDataSource="LogGrid_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Session"><ItemTemplate><%# GetSessionTime((DateTime)Eval("sl_btime"), (DateTime)Eval("sl_etime")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="sl_clientip" HeaderText="Client IP" />
                    <telerik:GridBoundColumn DataField="sl_fromaddr" HeaderText="From" />
                    <telerik:GridBoundColumn DataField="sl_toaddr" HeaderText="To" />
                    <telerik:GridBoundColumn DataField="sl_msgsize" HeaderText="Size" />
                    <telerik:GridTemplateColumn HeaderText="Spam"><ItemTemplate><%# GetSpamType((int)Eval("sl_spamtype")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn HeaderText="Log"><ItemTemplate><%# GetLogViewLink((Guid)Eval("sl_sessionid"), (DateTime)Eval("sl_btime")) %></ItemTemplate></telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
