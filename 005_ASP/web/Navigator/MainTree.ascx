<%@ Control Language="C#" Inherits="Navigator_MainTree" %>
<telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
<telerik:RadTreeView ID="MainTreeView" runat="server" EnableViewState="false" OnClientNodeClicked="MainTree_NodeClicked" />
<asp:Button ID="HiddenRefreshAllButton" runat="server" OnClick="HiddenRefreshAllButton_Click" style="display:none" />
<script type="text/javascript">
    // A node's value is "key|id": the key gives the screen, opened in the right pane with the id
    // as its "value" parameter.
    var MainTree_Pages = {
        'root': 'MailServer/ServiceList.aspx',
        'smtpr': 'MailServer/SmtprConfig.aspx', 'smtpr_lockuser': 'MailServer/SmtprLockUser.aspx',
        'smtpr_log': 'MailServer/SmtprLogList.aspx', 'smtpr_report': 'MailServer/Report/SmtprReportList.aspx',
        'smtps': 'MailServer/SmtpsConfig.aspx', 'smtps_log': 'MailServer/SmtpsLogList.aspx',
        'smtps_report': 'MailServer/Report/SmtpsReportList.aspx',
        'pop3': 'MailServer/Pop3Config.aspx', 'pop3_lockuser': 'MailServer/Pop3LockUser.aspx',
        'pop3_log': 'MailServer/Pop3LogList.aspx', 'pop3_report': 'MailServer/Report/Pop3ReportList.aspx',
        'imap': 'MailServer/ImapConfig.aspx', 'imap_lockuser': 'MailServer/ImapLockUser.aspx',
        'imap_log': 'MailServer/ImapLogList.aspx', 'imap_report': 'MailServer/Report/ImapReportList.aspx',
        'ldap': 'MailServer/LdapConfig.aspx', 'archive': 'MailServer/ArchiveConfig.aspx',
        'archive_search': 'MailServer/Archive/Search.aspx', 'archive_log': 'MailServer/Archive/LogList.aspx',
        'webaccess_lockuser': 'MailServer/WebAccessLockUser.aspx', 'webaccess_conn': 'MailServer/WebAccessConnList.aspx',
        'webaccess_log': 'MailServer/WebAccessLogList.aspx', 'filebox_log': 'MailServer/FileboxLogList.aspx',
        'config': 'MailServer/MtConfig.aspx', 'logininfo': 'MailServer/LoginInfoView.aspx',
        'realtimelog': 'MailServer/RealTimeLogView.aspx', 'sessiontable': 'MailServer/SessionTable.aspx',
        'domain': 'Domain/DomainList.aspx', 'domain_user': 'Domain/User/UserList.aspx',
        'domain_access': 'Domain/Access/AccessGroupList.aspx', 'domain_mlist': 'Domain/Mailing/MailingList.aspx',
        'domain_spam': 'Domain/SpamConfig.aspx', 'domain_filter': 'Domain/FilterConfig.aspx',
        'domain_mailbox': 'Domain/Mailbox/MailboxList.aspx', 'domain_addr': 'Domain/Addrbook/AddrbookList.aspx',
        'domain_calendar': 'Domain/Calendar/CalendarList.aspx', 'domain_filebox': 'Domain/Filebox/FileboxList.aspx',
        'domain_board': 'Domain/Board/BoardList.aspx', 'domain_orga': 'Domain/Organization/OrganizationList.aspx',
        'domain_template': 'Domain/Approval/TemplateList.aspx', 'permit_send': 'Domain/PermitSend/List.aspx',
        'rtds': 'Rtds/RtdsConfig.aspx', 'rtdslist': 'Rtds/RtdsBlockedIPs.aspx',
        'antivirus': 'Antivirus/AvConfig.aspx', 'quarantine': 'Antivirus/Quarantine.aspx',
        'spamas': 'Spamout/SpamasConfig.aspx', 'spamout': 'Spamout/SpamoutConfig.aspx',
        'asspam': 'Spamout/SpamList.aspx?mode=1', 'asham': 'Spamout/SpamList.aspx?mode=2',
        'learnasspam': 'Spamout/SpamList.aspx?mode=3', 'learnasham': 'Spamout/SpamList.aspx?mode=4',
        'sysadmin': 'SysAdmin/AdminList.aspx', 'adminaccess_log': 'SysAdmin/AdminAccessLogList.aspx',
        'license': 'Etc/License.aspx'
    };
    function MainTree_NodeClicked(sender, args) {
        var value = args.get_node().get_value(), bar = value.indexOf('|');
        var page = bar < 0 ? null : MainTree_Pages[value.substring(0, bar)];
        if (!page)
            return;
        var id = value.substring(bar + 1);
        if (id)
            page += (page.indexOf('?') < 0 ? '?' : '&') + 'value=' + id;
        $find('RightPane').set_contentUrl('<%= ResolveUrl("~/") %>' + page);
    }
    // Rebuilds the tree; the screens call it after adding or removing what it shows.
    function RefreshMainTree() {
        $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest('RefreshAll');
    }
</script>
