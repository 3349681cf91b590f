/*
 * Creates, edits or displays a mail template chosen by the action and template query parameters.
 * On the first request, edit and view load the stored name, content and public flag into the form;
 * view also disables saving and clears _cssNotice, and new pre-fills a basic HTML skeleton. Saving
 * updates the template for edit, inserts a new one with a fresh id and the signed-in user's name
 * for any other action, then redirects to Default.aspx.
 */
using System;
using System.Data.SqlTypes;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Telerik.Web.UI;
using TORVINIA.Mailer.StgBase;

public partial class Template_TemplateEdit : System.Web.UI.Page
{
  private string _action = "";
  /// <summary>
  /// Exposed to the page markup; changed from its initial value to an empty string only in view
  /// mode.
  /// </summary>
  protected string _cssNotice = "none";
  private Guid _template;

  #region Page
  protected void Page_Load(object sender, EventArgs e)
  {
    // Re-read on every request, including postbacks, because ApplyButton_Click depends on _action
    // and _template.
    _action = WebParam.GetStrParamValue("action");
    _template = WebParam.GetGuidParamValue("template");

    if (!IsPostBack)
    {
      if (_action == "edit" || _action == "view")
      {
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
          DataSet ds = Tmsp.TemplateSelectById(conn, _template);

          // If no row is found, the form keeps its empty defaults.
          if (ds.Tables[0].Rows.Count > 0)
          {
            DataRow row = ds.Tables[0].Rows[0];
            TemplateNameTextBox.Text = row["tp_name"] as string;
            TemplateContentTextBox.Text = row["tp_content"] as string;
            // The integer flag is turned into a string so it matches a dropdown item value.
            PublicDropDownList.SelectedValue = ((Int32)row["tp_public"]).ToString();
          }
        }
      }

      if (_action == "view")
      {
        ApplyButton.Enabled = false;
        _cssNotice = "";
      }
      else if (_action == "new")
      {
        TemplateContentTextBox.Text = "<html>\r\n<head></head>\r\n<body>\r\n<p>본문 내용이 들어갑니다.</p>\r\n</body>\r\n</html>";
      }
    }
  }

  protected void ApplyButton_Click(object sender, EventArgs e)
  {
    SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
    try
    {
      conn.Open();
      // Only edit updates in place; new, view or a missing action all fall through to an insert.
      if (_action != "" && _action == "edit")
      {
        Tmsp.TemplateUpdate(conn, null, _template, TemplateNameTextBox.Text,
                            TemplateContentTextBox.Text, int.Parse(PublicDropDownList.SelectedValue));
      }
      else
      {
        Tmsp.TemplateInsert(conn, null, Guid.NewGuid(), TemplateNameTextBox.Text,
                            TemplateContentTextBox.Text, HttpContext.Current.User.Identity.Name,
                            int.Parse(PublicDropDownList.SelectedValue));
      }
    }
    finally
    {
      conn.Close();
    }

    // Runs only after the save call returns; an exception skips the redirect, while the finally
    // block still closes the connection.
    Response.Redirect("Default.aspx");
  }
  #endregion
}
