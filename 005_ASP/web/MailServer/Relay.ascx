<%@ Control Language="C#" Inherits="MailServer_Relay" %>
<%-- Hosted by SmtprConfig.aspx: who may relay. With "allow relay" the list holds the addresses
     refused, with "deny relay" the addresses let relay; Add opens IpExcept.aspx, whose entry comes
     back to the page as the AJAX request "Relay|list|text|value". --%>
<asp:RadioButton ID="AllowButton" runat="server" GroupName="Relay" Text="Allow relay, except:" /><br />
<asp:RadioButton ID="DenyButton" runat="server" GroupName="Relay" Text="Deny relay, except:" /><br />
<asp:ListBox ID="AllowExListBox" runat="server" Rows="6" Width="260px" />
<asp:ListBox ID="DenyExListBox" runat="server" Rows="6" Width="260px" />
<input type="button" value="Add..." onclick="IpExcept_Open('Relay', document.getElementById('<%= AllowButton.ClientID %>').checked ? '0' : '1', '')" />
<asp:Button ID="RemoveButton" runat="server" Text="Remove" OnClick="RemoveButton_Click" CausesValidation="false" />
<script type="text/javascript">
    function Relay_AllowButtonClick() {
        document.getElementById('<%= AllowExListBox.ClientID %>').style.display = '';
        document.getElementById('<%= DenyExListBox.ClientID %>').style.display = 'none';
    }
    function Relay_DenyButtonClick() {
        document.getElementById('<%= AllowExListBox.ClientID %>').style.display = 'none';
        document.getElementById('<%= DenyExListBox.ClientID %>').style.display = '';
    }
    if (document.getElementById('<%= AllowButton.ClientID %>').checked) Relay_AllowButtonClick(); else Relay_DenyButtonClick();
</script>
