<%@ Page Language="C#" Inherits="MailServer_RealTimeLogView" %>
<!DOCTYPE html>
<html>
<head>
    <title>Real-time log</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Real-time log</h3>
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Timer ID="Timer1" runat="server" Interval="5000" OnTick="Timer1_Tick" />
        <asp:DropDownList ID="ServiceList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ServiceList_SelectedIndexChanged">
            <asp:ListItem Value="ALL" Text="All" />
            <asp:ListItem Value="SMTPR" Text="SMTP receive" />
            <asp:ListItem Value="SMTPS" Text="SMTP send" />
            <asp:ListItem Value="POP3" Text="POP3" />
            <asp:ListItem Value="IMAP" Text="IMAP" />
        </asp:DropDownList>
        <telerik:RadButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <telerik:RadGrid ID="RealTimeLogGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="RealTimeLogGrid_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="Date" HeaderText="Time" DataFormatString="{0:s}" />
                    <telerik:GridBoundColumn DataField="ServerType" HeaderText="Service" />
                    <telerik:GridBoundColumn DataField="Message" HeaderText="Message" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
