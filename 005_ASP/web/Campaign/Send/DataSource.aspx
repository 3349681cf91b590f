<%@ Page Language="C#" Inherits="Campaign_Send_DataSource" %>
<!DOCTYPE html>
<html>
<head>
    <title>Recipients</title>
    <script type="text/javascript">
        // The connection string and query pages fill these fields from their own windows.
        function OpenWindow(page) {
            window.open(page, 'DataSourceHelper', 'width=600,height=500,scrollbars=yes,resizable=yes');
            return false;
        }
        function SetConnectionString(text) {
            document.getElementById('<%= ConnStrTextBox.ClientID %>').value = text;
        }
        function SetQuery(text) {
            document.getElementById('<%= QueryTextBox.ClientID %>').value = text;
        }
        function GetConnectionString() { return document.getElementById('<%= ConnStrTextBox.ClientID %>').value; }
        function GetQuery() { return document.getElementById('<%= QueryTextBox.ClientID %>').value; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadTabStrip ID="TargetingTabStrip" runat="server" SelectedIndex="0">
            <Tabs>
                <telerik:RadTab Text="Recipients" />
                <telerik:RadTab Text="Sender" />
                <telerik:RadTab Text="Message" />
                <telerik:RadTab Text="Links" />
                <telerik:RadTab Text="Secure mail" Visible="false" />
                <telerik:RadTab Text="Send" />
            </Tabs>
        </telerik:RadTabStrip>
        <h3>Recipients</h3>
        <p>Connection string (OLE DB, or ODBC for MySQL)
            <a href="#" onclick="return OpenWindow('SQLServer.aspx')">SQL Server</a> |
            <a href="#" onclick="return OpenWindow('MySQL.aspx')">MySQL</a> |
            <a href="#" onclick="return OpenWindow('Oracle.aspx')">Oracle</a> |
            <a href="#" onclick="return OpenWindow('AddrBook.aspx')">Address books</a><br />
            <asp:TextBox ID="ConnStrTextBox" runat="server" Columns="100" /></p>
        <p>Query<br /><asp:TextBox ID="QueryTextBox" runat="server" TextMode="MultiLine" Rows="6" Columns="100" /></p>
        <p><a href="#" onclick="return OpenWindow('Preview.aspx')">Preview</a></p>
        <asp:Literal ID="Literal1" runat="server" Visible="false" Text="Secure mail needs a licence for it." />
        <asp:Button ID="NextButton" runat="server" Text="Next" OnClick="NextButton_Click" />
    </form>
</body>
</html>
