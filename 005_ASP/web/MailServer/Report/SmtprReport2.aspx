<%@ Page Language="C#" Inherits="MailServer_Report_SmtprReport2" %>
<!DOCTYPE html>
<html>
<head>
    <title>SMTP receive: spam report</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>SMTP receive: spam report</h3>
        <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <h4>Spam by day</h4>
        <telerik:RadChart ID="Chart1" runat="server" />
        <telerik:RadChart ID="Chart2" runat="server" />
        <telerik:RadGrid ID="Grid2" runat="server" AutoGenerateColumns="false" OnNeedDataSource="Grid2_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Date"><ItemTemplate><%# GetDateString((DateTime)Eval("day")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="spf" HeaderText="SPF" />
                    <telerik:GridBoundColumn DataField="rbl" HeaderText="RBL" />
                    <telerik:GridBoundColumn DataField="spamout" UniqueName="spamout" HeaderText="SPAMOUT" />
                    <telerik:GridBoundColumn DataField="content" HeaderText="CONTENT" />
                    <telerik:GridBoundColumn DataField="virus" HeaderText="VIRUS" />
                    <telerik:GridBoundColumn DataField="charset" HeaderText="CHARSET" />
                    <telerik:GridBoundColumn DataField="finconsist" HeaderText="FINCONSIST" />
                    <telerik:GridBoundColumn DataField="usrblack" HeaderText="USRBLACK" />
                    <telerik:GridBoundColumn DataField="attach" HeaderText="ATTACH" />
                    <telerik:GridBoundColumn DataField="total" HeaderText="Total" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <h4>Spam by client address</h4>
        <telerik:RadGrid ID="Grid1" runat="server" AutoGenerateColumns="false" OnNeedDataSource="Grid1_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="sl_clientip" HeaderText="Client IP" />
                    <telerik:GridTemplateColumn HeaderText="Spam type"><ItemTemplate><%# GetSpamType((int)Eval("sl_spamtype")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="sl_count" HeaderText="Count" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
