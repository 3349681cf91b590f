/*
 * Edits an account lockout policy for one server type. The setters only store values that
 * Page_Load copies into the controls on the first request, so they must run before then. The
 * getters read the controls, so they return what the user typed.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.StgBase;

public partial class MailServer_UserLock : System.Web.UI.UserControl
{
	#region	Member Variables
	private bool _useLock;
	private int _lockTime;
	private int _lockFail;
	private string _serverType = "";
	#endregion

	#region	Properties
	public bool UseLock
	{
		get { return LockCheckBox.Checked; }
		set { _useLock = value; }
	}

	public int LockTime
	{
		// The text box holds minutes while the property uses seconds: setting 600 shows 10, and 10
		// reads back as 600. Integer division drops remainders, so setting 90 shows 1. Non-numeric
		// text makes int.Parse throw.
		get { return int.Parse(LockTimeTextBox.Text) * 60; }
		set { _lockTime = value / 60; }
	}

	public int LockFail
	{
		get { return int.Parse(LockFailTextBox.Text); }
		set { _lockFail = value; }
	}

	public string ServerType
	{
		set { _serverType = value; }
	}
	#endregion

	#region	Page Events
	protected void Page_Load(object sender, EventArgs e)
	{
        if (!IsPostBack)
        {
            // The server type fills the placeholder in the localized Desc01 text; it is empty if
            // the host page never set it.
            ServerLabel.Text = string.Format(GetLocalResourceObject("Desc01").ToString(), _serverType);
			LockCheckBox.Checked = _useLock;
			LockTimeTextBox.Text = _lockTime.ToString();
			LockFailTextBox.Text = _lockFail.ToString();
		}
	}
	#endregion
}
