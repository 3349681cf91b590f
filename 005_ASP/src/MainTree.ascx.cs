/*
 * Builds the admin navigation tree in a Telerik RadTreeView according to the current user's access
 * group. System administrators get the full tree: a mail server branch filled from the smtpr,
 * smtps, POP3 and IMAP service tables, fixed feature nodes, a domain branch listing every domain,
 * and further fixed roots. Domain administrators get a single domain branch for their own domain.
 * Each node's value is a keyword followed by a pipe and, for database-driven nodes, an id. Page
 * load and both refresh handlers share the same group dispatch, and the refresh paths clear every
 * root before rebuilding.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using static TORVINIA.MailCarrier.StgBase.Mcsp;
using TORVINIA.MailCarrier.StgBase;
using System.Data.SqlClient;
using System.Collections.Generic;
using Telerik.Web.UI;
using TORVINIA.MailCarrier.WebSDK;

public partial class Navigator_MainTree : System.Web.UI.UserControl
{
    /// <summary>
    /// Chooses the tree by access group. Only SystemAdmin and DomainAdmin get nodes, and any other
    /// group type leaves the tree view empty.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        WebUser.AdminInfo au = WebUser.CurrentUser;

        if (au.GroupType == AccessGroupType.SystemAdmin)
        {
            LoadMainTree();
        }
        else if (au.GroupType == AccessGroupType.DomainAdmin)
        {
            LoadMainTree4DomainAdmin();
        }
    }

    /// <summary>
    /// Fills the whole tree for a system administrator. The order in which roots are added is the
    /// on-screen order: mail server, domain, rtds, antivirus, spam, sysadmin, license.
    /// </summary>
    protected void LoadMainTree()
    {
        // A value ending in a bare pipe marks a fixed entry that carries no id. Database-driven
        // nodes append an id after the pipe, as in smtpr|3.
        RadTreeNode node = new RadTreeNode(Resources.MainTree.MailServer, "root|");
        node.ImageUrl = "~/Images/MainTree/Server.gif";
        MainTreeView.Nodes.Add(node);

        RadTreeNode node11 = new RadTreeNode(Resources.MainTree.SmtprServer, "smtpr_root|");
        node11.ImageUrl = "~/Images/MainTree/Server.gif";
        node.Nodes.Add(node11);
        LoadSmtprServer(node11);

        RadTreeNode node100 = new RadTreeNode(Resources.MainTree.SmtpsServer, "smtps_root|");
        node100.ImageUrl = "~/Images/MainTree/Server.gif";
        node.Nodes.Add(node100);
        LoadSmtpsServer(node100);

        RadTreeNode node12 = new RadTreeNode(Resources.MainTree.Pop3Server, "pop3_root|");
        node12.ImageUrl = "~/Images/MainTree/Server.gif";
        node.Nodes.Add(node12);
        LoadPop3Server(node12);

        RadTreeNode node13 = new RadTreeNode(Resources.MainTree.ImapServer, "imap_root|");
        node13.ImageUrl = "~/Images/MainTree/Server.gif";
        node.Nodes.Add(node13);
        LoadImapServer(node13);

        RadTreeNode node16 = new RadTreeNode(Resources.MainTree.LdapServer, "ldap|");
        node16.ImageUrl = "~/Images/MainTree/Ldap.gif";
        node.Nodes.Add(node16);

        RadTreeNode node60 = new RadTreeNode(Resources.MainTree.ArchiveServer, "archive|");
        node60.ImageUrl = "~/Images/MainTree/Archive.gif";
        node.Nodes.Add(node60);

        RadTreeNode node63 = new RadTreeNode(Resources.MainTree.ArchiveSearch, "archive_search|");
        node63.ImageUrl = "~/Images/MainTree/Search.gif";
        node60.Nodes.Add(node63);
       
        RadTreeNode node64 = new RadTreeNode(Resources.MainTree.ArchiveLog, "archive_log|");
        node64.ImageUrl = "~/Images/MainTree/Log.gif";
        node60.Nodes.Add(node64);

        RadTreeNode node20 = new RadTreeNode(Resources.MainTree.WebAccess, "webaccess_root|");
        node20.ImageUrl = "~/Images/MainTree/Server.gif";
        node.Nodes.Add(node20);

        RadTreeNode node21 = new RadTreeNode(Resources.MainTree.WebAccessLock, "webaccess_lockuser|");
        node21.ImageUrl = "~/Images/MainTree/Access.gif";
        node20.Nodes.Add(node21);

        // The concurrent-connection node appears only when the schema version is at least 751 and
        // a concurrent login prevention type other than None is configured. When present, it sits
        // between the lock and log entries.
        if (GlobalConfig.SchemaVersion >= 751 &&
            TORVINIA.MailCarrier.WebSDK.GlobalConfig.PreventConcurrentLoginType != ConcurrentLoginType.None)
        {
            // node21 is reused as a scratch variable. Each assignment creates a new node, so the
            // nodes already added stay in the tree.
            node21 = new RadTreeNode(Resources.MainTree.WebAccessConn, "webaccess_conn|");
            node21.ImageUrl = "~/Images/MainTree/Log.gif";
            node20.Nodes.Add(node21);
        }

        node21 = new RadTreeNode(Resources.MainTree.WebAccessLog, "webaccess_log|");
        node21.ImageUrl = "~/Images/MainTree/Log.gif";
        node20.Nodes.Add(node21);

        node21 = new RadTreeNode(Resources.MainTree.FileboxLog, "filebox_log|");
        node21.ImageUrl = "~/Images/MainTree/Log.gif";
        node20.Nodes.Add(node21);

        RadTreeNode node25 = new RadTreeNode(Resources.MainTree.Config, "config|");
        node25.ImageUrl = "~/Images/MainTree/Config.gif";
        node.Nodes.Add(node25);

        // Login info sits directly under the mail server root, after Config, and only from schema
        // version 752 on.
        if (GlobalConfig.SchemaVersion >= 752)
        {
            RadTreeNode node26 = new RadTreeNode(Resources.MainTree.LoginInfo, "logininfo|");
            node26.ImageUrl = "~/Images/MainTree/LoginInfo.gif";
            node.Nodes.Add(node26);
        }

        RadTreeNode node27 = new RadTreeNode(Resources.MainTree.RealTimeLog, "realtimelog|");
        node27.ImageUrl = "~/Images/MainTree/RtlogView.gif";
        node.Nodes.Add(node27);

        RadTreeNode node28 = new RadTreeNode(Resources.MainTree.SessionTable, "sessiontable|");
        node28.ImageUrl = "~/Images/MainTree/SessionMan.gif";
        node.Nodes.Add(node28);

        RadTreeNode node2 = new RadTreeNode(Resources.MainTree.Domain, "domain|");
        node2.ImageUrl = "~/Images/MainTree/Domain.gif";
        MainTreeView.Nodes.Add(node2);

        LoadDomain(node2);

        RadTreeNode node3 = new RadTreeNode(Resources.MainTree.Rtds, "rtds|");
        node3.ImageUrl = "~/Images/MainTree/Rtds.gif";
        MainTreeView.Nodes.Add(node3);

        RadTreeNode node35 = new RadTreeNode(Resources.MainTree.RtdsList, "rtdslist|");
        node35.ImageUrl = "~/Images/MainTree/Rtds.gif";
        node3.Nodes.Add(node35);

        RadTreeNode node4 = new RadTreeNode(Resources.MainTree.AntiVirus, "antivirus|");
        node4.ImageUrl = "~/Images/MainTree/Antivirus.gif";
        MainTreeView.Nodes.Add(node4);

        RadTreeNode node5 = new RadTreeNode(Resources.MainTree.Quarantine, "quarantine|");
        node5.ImageUrl = "~/Images/MainTree/Quarantine.gif";
        node4.Nodes.Add(node5);

        // From schema version 716 the spam root is spamas, and below that version the spamout root
        // is used instead. Exactly one of the two ever appears.
        if (GlobalConfig.SchemaVersion >= 716)
        {
            RadTreeNode node62a = new RadTreeNode(Resources.MainTree.SpamAssassin, "spamas|");
            node62a.ImageUrl = "~/Images/MainTree/Spamout.gif";
            MainTreeView.Nodes.Add(node62a);
        }
        else
        {

            RadTreeNode node62 = new RadTreeNode(Resources.MainTree.Spamout, "spamout|");
            node62.ImageUrl = "~/Images/MainTree/Spamout.gif";
            MainTreeView.Nodes.Add(node62);

            // The server name comes from the request's SERVER_NAME variable. The four training
            // folders below therefore appear only when the host name used for this request
            // contains spamtrain.example.
            string sName = base.Request.ServerVariables["SERVER_NAME"];
            if (sName.IndexOf("spamtrain.example") != -1)
            {
                // These four folder nodes are children of the spamout root, not separate roots.
                RadTreeNode node62as = new RadTreeNode(Resources.MainTree.SpamoutAsSpam, "asspam|");
                node62as.ImageUrl = "~/Images/MainTree/Folder.gif";
                node62.Nodes.Add(node62as);

                RadTreeNode node62ash = new RadTreeNode(Resources.MainTree.SpamoutAsHam, "asham|");
                node62ash.ImageUrl = "~/Images/MainTree/Folder.gif";
                node62.Nodes.Add(node62ash);

                RadTreeNode node62las = new RadTreeNode(Resources.MainTree.LearnAsSpam, "learnasspam|");
                node62las.ImageUrl = "~/Images/MainTree/Folder.gif";
                node62.Nodes.Add(node62las);

                RadTreeNode node62lah = new RadTreeNode(Resources.MainTree.LearnAsHam, "learnasham|");
                node62lah.ImageUrl = "~/Images/MainTree/Folder.gif";
                node62.Nodes.Add(node62lah);
            }
        }

        RadTreeNode node9 = new RadTreeNode(Resources.MainTree.SysAdmin, "sysadmin|");
        node9.ImageUrl = "~/Images/MainTree/SysAdminAccount.gif";
        MainTreeView.Nodes.Add(node9);

        RadTreeNode node91 = new RadTreeNode(Resources.MainTree.AdminAccessLog, "adminaccess_log|");
        node91.ImageUrl = "~/Images/MainTree/Log.gif";
        node9.Nodes.Add(node91);

        RadTreeNode node10 = new RadTreeNode(Resources.MainTree.License, "license|");
        node10.ImageUrl = "~/Images/MainTree/license.gif";
        MainTreeView.Nodes.Add(node10);
    }

    /// <summary>
    /// Adds one service node per row of the smtpr table, labeled with sr_name plus a stopped suffix
    /// when sr_status is Stop, and valued smtpr|sr_id. The lock, log and report nodes are added to
    /// parentNode as siblings of the service node, once per row. Two rows therefore yield eight
    /// children, with the three fixed-value entries appearing twice.
    /// </summary>
    protected void LoadSmtprServer(RadTreeNode parentNode)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McSmtpRSelectAll(conn);

        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            string name = (string)dr["sr_name"];
            // The status column is unboxed straight to ServiceStatusFlag. The stored value must
            // therefore match the enum's underlying type for the cast to succeed.
            ServiceStatusFlag status = (ServiceStatusFlag)dr["sr_status"];

            if (status == ServiceStatusFlag.Stop)
                name = name + Resources.McRes.ServiceStopped;

            string param = "smtpr|" + dr["sr_id"].ToString();
            RadTreeNode node1 = new RadTreeNode(name, param);
            node1.ImageUrl = "~/Images/MainTree/Service.gif";
            parentNode.Nodes.Add(node1);

            RadTreeNode node2 = new RadTreeNode(Resources.MainTree.LockUser, "smtpr_lockuser|");
            node2.ImageUrl = "~/Images/MainTree/Access.gif";
            parentNode.Nodes.Add(node2);

            RadTreeNode node3 = new RadTreeNode(Resources.MainTree.Log, "smtpr_log|");
            node3.ImageUrl = "~/Images/MainTree/Log.gif";
            parentNode.Nodes.Add(node3);

            RadTreeNode node4 = new RadTreeNode(Resources.MainTree.Report, "smtpr_report|");
            node4.ImageUrl = "~/Images/MainTree/Report.gif";
            parentNode.Nodes.Add(node4);
        }
    }

    /// <summary>
    /// Follows the same row-to-node pattern as LoadSmtprServer over the p3_ columns: a pop3|p3_id
    /// service node followed by lock, log and report siblings for every row.
    /// </summary>
    protected void LoadPop3Server(RadTreeNode parentNode)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McPop3SelectAll(conn);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            string name = (string)dr["p3_name"];
            ServiceStatusFlag status = (ServiceStatusFlag)dr["p3_status"];

            if (status == ServiceStatusFlag.Stop)
                name = name + Resources.McRes.ServiceStopped;

            string param = "pop3|" + dr["p3_id"].ToString();

            RadTreeNode node1 = new RadTreeNode(name, param);
            node1.ImageUrl = "~/Images/MainTree/Service.gif";
            parentNode.Nodes.Add(node1);

            RadTreeNode node2 = new RadTreeNode(Resources.MainTree.LockUser, "pop3_lockuser|");
            node2.ImageUrl = "~/Images/MainTree/Access.gif";
            parentNode.Nodes.Add(node2);

            RadTreeNode node3 = new RadTreeNode(Resources.MainTree.Log, "pop3_log|");
            node3.ImageUrl = "~/Images/MainTree/Log.gif";
            parentNode.Nodes.Add(node3);

            RadTreeNode node4 = new RadTreeNode(Resources.MainTree.Report, "pop3_report|");
            node4.ImageUrl = "~/Images/MainTree/Report.gif";
            parentNode.Nodes.Add(node4);
        }
    }

    /// <summary>
    /// Works like the other service loaders but adds only log and report siblings per row, with no
    /// lock entry. param is reassigned for each of them.
    /// </summary>
    protected void LoadSmtpsServer(RadTreeNode parentNode)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McSmtpSSelectAll(conn);

        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            string name = (string)dr["ss_name"];
            ServiceStatusFlag status = (ServiceStatusFlag)dr["ss_status"];

            if (status == ServiceStatusFlag.Stop)
                name = name + Resources.McRes.ServiceStopped;

            string param = "smtps|" + dr["ss_id"].ToString();
            RadTreeNode node11 = new RadTreeNode(name, param);
            node11.ImageUrl = "~/Images/MainTree/Service.gif";
            parentNode.Nodes.Add(node11);

            param = "smtps_log|";
            RadTreeNode node13 = new RadTreeNode(Resources.MainTree.Log, param);
            node13.ImageUrl = "~/Images/MainTree/Log.gif";
            parentNode.Nodes.Add(node13);

            param = "smtps_report|";
            RadTreeNode node14 = new RadTreeNode(Resources.MainTree.Report, param);
            node14.ImageUrl = "~/Images/MainTree/Report.gif";
            parentNode.Nodes.Add(node14);
        }
    }

    /// <summary>
    /// Follows the same pattern over the im_ columns, producing imap|im_id plus lock, log and
    /// report siblings for every row.
    /// </summary>
    protected void LoadImapServer(RadTreeNode parentNode)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McImapSelectAll(conn);
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            string name = (string)dr["im_name"];
            ServiceStatusFlag status = (ServiceStatusFlag)dr["im_status"];
            if (status == ServiceStatusFlag.Stop)
                name = name + Resources.McRes.ServiceStopped;

            string param = "imap|" + dr["im_id"].ToString();

            RadTreeNode node1 = new RadTreeNode(name, param);
            node1.ImageUrl = "~/Images/MainTree/Service.gif";
            parentNode.Nodes.Add(node1);

            RadTreeNode node2 = new RadTreeNode(Resources.MainTree.LockUser, "imap_lockuser|");
            node2.ImageUrl = "~/Images/MainTree/Access.gif";
            parentNode.Nodes.Add(node2);

            RadTreeNode node3 = new RadTreeNode(Resources.MainTree.Log, "imap_log|");
            node3.ImageUrl = "~/Images/MainTree/Log.gif";
            parentNode.Nodes.Add(node3);

            RadTreeNode node4 = new RadTreeNode(Resources.MainTree.Report, "imap_report|");
            node4.ImageUrl = "~/Images/MainTree/Report.gif";
            parentNode.Nodes.Add(node4);
        }
    }

    /// <summary>
    /// Lists every domain row under the domain root, with the system-administrator set of options.
    /// </summary>
    protected void LoadDomain(RadTreeNode parentNode)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McDomainSelectAll(conn);

        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            string domainName = (string)dr["dm_name"];
            string domainId = dr["dm_id"].ToString();
            // dm_default is unboxed as int, and a value of 1 marks the default domain. A row with
            // dm_name corp and dm_default 1 is shown as corp followed by the DefaultDomain suffix.
            // A value of 0, or any other value, leaves the name unchanged.
            int flags = (int)dr["dm_default"];

            if (flags == 1)
            {
                domainName += Resources.MainTree.DefaultDomain;
            }

		    // Passing true adds the spam settings node, which domain administrators never get.
		    CreateDomainNode(parentNode, domainName, domainId, true);
        }
    }

    /// <summary>
    /// Builds one domain subtree. Its root is a domain_cfg|id node whose children are user, access
    /// group, mail list, optional spam, filter, a public resource folder, approval templates and
    /// send approval, each valued with its keyword and the same domain id. With domainId 7, for
    /// example, the children carry values such as domain_user|7 and permit_send|7.
    /// </summary>
    private static void CreateDomainNode(RadTreeNode parentNode, string domainName, string domainId, bool sysAdmin)
    {
        string param = "domain_cfg|" + domainId;
        RadTreeNode node1 = new RadTreeNode(domainName, param);
        node1.ImageUrl = "~/Images/MainTree/Domain.gif";
        parentNode.Nodes.Add(node1);

        RadTreeNode node2 = new RadTreeNode(Resources.MainTree.DomainUser, "domain_user|" + domainId);
        node2.ImageUrl = "~/Images/MainTree/User.gif";
        node1.Nodes.Add(node2);

        RadTreeNode node3 = new RadTreeNode(Resources.MainTree.DomainAccessGroup, "domain_access|" + domainId);
        node3.ImageUrl = "~/Images/MainTree/Access.gif";
        node1.Nodes.Add(node3);

        RadTreeNode node4 = new RadTreeNode(Resources.MainTree.DomainMailList, "domain_mlist|" + domainId);
        node4.ImageUrl = "~/Images/MainTree/MailList.gif";
        node1.Nodes.Add(node4);

        if (sysAdmin)
        {
            RadTreeNode node5 = new RadTreeNode(Resources.MainTree.DomainSpam, "domain_spam|" + domainId);
            node5.ImageUrl = "~/Images/MainTree/SpamCfg.gif";
            node1.Nodes.Add(node5);
        }

        RadTreeNode node6 = new RadTreeNode(Resources.MainTree.DomainFilter, "domain_filter|" + domainId);
        node6.ImageUrl = "~/Images/MainTree/Filter.gif";
        node1.Nodes.Add(node6);

        // The public resource folder is built with text only, so it has no value. It only groups
        // the mailbox, address book, calendar, file box, board and organization nodes beneath it.
        RadTreeNode node7 = new RadTreeNode(Resources.MainTree.DomainPublicResource);
        node7.ImageUrl = "~/Images/MainTree/Folder.gif";
        node1.Nodes.Add(node7);

        // 11-06-14 공용기능보관함 추가 (EKLib 3.8.2)
        if (GlobalConfig.SchemaVersion >= 740)
        {
            // The shared mailbox entry comes first in the folder when the schema version is at
            // least 740 and is omitted otherwise.
            RadTreeNode node7mb = new RadTreeNode(Resources.MainTree.DomainMailbox, "domain_mailbox|" + domainId);
            node7mb.ImageUrl = "~/Images/MainTree/Mailbox.gif";
            node7.Nodes.Add(node7mb);
        }
		
        RadTreeNode node7addr = new RadTreeNode(Resources.MainTree.DomainAddrbook, "domain_addr|" + domainId);
        node7addr.ImageUrl = "~/Images/MainTree/AddrBook.gif";
        node7.Nodes.Add(node7addr);

        RadTreeNode node7cal = new RadTreeNode(Resources.MainTree.DomainCalendar, "domain_calendar|" + domainId);
        node7cal.ImageUrl = "~/Images/MainTree/Calendar.gif";
        node7.Nodes.Add(node7cal);

        RadTreeNode node7fb = new RadTreeNode(Resources.MainTree.DomainDocBox, "domain_filebox|" + domainId);
        node7fb.ImageUrl = "~/Images/MainTree/Filebox.gif";
        node7.Nodes.Add(node7fb);

        RadTreeNode node7board = new RadTreeNode(Resources.MainTree.DomainBoard, "domain_board|" + domainId);
        node7board.ImageUrl = "~/Images/MainTree/Board.gif";
        node7.Nodes.Add(node7board);

        RadTreeNode node7orga = new RadTreeNode(Resources.MainTree.DomainOrganization, "domain_orga|" + domainId);
        node7orga.ImageUrl = "~/Images/MainTree/Organization.gif";
        node7.Nodes.Add(node7orga);

        // 16-10-17 전자결재 추가
        RadTreeNode node8 = new RadTreeNode(Resources.MainTree.ElectronicApproval, "domain_template|" + domainId);
        // The approval templates node uses the domain_template keyword and is a direct child of
        // the domain node, not of the public resource folder.
        node8.ImageUrl = "~/Images/MainTree/Approval.gif";
        node1.Nodes.Add(node8);

        // |permit_send|
        RadTreeNode node9 = new RadTreeNode(Resources.MainTree.SendApproval, "permit_send|" + domainId);
        node9.ImageUrl = "~/Images/MainTree/Checkin.gif";
        node1.Nodes.Add(node9);
    }

    /// <summary>
    /// Domain administrators get a single root with an empty value. It is expanded so their domain
    /// subtree is visible without a click.
    /// </summary>
    protected void LoadMainTree4DomainAdmin()
    {
        RadTreeNode node = new RadTreeNode(Resources.MainTree.Domain, "");
        node.ImageUrl = "~/Images/MainTree/Domain.gif";
        MainTreeView.Nodes.Add(node);

        LoadDomain4DomainAdmin(node);
        node.Expanded = true;
    }

    protected void LoadDomain4DomainAdmin(RadTreeNode parentNode)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        // Looks up domains by the current user's DuId and uses only the first row. Extra rows are
        // ignored, and with no rows the root stays without children.
        DataSet ds = Mcsp.McDomainSelectByUser(conn, WebUser.CurrentUser.DuId);
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow dr = ds.Tables[0].Rows[0];

            string domainName = (string)dr["dm_name"];
            string domainId = dr["dm_id"].ToString();

		    CreateDomainNode(parentNode, domainName, domainId, false);
        }
    }

    /// <summary>
    /// Rebuilds the tree from scratch on a postback of the hidden refresh button, using the same
    /// group dispatch as Page_Load.
    /// </summary>
    protected void HiddenRefreshAllButton_Click(object sender, EventArgs e)
    {
        // Removal runs from the last index down so that each Remove does not shift the positions
        // still to be visited. A forward loop over i would skip every other root.
        for (int i = MainTreeView.Nodes.Count - 1; i >= 0; i--)
        {
            MainTreeView.Nodes[i].Remove();
        }

        WebUser.AdminInfo au = WebUser.CurrentUser;

        if (au.GroupType == AccessGroupType.SystemAdmin)
        {
            LoadMainTree();
        }
        else if (au.GroupType == AccessGroupType.DomainAdmin)
        {
            LoadMainTree4DomainAdmin();
        }
    }
    /// <summary>
    /// Handles client AJAX requests. Only the argument RefreshAll triggers the clear-and-rebuild,
    /// and any other argument leaves the tree unchanged.
    /// </summary>
    protected void RadAjaxManager1_AjaxRequest(object sender, Telerik.Web.UI.AjaxRequestEventArgs e)
    {
        if (e.Argument == "RefreshAll")
        {
            for (int i = MainTreeView.Nodes.Count - 1; i >= 0; i--)
            {
                MainTreeView.Nodes[i].Remove();
            }

            WebUser.AdminInfo au = WebUser.CurrentUser;

            if (au.GroupType == AccessGroupType.SystemAdmin)
            {
                LoadMainTree();
            }
            else if (au.GroupType == AccessGroupType.DomainAdmin)
            {
                LoadMainTree4DomainAdmin();
            }
        }
    }
}
