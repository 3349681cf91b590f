<%@ Page Language="C#" Inherits="MailServer_Report_SmtprReport3" %>
<!DOCTYPE html>
<html>
<head>
    <title>SMTP receive: authentication report</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>SMTP receive: authentication report</h3>
        <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <telerik:RadChart ID="Chart1" runat="server" />
        <telerik:RadGrid ID="Grid1" runat="server" AutoGenerateColumns="false" OnNeedDataSource="Grid1_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="sl_clientip" HeaderText="Client IP" />
                    <telerik:GridTemplateColumn HeaderText="Result"><ItemTemplate><%# GetAuthResult((int)Eval("sl_auth")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="authcount" HeaderText="Sessions" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
