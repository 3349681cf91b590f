/*
 * Shows the password policy and lets only a system administrator change it. On first load
 * LoadPasswordPolicy fills the form and the buttons are disabled for other admins, and both click
 * handlers check the group again. ApplyButton saves the form through PasswordPolicy.Update.
 * ApplyAllButton sets flag 4 on all domains. Each then registers a client script to report the
 * change.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Xsl;

using Telerik.Web.UI;
using TORVINIA.MailCarrier;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.WebSDK.User;
using System.Globalization;
using System.Threading;

public partial class Domain_PasswordPolicy : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// The specific culture drives number and date formatting and the UI culture picks resource
    /// strings; both must be set before controls are built.
    /// </summary>
    protected override void InitializeCulture()
    {
        String language = WebUser.CurrentUser.UiLanguage;
        Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
        Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            LoadPasswordPolicy();

            // 수정 권한 체크
            WebUser.AdminInfo CurrentUser = WebUser.CurrentUser;
            if (CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            {
                ApplyButton.Enabled = false;
                ApplyAllButton.Enabled = false;
            }
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            return;

        PasswordPolicy policy = new PasswordPolicy();
        // Int32.Parse throws on empty or non-numeric text, so a bad entry stops the save before
        // Update runs.
        policy.MinPasswordLen = Int32.Parse(MinLenTextBox.Text);
        policy.MaxPasswordAge = Int32.Parse(MaxAgeTextBox.Text);
        // The first drop-down entry stands for two rules, so index 0 becomes 2 and index 1 becomes
        // 3.
        policy.MatchRuleCount = MatchCountDropDownList.SelectedIndex + 2;
        policy.Update();

        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
    }

    protected void ApplyAllButton_Click(object sender, EventArgs e)
    {
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
            return;

        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            cn.Open();
            Mcsp.McDomainUpdateAllFlag(cn, null, 4);
            // The script is registered only if the update returns without throwing; the catch
            // rethrows unchanged.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "AllDomainChangeApplied", "AllDomainChangeApplied();", true);
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            cn.Close();
        }
    }

    private void LoadPasswordPolicy()
    {
        PasswordPolicy policy = new PasswordPolicy();
        MinLenTextBox.Text = policy.MinPasswordLen.ToString();
        MaxAgeTextBox.Text = policy.MaxPasswordAge.ToString();
        // Reverses the +2 offset used on save, so a stored count of 3 selects index 1.
        MatchCountDropDownList.SelectedIndex = policy.MatchRuleCount - 2;
    }
}
