/*
 * Shows address books in a Telerik grid and lets the user delete them. NeedDataSource looks up the
 * signed-in login's account type: type 1 gets every address book, and any other type gets only the
 * books it owns. Each row's delete control is shown only to the row's owner or to one fixed login
 * name. A delete removes the book by its ab_id key and rebinds the grid. AJAX notices after an
 * insert or update also rebind, and two helpers render the edit link and the public flag for the
 * grid templates.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

public partial class AddrBook_Default : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void AddrBookGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection( GlobalConfig.ConnString );

        // The login name of the current request's identity is both the account lookup key and the
        // owner filter.
        string name = System.Web.HttpContext.Current.User.Identity.Name;
        int accountType = GetAccountType(name);

        // 마스터 계정은 모든 아이템을 선택할 수 있으며 그 이외의 계정은 소유하고 있는 아이템만 선택
        if ( accountType == 1 )
        {
            DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.AddrBookSelectAll(conn);
            AddrBookGrid.DataSource = ds;
        }
        else
        {
            DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.AddrBookSelectByOwnerId(conn, name);
            AddrBookGrid.DataSource = ds;
        }
    }

    protected void AddrBookGrid_ItemDataBound(object sender, GridItemEventArgs e)
    {
        if ( e.Item is GridDataItem )
        {
            GridDataItem item = e.Item as GridDataItem;
            // Reads the owner from the row's data keys, so the grid has to declare ab_ownerid (and
            // ab_id for delete) as data key names.
            string owerId = item.OwnerTableView.DataKeyValues[item.ItemIndex]["ab_ownerid"].ToString();

            string name = System.Web.HttpContext.Current.User.Identity.Name;
            // This check compares login names only and does not use the account type from
            // GetAccountType.
            if ( name == "tm4admin" || name == owerId )
            {
                // DeleteColumn 컬럼 보이도록
                item["DeleteColumn"].Controls[0].Visible = true;
            }
            else
                item["DeleteColumn"].Controls[0].Visible = false;
        }
    }

    protected void AddrBookGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        // 삭제될 아이템의 도메인 아이디
        System.Guid addrBookId = (System.Guid)e.Item.OwnerTableView.DataKeyValues[e.Item.ItemIndex]["ab_id"];

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            TORVINIA.Mailer.StgBase.Tmsp.AddrBookDelete(conn, null, addrBookId);
        }
        finally
        {
            conn.Close();
        }

        // Rebind raises NeedDataSource again, so the deleted book drops out of the list.
        AddrBookGrid.Rebind();
    }

    private int GetAccountType(string loginId)
    {
        // Stays 0 when no login row is found, so an unknown login falls into the owner-filtered
        // branch.
        int accountType = 0;

        SqlConnection conn = new SqlConnection( GlobalConfig.ConnString );
        DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.LoginUserSelectByName(conn, loginId);
        if ( ds.Tables[0].Rows.Count > 0 )
        {
            DataRow dr = ds.Tables[0].Rows[0];
            accountType = (int)dr["lu_type"];
        }

        return accountType;
    }

    protected void RadAjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e) 
    {
        string cmd = e.Argument;
        // Any other argument is ignored and leaves the grid as it is.
        if ( cmd == "InsertAddrBook" || cmd == "UpdateAddrBook" )
            AddrBookGrid.Rebind();
    }

    protected string GetAddrBookEdit(System.Guid addrBook)
    {
        string edit = "";
        // Builds an anchor that calls the client function EditAddrBook with the book's Guid as a
        // quoted string.
        edit += string.Format(
            @"<a href=""javascript:EditAddrBook('{0}');"" alt=""수정""><img src=""../Images/AddrBook/modify_16.gif"" alt=""수정"" style=""border: 0"" /></a>", addrBook.ToString());
        return edit;
    }

    protected string GetAddrBookPublic(int addrPublic)
    {
        // Any value other than 1 renders as x.
        if ( addrPublic == 1 )        // 1이면 공개
            return "o";
        else
            return "x";
    }
}
