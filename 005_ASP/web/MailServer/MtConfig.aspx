<%@ Page Language="C#" Inherits="MailServer_MtConfig" %>
<%@ Register TagPrefix="mc" TagName="Maintenance" Src="~/MailServer/Maintenance.ascx" %>
<%@ Register TagPrefix="mc" TagName="ProtectServer" Src="~/MailServer/ProtectServer.ascx" %>
<%@ Register TagPrefix="mc" TagName="NotifyMail" Src="~/MailServer/NotifyMail.ascx" %>
<%@ Register TagPrefix="mc" TagName="Pop3Retr" Src="~/MailServer/Pop3Retr.ascx" %>
<%@ Register TagPrefix="mc" TagName="Ip4Domestic" Src="~/MailServer/Ip4Domestic.ascx" %>
<%@ Register TagPrefix="mc" TagName="WebPush" Src="~/MailServer/WebPush.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>Server settings</title>
    <script type="text/javascript">
        var Telerik_AjaxManagerId = 'RadAjaxManager1';
        function OptionChangeApplied() { alert('The settings are saved.'); }
        // The range dialog hands its entry ("c<first>,<last>") back as the AJAX request "Ip4Domestic|first|last".
        function IpExcept_Open(kind, list, select) {
            window.IpExcept_Return = function (text, value) { $find('RadAjaxManager1').ajaxRequest(kind + '|' + value.substring(1).replace(',', '|')); };
            window.open('IpExcept.aspx?select=' + select, 'IpExcept', 'width=480,height=240');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
        <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
        <h3>Server settings</h3>
        <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <Tabs>
                <telerik:RadTab Text="Maintenance" />
                <telerik:RadTab Text="Server protection" />
                <telerik:RadTab Text="Notices" />
                <telerik:RadTab Text="POP3 retrieval" />
                <telerik:RadTab Text="Domestic IP" />
                <telerik:RadTab Text="Web push" />
            </Tabs>
        </telerik:RadTabStrip>
        <telerik:RadMultiPage ID="RadMultiPage1" runat="server" SelectedIndex="0">
            <telerik:RadPageView ID="MaintenanceView" runat="server"><mc:Maintenance ID="MaintenancePage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="ProtectServerView" runat="server"><mc:ProtectServer ID="ProtectServerPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="NotifyMailView" runat="server"><mc:NotifyMail ID="NotifyMailPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="Pop3RetrView" runat="server"><mc:Pop3Retr ID="Pop3RetrPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="Ip4DomesticView" runat="server"><mc:Ip4Domestic ID="Ip4DomesticPage" runat="server" /></telerik:RadPageView>
            <telerik:RadPageView ID="WebPushView" runat="server"><mc:WebPush ID="WebPushPage" runat="server" /></telerik:RadPageView>
        </telerik:RadMultiPage>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
