<%@ Control Language="C#" Inherits="MailServer_IpAccess" %>
<%-- Hosted by SmtprConfig.aspx, Pop3Config.aspx and ImapConfig.aspx: who may connect. With "allow
     all" the list holds the addresses refused, with "deny all" the addresses let in; Add opens
     IpExcept.aspx, whose entry comes back to the page as the AJAX request "IpAccess|list|text|value". --%>
<asp:RadioButton ID="AllowButton" runat="server" GroupName="IpAccess" Text="Allow all, except:" /><br />
<asp:RadioButton ID="DenyButton" runat="server" GroupName="IpAccess" Text="Deny all, except:" /><br />
<asp:ListBox ID="AllowExListBox" runat="server" Rows="6" Width="260px" />
<asp:ListBox ID="DenyExListBox" runat="server" Rows="6" Width="260px" />
<input type="button" value="Add..." onclick="IpExcept_Open('IpAccess', document.getElementById('<%= AllowButton.ClientID %>').checked ? '0' : '1', '')" />
<asp:Button ID="RemoveButton" runat="server" Text="Remove" OnClick="RemoveButton_Click" CausesValidation="false" />
<script type="text/javascript">
    function AllowButtonClick() {
        document.getElementById('<%= AllowExListBox.ClientID %>').style.display = '';
        document.getElementById('<%= DenyExListBox.ClientID %>').style.display = 'none';
    }
    function DenyButtonClick() {
        document.getElementById('<%= AllowExListBox.ClientID %>').style.display = 'none';
        document.getElementById('<%= DenyExListBox.ClientID %>').style.display = '';
    }
    if (document.getElementById('<%= AllowButton.ClientID %>').checked) AllowButtonClick(); else DenyButtonClick();
</script>
