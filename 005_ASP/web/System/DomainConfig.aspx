<%@ Page Language="C#" Inherits="System_DomainConfig" %>
<!DOCTYPE html>
<html>
<head>
    <title>Domain settings</title>
    <%-- Mono raises no TextChanged for a list: the handlers are wired to SelectedIndexChanged. --%>
    <script type="text/javascript">
        // "InsertMaxDomainConn|<domain>|<connections>" or "InsertMaxDomainTimeout|<domain>|<seconds>".
        function AddDomainValue(command, domain, value) { $find('<%= RadAjaxManager.ClientID %>').ajaxRequest(command + '|' + domain + '|' + value); }
        function AddDomainConn() {
            var domain = document.getElementById('ConnDomainBox').value.trim(), value = document.getElementById('ConnValueBox').value.trim();
            if (domain == '' || !/^\d+$/.test(value)) { alert('Enter the domain and a number.'); return; }
            AddDomainValue('InsertMaxDomainConn', domain, value);
        }
        function AddDomainTimeout() { radopen('DomainTimeoutEdit.aspx', 'DomainTimeoutWindow'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager" runat="server" OnAjaxRequest="RadAjaxManager_AjaxRequest" />
        <h3>Connections to one domain</h3>
        Default <asp:DropDownList ID="DomainConnList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DomainConnList_TextChanged">
            <asp:ListItem>1</asp:ListItem><asp:ListItem>2</asp:ListItem><asp:ListItem>3</asp:ListItem><asp:ListItem>5</asp:ListItem>
            <asp:ListItem>10</asp:ListItem><asp:ListItem>20</asp:ListItem><asp:ListItem>50</asp:ListItem><asp:ListItem>100</asp:ListItem>
        </asp:DropDownList><br />
        Domain <input type="text" id="ConnDomainBox" /> connections <input type="text" id="ConnValueBox" size="4" />
        <input type="button" value="Add" onclick="AddDomainConn();" />
        <telerik:RadGrid ID="DomainConnGrid" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true"
            OnNeedDataSource="DomainConnGrid_NeedDataSource" OnItemCommand="DomainConnGrid_ItemCommand">
            <MasterTableView DataKeyNames="m_domain" CommandItemDisplay="Top">
                <CommandItemTemplate><asp:LinkButton runat="server" CommandName="DeleteSelected" Text="Delete the checked" /></CommandItemTemplate>
                <Columns>
                    <telerik:GridClientSelectColumn UniqueName="ClientSelectColumn" />
                    <telerik:GridBoundColumn DataField="m_domain" HeaderText="Domain" />
                    <telerik:GridBoundColumn DataField="m_maxconn" HeaderText="Connections" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <h3>Time-out of one domain</h3>
        Default <asp:DropDownList ID="DomainTimeoutList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DomainTimeoutList_TextChanged">
            <asp:ListItem>30</asp:ListItem><asp:ListItem>60</asp:ListItem><asp:ListItem>120</asp:ListItem><asp:ListItem>180</asp:ListItem>
            <asp:ListItem>300</asp:ListItem><asp:ListItem>600</asp:ListItem>
        </asp:DropDownList> seconds<br />
        <input type="button" value="Add" onclick="AddDomainTimeout();" />
        <telerik:RadGrid ID="DomainTimeoutGrid" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true"
            OnNeedDataSource="DomainTimeoutGrid_NeedDataSource" OnItemCommand="DomainTimeoutGrid_ItemCommand">
            <MasterTableView DataKeyNames="m_domain" CommandItemDisplay="Top">
                <CommandItemTemplate><asp:LinkButton runat="server" CommandName="DeleteSelected" Text="Delete the checked" /></CommandItemTemplate>
                <Columns>
                    <telerik:GridClientSelectColumn UniqueName="ClientSelectColumn" />
                    <telerik:GridBoundColumn DataField="m_domain" HeaderText="Domain" />
                    <telerik:GridBoundColumn DataField="m_timeout" HeaderText="Seconds" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
