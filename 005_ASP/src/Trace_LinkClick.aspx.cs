using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using TORVINIA.Mailer.StgBase;

/// <summary>
/// A traced link of a campaign's mail (?campaign=&amp;msgid=&amp;link=, see CampaignSend): counts the
/// click and sends the reader on to the link's destination. Opened without a logon.
/// </summary>
public partial class Trace_LinkClick : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Guid link = WebParam.GetGuidParamValue("link");
        string destUrl;
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            int cno = CampaignNo(conn);
            DataRowCollection rows = Tmsp.CampaignLinkSelectById(conn, link).Tables[0].Rows;
            if (rows.Count == 0 || (Guid)rows[0]["c_id"] != WebParam.GetGuidParamValue("campaign"))
                NotFound();
            conn.Open();
            Tmsp.LinkClickLogInsert(conn, null, cno, WebParam.GetGuidParamValue("msgid"), link, DateTime.Now);
            // MailMessageLink keeps the href's quotes.
            destUrl = ((string)rows[0]["cl_desturl"]).Trim('"', '\'');
        }
        Response.Redirect(destUrl);
    }

    /// <summary>The c_no of the request's campaign; 404 when there is no such campaign.</summary>
    public static int CampaignNo(SqlConnection conn)
    {
        DataRowCollection rows = Tmsp.CampaignSelectById(conn, WebParam.GetGuidParamValue("campaign")).Tables[0].Rows;
        if (rows.Count == 0)
            NotFound();
        return (int)rows[0]["c_no"];
    }

    /// <summary>Ends the request with 404 (Mono's page answers an HttpException with 500).</summary>
    static void NotFound()
    {
        HttpContext.Current.Response.StatusCode = 404;
        HttpContext.Current.Response.End();
    }
}
