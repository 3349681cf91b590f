<%@ Page Language="C#" Inherits="Campaign_Send_CampaignSend" %>
<!DOCTYPE html>
<html>
<head>
    <title>Send</title>
    <script type="text/javascript">
        function TestSend() {
            var to = document.getElementById('<%= TestToAddrTextBox.ClientID %>').value;
            window.open('TestSendResult.aspx?campaign=<%= _campaign %>&email=' + encodeURIComponent(to), 'TestSendResult', 'width=700,height=400,scrollbars=yes,resizable=yes');
        }
        function PrevButtonClientClick() { return true; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadAjaxManager ID="RadAjaxManager" runat="server" />
        <telerik:RadTabStrip ID="TargetingTabStrip" runat="server" SelectedIndex="5">
            <Tabs>
                <telerik:RadTab Text="Recipients" />
                <telerik:RadTab Text="Sender" />
                <telerik:RadTab Text="Message" />
                <telerik:RadTab Text="Links" />
                <telerik:RadTab Text="Secure mail" Visible="false" />
                <telerik:RadTab Text="Send" />
            </Tabs>
        </telerik:RadTabStrip>
        <h3>Send</h3>
        <table>
            <tr><td>Trace reads and clicks</td><td><asp:CheckBox ID="UseTraceCheckBox" runat="server" /></td></tr>
            <tr><td>Trace address</td><td><asp:TextBox ID="TraceURLTextBox" runat="server" Columns="80" MaxLength="200" /></td></tr>
            <tr><td>Test address</td><td><asp:TextBox ID="TestToAddrTextBox" runat="server" MaxLength="128" />
                <asp:Button ID="TestSendButton" runat="server" Text="Test send" OnClick="TestSendButton_Click" /></td></tr>
            <tr><td>When</td><td><asp:RadioButton ID="SendType1Radio" runat="server" GroupName="SendType" Text="Now" />
                <asp:RadioButton ID="SendType2Radio" runat="server" GroupName="SendType" Text="At" />
                <telerik:RadDatePicker ID="ScheduleDateTimePicker" runat="server" /></td></tr>
            <tr><td>DKIM signature</td><td><asp:CheckBox ID="DkimCheckBox" runat="server" /> <asp:DropDownList ID="DkimList" runat="server" /></td></tr>
        </table>
        <asp:Button ID="PrevButton" runat="server" Text="Previous" OnClick="PrevButton_Click" />
        <asp:Button ID="SaveButton" runat="server" Text="Save" OnClick="SaveButton_Click" />
        <asp:Button ID="SendButton" runat="server" Text="Send" OnClick="SendButton_Click" OnClientClick="return confirm('Send the campaign now?')" />
    </form>
</body>
</html>
