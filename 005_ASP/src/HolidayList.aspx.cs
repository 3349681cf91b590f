/*
 * Admin page that lists a domain's holidays in a RadGrid and lets an administrator add, delete or
 * bulk-load them. The grid pulls its rows through HolidayGrid_NeedDataSource, and
 * HolidayGrid_ItemCommand handles the insert form, delete and the "AddKoHoliday" command. Both
 * handlers refuse a domain admin whose domain differs from the "domain" query parameter. Type 1
 * holidays recur every year on a month and day, lunar or Gregorian, and are stored with year 0;
 * type 2 holidays fall on one year, month and day and are stored with lunar 0. Reads and inserts
 * use the "ko" culture.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Xml;
using Telerik.Web.UI;

using TORVINIA.MailCarrier.StgBase;

public partial class Domain_Calendar_HolidayList : System.Web.UI.Page
{
    /// <summary>
    /// Read from the query string on every request in Page_Load, before the grid events that use
    /// it.
    /// </summary>
    protected Guid _domainId;

	protected new System.Web.Profile.DefaultProfile Profile
	{
		get	{ return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
	}
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)(this.Context.ApplicationInstance);
        }
    }

    /// <summary>
    /// Applies the admin's language both to formatting and to the resource text that
    /// GetLocalResourceObject returns in GetDate.
    /// </summary>
    protected override void InitializeCulture()
    {
        string lan = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lan);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lan);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _domainId = WebParam.GetGuidParamValue("domain");
    }

    protected void HolidayGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        WebUser.AdminInfo ai = WebUser.CurrentUser;
        // Only domain admins are limited; on a mismatch no data source is set.
        if ((ai.GroupType == Mcsp.AccessGroupType.DomainAdmin) && (ai.DmId != _domainId))
            return;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet holidayList = Mcsp.McHolidaySelectByCulture(conn, _domainId, "ko");

        HolidayGrid.DataSource = holidayList;
    }

    protected void HolidayGrid_ItemCommand(object source, GridCommandEventArgs e)
    {
        WebUser.AdminInfo ai = WebUser.CurrentUser;
        if ((ai.GroupType == Mcsp.AccessGroupType.DomainAdmin) && (ai.DmId != _domainId))
            return;
        if (e.CommandName == RadGrid.PerformInsertCommandName)
        {
            // Only the edit form item holds the fields read below, so any other item type is
            // ignored.
            if (!(e.Item is GridEditFormItem))
            {
                return;
            }
            GridEditFormItem item = e.Item as GridEditFormItem;
            RadioButton r1 = item.FindControl("HTypeButton1") as RadioButton;
            // The first radio button selects a recurring holiday; otherwise the year, month and
            // day fields give a single dated holiday.
            if (r1.Checked)
            {
                RadComboBox lunar = item.FindControl("LunarComboBox") as RadComboBox;
                RadComboBox month = item.FindControl("MonthComboBox1") as RadComboBox;
                RadComboBox day = item.FindControl("DayComboBox1") as RadComboBox;
                TextBox name = item.FindControl("NameTextBox") as TextBox;
                CheckBox dayoff = item.FindControl("DayOffCheckBox") as CheckBox;
                // The lunar flag comes from the selected value, month and day from the item text;
                // e.g. value "1" with items "8" and "15" gives l=1, m=8, d=15.
                int l = int.Parse(lunar.SelectedValue); int m = int.Parse(month.SelectedItem.Text); int d = int.Parse(day.SelectedItem.Text);
                string n = name.Text;
                if (!InsertHoliday(l, m, d, n, (dayoff.Checked ? 1 : 0)))
                    ShowInsertError(e);
            }
            else
            {
                RadComboBox year = item.FindControl("YearComboBox") as RadComboBox;
                RadComboBox month = item.FindControl("MonthComboBox2") as RadComboBox;
                RadComboBox day = item.FindControl("DayComboBox2") as RadComboBox;
                TextBox name = item.FindControl("NameTextBox") as TextBox;
                CheckBox dayoff = item.FindControl("DayOffCheckBox") as CheckBox;
                int y = int.Parse(year.SelectedItem.Text); int m = int.Parse(month.SelectedItem.Text); int d = int.Parse(day.SelectedItem.Text);
                string n = name.Text;
                if (!InsertHoliday2(y, m, d, n, (dayoff.Checked ? 1 : 0)))
                    ShowInsertError(e);
            }
        }
        else if (e.CommandName == "Delete")
        {
            int index = e.Item.ItemIndex;
            // The grid's data key "h_id" for the clicked row's index identifies the holiday to
            // delete.
            Guid hid = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[index])["h_id"];
            hid = DeleteHoliday(hid);
        }
        else if (e.CommandName == "AddKoHoliday")
        {
            AddHolidayFromXml("holiday.ko.xml");
            // Rebind makes the grid raise NeedDataSource again so the added rows show.
            HolidayGrid.Rebind();
        }
    }

    /// <summary>Keeps the form open and tells that the holiday was not added.</summary>
    private void ShowInsertError(GridCommandEventArgs e)
    {
        e.Canceled = true;
        // JavaScriptStringEncode escapes quotes in the message so it stays inside the
        // single-quoted alert literal.
        ClientScript.RegisterStartupScript(GetType(), "InsertFail", "alert('" + HttpUtility.JavaScriptStringEncode(Resources.ErrorMsg.HolidayInsertFail) + "');", true);
    }

    /// <summary>False where the database refuses it (a day the domain has already).</summary>
    private bool InsertHoliday(int lunar, int month, int day, string name, int dayoff)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            // Type 1 with year 0; only SqlException becomes false, so other errors still reach the
            // caller.
            Mcsp.McHolidayInsert(conn, _domainId, 1, 0, month, day, name, lunar, dayoff, "ko");
        }
        catch (SqlException) { return false; }
        finally
        {
            conn.Close();
        }
        return true;
    }

    private bool InsertHoliday2(int year, int month, int day, string name, int dayoff)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            // Type 2 with the given year and lunar flag 0.
            Mcsp.McHolidayInsert(conn, _domainId, 2, year, month, day, name, 0, dayoff, "ko");
        }
        catch (SqlException) { return false; }
        finally
        {
            conn.Close();
        }
        return true;
    }

    /// <summary>
    /// No catch here: a database error propagates out of the delete command.
    /// </summary>
    private static Guid DeleteHoliday(Guid id)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();            
            Mcsp.McHolidayDelete(conn, id);
        }
        finally
        {
            conn.Close();
        }
        return id;
    }

    protected string GetDate(int hType, int lunar, int year, int month, int day)
    {
        // For type 1, e.g. lunar 1, month 8, day 15, the result is the "Lunar" resource text
        // followed by "8 - 15"; any other type gives year, month and day joined by " - ".
        if (hType == 1)
            return string.Format("{0} {1} - {2}", (lunar == 1) ? GetLocalResourceObject("Lunar").ToString() : GetLocalResourceObject("Gregorian").ToString(), month, day);
        return string.Format("{0} - {1} - {2}", year, month, day);
    }

    protected void AddHolidayFromXml(string xmlFile)
    {
        string filePath = Request.MapPath("~/App_Data/") + xmlFile;
        XmlDocument doc = new XmlDocument();
        // With no resolver, the loader does not fetch external resources, such as a DTD, that the
        // file refers to.
        doc.XmlResolver = null;
        try
        {
            doc.Load(filePath);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                // Only the exact value "true" marks a lunar day; a missing attribute counts as
                // Gregorian.
                int lunar = node.Attributes["lunar"] != null && node.Attributes["lunar"].Value == "true" ? 1 : 0;
                string date = node.Attributes["date"].Value;
                string text = node.Attributes["text"].Value;

                // The date attribute is "month/day", e.g. "3/1" gives m=3 and dd=1.
                string[] d = date.Split('/');
                int m = int.Parse(d[0]); int dd = int.Parse(d[1]);

                // Every loaded holiday is marked as a day off; a false return is ignored, so
                // loading goes on with the next entry.
                InsertHoliday(lunar, m, dd, text, 1);
            }
        }
        catch { }
    }
}
