<%@ Page Language="C#" Inherits="MailServer_Report_ImapReport1" %>
<!DOCTYPE html>
<html>
<head>
    <title>IMAP: daily report</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>IMAP: daily report</h3>
        <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <h4>By day</h4>
        <telerik:RadChart ID="Chart1" runat="server" />
        <telerik:RadGrid ID="Grid1" runat="server" AutoGenerateColumns="false" OnNeedDataSource="Grid1_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Date"><ItemTemplate><%# GetDateString((DateTime)Eval("day")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="success" HeaderText="OK" />
                    <telerik:GridBoundColumn DataField="authfail" HeaderText="Authentication failed" />
                    <telerik:GridBoundColumn DataField="svcDeny" HeaderText="Service stopped" />
                    <telerik:GridBoundColumn DataField="rtds" HeaderText="Mail check (RTDS)" />
                    <telerik:GridBoundColumn DataField="overseas" HeaderText="Overseas IP" />
                    <telerik:GridBoundColumn DataField="sendCount" HeaderText="Messages sent" />
                    <telerik:GridBoundColumn DataField="sendBytes" HeaderText="Bytes sent" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <h4>By hour</h4>
        <telerik:RadChart ID="Chart2" runat="server" />
        <h4>By domain</h4>
        <telerik:RadGrid ID="Grid2" runat="server" AutoGenerateColumns="false" OnNeedDataSource="Grid2_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="sl_domain" HeaderText="Domain" />
                    <telerik:GridTemplateColumn HeaderText="Result"><ItemTemplate><%# GetErrorType((int)Eval("sl_errcode")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="sl_count" HeaderText="Sessions" />
                    <telerik:GridBoundColumn DataField="sl_sendcount" HeaderText="Messages sent" />
                    <telerik:GridBoundColumn DataField="sl_sendbytes" HeaderText="Bytes sent" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
