<%@ Page Language="C#" Inherits="Campaign_Send_MailMessageLink" %>
<!DOCTYPE html>
<html>
<head>
    <title>Links</title>
    <script type="text/javascript">
        function ViewImage(img) { window.open(img.src, 'LinkImage'); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadTabStrip ID="TargetingTabStrip" runat="server" SelectedIndex="3">
            <Tabs>
                <telerik:RadTab Text="Recipients" />
                <telerik:RadTab Text="Sender" />
                <telerik:RadTab Text="Message" />
                <telerik:RadTab Text="Links" />
                <telerik:RadTab Text="Secure mail" Visible="false" />
                <telerik:RadTab Text="Send" />
            </Tabs>
        </telerik:RadTabStrip>
        <h3>Links to trace</h3>
        <p>The message's links: the chosen ones count their clicks.</p>
        <telerik:RadGrid ID="LinkGrid" runat="server" AutoGenerateColumns="false" AllowMultiRowSelection="true"
            OnNeedDataSource="LinkGrid_NeedDataSource">
            <MasterTableView DataKeyNames="Link,DestUrl" NoMasterRecordsText="The message has no links">
                <Columns>
                    <telerik:GridClientSelectColumn UniqueName="ClientSelectColumn" />
                    <telerik:GridBoundColumn DataField="Type" HeaderText="Type" />
                    <telerik:GridTemplateColumn HeaderText="Link"><ItemTemplate><%# GetLinkName((string)Eval("Link")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="DestUrl" HeaderText="Address" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <asp:Button ID="PrevButton" runat="server" Text="Previous" OnClick="PrevButton_Click" />
        <asp:Button ID="NextButton" runat="server" Text="Next" OnClick="NextButton_Click" />
    </form>
</body>
</html>
