<%@ Page Language="C#" Inherits="Campaign_Send_Preview" %>
<!DOCTYPE html>
<html>
<head>
    <title>Preview</title>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager" runat="server" OnAjaxRequest="RadAjaxManager_AjaxRequest" />
        <h3>Recipients (the first 100)</h3>
        <telerik:RadGrid ID="PreviewGrid" runat="server" />
<% if (!IsPostBack) { %>
        <script type="text/javascript">
            // The recipients page's connection string and query, run here (when that page opened this one).
            window.onload = function () {
                if (window.opener && window.opener.GetConnectionString)
                    $find('<%= RadAjaxManager.ClientID %>').ajaxRequest(window.opener.GetConnectionString() + '|' + window.opener.GetQuery());
            };
        </script>
<% } %>
    </form>
</body>
</html>
