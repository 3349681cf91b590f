<%@ Page Language="C#" Inherits="MailServer_Archive_LogList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Archive access log</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Archive access log</h3>
        <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true" AutoGenerateColumns="false" OnNeedDataSource="LogGrid_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="AccessTime" HeaderText="Time" />
                    <telerik:GridBoundColumn DataField="AdminID" HeaderText="Administrator" />
                    <telerik:GridBoundColumn DataField="AgentIP" HeaderText="IP" />
                    <telerik:GridBoundColumn DataField="Operation" HeaderText="Operation" />
                    <telerik:GridBoundColumn DataField="DomainUser" HeaderText="Owner" />
                    <telerik:GridBoundColumn DataField="MsgID" HeaderText="Message" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
