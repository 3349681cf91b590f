<%@ Control Language="C#" Inherits="Domain_Access_ResourceAccess" %>
<%-- Hosted by the resource forms. AccessFlagXml lists the resource's access bits as
     <flags><flag name="View" value="1" /> ...</flags>; the pick dialogs hand back the ids they
     checked, which come in as an AjaxRequest "U" or "G" followed by ;-separated ids. --%>
<telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
<table>
    <tr>
        <td>
            <asp:ListBox ID="UserListBox" runat="server" Rows="10" Width="260px" AutoPostBack="true" OnSelectedIndexChanged="UserListBox_SelectedIndexChanged" />
        </td>
        <td>
            <input type="button" id="<%= ClientID %>_AddUserButton" value="Users..." onclick="ResourceAccess_Open('<%= ClientID %>', 'UserDlg', 'U')" /><br />
            <input type="button" id="<%= ClientID %>_AddGroupButton" value="Groups..." onclick="ResourceAccess_Open('<%= ClientID %>', 'GroupDlg', 'G')" /><br />
            <asp:Button ID="AddOrgzButton" runat="server" Text="Organization..." OnClientClick="ResourceAccess_Open(this.id.replace(/_AddOrgzButton$/, ''), 'OrgzDlg', 'G'); return false;" /><br />
            <asp:Button ID="DelButton" runat="server" Text="Remove" OnClick="DelButton_Click" />
        </td>
        <td>
            <asp:CheckBoxList ID="AuthorityList" runat="server" DataTextField="name" DataValueField="value" AutoPostBack="true" OnSelectedIndexChanged="AuthorityList_SelectedIndexChanged" />
        </td>
    </tr>
</table>
<script type="text/javascript">
    var ResourceAccess_Hosts = window.ResourceAccess_Hosts || {};
    ResourceAccess_Hosts['<%= ClientID %>'] = { ajax: '<%= RadAjaxManager1.ClientID %>', domain: '<%= DomainId %>' };
    // Opens a pick dialog; it calls ResourceAccess_Return with the ids checked.
    function ResourceAccess_Open(host, dialog, kind) {
        var h = ResourceAccess_Hosts[host];
        window.ResourceAccess_Return = function (ids) {
            if (ids) $find(h.ajax).ajaxRequest(kind + ids);
        };
        window.open('<%= ResolveUrl("~/Domain/Access/") %>' + dialog + '.aspx?domain=' + h.domain, dialog, 'width=420,height=520,scrollbars=yes');
    }
</script>
