<%@ Page Language="C#" Inherits="SysAdmin_AdminAccessLogList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Administrator access log</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Administrator access log</h3>
        <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        Client IP <asp:TextBox ID="ClientipTextBox" runat="server" />
        Account <asp:TextBox ID="AccountTextBox" runat="server" />
        <asp:DropDownList ID="OperationList" runat="server">
            <asp:ListItem Value="0" Text="All" />
            <asp:ListItem Value="1" Text="<%$ Resources:LT1 %>" />
            <asp:ListItem Value="2" Text="<%$ Resources:LT2 %>" />
            <asp:ListItem Value="3" Text="<%$ Resources:LT3 %>" />
            <asp:ListItem Value="9" Text="<%$ Resources:LT4 %>" />
        </asp:DropDownList>
        Rows a page <asp:TextBox ID="PageTextBox" runat="server" Columns="3" />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true" AutoGenerateColumns="false" OnNeedDataSource="LogGrid_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="al_time" HeaderText="Time" DataFormatString="{0:s}" />
                    <telerik:GridBoundColumn DataField="al_loginaddr" HeaderText="Account" />
                    <telerik:GridBoundColumn DataField="al_ip" HeaderText="Client IP" />
                    <telerik:GridTemplateColumn HeaderText="Operation"><ItemTemplate><%# GetOperationInfo((int)Eval("al_operation")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="al_desc" HeaderText="Description" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
