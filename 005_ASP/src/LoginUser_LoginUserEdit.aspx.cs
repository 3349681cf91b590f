/*
 * Creates a new login user or edits an existing one. Page_Load reads mode and loginUser from the
 * request on every load, and on the first load it fills the form from the stored user. An
 * "InsertLoginUser" AJAX request updates the user when mode is "edit" and inserts one otherwise. A
 * successful insert also adds a campaign tree entry named after the user. The outcome is reported
 * to client script as AjaxCallback(true) or AjaxCallback(false).
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;

public partial class LoginUser_LoginUserEdit : System.Web.UI.Page
{
    private String _mode = "";
    private Guid _loginUser;

    protected void Page_Load(object sender, EventArgs e)
    {
        _mode = WebParam.GetStrParamValue("mode");
        _loginUser = WebParam.GetGuidParamValue("loginUser");

        if (IsPostBack == false)
            LoadLoginUser(_loginUser);
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Only the exact value "edit" switches the title. Because this runs in PreRender, the
        // title is also set on postbacks.
        if (_mode != "" && _mode == "edit")
        {
            this.Page.Title = PageTitle.Text = "관리자 수정";
        }
    }

    protected void RadAjaxManager_AjaxRequest(object sender, Telerik.Web.UI.AjaxRequestEventArgs e)
    {
        if (e.Argument == "InsertLoginUser")
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();

                if (_mode != "" && _mode == "edit")
                {
                    // Status is stored as 1 when the checkbox is checked and 2 otherwise;
                    // LoadLoginUser reads 1 back as checked.
                    TORVINIA.Mailer.StgBase.Tmsp.LoginUserUpdate(conn, null, _loginUser,
                        LoginUserNameTextBox.Text, LoginUserPwdTextBox.Text,
                        Int32.Parse(TypeDropDownList.SelectedValue),
                        UseLoginUserCheckBox.Checked ? 1 : 2,
                        LoginUserDescTextBox.Text);

                    RadAjaxManager.ResponseScripts.Add("AjaxCallback(true)");
                }
                else
                {
                    // A new user gets a fresh Guid, and the first column of the first returned row
                    // is read as the result code, where only 1 counts as success.
                    DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.LoginUserInsert(conn, null, Guid.NewGuid(), LoginUserNameTextBox.Text, LoginUserPwdTextBox.Text, Int32.Parse(TypeDropDownList.SelectedValue), UseLoginUserCheckBox.Checked ? 1 : 2, LoginUserDescTextBox.Text);
                    // When the insert returns no rows, no callback script is added.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        DataRow dr = ds.Tables[0].Rows[0];
                        Int32 returnCode = (Int32)dr[0];

                        if (returnCode == 1)
                        {
                            // The tree entry gets a new Guid, the user's name, the fixed Guid
                            // shown and 1.
                            TORVINIA.Mailer.StgBase.Tmsp.CampaignTreeInsert(conn, null,
                            Guid.NewGuid(), LoginUserNameTextBox.Text,
                            new Guid("421C2F8E-8B77-402E-9063-9906A190FEF9"), 1);
                            RadAjaxManager.ResponseScripts.Add("AjaxCallback(true)");
                        }
                        else
                            RadAjaxManager.ResponseScripts.Add("AjaxCallback(false)");
                    }
                }
            }
            finally
            {
                // The connection is closed even when Int32.Parse or a database call throws; the
                // exception itself is not caught here.
                conn.Close();
            }
        }
    }

    /// <summary>
    /// Leaves the form empty when no user row matches. When a row is found, the name box is made
    /// read-only so the name stays as it is while the other fields are edited.
    /// </summary>
    private void LoadLoginUser(Guid loginUser)
    {
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.LoginUserSelectById(conn, loginUser);

            if (ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                LoginUserNameTextBox.Text = row["lu_name"] as String;
                LoginUserNameTextBox.ReadOnly = true;
                LoginUserPwdTextBox.Text = row["lu_pwd"] as String;
                TypeDropDownList.SelectedValue = row["lu_type"].ToString();
                LoginUserDescTextBox.Text = row["lu_desc"] as String;
                UseLoginUserCheckBox.Checked = (Int32)row["lu_status"] == 1 ? true : false;
                int lu_desc_len = (Int32)row["lu_desc_len"];
            }
        }
    }
}
