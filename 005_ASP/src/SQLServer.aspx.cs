/*
 * Code-behind page with an empty load handler that re-exposes the current request's profile and
 * application instance, cast to their concrete types.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.Mailer.StgBase;

public partial class Campaign_Send_SQLServer : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        
    }
    protected new DefaultProfile Profile
    {
        // Hides the base property; this cast throws InvalidCastException if the context holds
        // another profile type.
        get { return (DefaultProfile)base.Context.Profile; }
    }
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)base.Context.ApplicationInstance; }
    }
}
