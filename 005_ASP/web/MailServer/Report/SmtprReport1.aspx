<%@ Page Language="C#" Inherits="MailServer_Report_SmtprReport1" %>
<!DOCTYPE html>
<html>
<head>
    <title>SMTP receive: daily report</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>SMTP receive: daily report</h3>
        <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <h4>By day</h4>
        <telerik:RadChart ID="Chart1" runat="server" />
        <telerik:RadGrid ID="Grid1" runat="server" AutoGenerateColumns="false" OnNeedDataSource="Grid1_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Date"><ItemTemplate><%# GetDateString((DateTime)Eval("day")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="recvCount" HeaderText="Received" />
                    <telerik:GridBoundColumn DataField="relayCount" HeaderText="Relayed" />
                    <telerik:GridBoundColumn DataField="spamCount" HeaderText="Spam" />
                    <telerik:GridBoundColumn DataField="rtdsCount" HeaderText="Mail check (RTDS)" />
                    <telerik:GridBoundColumn DataField="overseasCount" HeaderText="Overseas IP" />
                    <telerik:GridBoundColumn DataField="recvBytes" HeaderText="Received bytes" />
                    <telerik:GridBoundColumn DataField="relayBytes" HeaderText="Relayed bytes" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <h4>By hour</h4>
        <telerik:RadChart ID="Chart2" runat="server" />
        <h4>By sender domain</h4>
        <telerik:RadGrid ID="Grid2" runat="server" AutoGenerateColumns="false" OnNeedDataSource="Grid2_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="sl_domain" HeaderText="Domain" />
                    <telerik:GridBoundColumn DataField="sl_count" HeaderText="Messages" />
                    <telerik:GridBoundColumn DataField="sl_spamcount" HeaderText="Spam" />
                    <telerik:GridBoundColumn DataField="sl_toaddrcount" HeaderText="Recipients" />
                    <telerik:GridBoundColumn DataField="sl_recvbytes" HeaderText="Bytes" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
