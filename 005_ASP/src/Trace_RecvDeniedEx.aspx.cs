using System;
using System.Data.SqlClient;
using TORVINIA.Mailer.StgBase;

/// <summary>
/// The unsubscribe link that "Add unsubscribe link" puts into a campaign's mail
/// (?campaign=&amp;email=): the address refuses the Mailer's mail from now on. Opened without a logon.
/// </summary>
public partial class Trace_RecvDeniedEx : System.Web.UI.Page
{
    protected string Email;

    protected void Page_Load(object sender, EventArgs e)
    {
        Email = WebParam.GetStrParamValue("email");
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            Trace_LinkClick.CampaignNo(conn);
            conn.Open();
            Tmsp.ContactSubscribeUpdate(conn, null, Email, 0);
        }
    }
}
