<%@ Control Language="C#" Inherits="MailServer_WebPush" %>
<%-- Hosted by MtConfig.aspx: web-push notifications and the server's key pair, which "Create keys"
     makes with <install folder>\Tools\WebPush\evleria.exe createkey (the AJAX request "CreateWebPushKey"). --%>
<asp:CheckBox ID="WebPushCheckBox" runat="server" Text="Send web-push notifications" /><br />
Public key <asp:TextBox ID="PublicKeyTextBox" runat="server" Columns="90" /><br />
Private key <asp:TextBox ID="PrivateKeyTextBox" runat="server" Columns="50" /><br />
<asp:Button ID="CreateKeyButton" runat="server" Text="Create keys" Enabled="false" CausesValidation="false"
    OnClientClick="$find(Telerik_AjaxManagerId).ajaxRequest('CreateWebPushKey'); return false;" />
<asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" />
