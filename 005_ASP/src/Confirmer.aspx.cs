/*
 * Creates or edits one approval rule for permitted sending within a domain: an approver chosen in
 * a combo box plus senders moved between two list boxes. Query-string values, read on every
 * request, decide whether Apply creates a rule ("new=true") or updates the rule named by "crid".
 * On the first request the controls are filled either from all domain users or from the stored
 * rule. Apply writes the rule and its senders in one transaction, logs the change and redirects to
 * List.aspx. Between the add and remove postbacks, the sender lists persist in view state.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;
using System.Web.SessionState;

using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.WebSDK.Mail.PermitSendEx;



public partial class Domain_PermitSend_Confirmer : System.Web.UI.Page, IRequiresSessionState
{
	/// <summary>
	/// These fields are parsed in Page_Load on every request, including postbacks, so the click
	/// handlers can rely on them.
	/// </summary>
	protected bool _new;
	protected Guid _domainId;
	protected Guid _crId;
	private string _page;

	protected override void InitializeCulture()
	{
		string uiLangCode = WebUser.CurrentUser.UiLanguage;

		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(uiLangCode);
		Thread.CurrentThread.CurrentUICulture = new CultureInfo(uiLangCode);
		base.InitializeCulture();
	}

	protected void Page_Load(object sender, EventArgs e)
	{
		_new = WebParam.GetStrParamValue("new") == "true";
		_domainId = WebParam.GetGuidParamValue("domain");
		_crId = WebParam.GetGuidParamValue("crid");
		// Defaults to "0". Only GoListButton_Click passes it back; GotoListPage leaves it out.
		_page = WebParam.GetStrParamValue("page", "0");

		if (!IsPostBack)
		{
			using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
			{
				conn.Open();

				string value;

				Mcsp.McGlobalConfigGetValue(conn, "PermitSendAutoApvWaitMin", out value);
				// The resource text is a format string whose {0} receives the stored wait value;
				// for example, "30" is shown as 30.
				AutoApvCheckBox.Text = string.Format(GetLocalResourceObject("AutoApvText").ToString(), value);

				// A new rule offers every domain user as approver. An existing rule lists only its
				// current approver, so the approver stays fixed when editing.
				if (_new)
					LoadAllUsersToComboBox(conn);
				else
				{
					LoadUserToComboBox(conn);
					LoadUsersToConfirmListBox(conn);
				}

				LoadAllUsersToUserListBox(conn);
			}
		}
	}

	protected void AddButton_Click(object sender, EventArgs e)
	{
		// Matching is by du_id, so adding a user who is already listed leaves a single entry.
		foreach (RadListBoxItem item in UserListBox.SelectedItems)
		{
			RadListBoxItem added = ConfirmListBox.FindItemByValue(item.Value);

			if (added == null)
				ConfirmListBox.Items.Add(new RadListBoxItem(item.Text, item.Value));
		}

		// Deselects the source items so the next add starts from an empty selection.
		foreach (RadListBoxItem item in UserListBox.SelectedItems)
			item.Selected = false;
	}

	protected void DelButton_Click(object sender, EventArgs e)
	{
		foreach (RadListBoxItem item in ConfirmListBox.SelectedItems)
			ConfirmListBox.Items.Remove(item);
	}

	protected void ApplyButton_Click(object sender, EventArgs e)
	{
		if (_new)
			CreateConfirmRule();
		else
			UpdateConfirmRule();
	}

	protected void GoListButton_Click(object sender, EventArgs e)
	{
		Response.Redirect("List.aspx?value=" + _domainId.ToString() + "&page=" + _page);
	}

	private void LoadAllUsersToComboBox(SqlConnection conn)
	{
		DataSet ds = Mcsp.McDomainUserSelectAll2(conn, _domainId);
		// Sorts in memory by display name; the empty filter keeps every row.
		DataRow[] rows = ds.Tables[0].Select("", "du_name ASC");

		foreach (DataRow row in rows)
		{
			string name = string.Format("{0} ({1})", (string)row["du_name"], (string)row["du_userId"]);
			string value = row["du_id"].ToString();
			ConfirmerComboBox.Items.Add(new RadComboBoxItem(name, value));
		}
	}

	private void LoadUserToComboBox(SqlConnection conn)
	{
		DataSet ds = McspPs.PsConfirmRuleSelectById(conn, _crId);

		// Only a single matching row is loaded. Zero rows leave the combo box, description and
		// check box empty.
		if (ds.Tables[0].Rows.Count == 1)
		{
			DataRow row = ds.Tables[0].Rows[0];

			string name = string.Format("{0} ({1})", (string)row["du_name"], (string)row["du_userId"]);
			string value = row["du_id"].ToString();
			ConfirmerComboBox.Items.Add(new RadComboBoxItem(name, value)); // 승인자 설정

			// 컨펌 규칙 이름 설정
			DescTextBox.Text = (string)row["cr_name"];

			// 자동 승인 설정
			PsApproverFlag flag = (PsApproverFlag)row["cr_flag"];
			// cr_flag is a bit set, and only the UseWaitTime bit is read.
			AutoApvCheckBox.Checked = (flag & PsApproverFlag.UseWaitTime) != 0;
		}
	}

	private void LoadUsersToConfirmListBox(SqlConnection conn)
	{
		DataSet ds = McspPs.PsConfirmRuleSenderSelectByCrId(conn, _crId);

		foreach (DataRow row in ds.Tables[0].Rows)
		{
			string name = (string)row["cr_sendername"];
			string value = row["cr_senderid"].ToString();
			ConfirmListBox.Items.Add(new RadListBoxItem(name, value));
		}
	}

	private void LoadAllUsersToUserListBox(SqlConnection conn, bool sortByName = true)
	{
		// The list is cleared first so the sort buttons can rebuild it. Passing false orders the
		// entries by du_userId instead of du_name.
		UserListBox.Items.Clear();

		DataSet ds = Mcsp.McDomainUserSelectAll2(conn, _domainId);
		string sortCriteria = sortByName ? "du_name ASC" : "du_userId ASC";
		DataRow[] rows = ds.Tables[0].Select("", sortCriteria);

		foreach (DataRow row in rows)
		{
			string name = string.Format("{0} ({1})", (string)row["du_name"], (string)row["du_userId"]);
			string value = row["du_id"].ToString();
			UserListBox.Items.Add(new RadListBoxItem(name, value));
		}
	}

	protected void SortByNameButton_Click(object sender, EventArgs e)
	{
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			LoadAllUsersToUserListBox(conn, true);
		}
	}

	protected void SortByAccountButton_Click(object sender, EventArgs e)
	{
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			LoadAllUsersToUserListBox(conn, false);
		}
	}

	private void CreateConfirmRule()
	{
		// 승인자를 선택하지 않음
		if ((object)ConfirmerComboBox.SelectedItem == null)
		{
			SetErrorLabel("승인자를 선택 하십시오.");
			return;
		}

		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			SqlTransaction tran = null;

			// Holds the text of the sender currently being inserted, so a unique-index error can
			// name the duplicate sender.
			string errParam1 = "";

			try
			{
				conn.Open();
				// The rule and all of its sender rows share one transaction, so a failure on any
				// sender also undoes the rule.
				tran = conn.BeginTransaction();

				// 승인자 입력
				Guid confirmerId = new Guid(ConfirmerComboBox.SelectedItem.Value);

				// Auto Flag
				PsApproverFlag flag = 0;
				if (AutoApvCheckBox.Checked) flag |= PsApproverFlag.UseWaitTime;

				// 컨펌 규칙 입력
				McspPs.PsConfirmRuleInsert(conn, tran, _domainId, confirmerId, DescTextBox.Text.Trim(), (int)flag);

				// 발신자 입력
				foreach (RadListBoxItem item in ConfirmListBox.Items)
				{
					errParam1 = item.Text;
					McspPs.PsConfirmRuleSenderInsert(conn, tran, confirmerId, new Guid(item.Value), item.Text);
				}

				tran.Commit();

				// The audit entry runs after the commit and outside the transaction, so it is
				// written only once the rule has been saved.
				Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
					WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
					string.Format("발송 승인자 생성: {0}", ConfirmerComboBox.SelectedItem.Text));

				GotoListPage();
			}
			catch (SqlException ex)
			{
				if (tran != null) tran.Rollback();

				// 승인자 만들 수 없습니다
				SetErrorLabel("승인자를 생성할 수 없습니다:" + GetErrorMsg(ex, errParam1));
			}
		}
	}

	private void UpdateConfirmRule()
	{
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			SqlTransaction tran = null;

			string errParam1 = "";

			try
			{
				conn.Open();
				tran = conn.BeginTransaction();

				// Auto Flag
				PsApproverFlag flag = 0;
				if (AutoApvCheckBox.Checked) flag |= PsApproverFlag.UseWaitTime;

				// 컨펌 규칙 변경
				McspPs.PsConfirmRuleUpdate(conn, tran, _crId, DescTextBox.Text.Trim(), (int)flag);

				// 발신자 설정 삭제
				McspPs.PsConfirmRuleSenderDelete(conn, tran, _crId);

				// 발신자 입력
				foreach (RadListBoxItem item in ConfirmListBox.Items)
				{
					errParam1 = item.Text;
					McspPs.PsConfirmRuleSenderInsert(conn, tran, _crId, new Guid(item.Value), item.Text);
				}

				tran.Commit();

				Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(),
					WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
					string.Format("발송 승인자 수정: {0}", ConfirmerComboBox.SelectedItem.Text));

				GotoListPage();
			}
			catch (SqlException ex)
			{
				if (tran != null) tran.Rollback();
				SetErrorLabel(GetLocalResourceObject("Msg_CannotUpdate").ToString() + " : " + GetErrorMsg(ex, errParam1));
			}
		}
	}

	/// <summary>
	/// Identifies the error by searching the message for a unique-index name. IX_PsConfirmRule
	/// gives a fixed localized message, and IX_PsConfirmRuleSender inserts the offending sender
	/// into its message. Any other error returns the raw SQL text.
	/// </summary>
	private string GetErrorMsg(SqlException e, string errParam1)
	{
		if (e.Message.IndexOf("'IX_PsConfirmRule'") != -1)
			return GetLocalResourceObject("Msg_IX_PsConfirmRule").ToString();
		if (e.Message.IndexOf("'IX_PsConfirmRuleSender'") != -1)
			return string.Format(GetLocalResourceObject("Msg_IX_PsConfirmRuleSender").ToString(), errParam1);

		return e.Message;
	}

	private void SetErrorLabel(string text)
	{
		ErrorLabel.Visible = true;
		ErrorLabel.Text = text;
	}

	private void GotoListPage()
	{
		Response.Redirect("List.aspx?value=" + _domainId.ToString());
	}
}
