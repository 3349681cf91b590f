/*
 * Lists login users in a grid filled by Tmsp.LoginUserSelectAll. The grid is rebound when the
 * client sends an InsertLoginUser or UpdateLoginUser AJAX request. Delete removes a user by its
 * lu_id key, except the account named tm4admin. The delete button is hidden on the signed-in
 * user's own row, found by comparing with Session["userId"]. The helpers render the name as an
 * EditLoginUser link and the type as an administrator or general label.
 */
using System;
using System.Data.SqlTypes;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;

using Telerik.Web.UI;
using TORVINIA.Mailer.StgBase;


public partial class LoginUser_Default : System.Web.UI.Page
{
  #region Types
  public enum LoginType
  {
    Admin = 1,
    /// <summary>
    /// Viewer takes the value 2 implicitly, following Admin = 1.
    /// </summary>
    Viewer
  }
  #endregion

  #region Page
  protected void Page_Load(object sender, EventArgs e)
  {
  }

  protected void LoginUserGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
  {
    SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
    DataSet list = Tmsp.LoginUserSelectAll(conn);

    LoginUserGrid.DataSource = list;
  }


  protected void RadAjaxManager_AjaxRequest(object sender, Telerik.Web.UI.AjaxRequestEventArgs e)
  {
    string command = e.Argument;

    // Any other argument is ignored and causes no rebind.
    if (command == "InsertLoginUser" || command == "UpdateLoginUser")
    {
      LoginUserGrid.Rebind();
    }
  }

  protected void LoginUserGrid_DeleteCommand(object source, Telerik.Web.UI.GridCommandEventArgs e)
  {
    Guid userId = (Guid)e.Item.OwnerTableView.DataKeyValues[e.Item.ItemIndex]["lu_id"];
    string name = e.Item.OwnerTableView.DataKeyValues[e.Item.ItemIndex]["lu_name"] as string;

    // A request to delete tm4admin deletes nothing, but the grid is still rebound.
    if (name != "tm4admin")
    {
      SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
      try
      {
        conn.Open();
        Tmsp.LoginUserDelete(conn, null, userId);
      }
      finally
      {
        conn.Close();
      }
    }
    LoginUserGrid.Rebind();
  }

  protected void LoginUserGrid_ItemDataBound(object sender, Telerik.Web.UI.GridItemEventArgs e)
  {
    if (e.Item is GridDataItem)
    {
      GridDataItem dataItem = e.Item as GridDataItem;
      int index = e.Item.ItemIndex;

      Guid viewUserId = (Guid)e.Item.OwnerTableView.DataKeyValues[index]["lu_id"];
      ImageButton deleteButton = dataItem["DeleteColumn"].Controls[0] as ImageButton;

      // Session["userId"] must hold a Guid, or the cast throws while the row is bound.
      deleteButton.Visible = (viewUserId != (Guid)Session["userId"]);
    }
  }
  #endregion


  #region protected
  protected string GetLoginUserName(Guid userId, string name)
  {
    return string.Format("<a href=\"javascript:EditLoginUser('{0}');\">{1}</a>",
                          userId.ToString(), System.Web.HttpUtility.HtmlEncode(name));
  }

  protected string GetLoginType(Int32 type)
  {
    LoginType loginType = (LoginType)type;
    // Every value other than 1, including 0 and 2, gets the general label.
    if (loginType == LoginType.Admin)
      return "관리자";
    else
      return "일반";
  }
  #endregion
}
