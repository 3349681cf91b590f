/*
 * Lets an administrator choose users of one domain as referers of an organization, stored on the
 * organization record as one semicolon-separated string. On first load the page fills a user
 * drop-down from the domain's users and a list box from the stored string. The add and delete
 * buttons change only the list box. OK writes the list back, then, when auto-create is ticked and
 * both names are given, gives each listed user a mailbox of that name and a filter rule moving
 * matching mail into it, ranked first among that user's rules.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Telerik.Web.UI;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.WebSDK.Mail;
using TORVINIA.MailCarrier.WebSDK.User;
using System.Data.SqlTypes;

public partial class Domain_Organization_AddSendMailReferer : System.Web.UI.Page
{
    /// <summary>
    /// Taken from the "orid" query parameter on every request; Page_Load runs before the button
    /// handlers, so they see the same values.
    /// </summary>
    protected Guid _orId;
    /// <summary>
    /// Organization being edited, from "id"; used for the owner check, for loading the referer
    /// string and for saving it.
    /// </summary>
    protected Guid _orzId;
    /// <summary>
    /// Domain from "domain"; its users fill the drop-down and its name becomes the address suffix.
    /// </summary>
    protected Guid _domainId;

	protected void Page_Load(object sender, EventArgs e)
    {
        _orzId = WebParam.GetGuidParamValue("id");
        _orId = WebParam.GetGuidParamValue("orid");
        _domainId = WebParam.GetGuidParamValue("domain");
        
        if (IsPostBack == false)
        {
            WebUser.AdminInfo admin = WebUser.CurrentUser;
            // A domain administrator gets through only when both the "domain" parameter and the
            // organization's owner equal their own domain; otherwise the lists stay empty.
            if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin && (admin.DmId != _domainId || admin.DmId != WebUtil.GetOrgzOwnerId(_orzId)))
                return;

            // Stays empty if the domain row is missing, so addresses would then be bare user ids.
            string almDomain = "";
            SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
            DataSet ds = Mcsp.McDomainSelectById(cn, _domainId);
            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                almDomain = "@" + (string)row["dm_name"];
            }

            ds = Mcsp.McDomainUserSelectAll(cn, _domainId);
            // An empty filter selects every row, sorted by display name.
            DataRow[] users = ds.Tables[0].Select("", "du_name");

            foreach (DataRow user in users)
            {
                string mailAddr = (string)user["du_userId"] + almDomain;
                string text = String.Format("{0} ({1})", (string)user["du_name"], mailAddr);
                DomainUserList.Items.Add(new ListItem(text, mailAddr));
            }

            ds = Mcsp.McOrganizationSelectById(cn, _orzId);
            if (ds.Tables[0].Rows.Count == 1)
            {
                DataRow row = ds.Tables[0].Rows[0];
                string refererList = McspUtil.IsNull(row["orz_referer"], "");
                
                // The saved string ends with ';', so the split yields a trailing empty piece,
                // which the length check drops along with blank entries.
                string[] items = refererList.Split(';');
                foreach (string item in items)
                {
                    string r = item.Trim();
                    if (r.Length > 0)
                        RefererListBox.Items.Add(r);
                }
            }
        }
    }

    protected void AddRefererButton_Click(object sender, EventArgs e)
    {
        if (DomainUserList.SelectedValue != "")
        {
            string refr = DomainUserList.SelectedValue;
            // Referers are added by address text, so text and value match and this finds an
            // address already listed.
            ListItem findItem = RefererListBox.Items.FindByText(refr);
            if (findItem == null)
            {
                // check record size
                int total = refr.Length + 1;
                foreach (ListItem item in RefererListBox.Items)
                    total += item.Text.Length + 1;
                if (total < 500)
                    RefererListBox.Items.Add(refr);
            }
        }
    }

    protected void DelRefererButton_Click(object sender, EventArgs e)
    {
        if (RefererListBox.SelectedItem != null)
            RefererListBox.Items.Remove(RefererListBox.SelectedItem);
    }

    protected void OKButton_Click(object sender, EventArgs e)
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;
        if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin && (admin.DmId != _domainId || admin.DmId != WebUtil.GetOrgzOwnerId(_orzId)))
            return;

        // create referer string
        string refererString = "";
        // Two entries "a@x" and "b@y" give "a@x;b@y;"; an empty list saves an empty string.
        foreach (ListItem item in RefererListBox.Items)
            refererString += item.Text + ";";

        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);

        // update refererString
        try
        {
            cn.Open();
            // The referer list is saved before any mailbox or rule work, so it persists even when
            // the later steps fail.
            Mcsp.McOrganizationUpdateReferer(cn, _orzId, refererString);
        }
        finally
        {
            cn.Close();
        }

        string mfolder = MailboxNameTextBox.Text.Trim();
        string rule = MailRuleNameTextBox.Text.Trim();

        // auto create mailbox and mailrule
        if (AutoCreateCheckBox.Checked && mfolder.Length > 0 && rule.Length > 0)
        {
            foreach (ListItem item in RefererListBox.Items)
            {
                // dest[0] is the user id and dest[1] the domain name used to find the user.
                string[] dest = item.Text.Split(new char[] { '@' });

                DataSet ds = Mcsp.McDomainUserSelectByUser(cn, dest[0], dest[1]);
                if (ds.Tables[0].Rows.Count == 1)
                {
                    Guid mailboxId = Guid.Empty;

                    Guid duId = (Guid)ds.Tables[0].Rows[0]["du_id"];
                    UserMailbox mb = new UserMailbox(duId);
                    // An existing mailbox with the requested name is reused through its root
                    // folder id; a new one is created only when none matches.
                    foreach (Mailbox mailbox in mb.Mailboxes)
                        if (mailbox.Name == mfolder)
                        {
                            mailboxId = mailbox.RootFolder.ID;
                            break;
                        }

                    if (mailboxId == Guid.Empty)
                    {
                        mailboxId = mb.CreateMailbox(mfolder);
                    }

                    // 메시지 규칙을 만든다.
                    if (mailboxId != Guid.Empty)
                    {
                        bool skip = false;
                        DomainUser du = new DomainUser(duId);
                        // A rule with the same name means this user is skipped, so pressing OK
                        // again adds no duplicate.
                        foreach (MailRule mrule in du.MailRules)
                            if (mrule.Name == rule)
                            {
                                skip = true;
                                break;
                            }
                        if (skip == false)
                        {
                            // realrcpt rule 생성
                            MailRule mrrule = new MailRule(MailRule.RuleType.FilterRule);
                            mrrule.Apply = true;
                            mrrule.Name = rule;
                            // The filter compares the recipient field against the keyword and,
                            // when it matches, moves the message into the chosen mailbox by id.
                            mrrule.CompareField = MailRule.CompareFieldType.Recipient | MailRule.CompareFieldType.Separator;
                            mrrule.Keyword = "X-MC-bcc";
                            mrrule.Operator = MailRule.OperatorType.Matches;
                            mrrule.Action = MailRule.ActionType.MoveToMailbox;
                            mrrule.ActionParam = mailboxId.ToString();

                            du = new DomainUser(duId);
                            du.AddMailRule(mrrule);

                            // rule의 seq를 1로 변경
                            mrrule = du.MailRules[du.MailRules.Length - 1];

                            // The newly added rule is taken as the last entry of the user's rule
                            // list; its id is needed to move it to sequence 1.
                            SqlTransaction transaction = null;
                            try
                            {
                                cn.Open();
                                transaction = cn.BeginTransaction();

                                string q = "UPDATE dbo.McUserFilter SET uf_sequence=uf_sequence + 1 WHERE du_id=@userid";
                                SqlCommand cmd1 = new SqlCommand(q, cn);
                                cmd1.Parameters.Add("@userid", SqlDbType.UniqueIdentifier);
                                cmd1.Parameters["@userid"].Value = duId;
                                cmd1.Transaction = transaction;

                                q = "UPDATE dbo.McUserFilter SET uf_sequence=1 WHERE uf_id=@ufid";
                                SqlCommand cmd2 = new SqlCommand(q, cn);
                                cmd2.Parameters.Add("@ufid", SqlDbType.UniqueIdentifier);
                                cmd2.Parameters["@ufid"].Value = mrrule.ID;
                                cmd2.Transaction = transaction;

                                // The order matters: every rule of the user is shifted up by one
                                // first, then the new rule is set to 1, making it first. For
                                // example, sequences 1, 2, 3 (new) become 2, 3, 4, and then the
                                // new rule becomes 1.
                                cmd1.ExecuteNonQuery();
                                cmd2.ExecuteNonQuery();

                                transaction.Commit();
                            }
                            catch (SqlException)
                            {
                            	// A SQL error undoes both sequence updates, but the rule added
                            	// above stays in place at the end of the list.
                            	if (transaction != null) transaction.Rollback();
                            }
                            finally
                            {
                                cn.Close();
                            }
                        }
                    }
                }
            }
        }
        
        // The key "clientScript" keeps the CancelClicked() call from being registered twice on one
        // response.
        if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "clientScript"))
            ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript", "CancelClicked();", true);
    }
}
