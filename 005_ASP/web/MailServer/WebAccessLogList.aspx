<%@ Page Language="C#" Inherits="MailServer_WebAccessLogList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Web access log</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Web access log</h3>
        <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        <asp:DropDownList ID="DomainList" runat="server">
            <asp:ListItem Value="all" Text="All domains" />
        </asp:DropDownList>
        Client IP <asp:TextBox ID="ClientipTextBox" runat="server" />
        Address <asp:TextBox ID="MailAddrTextBox" runat="server" />
        <asp:DropDownList ID="OperationList" runat="server">
            <asp:ListItem Value="0" Text="All" />
            <asp:ListItem Value="1" Text="<%$ Resources:LI01 %>" />
            <asp:ListItem Value="2" Text="<%$ Resources:LI02 %>" />
            <asp:ListItem Value="3" Text="<%$ Resources:LI03 %>" />
            <asp:ListItem Value="4" Text="<%$ Resources:LI04 %>" />
            <asp:ListItem Value="5" Text="<%$ Resources:LI05 %>" />
            <asp:ListItem Value="6" Text="<%$ Resources:LI06 %>" />
            <asp:ListItem Value="7" Text="<%$ Resources:LI07 %>" />
            <asp:ListItem Value="8" Text="<%$ Resources:LI08 %>" />
            <asp:ListItem Value="9" Text="<%$ Resources:LI09 %>" />
        </asp:DropDownList>
        Rows a page <asp:TextBox ID="PageTextBox" runat="server" Columns="3" />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true" AutoGenerateColumns="false" OnNeedDataSource="LogGrid_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="wl_time" HeaderText="Time" DataFormatString="{0:s}" />
                    <telerik:GridBoundColumn DataField="wl_loginaddr" HeaderText="Address" />
                    <telerik:GridBoundColumn DataField="wl_ip" HeaderText="Client IP" />
                    <telerik:GridTemplateColumn HeaderText="Operation"><ItemTemplate><%# GetLoginInfo((int)Eval("wl_operation")) %></ItemTemplate></telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
