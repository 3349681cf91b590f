/*
 * Lets the user add a new contact to an address book or edit an existing one. The mode, address
 * book id and contact id are read from request parameters on every request. On the first request
 * in edit mode, Page_Load fills the form from the stored row. A client AJAX request with the
 * argument InsertContact then saves the form: by contact id in edit mode, otherwise as a new
 * contact in the address book. Before rendering, edit mode sets the page title, and any other mode
 * clears the name and email boxes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Telerik.Web.UI;

public partial class AddrBook_ContactEdit : System.Web.UI.Page
{
    /// <summary>
    /// Page fields do not survive between requests, so these three are read again from the request
    /// parameters in every Page_Load.
    /// </summary>
    private System.Guid _addrBook;
    private int _contact;
    private string _mode = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        _mode = WebParam.GetStrParamValue("mode");
        _addrBook = WebParam.GetGuidParamValue("addrBook");
        _contact = WebParam.GetIntParamValue("contact");

        // The form is filled only on the first request, so values the user typed are not
        // overwritten by stored values on a postback.
        if ( !IsPostBack && _mode == "edit" )
            LoadContact(_contact);
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        if ( _mode != "" && _mode == "edit" )
        {
            Page.Title = PageTitle.Text = "연락처 수정";
        }
        else
        {
            ContactNameTextBox.Text = "";
            ContactEmailTextBox.Text = "";
        }
    }

    protected void RadAjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string cmd = e.Argument;

        if ( cmd == "InsertContact" )
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                // An empty optional box is passed as null rather than as an empty string, which
                // mirrors LoadContact turning DBNull back into an empty box.
                string user1 = ( TextBox1.Text != "" ? TextBox1.Text : null );
                string user2 = ( TextBox2.Text != "" ? TextBox2.Text : null );
                string user3 = ( TextBox3.Text != "" ? TextBox3.Text : null );
                string user4 = ( TextBox4.Text != "" ? TextBox4.Text : null );
                string user5 = ( TextBox5.Text != "" ? TextBox5.Text : null );

                if ( _mode != "" && _mode == "edit" )
                {
                    // Edit mode identifies the row by _contact; the insert branch uses _addrBook
                    // instead, to say which book the new contact joins.
                    TORVINIA.Mailer.StgBase.Tmsp.ContactUpdate(conn, null, _contact, ContactNameTextBox.Text,
                        ContactEmailTextBox.Text, (UseContactCheckBox.Checked ? 1 : 0), user1, user2, user3, user4, user5);
                }
                else
                {
                    TORVINIA.Mailer.StgBase.Tmsp.ContactInsert(conn, null, _addrBook, ContactNameTextBox.Text,
                        ContactEmailTextBox.Text, (UseContactCheckBox.Checked ? 1 : 0), user1, user2, user3, user4, user5);
                }
            }
            finally
            {
                // The connection is closed even when the save throws; the exception itself is not
                // caught here.
                conn.Close();
            }
        }
    }

    private void LoadContact(int contact)
    {
        using ( SqlConnection conn = new SqlConnection(GlobalConfig.ConnString) )
        {
            DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.ContactSelectById(conn, contact);

            if ( ds.Tables[0].Rows.Count > 0 )
            {
                DataRow dr = ds.Tables[0].Rows[0];

                // c_subscribe is cast straight to int, so a DBNull value would throw
                // InvalidCastException; only the value 1 checks the box.
                UseContactCheckBox.Checked =    ((int)dr["c_subscribe"] == 1);
                ContactNameTextBox.Text =       dr["c_name"] as string;
                ContactEmailTextBox.Text =      dr["c_email"] as string;
                // The five user columns may be DBNull, which becomes an empty box.
                TextBox1.Text =                 ( dr["c_usrcol01"] is DBNull ) ? "" : dr["c_usrcol01"] as string;
                TextBox2.Text =                 ( dr["c_usrcol02"] is DBNull ) ? "" : dr["c_usrcol02"] as string;
                TextBox3.Text =                 ( dr["c_usrcol03"] is DBNull ) ? "" : dr["c_usrcol03"] as string;
                TextBox4.Text =                 ( dr["c_usrcol04"] is DBNull ) ? "" : dr["c_usrcol04"] as string;
                TextBox5.Text =                 ( dr["c_usrcol05"] is DBNull ) ? "" : dr["c_usrcol05"] as string;
            }
        }
    }
}
