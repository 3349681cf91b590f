/*
 * User control whose Page_Load handler is empty, adding no server-side behaviour.
 */
using System;
using Telerik.Web.UI;
using Telerik.Charting;

public partial class Navigator : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
