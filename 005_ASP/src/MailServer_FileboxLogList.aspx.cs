/*
 * Shows a paged, filtered list of filebox log entries. The first request fills in default dates,
 * the domain list and the page size. Later, Apply resets the grid to its first page and asks it to
 * rebind. On every rebind, NeedDataSource turns the current filter controls into a WHERE fragment
 * and asks Mcsp for one page of rows plus the total row count. The grid uses that total for its
 * pager.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using TORVINIA.MailCarrier.StgBase;
using Telerik.Web.UI;

public class MailServer_FileboxLogList : System.Web.UI.Page, IRequiresSessionState
{
    protected RadScriptManager RadScriptManager1;
    protected System.Web.UI.WebControls.Image Image2;
    protected Localize Localize1;
    protected System.Web.UI.WebControls.Image Image1;
    protected Localize Localize2;
    protected Help_HelpLinkButtonControl HelpLinkButtonControl1;
    protected Localize Localize3;
    protected RadDatePicker BeginDatePicker;
    protected RadDatePicker EndDatePicker;
    protected Localize Localize4;
    protected TextBox ClientipTextBox;
    protected Localize Localize5;
    protected TextBox OwnerTextBox;
    protected Localize Localize6;
    protected DropDownList DomainList;
    protected Localize Localize7;
    protected TextBox PageTextBox;
    protected RangeValidator RangeValidator1;
    protected RadButton ApplyButton;
    protected RadGrid LogGrid;
    protected RadAjaxManager RadAjaxManager1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// The culture must be set before base.InitializeCulture runs. CreateSpecificCulture gives the
    /// formatting culture even when the user's language is a neutral name, and the UI culture
    /// selects localized resources.
    /// </summary>
    protected override void InitializeCulture()
    {
        String selectedLanguage = WebUser.CurrentUser.UiLanguage;

        Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(selectedLanguage);
        Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(selectedLanguage);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Defaults are only set on the first request, so posted filter values are not overwritten
        // on postbacks.
        if (!IsPostBack)
        {
            BeginDatePicker.SelectedDate = DateTime.Today.AddDays(-7);
            EndDatePicker.SelectedDate = DateTime.Today;

            SqlConnection sconn = new SqlConnection(GlobalConfig.ConnString);
            DataSet ds = Mcsp.McDomainSelectAll(sconn);
            // Each domain is listed with its name as the text and its id as the value, and the id
            // is what the filter compares with fl_domain. The "all" entry tested in NeedDataSource
            // is not added here.
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                string domain = (string) dr["dm_name"];
                string domainValue = dr["dm_id"].ToString();

                DomainList.Items.Add(new ListItem(domain, domainValue));
            }

            PageTextBox.Text = AppSetting.GridDefaultPageSize.ToString();
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // Going back to page 0 keeps a narrower filter from leaving the grid on a page index past
        // its new last page.
        LogGrid.CurrentPageIndex = 0;
        LogGrid.Rebind();
    }

    protected void LogGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection sconn = new SqlConnection(GlobalConfig.ConnString);
        // A date picker left empty falls back to the current moment.
        DateTime sd = BeginDatePicker.SelectedDate ?? DateTime.Now;
        DateTime ed = EndDatePicker.SelectedDate ?? DateTime.Now;

        // Adding one day to the end date makes it inclusive: an end date of the 9th produces
        // fl_time < the 10th, so every entry on the 9th matches. The invariant culture keeps the
        // digits in yyyyMMdd form whatever the UI language is.
        string searchWhere = String.Format(System.Globalization.CultureInfo.InvariantCulture, "fl_time >= '{0:yyyyMMdd}' AND fl_time < '{1:yyyyMMdd}' ", sd, ed.AddDays(1));
        // Each user value has its single quotes doubled so it stays inside its quoted SQL literal.
        // The IP filter is a prefix match, and the owner filter matches anywhere in the text.
        if (DomainList.SelectedValue != "all")
            searchWhere += String.Format("AND fl_domain = '{0}' ", DomainList.SelectedValue.Replace("'", "''"));
        if (ClientipTextBox.Text != "")
            searchWhere += String.Format("AND fl_ip LIKE '{0}%' ", ClientipTextBox.Text.Replace("'", "''"));
        if (OwnerTextBox.Text != "")
            searchWhere += String.Format("AND fl_owner LIKE '%{0}%' ", OwnerTextBox.Text.Replace("'", "''"));

        int nPage = LogGrid.CurrentPageIndex;
        LogGrid.PageSize = WebParam.GetIntValue(PageTextBox.Text, 3);

        // The first result table holds the total row count, which drives VirtualItemCount for
        // paging. The second table holds only the rows of the requested page.
        DataSet ds = Mcsp.McFileboxLogSelectPage(sconn, nPage, LogGrid.MasterTableView.PageSize, searchWhere);
        LogGrid.MasterTableView.VirtualItemCount = (int) ds.Tables[0].Rows[0][0];
        LogGrid.DataSource = ds.Tables[1];
    }
}
