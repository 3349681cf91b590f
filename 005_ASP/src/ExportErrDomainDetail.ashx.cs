/*
 * Shows send-log detail rows for one campaign number and recipient domain in a grid, optionally
 * limited to a date range, and sets an export link for the same data. All inputs come from the
 * query string: cno, domain, begin and end. Page_Load copies them into the export link on the
 * first request only, while the grid handler reads them again each time the grid asks for data.
 * GetErrorType turns a numeric error type into the label shown for a row.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web;
using System.Web.Services;
using TORVINIA.Mailer.Report;
using TORVINIA.Mailer.StgBase;

/// <summary>
/// 캠페인 별 도메인 발송 현황
/// </summary>
public partial class Campaign_Report_ErrDomainDetail : System.Web.UI.Page
{
    /// <summary>
    /// 페이지가 로드될 때 발생하는 이벤트 핸들러 입니다.
    /// </summary>
    /// <param name="sender">이벤트를 발생시킨 객체</param>
    /// <param name="e">이벤트 인자</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // The parameters are passed through as given, so the export handler gets the same cno,
            // domain, begin and end strings that the grid uses.
            ExportLink.NavigateUrl = String.Format("ExportErrDomainDetail.ashx?cno={0}&domain={1}&begin={2}&end={3}",
                                                    WebParam.GetStrParamValue("cno"),
                                                    WebParam.GetStrParamValue("domain"),
                                                    WebParam.GetStrParamValue("begin"),
                                                    WebParam.GetStrParamValue("end"));
        }
    }
    /// <summary>
    /// Grid NeedDataSource 이벤트 핸들러 입니다.
    /// </summary>
    /// <param name="source">이벤트를 발생시킨 객체</param>
    /// <param name="e">이벤트 인자</param>
    protected void ErrorGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        int no = WebParam.GetIntParamValue("cno");
        string domain = WebParam.GetStrParamValue("domain");
        // The domain comes from the query string, so it is HTML-encoded before it is shown.
        DomainLabel.Text = HttpUtility.HtmlEncode(domain);
        // 1900-01-01 is the "no date" value: an empty begin or end parameter leaves its date at
        // this value.
        DateTime defDate = new DateTime(1900, 1, 1);
        DateTime beginDate = defDate;
        DateTime endDate = defDate;
        if (WebParam.GetStrParamValue("begin") != "") DateTime.TryParse(WebParam.GetStrParamValue("begin"), out beginDate);
        if (WebParam.GetStrParamValue("end") != "") DateTime.TryParse(WebParam.GetStrParamValue("end"), out endDate);
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        System.Data.DataSet ds;
        // Both dates are needed for a date filter; if only one is given, both bounds are sent as
        // SQL null.
        if (beginDate != defDate && endDate != defDate)
        {
            // The end date is moved forward one day so that the whole end day is included; for
            // example, an end on the 5th sends the 6th.
            ds = Tmsp.SendLogDetailSelectByDomain(conn, no, domain, 1000,
                                                (SqlDateTime)beginDate, (SqlDateTime)endDate.AddDays(1));
        }
        else
        {
            ds = Tmsp.SendLogDetailSelectByDomain(conn, no, domain, 1000,
                                                SqlDateTime.Null, SqlDateTime.Null);
        }
        ErrorGrid.DataSource = ds;
    }
    /// <summary>
    /// 해당 에러 타입의 문자열 값을 가져옵니다.
    /// </summary>
    /// <param name="errType">에러 타입 값</param>
    /// <returns>에러 타입 문자열 값</returns>
    public static string GetErrorType(int errType)
    {
        // Any code other than Dns, Tcp, Smtp or System falls through to "OK".
        switch ((Tmsp.SmtpsErrType)errType)
        {
            case Tmsp.SmtpsErrType.Dns: return "DNS";
            case Tmsp.SmtpsErrType.Tcp: return "TCP";
            case Tmsp.SmtpsErrType.Smtp: return "SMTP";
            case Tmsp.SmtpsErrType.System: return "SYSTEM";
        }
        return "OK";
    }
}
