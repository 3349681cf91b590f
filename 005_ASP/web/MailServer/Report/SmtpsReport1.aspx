<%@ Page Language="C#" Inherits="MailServer_Report_SmtpsReport1" %>
<!DOCTYPE html>
<html>
<head>
    <title>SMTP send: daily report</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>SMTP send: daily report</h3>
        <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <h4>By day</h4>
        <telerik:RadChart ID="Chart1" runat="server" />
        <telerik:RadGrid ID="Grid1" runat="server" AutoGenerateColumns="false" OnNeedDataSource="Grid1_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Date"><ItemTemplate><%# GetDateString((DateTime)Eval("day")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="success" HeaderText="Sent" />
                    <telerik:GridBoundColumn DataField="fail" HeaderText="Failed" />
                    <telerik:GridBoundColumn DataField="bytes" HeaderText="Bytes" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <h4>By hour</h4>
        <telerik:RadChart ID="Chart2" runat="server" />
        <h4>By recipient domain</h4>
        <telerik:RadGrid ID="Grid2" runat="server" AutoGenerateColumns="false" OnNeedDataSource="Grid2_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="sl_to_domain" HeaderText="Domain" />
                    <telerik:GridTemplateColumn HeaderText="Result"><ItemTemplate><%# GetErrorType((int)Eval("sl_errtype")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="sl_count" HeaderText="Messages" />
                    <telerik:GridBoundColumn DataField="sl_bytes" HeaderText="Bytes" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <h4>By sender domain</h4>
        <telerik:RadGrid ID="Grid3" runat="server" AutoGenerateColumns="false" OnNeedDataSource="Grid3_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="sl_from_domain" HeaderText="Domain" />
                    <telerik:GridTemplateColumn HeaderText="Result"><ItemTemplate><%# GetErrorType((int)Eval("sl_errtype")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="sl_count" HeaderText="Messages" />
                    <telerik:GridBoundColumn DataField="sl_bytes" HeaderText="Bytes" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
