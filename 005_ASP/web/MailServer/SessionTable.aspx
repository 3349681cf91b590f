<%@ Page Language="C#" Inherits="MailServer_SessionTable" %>
<!DOCTYPE html>
<html>
<head>
    <title>Sessions</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Sessions</h3>
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Timer ID="Timer1" runat="server" Interval="5000" OnTick="Timer1_Tick" />
        <asp:DropDownList ID="ServiceList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ServiceList_SelectedIndexChanged">
            <asp:ListItem Value="SMTPR" Text="SMTP receive" />
            <asp:ListItem Value="POP3" Text="POP3" />
            <asp:ListItem Value="IMAP" Text="IMAP" />
        </asp:DropDownList>
        <telerik:RadButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <telerik:RadGrid ID="SessionTableGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="SessionTableGrid_NeedDataSource" OnDeleteCommand="SessionTableGrid_DeleteCommand">
            <MasterTableView DataKeyNames="SessionId,Port">
                <Columns>
                    <telerik:GridBoundColumn DataField="ClientIP" HeaderText="Client IP" />
                    <telerik:GridBoundColumn DataField="Port" HeaderText="Port" />
                    <telerik:GridBoundColumn DataField="ConnTime" HeaderText="Connected" DataFormatString="{0:s}" />
                    <telerik:GridBoundColumn DataField="LastRequestTime" HeaderText="Last request" DataFormatString="{0:s}" />
                    <telerik:GridBoundColumn DataField="UserId" HeaderText="User" />
                    <telerik:GridBoundColumn DataField="LastRequest" HeaderText="Request" />
                    <telerik:GridTemplateColumn><ItemTemplate><asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="Close" OnClientClick='<%# GetConfirmText((string)Eval("ClientIP"), (int)Eval("Port")) %>' /></ItemTemplate></telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
