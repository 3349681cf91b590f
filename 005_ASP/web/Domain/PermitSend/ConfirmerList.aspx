<%@ Page Language="C#" Inherits="Domain_PermitSend_ConfirmerList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Held mail</title>
    <script type="text/javascript">
        function ConfirmerList_Request(argument) {
            $find('RadAjaxManager1').ajaxRequest(argument);
        }
        // A held message opens in its own window, which confirms or rejects it.
        function MailViewPopup(clId, link) {
            window.open('<%= ResolveUrl("~/Mail/PermitSend/ViewFrame.aspx") %>?domain=<%= _domainId %>&clid=' + clId, 'PermitSendView', 'width=800,height=600,resizable=yes');
        }
        // Called by that window when it has confirmed or rejected the message.
        function RefreshList() {
            ConfirmerList_Request('Refresh');
        }
    </script>
</head>
<body>
    <form id="ConfirmerListForm" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
        <p>Confirmer: <asp:Label ID="ConfirmerLabel" runat="server" /></p>
        <select onchange="ConfirmerList_Request('SetListMode|' + this.value);">
            <option value="ListWait">Waiting</option><option value="ListAll">All</option>
        </select>
        <input type="button" value="Confirm" onclick="ConfirmerList_Request('Confirm');" />
        <input type="button" value="Reject" onclick="ConfirmerList_Request('Reject');" />
        <input type="button" value="Refresh" onclick="ConfirmerList_Request('Refresh');" />
        <telerik:RadGrid ID="MsgGridView" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowMultiRowSelection="true"
            OnNeedDataSource="MsgGridView_NeedDataSource" OnItemDataBound="MsgGridView_ItemDataBound">
            <MasterTableView DataKeyNames="cl_id" NoMasterRecordsText="No messages.">
                <Columns>
                    <telerik:GridClientSelectColumn UniqueName="ClientSelectColumn" />
                    <telerik:GridTemplateColumn HeaderText="Subject">
                        <ItemTemplate><%# GetSubject((Guid)Eval("cl_id"), (string)Eval("cl_subject")) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="cl_from" HeaderText="From" />
                    <telerik:GridBoundColumn DataField="cl_to" HeaderText="To" />
                    <telerik:GridTemplateColumn HeaderText="Date">
                        <ItemTemplate><%# GetDate((DateTime)Eval("cl_date")) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                    <telerik:GridTemplateColumn HeaderText="Status">
                        <ItemTemplate><%# GetStatus((int)Eval("cl_flag"), Eval("cl_confirmdate"), (int)Eval("cl_count")) %></ItemTemplate>
                    </telerik:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
