/*
 * Shows the send-log detail rows for one message of one campaign, picked by the "cno" and "msg"
 * query values. GetErrorType turns each row's numeric error type into a short label for display.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using TORVINIA.Mailer.StgBase;
using SmtpsErrType = TORVINIA.Mailer.StgBase.Tmsp.SmtpsErrType;

public partial class Campaign_Report_ErrLogList : System.Web.UI.Page
{
	protected void Page_Load(object sender, EventArgs e)
	{
	}
	protected void LogGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
	{
		SqlConnection dbconn = new SqlConnection(GlobalConfig.ConnString);

		int campaignNo = WebParam.GetIntParamValue("cno");
		Guid msgId = WebParam.GetGuidParamValue("msg");

		// The connection is passed unopened, and this page never opens or closes it.
		DataSet ds = Tmsp.SendLogDetailSelectByMsgId(dbconn,campaignNo,msgId);

		LogGrid.DataSource = ds;
	}

	protected string GetErrorType(int errType)
	{
		switch((SmtpsErrType)errType)
		{
			case SmtpsErrType.Dns:		return "DNS";
			case SmtpsErrType.Tcp:		return "TCP";
			case SmtpsErrType.Smtp:		return "SMTP";
			case SmtpsErrType.System:	return "SYSTEM";
			// Any value other than the four named error types, including unknown numbers, is shown
			// as "OK".
			default:					return "OK";
		}
	}
}
