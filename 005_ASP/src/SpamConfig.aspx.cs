/*
 * Loads and saves one domain's spam settings: filter flag bits, a recipient limit, the RBL server
 * list, excepted IPs and domains and, on newer schemas, a scheduled notification mail. Page_Load
 * fills the controls from the database on the first request. The add and delete handlers change
 * only the controls, and deletions are recorded in lists kept in view state. ApplyButton_Click
 * writes everything back in phases: the base row, IP deletions, IP inserts, domain deletions,
 * domain inserts, notification settings, then an access log entry. A domain admin may only act on
 * their own domain, whose id comes from the "value" request parameter.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using TORVINIA.MailCarrier.StgBase;
using System.Data;
using System.Data.SqlClient;
using Resources;
using Telerik.Web.UI;

public partial class Domain_SpamConfig : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	/// <summary>
	/// Parsed from the "value" request parameter on every request, before any click handler runs. A
	/// value that is not a GUID makes the Guid constructor throw.
	/// </summary>
	private Guid _domainId;
	/// <summary>
	/// IPs removed from the exception list. The same list object is stored in ViewState, so it
	/// survives postbacks until Apply deletes the IPs.
	/// </summary>
	private List<string> _delSpam;
	private List<string> _delDomainSpam;

	/// <summary>
	/// One bit per weekday, so a set of days packs into dmn_week; Mon, Wed and Fri give 2|8|32 =
	/// 42. Inside this class the name hides System.DayOfWeek.
	/// </summary>
	protected enum DayOfWeek {Sun=1, Mon=2, Tue=4, Wed=8, Thu=16, Fri=32, Sat=64};

	protected override void InitializeCulture()
	{
		// read current language from user preference
		string sLanguage = WebUser.CurrentUser.UiLanguage;

		// set Cultre Info
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(sLanguage);
		// The culture is made specific, so a neutral name still works for number and date
		// formatting. The UI culture uses the raw name for resource lookup.
		System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(sLanguage);

		base.InitializeCulture();
	}

	#region Page Load
	protected void Page_Load(object sender, System.EventArgs e)
	{
		_domainId = new Guid(WebParam.GetStrParamValue("value"));

		// Controls are filled only on the first request. On postback they keep their state
		// themselves, and only the deletion lists are restored.
		if (!this.IsPostBack) {
			WebUser.AdminInfo ai = WebUser.CurrentUser;

			// check access level
			if (ai.GroupType == Mcsp.AccessGroupType.DomainAdmin && ai.DmId != _domainId) {
				ApplyButton.Enabled = false;
				return;
			}

			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
			DataSet ds = Mcsp.McDomainSpamSelectById(conn, _domainId);

			if (ds.Tables[0].Rows.Count > 0) {
				DataRow dr = ds.Tables[0].Rows[0];

				// 스팸필터
				TitleLabel.Text = GetDomainName(conn);
				// dms_flag is a bit set; each checkbox below shows one bit.
				Mcsp.SpamFilterFlag filter = (Mcsp.SpamFilterFlag)dr["dms_flag"];

				RcptToCheckBox.Checked = (int)(filter & Mcsp.SpamFilterFlag.RcptToValid) > 0;
				RcptToTextBox.Text = ((int)dr["dms_maxRcpt"]).ToString();
				SPFCheckBox.Checked = (int)(filter & Mcsp.SpamFilterFlag.IPReverse) > 0;
				spf2CheckBox.Checked = (int)(filter & Mcsp.SpamFilterFlag.SpfMail) > 0;
				SpamoutCheckBox.Checked = (int)(filter & Mcsp.SpamFilterFlag.SpamOutBound) > 0;
				DkCheckBox.Checked = (int)(filter & Mcsp.SpamFilterFlag.SenderPolicy) > 0;
				ContactCheckBox.Checked = (int)(filter & Mcsp.SpamFilterFlag.ContactCheck) > 0;
				ScriptAttCheckBox.Checked = (int)(filter & Mcsp.SpamFilterFlag.ScriptFilter) > 0;
				PeattCheckBox.Checked = (int)(filter & Mcsp.SpamFilterFlag.PeAttFilter) > 0;
				VbaCheckBox.Checked = (int)(filter & Mcsp.SpamFilterFlag.VbaFilter) > 0;
			
				// RBL
				string[] rbls = ((string)dr["dms_Rbls"]).Split(';');
				foreach (string r in rbls)
					if (r != "" && r.IndexOf(',') > 0) {
						// An entry without a comma (a name saved with ';' in it) is skipped: Substring
						// would get length -1 and throw.
						string rblName = r.Substring(0, r.IndexOf(','));
						string rblFlag = r.Substring(r.IndexOf(',') + 1);
						RadTreeNode node = new RadTreeNode(rblName);
						node.Checked = (rblFlag == "T");
						RblServerTree.Nodes.Add(node);
					}

				// 예외 IP
				ds = Mcsp.McDomainSpamExceptSelectById(conn, _domainId);			
				foreach (DataRow dr2 in ds.Tables[0].Rows)
				{
					string exceptIp = (string)dr2["ex_ip"];
					string exceptTag = McspUtil.IsNull(dr2["ex_tag"], "");

					// The text shows "ip [tag]", while the Value keeps "ip|tag" so Apply can split
					// it back. The "new" attribute set to "false" marks rows already stored, which
					// Apply skips when inserting.
					ListItem exceptItem = new ListItem(string.Format("{0} [{1}]", exceptIp, exceptTag), string.Format("{0}|{1}", exceptIp, exceptTag));
					exceptItem.Attributes["new"] = "false";
					SpamExListBox.Items.Add(exceptItem);
				}
			
				// 예외 도메인
				if (GlobalConfig.SchemaVersion > 671)
				{
					// Stored domains get a Value equal to their text, so they never match the
					// "new" marker that Apply inserts.
					ds = Mcsp.McDomainSpamExcept2SelectById(conn, _domainId);
					foreach (DataRow dr2 in ds.Tables[0].Rows)
					{
						string exceptDomain = (string)dr2["ex_domain"];
						SpamExDomainListBox.Items.Add(new ListItem(exceptDomain));
					}
				}

				// 스팸설정 알림메일
				if (GlobalConfig.SchemaVersion >= 730)
				{
					ds = Mcsp.McDomainSpamNotifySelectById(conn, _domainId);
					if (ds.Tables[0].Rows.Count == 1)
					{
						// Used only when exactly one notification row exists; anything else falls
						// through to the defaults.
						DataRow dr2 = ds.Tables[0].Rows[0];
						SnApplyCheckBox.Checked = ((int)dr2["dmn_apply"] == 1);
						int week = (int)dr2["dmn_week"];
						WeekCheckBox1.Checked = ((week & (int)DayOfWeek.Sun) > 0);
						WeekCheckBox2.Checked = ((week & (int)DayOfWeek.Mon) > 0);
						WeekCheckBox3.Checked = ((week & (int)DayOfWeek.Tue) > 0);
						WeekCheckBox4.Checked = ((week & (int)DayOfWeek.Wed) > 0);
						WeekCheckBox5.Checked = ((week & (int)DayOfWeek.Thu) > 0);
						WeekCheckBox6.Checked = ((week & (int)DayOfWeek.Fri) > 0);
						WeekCheckBox7.Checked = ((week & (int)DayOfWeek.Sat) > 0);
						TimeListTextBox.Text = (string)dr2["dmn_timelist"];
						FromAddrTextBox.Text = (string)dr2["dmn_fromaddr"];
						FromNameTextBox.Text = (string)dr2["dmn_fromname"];
						SubjectTextBox.Text  = (string)dr2["dmn_subject"];
						BodyTextBox.Text  = (string)dr2["dmn_bodyhtml"];
						// Stored in hours and shown in days with integer division, so 170 hours
						// shows as 7.
						LinkValidDayTextBox.Text = (((int)dr2["dmn_linkvalidhour"])/24).ToString();
					}
					else
					{
						// With no notification row, the defaults are Monday to Friday at five
						// fixed times, a body read from App_Data, and links valid for 7 days.
						FromAddrTextBox.Text = "postmaster";
						FromNameTextBox.Text = "스팸알리미";
						SubjectTextBox.Text = "스팸 메일 요약입니다.";
						
						WeekCheckBox2.Checked = true;
						WeekCheckBox3.Checked = true;
						WeekCheckBox4.Checked = true;
						WeekCheckBox5.Checked = true;
						WeekCheckBox6.Checked = true;
						TimeListTextBox.Text = "09:00;11:00;13:00;15:00;17:00";
						BodyTextBox.Text = System.IO.File.ReadAllText(Request.MapPath("~/App_Data/spam_notify.htm"));
						LinkValidDayTextBox.Text = "7";
					}
					ds = Mcsp.McDomainSelectById(conn, _domainId);
					if (ds.Tables[0].Rows.Count == 1)
						DomainLabel.Text = (string)ds.Tables[0].Rows[0]["dm_name"];
				}
			}
			_delSpam = new List<string>();
			ViewState["_delSpam"] = _delSpam;
			_delDomainSpam = new List<string>();
			ViewState["_delDomainSpam"] = _delDomainSpam;
		}
		else
		{
			_delSpam = (List<string>)ViewState["_delSpam"];
			_delDomainSpam = (List<string>)ViewState["_delDomainSpam"];
		}
	}
	#endregion

	#region Routine
	/// <summary>
	/// Returns "" when the domain row is missing.
	/// </summary>
	protected string GetDomainName(SqlConnection conn)
	{
		string domainName = "";
		DataSet ds = Mcsp.McDomainSelectById(conn, _domainId);
		if (ds.Tables[0].Rows.Count > 0)
		{
			DataRow dr = ds.Tables[0].Rows[0];
			domainName = (string)dr["dm_name"];
		}
		return domainName;
	}

	/// <summary>
	/// Page_Load checks access only on the first request, so this handler repeats the check before
	/// writing anything.
	/// </summary>
	protected void ApplyButton_Click(object sender, System.EventArgs e)
	{
		// check access level
		WebUser.AdminInfo ai = WebUser.CurrentUser;
		if (ai.GroupType == Mcsp.AccessGroupType.DomainAdmin && ai.DmId != _domainId)
			return;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = Mcsp.McDomainSpamSelectById(conn, _domainId);

		if (ds.Tables[0].Rows.Count > 0)
		{
			DataRow dr = ds.Tables[0].Rows[0];
			
			// 스팸필터
			Mcsp.SpamFilterFlag filter = (Mcsp.SpamFilterFlag)dr["dms_flag"];
			if (RcptToCheckBox.Checked) filter |= Mcsp.SpamFilterFlag.RcptToValid; else filter &= ~Mcsp.SpamFilterFlag.RcptToValid;
			if (SPFCheckBox.Checked) filter |= Mcsp.SpamFilterFlag.IPReverse; else filter &= ~Mcsp.SpamFilterFlag.IPReverse;
			if (spf2CheckBox.Checked) filter |= Mcsp.SpamFilterFlag.SpfMail; else filter &= ~Mcsp.SpamFilterFlag.SpfMail;
			if (SpamoutCheckBox.Checked) filter |= Mcsp.SpamFilterFlag.SpamOutBound; else filter &= ~Mcsp.SpamFilterFlag.SpamOutBound;
			if (DkCheckBox.Checked) filter |= Mcsp.SpamFilterFlag.SenderPolicy; else filter &= ~Mcsp.SpamFilterFlag.SenderPolicy;
			if (ContactCheckBox.Checked) filter |= Mcsp.SpamFilterFlag.ContactCheck; else filter &= ~Mcsp.SpamFilterFlag.ContactCheck;
			if (ScriptAttCheckBox.Checked) filter |= Mcsp.SpamFilterFlag.ScriptFilter; else filter &= ~Mcsp.SpamFilterFlag.ScriptFilter;
			if (PeattCheckBox.Checked) filter |= Mcsp.SpamFilterFlag.PeAttFilter; else filter &= ~Mcsp.SpamFilterFlag.PeAttFilter;
			if (VbaCheckBox.Checked) filter |= Mcsp.SpamFilterFlag.VbaFilter; else filter &= ~Mcsp.SpamFilterFlag.VbaFilter;
			
			int rcpt = Int32.Parse(RcptToTextBox.Text);		                         
			
			// RBL
			string rbls = "";
			// Writes the same "name,T;"/"name,F;" format that Page_Load reads.
			foreach (RadTreeNode node in RblServerTree.Nodes)
			{
				rbls += node.Text;
				rbls += node.Checked ? ",T;" : ",F;";
			}
			
            // 기타
			int maxMail = (int)dr["dms_maxMailSize"];
			string fromFilter = (string)dr["dms_fromFilter"];
			string subjectFilter = (string)dr["dms_subjectFilter"];
			string bodyFilter = (string)dr["dms_bodyFilter"];
			string attachFilter = (string)dr["dms_attachFilter"];
			string blockDomains = (string)dr["dms_blockDomains"];


			// The base update runs outside any transaction, and each later phase commits on its
			// own. A failure partway leaves the earlier phases saved.
			SqlTransaction trans = null;
			try
			{
				conn.Open();

				// 기본 스팸 설정
				Mcsp.McDomainSpamUpdate(conn,
					_domainId,
					(int)filter,
					rcpt,
					rbls,
					maxMail,
					fromFilter,
					subjectFilter,
					bodyFilter,
					attachFilter,
					blockDomains);

				// ip 예외
				trans = conn.BeginTransaction();
				// Deletions run before inserts. An IP removed and then added again in the same
				// session is deleted first and re-inserted, so it ends up stored once with its new
				// tag.
				foreach (string ip in _delSpam)
					Mcsp.McDomainSpamExceptDelete(conn, trans, _domainId, ip);
				trans.Commit();

				trans = conn.BeginTransaction();
				foreach (ListItem item in SpamExListBox.Items)
					if (item.Attributes["new"] != "false")
					{
						// Splits the "ip|tag" value back into its two parts.
						string[] exceptInfo = item.Value.Split(new char[] { '|' });
						Mcsp.McDomainSpamExceptInsert(conn, trans, _domainId, exceptInfo[0], exceptInfo[1]);
					}
				trans.Commit();
	
				// 도메인 예외
				if (GlobalConfig.SchemaVersion > 671)
				{
					trans = conn.BeginTransaction();
					foreach (string domain in _delDomainSpam)
						Mcsp.McDomainSpamExcept2Delete(conn, trans, _domainId, domain);
					trans.Commit();
				
					trans = conn.BeginTransaction();
					foreach (ListItem item in SpamExDomainListBox.Items)
						if (item.Value == "new")
							Mcsp.McDomainSpamExcept2Insert(conn, trans, _domainId, item.Text);				
					trans.Commit();
				}
				
				// 알림 메일 설정
				if (GlobalConfig.SchemaVersion >= 730)
				{
					int apply = SnApplyCheckBox.Checked ? 1 : 0;
					// Rebuilt from the checkboxes. For example, Mon to Fri give 2+4+8+16+32 = 62.
					int week = 0;
					if (WeekCheckBox1.Checked)
						week |= (int)DayOfWeek.Sun;
					if (WeekCheckBox2.Checked)
						week |= (int)DayOfWeek.Mon;
					if (WeekCheckBox3.Checked)
						week |= (int)DayOfWeek.Tue;
					if (WeekCheckBox4.Checked)
						week |= (int)DayOfWeek.Wed;
					if (WeekCheckBox5.Checked)
						week |= (int)DayOfWeek.Thu;
					if (WeekCheckBox6.Checked)
						week |= (int)DayOfWeek.Fri;
					if (WeekCheckBox7.Checked)
						week |= (int)DayOfWeek.Sat;
					
					// valid time list
					string timelist = GetValidTimeListString(TimeListTextBox.Text, "");
					int linkValidDay = 7;
					// int.TryParse writes 0 when parsing fails, so blank or non-numeric input
					// replaces the 7 and 0 hours is stored.
					int.TryParse(LinkValidDayTextBox.Text.Trim(), out linkValidDay);

					Mcsp.McDomainSpamNotifyUpdate(conn,
						_domainId,
						apply,
						week,
						timelist,
						FromAddrTextBox.Text.Trim(),
						FromNameTextBox.Text,
						SubjectTextBox.Text,
						BodyTextBox.Text,
						linkValidDay * 24);
				}

				Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
				    (int)AdminLogType.AdminModified,
					string.Format("도메인 스팸 설정 수정: {0}", DomainLabel.Text));

				// The client callback is registered only when every database step above succeeded.
				ScriptManager.RegisterClientScriptBlock(this, GetType(), "OptionChangeApplied", "OptionChangeApplied();", true);		
			}
			catch (SqlException)
			{
				// Only SQL errors are caught, and the page shows no message for them.
				if (trans != null)
					trans.Rollback();
			}
			finally
			{
				conn.Close();
			}
		}
	}
	#endregion

	#region Controls Events
	protected void RblAddButton_Click(object sender, System.EventArgs e)
	{
		if (RblTextBox.Text != "")
		{
			// The text is lowercased, and any ',' or ';' is rejected because those are the
			// separators in the stored RBL string. An existing name is ignored, and a new node
			// starts checked.
			string rbl = RblTextBox.Text.ToLower();
			if (rbl.IndexOf(',') >= 0 || rbl.IndexOf(';') >= 0)
				return;
			foreach (RadTreeNode node in RblServerTree.Nodes) 
			{
				if (node.Text == rbl) 
					return;
			}
			
			RadTreeNode newNode = new RadTreeNode(rbl);
			newNode.Checked = true;
			RblServerTree.Nodes.Add(newNode);
			RblTextBox.Text = "";
		}
	}

	protected void RblDelButton_Click(object sender, System.EventArgs e)
	{
		if (RblServerTree.SelectedNode != null)
			RblServerTree.SelectedNode.Remove();
	}

	protected void SpamExAddButton_Click(object sender, System.EventArgs e)
	{
		if (SpamExTextBox.Text.Length > 0)
		{   
			// The IP is trimmed but the tag is not. The duplicate check compares the IP part only,
			// so the same IP with another tag is refused.
			string ip = SpamExTextBox.Text.Trim();
            string exceptTag = SpamExTagTextBox.Text;
            bool exist = false;

            foreach (ListItem item in SpamExListBox.Items)
            {
                string[] tmp = item.Value.Split(new char[] { '|' });
                if (tmp[0] == ip)
                {
                    exist = true;
                    break;
                }
            }

            if (exist == false)
			{
				ListItem exceptItem = new ListItem(string.Format("{0} [{1}]", ip, exceptTag), string.Format("{0}|{1}", ip, exceptTag));
                exceptItem.Attributes["new"] = "true";

				SpamExListBox.Items.Add(exceptItem);

				SpamExTextBox.Text = "";
				SpamExTagTextBox.Text = "";
			}
		}
	}

	protected void SpamExDelButton_Click(object sender, System.EventArgs e)
	{
		if (SpamExListBox.SelectedIndex != -1)
		{
			string[] delIp = SpamExListBox.SelectedItem.Value.Split(new char[]{'|'});
			// The IP is queued for deletion whether it was stored or only added in this session.
			_delSpam.Add(delIp[0]);
			ViewState["_delSpam"] = _delSpam;
			SpamExListBox.Items.RemoveAt(SpamExListBox.SelectedIndex);
		}
    }

    // 도메인 예외
    protected void SpamExDomainAddButton_Click(object sender, System.EventArgs e)
	{
		SpamExDomainWarningLabel.Text = "";
		if (SpamExDomainTextBox.Text.Length > 0)
		{
			string domain = SpamExDomainTextBox.Text.Trim().ToLower();
			// These are warnings only; the domain is still added below.
			if (IsPortalDomain(domain))
				SpamExDomainWarningLabel.Text = Resources.InfoMsg.SpamExceptPortalDomain;
			else if (IsLocalDomain(domain))
				SpamExDomainWarningLabel.Text = Resources.InfoMsg.SpamExceptLocalDomain;
						
			if (SpamExDomainListBox.Items.FindByText(domain) == null)
			{
				SpamExDomainListBox.Items.Add(new ListItem(domain, "new"));
				SpamExDomainTextBox.Text = "";
			}		
		}
	}
	
	protected void SpamExDomainDelButton_Click(object sender, System.EventArgs e)
	{
		if (SpamExDomainListBox.SelectedIndex != -1)
		{
			// Queued by text, which Apply passes to the delete call as the domain name.
			_delDomainSpam.Add(SpamExDomainListBox.SelectedItem.Text);
			ViewState["_delDomainSpam"] = _delDomainSpam;
			SpamExDomainListBox.Items.RemoveAt(SpamExDomainListBox.SelectedIndex);
		}
	}

	protected void TimeAddButton_Click(object sender, System.EventArgs e)
	{
		if (NotifyTimePicker.SelectedDate.HasValue)
		{
			DateTime dt = NotifyTimePicker.SelectedDate.Value;
			string addVal = dt.ToString("HH:mm");
			// Adds the picked time as HH:mm and re-sorts the whole list through
			// GetValidTimeListString.
			TimeListTextBox.Text = GetValidTimeListString(TimeListTextBox.Text, addVal);
		}
	}
	#endregion

	#region private methods
	/// <summary>
	/// Pulls every two-digit:two-digit token from the text plus addVal, sorts them and joins them
	/// with ';'. For example, "13:00;9:00;08:30" with "11:00" gives "08:30;11:00;13:00": "9:00" has
	/// one hour digit and is dropped. Duplicates are kept, and values such as "99:99" pass.
	/// </summary>
	private string GetValidTimeListString(string textVal, string addVal)
	{
		string patternTime = @"[0-9]{2}:[0-9]{2}";
		Regex r = new Regex(patternTime, RegexOptions.IgnoreCase);
		Match m = r.Match(textVal + ";" + addVal);

		List<string> list = new List<string>();
		for (; m.Success; m = m.NextMatch())
		    list.Add(m.Value);
		
		list.Sort();

		string ret = "";
		foreach (string val in list)
			ret += ret.Length > 0 ? (";" + val) : val;
		
		return ret;
	}

	private bool IsPortalDomain(string domain)
	{
		// Every name is wrapped in ';' so that only whole names match; "mail.naver.com" does not
		// match "naver.com".
		string portalDomains = ";naver.com;gmail.com;daum.net;hanmail.net;hotmail.com;nate.com;yahoo.co.kr;yahoo.com;";
		if (domain.Length > 0)
			return (portalDomains.IndexOf(";" + domain + ";") >= 0);
		return false;
	}

	private bool IsLocalDomain(string domain)
	{
		bool ret = false;
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			// True when a domain with exactly this name exists in the domain table.
			DataSet ds = Mcsp.McDomainSelectByDomain(conn, domain);
			ret = (ds.Tables[0].Rows.Count > 0);
		}
		finally
		{
			conn.Close();
		}
		return ret;
	}
	#endregion
}
