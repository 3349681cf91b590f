using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;

using TORVINIA.MailCarrier.StgBase;
using Mcsp = TORVINIA.MailCarrier.StgBase.Mcsp;

/// <summary>
/// The account of the administrator who is logged on, where AdminList sends everyone but sa.
/// </summary>
public partial class SysAdmin_AdminInfo : System.Web.UI.Page
{
    protected override void InitializeCulture()
    {
        string langCulture = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(langCulture);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langCulture);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        WebUser.AdminInfo user = WebUser.CurrentUser;
        IdLabel.Text = user.UserId;

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McSystemAdminSelectById(conn, user.UserId);

        // A domain administrator has no McSystemAdmin row: only his ID is shown.
        if (ds.Tables[0].Rows.Count > 0)
        {
            DataRow row = ds.Tables[0].Rows[0];
            NameLabel.Text = row["sa_name"].ToString();
            LastLogonLabel.Text = row["sa_lastlogon"].ToString();
        }
    }
}
