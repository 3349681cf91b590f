<%@ Page Language="C#" Inherits="Campaign_Send_AddrBook" %>
<!DOCTYPE html>
<html>
<head>
    <title>Address books</title>
    <script type="text/javascript">
        // The chosen address books' subscribed contacts, from the Mailer's own database.
        function UseAddrBooks() {
            var ids = [], boxes = document.querySelectorAll('input[data-ab]');
            for (var i = 0; i < boxes.length; i++)
                if (boxes[i].parentNode.querySelector('input[type=checkbox]').checked)
                    ids.push("ab_id='" + boxes[i].getAttribute('data-ab') + "'");
            if (ids.length == 0) { alert('Choose an address book.'); return false; }
            window.opener.SetConnectionString('Provider=SQLOLEDB;<%= HttpUtility.JavaScriptStringEncode(new System.Data.SqlClient.SqlConnectionStringBuilder(GlobalConfig.ConnString).ConnectionString) %>');
            window.opener.SetQuery('SELECT c_name, c_email FROM dbo.Contact WHERE c_subscribe = 1 AND (' + ids.join(' OR ') + ')');
            window.close();
            return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Address books</h3>
        <telerik:RadGrid ID="AddrBookGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="AddrBookGrid_NeedDataSource">
            <MasterTableView DataKeyNames="ab_id" NoMasterRecordsText="No address books">
                <Columns>
                    <telerik:GridTemplateColumn UniqueName="CheckBoxColumn">
                        <HeaderTemplate><asp:CheckBox ID="HeaderCheckBox" runat="server" AutoPostBack="true" OnCheckedChanged="ToggleSelectedState" /></HeaderTemplate>
                        <ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" AutoPostBack="true" OnCheckedChanged="ToggleRowSelection" /><input type="hidden" data-ab='<%# Eval("ab_id") %>' /></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="ab_name" HeaderText="Name" />
                    <telerik:GridBoundColumn DataField="ab_desc" HeaderText="Description" />
                    <telerik:GridBoundColumn DataField="ab_count" HeaderText="Contacts" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <button type="button" onclick="return UseAddrBooks()">Use</button>
    </form>
</body>
</html>
