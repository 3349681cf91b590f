<%@ Page Language="C#" Inherits="MailServer_Report_SmtpsReport2" %>
<!DOCTYPE html>
<html>
<head>
    <title>SMTP send: error domain report</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>SMTP send: error domain report</h3>
        <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <h4>Failed sends by day</h4>
        <telerik:RadChart ID="Chart1" runat="server" />
        <telerik:RadGrid ID="Grid1" runat="server" AutoGenerateColumns="false" OnNeedDataSource="Grid1_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Date"><ItemTemplate><%# GetDateString((DateTime)Eval("day")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="fail" HeaderText="Failed" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <h4>By domain and error</h4>
        <telerik:RadGrid ID="Grid2" runat="server" AutoGenerateColumns="false" OnNeedDataSource="Grid2_NeedDataSource" OnDetailTableDataBind="Grid2_DetailTableDataBind">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="sl_from_domain" HeaderText="Sender domain" />
                    <telerik:GridBoundColumn DataField="sl_to_domain" HeaderText="Recipient domain" />
                    <telerik:GridTemplateColumn HeaderText="Error"><ItemTemplate><%# GetErrorType((int)Eval("sl_errtype")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="sl_errcode" HeaderText="Code" />
                    <telerik:GridBoundColumn DataField="sl_count" HeaderText="Messages" />
                </Columns>
                <DetailTables>
                    <telerik:GridTableView AutoGenerateColumns="false">
                        <Columns>
                            <telerik:GridBoundColumn DataField="sl_time" HeaderText="Time" />
                            <telerik:GridBoundColumn DataField="sl_from" HeaderText="From" />
                            <telerik:GridBoundColumn DataField="sl_to" HeaderText="To" />
                            <telerik:GridBoundColumn DataField="sl_errmsg" HeaderText="Message" />
                        </Columns>
                    </telerik:GridTableView>
                </DetailTables>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
