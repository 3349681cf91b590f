/*
 * Shows and saves one domain's message-filter settings. Page_Load reads the domain's spam row and
 * spreads its word lists and dms_flag bits over five filter controls and three check boxes.
 * ApplyButton_Click folds those controls back into the same bits and writes the row. Both entry
 * points read the domain id from the "value" parameter and stop early when a domain administrator
 * opens a domain other than their own. Saving re-reads the row first, so dms_maxRcpt, dms_Rbls and
 * any flag bits not shown here are written back unchanged; it then logs the change and calls a
 * client script.
 */
using System;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.MailCarrier;
using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.StgBase.MqCv;
using static TORVINIA.MailCarrier.StgBase.Mcsp;
using System.Globalization;

public partial class Domain_FilterConfig : System.Web.UI.Page
{
	/// <summary>
	/// Parsed from the "value" parameter on every request, including postbacks, because the field
	/// is not kept between requests.
	/// </summary>
	private Guid _domainId;

	/// <summary>
	/// Sets both thread cultures from the signed-in admin's UI language before controls load, so
	/// number text such as SizeTextBox is formatted and parsed with that culture.
	/// </summary>
	protected override void InitializeCulture()
	{
		string langName = WebUser.CurrentUser.UiLanguage;
		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(langName);
		Thread.CurrentThread.CurrentUICulture = new CultureInfo(langName);
		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		_domainId = new Guid(WebParam.GetStrParamValue("value"));

		if(IsPostBack == false)
		{
			WebUser.AdminInfo admin = WebUser.CurrentUser;
			// Domain admins may only edit their own domain; for any other domain the page shows no
			// data and the apply button is disabled.
			if(admin.GroupType == AccessGroupType.DomainAdmin && admin.DmId != _domainId)
			{
				ApplyButton.Enabled = false;
				return;
			}

			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

			//도메인 정보 읽어오기 
			DataSet ds = Mcsp.McDomainSpamSelectById(conn, _domainId);
			// With no spam row for the domain, the controls stay empty.
			if(ds.Tables[0].Rows.Count > 0)
			{
				DataRow row = ds.Tables[0].Rows[0];
				TitleLabel.Text = GetDomainName(conn);

				FromFilterPage.Words = (string)row["dms_fromFilter"];
				SubjectFilterPage.Words = (string)row["dms_subjectFilter"];
				BodyFilterPage.Words = (string)row["dms_bodyFilter"];
				AttachFilterPage.Words = (string)row["dms_attachFilter"];
				MailFromFilterPage.Words = (string)row["dms_blockDomains"];

				// Each option is one bit of dms_flag, and a control is on when its bit is set; a
				// flag holding only FromFilter and MaxSize turns on FromFilterPage and
				// SizeCheckBox and leaves the rest off.
				MsgFilterFlag flag = (MsgFilterFlag)row["dms_flag"];
				FromFilterPage.Apply = (flag & MsgFilterFlag.FromFilter) > 0;
				SubjectFilterPage.Apply = (flag & MsgFilterFlag.SubjectFilter) > 0;
				BodyFilterPage.Apply = (flag & MsgFilterFlag.BodyFilter) > 0;
				AttachFilterPage.Apply = (flag & MsgFilterFlag.AttachFilter) > 0;
				MailFromFilterPage.Apply = (flag & MsgFilterFlag.MailfromFilter) > 0;

                SizeCheckBox.Checked = (flag & MsgFilterFlag.MaxSize) > 0;
                NoTitleCheckBox.Checked = (flag & MsgFilterFlag.NoSubjectChk) > 0;
                NoLocalCheckBox.Checked = (flag & MsgFilterFlag.NoLocalSenderChk) > 0;

				SizeTextBox.Text = ((int)row["dms_maxMailSize"]).ToString();
			}
		}
	}

    // 도메인 이름 알아내기 
    protected string GetDomainName( SqlConnection conn )
    {
        // Returns an empty string when no domain row matches _domainId; the result becomes the
        // page title, which the save handler later puts in its log text.
        string name = "";
        DataSet ds = Mcsp.McDomainSelectById(conn,_domainId);
        if(ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];
            name = (string)row["dm_name"];			
        }
        return name;
    }

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		WebUser.AdminInfo admin = WebUser.CurrentUser;
		// Repeated here because Page_Load checks ownership only on the first request, not on the
		// postback that runs this handler.
		if(admin.GroupType == AccessGroupType.DomainAdmin && admin.DmId != _domainId)
			return;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		// Reads the stored row again so values this page does not edit keep their stored values.
		DataSet ds = Mcsp.McDomainSpamSelectById(conn,_domainId);
		if(ds.Tables[0].Rows.Count > 0)
		{
			DataRow row = ds.Tables[0].Rows[0];

			// Starts from the stored bits and sets or clears only the eight bits this page shows;
			// any other bits in dms_flag pass through untouched.
			MsgFilterFlag flag = (MsgFilterFlag)row["dms_flag"];
			if(FromFilterPage.Apply) flag |= MsgFilterFlag.FromFilter; else flag &= ~MsgFilterFlag.FromFilter;
			if(SubjectFilterPage.Apply) flag |= MsgFilterFlag.SubjectFilter; else flag &= ~MsgFilterFlag.SubjectFilter;
			if(BodyFilterPage.Apply) flag |= MsgFilterFlag.BodyFilter; else flag &= ~MsgFilterFlag.BodyFilter;
			if(AttachFilterPage.Apply) flag |= MsgFilterFlag.AttachFilter; else flag &= ~MsgFilterFlag.AttachFilter;
			if(MailFromFilterPage.Apply) flag |= MsgFilterFlag.MailfromFilter; else flag &= ~MsgFilterFlag.MailfromFilter;

			if(SizeCheckBox.Checked) flag |= MsgFilterFlag.MaxSize; else flag &= ~MsgFilterFlag.MaxSize;

			if(NoTitleCheckBox.Checked) flag |= MsgFilterFlag.NoSubjectChk; else flag &= ~MsgFilterFlag.NoSubjectChk;
			if(NoLocalCheckBox.Checked) flag |= MsgFilterFlag.NoLocalSenderChk; else flag &= ~MsgFilterFlag.NoLocalSenderChk;

            // Parsed with the thread culture set in InitializeCulture; text that is not a whole
            // number throws here, before the connection opens, so nothing is saved.
            int size = Int32.Parse(SizeTextBox.Text);
			string fromFilter = FromFilterPage.Words;
			string subjectFilter = SubjectFilterPage.Words;
			string bodyFilter = BodyFilterPage.Words;
			string attachFilter = AttachFilterPage.Words;
			string mailfromFilter = MailFromFilterPage.Words;
			// Not shown on this page; copied from the stored row so the update keeps them.
			int maxRcpt = (int)row["dms_maxRcpt"];
			string rbls = (string)row["dms_Rbls"];

			try
			{
				// Opened only for the writes; the finally block closes it even when the update or
				// the log call throws.
				conn.Open();
				Mcsp.McDomainSpamUpdate(conn, _domainId, (int)flag, maxRcpt, rbls, size, fromFilter, subjectFilter, bodyFilter, attachFilter, mailfromFilter);
				// The log text names the domain through TitleLabel.Text, so it depends on the
				// label still holding the name set on first load.
				Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified, string.Format("도메인 메시지 필터 설정 수정: {0}", TitleLabel.Text));
                // Registers a call to the page's client-side OptionChangeApplied function, which
                // the browser runs when the response loads.
                ScriptManager.RegisterClientScriptBlock(this, GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);
			}
			finally
			{
				conn.Close();
			}
		}
	}
}
