/*
 * Lists mail templates in a grid. Administrators, by their lu_type, see every template; other
 * users see only templates they own. The user is looked up by login name on each bind. A row's
 * delete button shows only for the owner or for tm4admin. Deleting removes the template by its
 * tp_id key and rebinds. Template names link to TemplateEdit.aspx in edit mode for the owner and
 * in view mode for anyone else.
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


public partial class Template_Default : System.Web.UI.Page
{
  #region Page
  protected void TemplateGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
  {
    SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
    string loginId = HttpContext.Current.User.Identity.Name;
    // The account type is read from the database on every bind, so a changed lu_type takes effect
    // on the next rebind.
    Int32 accountType = GetAccountType(loginId);

    // An unknown login gets 0 from GetAccountType and so falls to the owner-only list.
    if (accountType == (int)global::User.AccountType.Adminstrator)
    {
      DataSet list = Tmsp.TemplateSelectAll(conn);
      TemplateGrid.DataSource = list;
    }
    else
    {
      DataSet list = Tmsp.TemplateSelectByOwnerId(conn, loginId);
      TemplateGrid.DataSource = list;
    }
  }

  protected void TemplateGrid_ItemDataBound(object sender, Telerik.Web.UI.GridItemEventArgs e)
  {

    if (e.Item is GridDataItem)
    {
      GridDataItem dataBoundItem = e.Item as GridDataItem;
      string ownerId = dataBoundItem.OwnerTableView.DataKeyValues[dataBoundItem.ItemIndex]["tp_ownerid"].ToString();
      string loginId = HttpContext.Current.User.Identity.Name;

      // This rule is separate from the list filter: an administrator other than tm4admin sees all
      // templates but gets a delete button only on rows it owns.
      if (loginId == "tm4admin" || loginId == ownerId)
        dataBoundItem["DeleteColumn"].Controls[0].Visible = true;
      else
        dataBoundItem["DeleteColumn"].Controls[0].Visible = false;
    }
  }

  protected void TemplateGrid_DeleteCommand(object source, Telerik.Web.UI.GridCommandEventArgs e)
  {
    // The template is identified only by the grid's tp_id data key for the clicked row.
    Guid templateId = (Guid)e.Item.OwnerTableView.DataKeyValues[e.Item.ItemIndex]["tp_id"];

    SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
    try
    {
      conn.Open();
      Tmsp.TemplateDelete(conn, null, templateId);
    }
    finally
    {
      conn.Close();
    }

    TemplateGrid.Rebind();
  }
  #endregion


  #region Private
  /// <summary>
  /// Returns the lu_type of the first row found for the name, or 0 when there is none.
  /// </summary>
  private Int32 GetAccountType(string loginId)
  {
    Int32 accountType = 0;
    SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
    DataSet ds = Tmsp.LoginUserSelectByName(conn, loginId);

    if (ds.Tables[0].Rows.Count > 0)
    {
      DataRow row = ds.Tables[0].Rows[0];
      accountType = (Int32)row["lu_type"];
    }

    return accountType;
  }
  #endregion


  #region protected
  protected string GetTemplatePublic(Int32 tpPublic)
  {
    // Only 1 counts as public; every other value, 0 included, shows x.
    if (tpPublic == 1)
      return "o";
    else
      return "x";
  }

  protected string GetTemplateName(Guid templateId, string name, string ownerId)
  {
    // The name is HTML-encoded before it goes into the link. The id is a Guid, so it adds no
    // markup.
    if (ownerId == HttpContext.Current.User.Identity.Name)
      return string.Format("<a href='TemplateEdit.aspx?action=edit&template={0}'>{1}</a>",
                            templateId, HttpUtility.HtmlEncode(name));
    else
      return string.Format("<a href='TemplateEdit.aspx?action=view&template={0}'>{1}</a>",
                            templateId, HttpUtility.HtmlEncode(name));
  }
  #endregion
}
