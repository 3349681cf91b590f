<%@ Page Language="C#" Inherits="Campaign_Send_MailMessage2" %>
<!DOCTYPE html>
<html>
<head>
    <title>Message</title>
    <script type="text/javascript">
        function Ajax(argument) {
            $find('<%= RadAjaxManager.ClientID %>').ajaxRequest(argument);
        }
        function ClientSelectedIndexChanging() { Ajax('LoadTemplate'); }
        // The attachment and link pages below call these when they have saved.
        function AttachFileRefresh() { Ajax('AttachFileRefresh'); }
        function CampaignLinkRefresh() { document.getElementById('CampaignLinkFrame').src = 'CampaignLink.aspx?campaign=<%= _campaign %>'; }
        function OpenCampaignLink(link) {
            document.getElementById('CampaignLinkFrame').src = 'CampaignLink.aspx?campaign=<%= _campaign %>&link=' + link;
            return false;
        }
        function PasteField(name) {
            var editor = document.getElementById('<%= BodyEditor.ClientID %>');
            editor.value += '[%' + name + '%]';
            editor.oninput();
        }
        function ShowInvalidFieldInSubject(field) { alert('The subject names a field the query does not have: ' + field); }
        function ShowInvalidFieldInBody(field) { alert('The message names a field the query does not have: ' + field); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <telerik:RadAjaxManager ID="RadAjaxManager" runat="server" OnAjaxRequest="RadAjaxManager_AjaxRequest" />
        <telerik:RadTabStrip ID="TargetingTabStrip" runat="server" SelectedIndex="2">
            <Tabs>
                <telerik:RadTab Text="Recipients" />
                <telerik:RadTab Text="Sender" />
                <telerik:RadTab Text="Message" />
                <telerik:RadTab Text="Links" />
                <telerik:RadTab Text="Secure mail" Visible="false" />
                <telerik:RadTab Text="Send" />
            </Tabs>
        </telerik:RadTabStrip>
        <h3>Message</h3>
        <table>
            <tr><td>Subject</td><td><asp:TextBox ID="SubjectTextBox" runat="server" Columns="80" MaxLength="200" /></td></tr>
            <tr><td>Character set</td><td><asp:DropDownList ID="CharsetDropDownList" runat="server">
                <asp:ListItem Value="utf-8" Text="Unicode (UTF-8)" />
                <asp:ListItem Value="ks_c_5601-1987" Text="Korean" />
                <asp:ListItem Value="iso-2022-jp" Text="Japanese" />
                <asp:ListItem Value="iso-8859-1" Text="Western European" />
            </asp:DropDownList></td></tr>
            <tr><td>Template</td><td><asp:DropDownList ID="TemplateDropDownList" runat="server" DataTextField="tp_name" DataValueField="tp_id" /></td></tr>
            <tr><td>Fields</td><td><asp:Literal ID="Literal1" runat="server" /></td></tr>
        </table>
        <telerik:RadEditor ID="BodyEditor" runat="server" />
        <asp:Button ID="RecvDeniedButton" runat="server" Text="Add unsubscribe link" OnClick="RecvDeniedButton_Click" />
        <div style="display: <%= _displaySecureMode %>">
            <h4>Attachments</h4>
            <telerik:RadGrid ID="AttachGrid" runat="server" AutoGenerateColumns="false"
                OnNeedDataSource="AttachGrid_NeedDataSource" OnItemCommand="AttachGrid_ItemCommand">
                <MasterTableView DataKeyNames="ca_id" CommandItemDisplay="Top" NoMasterRecordsText="No attachments">
                    <CommandItemTemplate>
                        <asp:LinkButton ID="DeleteButton" runat="server" CommandName="DeleteSelected" Text="Delete selected" />
                    </CommandItemTemplate>
                    <Columns>
                        <telerik:GridClientSelectColumn UniqueName="ClientSelectColumn" />
                        <telerik:GridBoundColumn DataField="ca_filename" HeaderText="File" />
                        <telerik:GridTemplateColumn HeaderText="Size"><ItemTemplate><%# GetFileSize((int)Eval("ca_filesize")) %></ItemTemplate></telerik:GridTemplateColumn>
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
            <iframe id="CampaignAttachFrame" src="CampaignAttach.aspx?campaign=<%= _campaign %>" style="width: 100%; height: 60px; border: 0"></iframe>
            <h4>Traced links</h4>
            <iframe id="CampaignLinkFrame" src="CampaignLink.aspx?campaign=<%= _campaign %>" style="width: 100%; height: 160px; border: 0"></iframe>
        </div>
        <asp:Button ID="PrevButton" runat="server" Text="Previous" OnClick="PrevButton_Click" />
        <asp:Button ID="NextButton" runat="server" Text="Next" OnClick="NextButton_Click" />
    </form>
</body>
</html>
