<%@ Page Language="C#" Inherits="Domain_Approval_CaptionDialog" %>
<!DOCTYPE html>
<html>
<head>
    <title>Caption</title>
    <script type="text/javascript">
        // Opened by the approval line editor with the entry's key; hands the caption back to it.
        function CaptionDialog_OK() {
            var key = /[?&]key=([^&]*)/.exec(location.search);
            window.opener.SetCaption(key ? key[1] : '', document.getElementById('CaptionTextBox').value);
            window.close();
            return false;
        }
    </script>
</head>
<body>
    <form id="CaptionForm" runat="server">
        <asp:TextBox ID="CaptionTextBox" runat="server" MaxLength="64" />
        <asp:Button ID="OKButton" runat="server" Text="OK" OnClientClick="return CaptionDialog_OK();" />
        <input type="button" value="Cancel" onclick="window.close();" />
    </form>
</body>
</html>
