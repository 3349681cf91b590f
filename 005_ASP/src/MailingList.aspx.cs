/*
 * Lists a domain's mailing lists in a grid and deletes them. The domain id and starting page come
 * from the "value" and "page" parameters. NeedDataSource loads every list of the domain unless a
 * domain admin is viewing another domain, and ItemDataBound shortens each member column to at most
 * ten addresses. The delete command removes the row, logs it and deletes the matching directory
 * account.
 */
using System;
using System.Data;
using System.Collections;
using System.Threading;
using System.Text;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Telerik.Web.UI;
using TORVINIA.MailCarrier;
using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.StgBase.MqCv;
using static TORVINIA.MailCarrier.StgBase.Mcsp;

public partial class Domain_Mailing_MailingList : System.Web.UI.Page
{
	protected System.Guid _domainId;
    protected int _page;

	protected override void InitializeCulture()
	{
		string langName = WebUser.CurrentUser.UiLanguage;
		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(langName);
		Thread.CurrentThread.CurrentUICulture = new CultureInfo(langName);
		base.InitializeCulture();
	}

	protected void Page_Load (object sender, EventArgs e)
	{
		_domainId = WebParam.GetGuidParamValue("value");
		// Defaults to 0 and is applied to the grid only on first load, so MailingConfig can send
		// the user back to the page they left.
		_page = WebParam.GetIntParamValue("page", 0);

		if (IsPostBack == false)
		{
			MailingGrid.PageSize = AppSetting.GridDefaultPageSize;
			MailingGrid.CurrentPageIndex = _page;
		}
	}

	protected void MailingGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
	{
		WebUser.AdminInfo admin = WebUser.CurrentUser;
		// For another domain's admin the handler returns and leaves the grid's data source unset.
		if(admin.GroupType == AccessGroupType.DomainAdmin && admin.DmId != _domainId)
			return;

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		DataSet ds = Mcsp.McMailingListSelectAll(conn, _domainId);

		MailingGrid.DataSource = ds;
	}

	protected void MailingGrid_ItemDataBound(object sender, GridItemEventArgs e)
	{
		if(e.Item is GridDataItem)
		{
			GridDataItem item = e.Item as GridDataItem;
			StringBuilder bldr = new StringBuilder(1024);
			// ml_list holds semicolon-separated addresses with a trailing ';', so the empty pieces
			// are skipped below.
			string[] mails = item["ml_list"].Text.Split(';');

        	// j walks every piece, while cnt counts only the non-empty addresses already written.
        	for (int j = 0, cnt = 0; j < mails.GetLength(0); j++)
			{
				string mail = mails[j];
				if(mail.Length > 0)
				{
					if(cnt > 0)
						bldr.Append(", ");
					bldr.Append(mail);
					// After the tenth address the rest are scanned, and ", ..." is added only if
					// another non-empty address remains; ten members show all ten with no
					// ellipsis, eleven show the first ten plus ", ...".
					if(++cnt >= 10)
					{
						bool more = false;
						for (int k = j + 1; k < mails.GetLength(0); k++)
						{
							if (mails[k].Length > 0) { more = true; break; }
						}
						if (!more)
						{
							break;
						}
						bldr.Append(", ...");
						break;
					}
				}
			}
			item["ml_list"].Text = bldr.ToString();
		}
	}
	
	protected void MailingGrid_DeleteCommand(object source, GridCommandEventArgs e)
	{
		int index = e.Item.ItemIndex;
		// The keys come from the table view's DataKeyValues, so ml_id and ml_mailId must be among
		// its data key names for these casts to work.
		Hashtable keyValues = (Hashtable)e.Item.OwnerTableView.DataKeyValues[index];
		Guid mlId = (Guid)keyValues["ml_id"];
		string accountName = (string)keyValues["ml_mailId"];

		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			conn.Open();
			Mcsp.McMailingListDelete(conn, mlId);
			Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId,
				   (int)AdminLogType.AdminModified, String.Format("메일링 삭제: {0}@{1}({2})", accountName, WebUtil.GetDomainName(_domainId), mlId));
            //ldap 삭제
            var connector = new LdapConnector(GlobalConfig.ConnString, _domainId);
            // Runs after the row delete and the log entry; if it throws, the database delete has
            // already happened and the finally block still closes the connection.
            connector.DeleteUser(accountName);
		}
		finally
		{
			conn.Close();
		}
	}
}
