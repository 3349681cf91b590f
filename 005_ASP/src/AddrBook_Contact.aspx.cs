/*
 * Lists the contacts of one address book in a Telerik grid that pages on the server, with name and
 * email filters and commands to delete one contact, all contacts or rejected contacts. The book id
 * is read from the request on every load, and every grid and ajax handler uses it. The grid
 * fetches each page in its NeedDataSource handler, and every change ends in Rebind so that handler
 * runs again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

public partial class AddrBook_Contact : System.Web.UI.Page
{
    protected System.Guid _addrBook;

    /// <summary>
    /// The id is read outside the IsPostBack check because postback handlers need it too; the title
    /// is set only when exactly one book row comes back.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // 그리드 검색럴 위해 선택된 발송그룹 코드 받음
        _addrBook = WebParam.GetGuidParamValue("addrBook");

        if ( !IsPostBack )
        {
            using ( SqlConnection conn = new SqlConnection(GlobalConfig.ConnString) )
            {
                DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.AddrBookSelectById(conn, _addrBook);

                if ( ds.Tables[0].Rows.Count == 1 )
                    PageTitle.Text = string.Format( "{0} - 등록된 연락처 목록", (string)ds.Tables[0].Rows[0]["ab_name"] );
            }
        }
    }

    protected void ContactGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection( GlobalConfig.ConnString );

        // A name filter replaces the "1=1 AND" default and an email filter is appended, so the
        // clause always ends in AND; name Kim and email a@ give "c_name LIKE '%Kim%' AND c_email
        // LIKE '%a@%' AND". Single quotes are doubled so typed quotes stay inside the literal.
        string filterClause = "1=1 AND";
        if ( FilterNameTextBox.Text != "" )
            filterClause = string.Format("c_name LIKE '%{0}%' AND", FilterNameTextBox.Text.Replace("'", "''"));
        if ( FilterEmailTextBox.Text != "" )
            filterClause += string.Format(" c_email LIKE '%{0}%' AND", FilterEmailTextBox.Text.Replace("'", "''"));

        if ( PageSizeTextBox.Text != "" )
            ContactGrid.PageSize = int.Parse(PageSizeTextBox.Text);

        DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.ContactSelectPage(conn, _addrBook, ContactGrid.CurrentPageIndex, ContactGrid.PageSize, filterClause);

        // The first result table holds the total row count for the pager, and the second holds
        // only the current page's rows.
        ContactGrid.MasterTableView.VirtualItemCount = (int)ds.Tables[0].Rows[0][0];
        ContactGrid.DataSource = ds.Tables[1];
    }

    /// <summary>
    /// Reads the clicked row's c_id data key, deletes that contact within the current book, then
    /// rebinds.
    /// </summary>
    protected void ContactGrid_DeleteCommand(object source, GridCommandEventArgs e)
    {
        // 삭제될 아이템의 도메인 아이디
        int cIdx = (int)e.Item.OwnerTableView.DataKeyValues[e.Item.ItemIndex]["c_id"];

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            TORVINIA.Mailer.StgBase.Tmsp.ContactDelete(conn, null, _addrBook, cIdx);
        }
        finally
        {
            conn.Close();
        }

        ContactGrid.Rebind();
    }

    /// <summary>
    /// InsertContact and RebindContact only reload the grid, and the two Remove commands delete
    /// from the current book first; any other argument does nothing.
    /// </summary>
    protected void RadAjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e) 
    {
        string cmd = e.Argument;

        if ( cmd == "InsertContact" )
        {
            ContactGrid.Rebind();
        }
        else if ( cmd == "RebindContact" )
        {
            ContactGrid.Rebind();
        }
        else if ( cmd == "RemoveAllContacts" )
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                TORVINIA.Mailer.StgBase.Tmsp.ContactDeleteAll(conn, null, _addrBook);
            }
            finally
            {
                conn.Close();
            }
            ContactGrid.Rebind();
        }
        else if ( cmd == "RemoveRejectedContacts" )
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                TORVINIA.Mailer.StgBase.Tmsp.ContactDeleteRejected(conn, null, _addrBook);
            }
            finally
            {
                conn.Close();
            }
            ContactGrid.Rebind();
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // 필터 적용시 맨 처음 페이지로 이동
        ContactGrid.CurrentPageIndex = 0;
        ContactGrid.Rebind();
    }

    /// <summary>
    /// Builds an edit icon link that passes the contact id to EditContact, so 42 gives
    /// EditContact('42').
    /// </summary>
    protected string GetContactEdit(int contact)
    {
        string edit = "";
        edit += string.Format
            (@"<a href=""javascript:EditContact('{0}');"" alt=""수정""><img src=""../Images/AddrBook/modify_16.gif"" alt=""수정"" style=""border: 0"" /></a>", contact.ToString());

        return edit;
    }
}
