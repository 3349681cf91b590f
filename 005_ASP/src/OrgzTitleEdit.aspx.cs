/*
 * Maintains the list of titles belonging to one organization unit in a Telerik grid: listing,
 * inserting, editing and deleting rows, plus a command that returns to the organization list page.
 * Page_Load reads the query parameters on every request before the grid events use them. The grid
 * asks NeedDataSource for rows, and ItemCommand handles each button. Insert and update failures
 * leave a message in _errorText, which ItemDataBound copies into a label in the grid's command
 * row. Domain administrators are limited to units owned by their domain.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Specialized;
using Telerik.Web.UI;
using System.Threading;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using TORVINIA.MailCarrier.StgBase;

public partial class Domain_Organization_OrgzTitleEdit : System.Web.UI.Page
{
    /// <summary>
    /// Page number from "page", "0" when absent, passed back to the organization list page.
    /// </summary>
    private string _page;
    /// <summary>
    /// Set only when an insert or update raises a SqlException.
    /// </summary>
    private string _errorText;

    protected Guid _orId;
    protected Guid _domainId;
    
	protected void Page_Load(object sender, EventArgs e)
	{
        _orId = WebParam.GetGuidParamValue("id");
        _domainId = WebParam.GetGuidParamValue("domain");
        // Kept as a string and appended unchanged to the return address.
        _page = WebParam.GetStrParamValue("page", "0");
	}

    protected override void InitializeCulture()
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;
        string lang = admin.UiLanguage;
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(lang);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
        base.InitializeCulture();
    }

    protected void TitleGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;

        // A domain administrator whose domain does not match both the "domain" parameter and the
        // unit's owner gets no data source.
        if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin && (admin.DmId != _domainId || admin.DmId != WebUtil.GetOrganizationOwnerId(_orId)))
            return;

        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McOrgzTitleSelectByOrId(cn, _orId);

        TitleGrid.DataSource = ds;
    }

    protected void TitleGrid_ItemCommand(object source, GridCommandEventArgs e)
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;
        // Only the write commands are checked here; opening the insert form, paging back and other
        // commands pass for any user.
        if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin &&
            (e.CommandName == "PerformInsert" || e.CommandName == "Update" || e.CommandName == "Delete") &&
            (admin.DmId != _domainId || admin.DmId != WebUtil.GetOrganizationOwnerId(_orId)))
            return;

        if (e.CommandName == "InitInsert")
        {
            GridButtonColumn editColumn = (GridButtonColumn)this.TitleGrid.MasterTableView.GetColumn("EditColumn");
            // The edit column is hidden while the insert form is open; later insert or other
            // commands make it visible again.
            editColumn.Visible = false;

            // Any open edit form is closed so that only the insert form stays open.
            if (this.TitleGrid.EditItems.Count > 0)
                this.TitleGrid.MasterTableView.ClearEditItems();

            // The grid's own insert is cancelled and replaced with one prefilled with an empty
            // name and view order 1.
            e.Canceled = true;

            ListDictionary dic = new ListDictionary();
            dic["ort_name"] = "";
            dic["ort_vieworder"] = "1";
            e.Item.OwnerTableView.InsertItem(dic);
        }
        else if (e.CommandName == "RebindGrid" &&
            e.Item.OwnerTableView.IsItemInserted)
        {
            // A rebind while inserting is cancelled so the insert form is not closed.
            e.Canceled = true;
        }
        else if (e.CommandName == "PerformInsert")
        {
            if (!(e.Item is GridEditFormItem)) return;

            GridEditFormItem editForm = e.Item as GridEditFormItem;
            TextBox name = editForm.FindControl("NameTextBox") as TextBox;
            RadComboBox viewOrder = editForm.FindControl("ViewOrderComboBox") as RadComboBox;
            // The view order is parsed from the selected item's text, not its value.
            InsertOrgzTitle(name.Text.Trim(), int.Parse(viewOrder.SelectedItem.Text));

            GridButtonColumn editColumn = (GridButtonColumn)this.TitleGrid.MasterTableView.GetColumn("EditColumn");
            if (editColumn.Visible == false) editColumn.Visible = true;
        }
        else if (e.CommandName == "Update")
        {
            if (!(e.Item is GridEditFormItem)) return;

            int index = e.Item.ItemIndex;
            // The row's ort_id is read from the grid's data keys at the edited row's index.
            Guid ortId = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[index])["ort_id"];

            GridEditFormItem editForm = e.Item as GridEditFormItem;
            TextBox name = editForm.FindControl("NameTextBox") as TextBox;
            RadComboBox viewOrder = editForm.FindControl("ViewOrderComboBox") as RadComboBox;
            UpdateOrgzTitle(ortId, name.Text.Trim(), int.Parse(viewOrder.SelectedItem.Text));
        }
        else if (e.CommandName == "Delete")
        {
            int index = e.Item.ItemIndex;
            Guid ortId = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[index])["ort_id"];

            DeleteOrgzTitle(ortId);
        }
        else if (e.CommandName == "GotoList")
        {
            Response.Redirect("OrganizationList.aspx?value=" + _domainId.ToString() + "&page=" + _page);
        }
        else
        {
            // Any other command, such as cancelling, brings back the edit column that the insert
            // form hid.
            GridButtonColumn editColumn = (GridButtonColumn)this.TitleGrid.MasterTableView.GetColumn("EditColumn");
            if (editColumn.Visible == false) editColumn.Visible = true;
        }
    }

    protected void TitleGrid_ItemDataBound(object sender, Telerik.Web.UI.GridItemEventArgs e)
    {
        if (e.Item is GridCommandItem)
        {
            GridCommandItem commandItem = e.Item as GridCommandItem;

            Label errorLabel = commandItem.FindControl("ErrorLabel") as Label;
            errorLabel.Text = _errorText;
            // The label is shown whenever _errorText is not the empty string.
            errorLabel.Visible = (_errorText != "");
        }
    }

    private void InsertOrgzTitle(string name, int viewOrder)
    {
        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            cn.Open();
            // The new title is attached to the unit from the "id" parameter.
            Mcsp.McOrgzTitleInsert(cn, null, _orId, name, viewOrder);
        }
        catch (SqlException)
        {
            // A SqlException is turned into the localized "Error01" message rather than an error
            // page.
            _errorText = GetLocalResourceObject("Error01").ToString();
        }
        finally
        {
            cn.Close();
        }
    }

    private void DeleteOrgzTitle(Guid ortId)
    {
        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            cn.Open();
            // No error text is set here; an exception leaves the method once the connection is
            // closed.
            Mcsp.McOrgzTitleDelete(cn, null, ortId);
        }
        finally
        {
            cn.Close();
        }
    }

    private void UpdateOrgzTitle(Guid ortId, string name, int viewOrder)
    {
        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            cn.Open();
            Mcsp.McOrgzTitleUpdate(cn, null, ortId, name, viewOrder);
        }
        catch (SqlException)
        {
            // Same handling as insert: the localized "Error01" message is shown in the grid's
            // label.
            _errorText = GetLocalResourceObject("Error01").ToString();
        }
        finally
        {
            cn.Close();
        }
    }
}
