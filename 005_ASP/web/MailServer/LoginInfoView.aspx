<%@ Page Language="C#" Inherits="MailServer_LoginInfoView" %>
<!DOCTYPE html>
<html>
<head>
    <title>Last logons</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Last logons</h3>
        <telerik:RadButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <telerik:RadGrid ID="LoginInfoGrid" runat="server" AllowPaging="true" AllowCustomPaging="true" AutoGenerateColumns="false" OnNeedDataSource="LoginInfoGrid_NeedDataSource" OnInit="RadGrid1_Init" AllowFilteringByColumn="true">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="col1" HeaderText="User" />
                    <telerik:GridBoundColumn DataField="col2" HeaderText="Name" />
                    <telerik:GridBoundColumn DataField="col3" HeaderText="Services" />
                    <telerik:GridBoundColumn DataField="col4" HeaderText="SMTP IP" />
                    <telerik:GridBoundColumn DataField="col5" HeaderText="SMTP time" />
                    <telerik:GridBoundColumn DataField="col6" HeaderText="POP3 IP" />
                    <telerik:GridBoundColumn DataField="col7" HeaderText="POP3 time" />
                    <telerik:GridBoundColumn DataField="col8" HeaderText="IMAP IP" />
                    <telerik:GridBoundColumn DataField="col9" HeaderText="IMAP time" />
                    <telerik:GridBoundColumn DataField="col10" HeaderText="Web IP" />
                    <telerik:GridBoundColumn DataField="col11" HeaderText="Web time" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
