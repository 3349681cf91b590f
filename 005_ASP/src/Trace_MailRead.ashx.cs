using System;
using System.Data.SqlClient;
using System.Web;
using TORVINIA.Mailer.StgBase;

/// <summary>
/// The read mark of a campaign's mail (?campaign=&amp;msgid=, as the traced links): marks the send
/// opened and answers a 1x1 GIF. Opened without a logon.
/// </summary>
public class Trace_MailRead : IHttpHandler
{
    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            int cno = Trace_LinkClick.CampaignNo(conn);
            conn.Open();
            Tmsp.SendLogSetReadTime(conn, null, cno, WebParam.GetGuidParamValue("msgid"), DateTime.Now);
        }
        context.Response.ContentType = "image/gif";
        context.Response.WriteFile(context.Server.MapPath("~/Styles/Images/Mail/noimage.gif"));
    }
}
