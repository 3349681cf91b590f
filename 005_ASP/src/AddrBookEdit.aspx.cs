/*
 * Edits an existing address book or creates a new one, saving through a Telerik ajax request.
 * Page_Load reads the mode and address book id on every request and fills the form from the
 * database only on the first request. Page_PreRender retitles the page in edit mode. The ajax
 * handler saves the form either as an update of that id or as a new record.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using Telerik.Web.UI;

public partial class AddrBook_AddrBookEdit : System.Web.UI.Page
{
    private string _mode = "";
    private Guid _addrBook;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Both fields are re-read on every request because the ajax handler below depends on them
        // and page fields do not survive a postback.
        _mode = WebParam.GetStrParamValue("mode");
        _addrBook = WebParam.GetGuidParamValue("addrBook");

        // Loading only on the first request keeps the values the user typed from being overwritten
        // on a postback.
        if (!IsPostBack)
            LoadAddrBook(_addrBook);
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        if (_mode != "" && _mode == "edit")
            Page.Title = PageTitle.Text = "주소록 수정";
    }

    private void LoadAddrBook(Guid addrBook)
    {
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            using (DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.AddrBookSelectById(conn, addrBook))
            {
                // When no row matches, the controls keep the defaults from their markup.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];

                    AddrBookNameTextBox.Text = dr["ab_name"] as string;
                    AddrBookDescTextBox.Text = dr["ab_desc"] as string;
                    // The stored integer becomes the dropdown's string value, e.g. 1 selects the
                    // item whose value is "1".
                    PublicDropDownList.SelectedValue = ((int)dr["ab_public"]).ToString();
                }
            }
        }
    }

    protected void RadAjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        if (e.Argument == "InsertAddrBook")
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                conn.Open();

                // Edit mode updates the loaded id; otherwise a fresh Guid and the signed-in user's
                // name are passed along with the form values.
                if (_mode != "" && _mode == "edit")
                    TORVINIA.Mailer.StgBase.Tmsp.AddrBookUpdate(conn, null, _addrBook, AddrBookNameTextBox.Text, AddrBookDescTextBox.Text, int.Parse(PublicDropDownList.SelectedValue));
                else
                    TORVINIA.Mailer.StgBase.Tmsp.AddrBookInsert(conn, null, Guid.NewGuid(), AddrBookNameTextBox.Text, AddrBookDescTextBox.Text, HttpContext.Current.User.Identity.Name,
                                                            0, int.Parse(PublicDropDownList.SelectedValue));
            }
        }
    }
}
