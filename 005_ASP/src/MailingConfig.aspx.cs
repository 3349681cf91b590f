/*
 * Creates or edits one mailing list in a domain. Each request reads the query string into fields.
 * The first load checks the admin's access, shows the domain name and fills the controls.
 * Postbacks then add or remove addresses in the list box. Apply joins the list box entries into a
 * semicolon-separated string, saves it through Mcsp, writes an admin log entry, creates or
 * modifies the matching LDAP user, and redirects back to the list page.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Security.Cryptography;
using TORVINIA.MailCarrier;
using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.StgBase.MqCv;
using static TORVINIA.MailCarrier.StgBase.Mcsp;
using System.Globalization;

public partial class Domain_Mailing_MailingConfig : System.Web.UI.Page
{
	/// <summary>
	/// These fields are set again from the query string in every Page_Load, postbacks included. The
	/// button handlers run after Page_Load, so they can rely on them.
	/// </summary>
	private bool _new;
	private Guid _mailingId;
	private Guid _domainId;
	private string _page;

	/// <summary>
	/// Culture is applied here, before any control is built. CreateSpecificCulture is used because
	/// CurrentCulture cannot take a neutral culture.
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
		// Only the exact value "true" selects create mode; any other value, or none, means edit.
		_new = (WebParam.GetStrParamValue("new") == "true");
		_mailingId = WebParam.GetGuidParamValue("mailing");
		_domainId = WebParam.GetGuidParamValue("domain");
		_page = WebParam.GetStrParamValue("page", "0");

		if(IsPostBack == false)
		{
			WebUser.AdminInfo admin = WebUser.CurrentUser;
			// A domain admin must belong to the requested domain and, when editing, also to the
			// domain that owns the mailing. Because && binds tighter than ||, the owner query runs
			// only when editing and the domain matches. Example: admin in A, domain A, mailing
			// owned by B gives a disabled button. Other group types skip this check.
			if(admin.GroupType == AccessGroupType.DomainAdmin && (admin.DmId != _domainId || !_new && admin.DmId != MailingOwnerId()))
			{
				ApplyButton.Enabled = false;
				return;
			}

			SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

			//도메인 이름 출력... 
			DataSet ds = Mcsp.McDomainSelectById(conn, _domainId);
			if(ds.Tables[0].Rows.Count > 0)
			{
				DataRow row = ds.Tables[0].Rows[0];
				// "@name" set here is reused by SetDomainUserListbox as the address suffix and by
				// the log messages, so it must be filled before the branch below.
				DomainLabel.Text = "@" + (string)row["dm_name"];
			}

			if(_new)
			{
				SetNewMailingConfig();
			}
			else
			{
				LoadMailingConfig();
			}
		}
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		WebUser.AdminInfo admin = WebUser.CurrentUser;
		// The check is repeated because on postback Page_Load does not check access, and disabling
		// the button does not stop a crafted postback.
		if(admin.GroupType == AccessGroupType.DomainAdmin && (admin.DmId != _domainId || !_new && admin.DmId != MailingOwnerId()))
			return;

		if(_new)
		{
			CreateNewMailing();
		}
		else
		{
			UpdateMailing();
		}
	}

	protected void GoListButton_Click(object sender, EventArgs e)
	{
		GotoListPage();
	}

	/// <summary>The domain that holds the mailing list the query names.</summary>
	private Guid MailingOwnerId()
	{
		return WebUtil.GetOwnerId(Mcsp.McMailingListSelectById(new SqlConnection(GlobalConfig.ConnString), _mailingId), "dm_id");
	}

	private void SetNewMailingConfig()
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		//도메인내 사용자 정보를 가져온다. 
		SetDomainUserListbox(conn);
	}

	private void LoadMailingConfig()
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = null;
		//메일링 정보 가져오기 
		ds = Mcsp.McMailingListSelectById(conn, _mailingId);
		if(ds.Tables[0].Rows.Count > 0)
		{
			DataRow row = ds.Tables[0].Rows[0];
            // The mailing address cannot be changed after creation.
            UserTextBox.Enabled = false;
			UserTextBox.Text = (string)row["ml_mailId"];
			NameTextBox.Text = (string)row["ml_name"];
			SetMailingList((string)row["ml_list"]);
			// Bit 0 of ml_flag holds the authenticated-only option; saving writes it back as 1 or
			// 0.
			OnlyAuthCheckBox.Checked = ((int)row["ml_flag"] & 1) > 0;
		}

		//도메인내 사용자 정보를 가져온다. 
		SetDomainUserListbox(conn);
	}

	private void CreateNewMailing()
	{
		string userId = UserTextBox.Text.Trim();
		// Only the account part is validated; the domain comes from the page.
		if(!MailUtil.IsValidMailAccount(userId))
		{
			SetErrorLabel(Resources.ErrorMsg.InvalidAccount);
			return;
		}

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			conn.Open();

			// The duplicate-account check runs only for schema version 730 and above. Its
			// exception is caught below and its message shown.
			if(GlobalConfig.SchemaVersion >= 730)
			{
				//pre-procedure: 메일링 등록에 필요한 조애사항을 점검후 메일링 등록을 진행한다. 
				if(Mcsp.McDomainUserExistAccount(conn, _domainId, userId))
					throw new DuplicateException(Resources.ErrorMsg.MailingCreateFail);
			}

			//메일링을 등록한다. 
			Mcsp.McMailingListInsert(conn,_domainId, userId,
				  NameTextBox.Text, GetMailingList(), (OnlyAuthCheckBox.Checked) ? 1 : 0);

            //Log를 기록한다.
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                    (int)AdminLogType.AdminModified, string.Format("메일링 생성: {0}{1}", userId, DomainLabel.Text));
            
            //idap에 계정 생성
            var connector = new LdapConnector(GlobalConfig.ConnString, _domainId);
            // GotoListPage must come last: Response.Redirect ends the request, and the finally
            // block still closes the connection.
            connector.CreateUser(userId, "<LDAP_MAILING_PASSWORD>", NameTextBox.Text);
            
			//목록으로 바로 이동 
			GotoListPage();
		}
		catch (SqlException)
		{
			SetErrorLabel(Resources.ErrorMsg.MailingCreateFail);
		}
		catch (DuplicateException E)
		{
			SetErrorLabel(E.Message);
		}
		finally
		{
			conn.Close();
		}
	}

	private void UpdateMailing()
	{
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		try
		{
			int flag = (OnlyAuthCheckBox.Checked) ? 1 : 0;

			conn.Open();

			//메일링을 수정한다. 
			Mcsp.McMailingListUpdate(conn, _mailingId,
				  NameTextBox.Text, GetMailingList(), flag);

            //Log를 기록한다.
            Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
                    (int)AdminLogType.AdminModified, string.Format("메일링 수정: {0}{1}({2})", UserTextBox.Text, DomainLabel.Text, _mailingId));
            //ldap에 수정
            var connector = new LdapConnector(GlobalConfig.ConnString, _domainId);
            connector.ModifyUser(UserTextBox.Text, "<LDAP_MAILING_PASSWORD>", NameTextBox.Text);

            //목록으로 바로 이동
			GotoListPage();

		}
		finally
		{
			conn.Close();
		}
	}

	//사용자 주소 추가 
	protected void EmailAddButton_Click(object sender, EventArgs e)
	{
		// Lowercasing before the text search makes case variants count as duplicates. When the
		// address is already present, the text box keeps its input.
		if (EmailTextBox.Text != "")
		{
			//이미 추가되었는지 검사한다. 
			string email = EmailTextBox.Text.ToLower();
			ListItem item = MailingListBox.Items.FindByText(email);
			if (item == null)
			{
				MailingListBox.Items.Add(new ListItem(email));
				EmailTextBox.Text = "";
			}
		}
	}

	//선택된 사용자 주소를 추가 
	protected void UserAddButton_Click(object sender, EventArgs e)
	{
		if (UserListBox.SelectedIndex != -1)
		{
			foreach (ListItem item in UserListBox.Items)
			{
				if (item.Selected)
				{
					string userId = item.Value;
					// Value holds the full address (user plus "@domain"), which is stored as the
					// item text.
					if (MailingListBox.Items.FindByText(userId) == null) 
						MailingListBox.Items.Add(new ListItem(userId));
				}
			}
		}
	}

	//메일링 주소를 삭제한다. 
	protected void MailingDelButton_Click(object sender, EventArgs e)
	{
		if(MailingListBox.SelectedIndex != -1)
		{
			List<int> deleteIndex = new List<int>();
			
			for(int index = 0; index < MailingListBox.Items.Count; index++)
			{
				ListItem item = MailingListBox.Items[index];
				if(item.Selected)
					deleteIndex.Add(index);
			}

			// Indexes are collected in ascending order and removed from the highest down, so each
			// removal leaves the positions still to remove unchanged. Example: with 1 and 3
			// selected, 3 is removed before 1.
			deleteIndex.Reverse();
			foreach(int index in deleteIndex)
			{
				MailingListBox.Items.RemoveAt(index);
			}
		}
	}

	//메일링 목록을 가져온다. 
	private string GetMailingList()
	{
		string mailList = "";
		foreach(ListItem item in MailingListBox.Items)
		{
			mailList += item.Text + ";";
		}

		return mailList;
	}

	//메일링 목록을 설정한다. 
	private void SetMailingList(string mailList)
	{
		// The trailing ';' and any ";;" produce empty pieces, which are skipped, so a list saved
		// by GetMailingList reloads unchanged.
		string[] emails = mailList.Split(';');
		foreach(string email in emails)
		{
			if(email != "")
			{
				MailingListBox.Items.Add(new ListItem(email));
			}		
		}
	}

	//도메인내 사용자 주소를 가져와 UserListBox에 넣음 
	private void SetDomainUserListbox(SqlConnection conn)
	{
		DataSet ds = Mcsp.McDomainUserSelectAll(conn, _domainId);
		foreach(DataRow row in ds.Tables[0].Rows)
		{
			string userId = (string)row["du_userId"] + DomainLabel.Text;
			string name = string.Format("{0} ({1})", userId, (string)row["du_name"]);
			UserListBox.Items.Add(new ListItem(name, userId));
		}
	}

	//목록으로 이동
	private void GotoListPage()
	{
		// Passing the page number returns the list to the page it came from.
		Response.Redirect("MailingList.aspx?value=" + _domainId.ToString() + "&page=" + _page);
	}

	//에러 메시지를 출력 
	private void SetErrorLabel(string text)
	{
		ErrorLabel.Visible = true;
		ErrorLabel.Text = text;
		// Both tab controls go back to index 0, so the first tab is shown along with the message.
		RadTabStrip1.SelectedIndex = 0;
		RadMultiPage1.SelectedIndex = 0;
	}
	
	/// <summary>
	/// Keeps a duplicate account apart from SQL failures so that its own message is displayed.
	/// </summary>
	private class DuplicateException : Exception
	{
		public DuplicateException(string errMsg) : base(errMsg)
		{
		}
	}
}
