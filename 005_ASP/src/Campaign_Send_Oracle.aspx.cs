/*
 * Code-behind for another campaign send page. Page_Load is empty, so loading the page runs no
 * server-side code from this class.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web.Profile;
using TORVINIA.Mailer.StgBase;
using Telerik.Web.UI;

public partial class Campaign_Send_Oracle : System.Web.UI.Page {
    protected void Page_Load(object sender, EventArgs e) {}
}
