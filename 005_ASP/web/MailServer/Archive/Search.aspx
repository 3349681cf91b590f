<%@ Page Language="C#" Inherits="MailServer_Archive_Search" %>
<!DOCTYPE html>
<html>
<head>
    <title>Archive search</title>
    <script type="text/javascript">
        function ShowUserNotFoundError() { alert('No user has that address.'); }
        function ShowSearchResult(count) { document.getElementById('ResultText').innerHTML = count + ' messages found.'; }
        function ShowLicenseError() { alert('The archive server has no licence.'); }
        function ShowNetworkError() { alert('The archive server can not be reached.'); }
        function ShowRecoverResult(count) { alert(count + ' messages restored.'); }
        function DownloadResult(url) { window.location.href = url; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <h3>Archive search</h3>
        User: <asp:TextBox ID="MailAddrTextBox" runat="server" Columns="40" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="MailAddrTextBox" ErrorMessage="Enter the user's address." Display="Dynamic" />
        <asp:DropDownList ID="MboxDropDownList" runat="server">
            <asp:ListItem Value="inbox" Text="Received" />
            <asp:ListItem Value="sent" Text="Sent" />
        </asp:DropDownList><br />
        Date: <telerik:RadDatePicker ID="BeginDatePicker" runat="server" /> ~ <telerik:RadDatePicker ID="EndDatePicker" runat="server" /><br />
        From: <asp:TextBox ID="FromAddrTextBox" runat="server" />
        To: <asp:TextBox ID="ToAddrTextBox" runat="server" /><br />
        Subject: <asp:TextBox ID="SubjectTextBox" runat="server" />
        Body: <asp:TextBox ID="BodyTextBox" runat="server" /><br />
        Attachments at least: <asp:TextBox ID="AttachCountTextBox" runat="server" Text="0" Columns="4" />
        Results at most: <asp:TextBox ID="ResultCountTextBox" runat="server" Text="100" Columns="6" />
        <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="ResultCountTextBox" Type="Integer" MinimumValue="1" MaximumValue="10000" ErrorMessage="1 to 10000" Display="Dynamic" /><br />
        <telerik:RadButton ID="ApplyButton" runat="server" Text="Search" OnClick="ApplyButton_Click" />
        <telerik:RadButton ID="RecoverButton" runat="server" Text="Restore" OnClick="RecoverButton_Click" />
        <telerik:RadButton ID="DownloadButton" runat="server" Text="Download" OnClick="DownloadButton_Click" />
        <telerik:RadButton ID="CsvButton" runat="server" Text="CSV" OnClick="CsvButton_Click" />
        <span id="ResultText"></span>
        <telerik:RadGrid ID="MsgGrid" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true" OnNeedDataSource="MsgGrid_NeedDataSource">
            <MasterTableView DataKeyNames="MsgID,RsTime" NoMasterRecordsText="No messages.">
                <Columns>
                    <telerik:GridClientSelectColumn UniqueName="ClientSelectColumn" />
                    <telerik:GridBoundColumn DataField="From" HeaderText="From" />
                    <telerik:GridBoundColumn DataField="SentTo" HeaderText="To" />
                    <telerik:GridTemplateColumn HeaderText="Subject"><ItemTemplate><a href='MailFrame.aspx?mid=<%# Eval("MsgID") %>&amp;mbox=<%# ViewState["mailbox"] %>' target="_blank"><%# Server.HtmlEncode((string)Eval("Subject")) %></a></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="RsTime" HeaderText="Time" />
                    <telerik:GridBoundColumn DataField="MsgSize" HeaderText="Size" />
                    <telerik:GridBoundColumn DataField="AttachFiles" HeaderText="Attachments" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
