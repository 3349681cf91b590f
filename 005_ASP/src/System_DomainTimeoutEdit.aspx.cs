/*
 * Page class with an empty load handler; it does no data loading or event handling of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Telerik.Web.UI;
using TORVINIA.Mailer.StgBase;

public partial class System_DomainTimeoutEdit : System.Web.UI.Page
{
	protected void Page_Load(object sender, EventArgs e)
	{
	}
}
