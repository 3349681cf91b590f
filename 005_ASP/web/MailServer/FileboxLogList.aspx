<%@ Page Language="C#" Inherits="MailServer_FileboxLogList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Filebox log</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Filebox log</h3>
        <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" />
        Client IP <asp:TextBox ID="ClientipTextBox" runat="server" />
        Owner <asp:TextBox ID="OwnerTextBox" runat="server" />
        <asp:DropDownList ID="DomainList" runat="server">
            <asp:ListItem Value="all" Text="All domains" />
        </asp:DropDownList>
        Rows a page <asp:TextBox ID="PageTextBox" runat="server" Columns="3" />
        <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="PageTextBox" Type="Integer" MinimumValue="1" MaximumValue="1000" Text="1 to 1000" />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <telerik:RadGrid ID="LogGrid" runat="server" AllowPaging="true" AllowCustomPaging="true" AutoGenerateColumns="false" OnNeedDataSource="LogGrid_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="fl_time" HeaderText="Time" DataFormatString="{0:s}" />
                    <telerik:GridBoundColumn DataField="fl_owner" HeaderText="Owner" />
                    <telerik:GridBoundColumn DataField="fl_ip" HeaderText="Client IP" />
                    <telerik:GridBoundColumn DataField="fl_desc" HeaderText="Operation" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
