<%@ Control Language="C#" Inherits="System_Control_IpAccess" %>
<%-- SMTP receive settings: which clients may connect. Each mode has its list of exceptions;
     "Add" opens IpExcept.aspx, which hands the address back as "<mode>|<text>|<value>". --%>
<script type="text/javascript">
    function AllowButtonClick() { IpAccess_Show(true); }
    function DenyButtonClick() { IpAccess_Show(false); }
    function IpAccess_Show(allow) {
        document.getElementById('<%= AllowExListBox.ClientID %>').style.display = allow ? '' : 'none';
        document.getElementById('<%= DenyExListBox.ClientID %>').style.display = allow ? 'none' : '';
    }
    function IpAccess_Add() {
        radopen('IpExcept.aspx?type=' + (document.getElementById('<%= AllowButton.ClientID %>').checked ? '0' : '1'), 'IpExceptWindow');
    }
    function IpAccess_Added(argument) { $find('<%= Telerik.Web.UI.RadAjaxManager.GetCurrent(Page).ClientID %>').ajaxRequest(argument); }
</script>
<asp:RadioButton ID="AllowButton" runat="server" GroupName="IpAccess" Text="Allow all, except" />
<asp:RadioButton ID="DenyButton" runat="server" GroupName="IpAccess" Text="Deny all, except" /><br />
<asp:ListBox ID="AllowExListBox" runat="server" Rows="6" Width="250" />
<asp:ListBox ID="DenyExListBox" runat="server" Rows="6" Width="250" /><br />
<input type="button" value="Add" onclick="IpAccess_Add();" />
<asp:Button ID="RemoveButton" runat="server" Text="Remove" OnClick="RemoveButton_Click" />
<script type="text/javascript">IpAccess_Show(document.getElementById('<%= AllowButton.ClientID %>').checked);</script>
