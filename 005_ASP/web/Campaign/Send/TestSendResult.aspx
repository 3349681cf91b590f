<%@ Page Language="C#" Inherits="Campaign_Send_TestSendResult" %>
<!DOCTYPE html>
<html>
<head>
    <title>Test send</title>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager" runat="server" OnAjaxRequest="RadAjaxManager_AjaxRequest" />
        <h3>Test send</h3>
        <asp:Label ID="AlertMsgLabel" runat="server" Text="Sending a test mail, and waiting for the mail service's answer (a minute at most)..." />
        <telerik:RadGrid ID="CampaignTestResultGrid" runat="server" AutoGenerateColumns="false">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="tl_time" HeaderText="Time" />
                    <telerik:GridBoundColumn DataField="tl_to" HeaderText="To" />
                    <telerik:GridTemplateColumn HeaderText="Error"><ItemTemplate><%# GetErrorTypeLog((int)Eval("tl_errtype")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="tl_errcode" HeaderText="Code" />
                    <telerik:GridBoundColumn DataField="tl_errmsg" HeaderText="Answer" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
<% if (!IsPostBack) { %>
        <script type="text/javascript">
            window.onload = function () {
                $find('<%= RadAjaxManager.ClientID %>').ajaxRequest('RequestTestSend|<%= HttpUtility.JavaScriptStringEncode(Request.QueryString["email"] ?? "") %>');
            };
        </script>
<% } %>
    </form>
</body>
</html>
