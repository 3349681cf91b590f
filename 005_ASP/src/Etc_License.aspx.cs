/*
 * Lists the installed license keys for system administrators and activates new keys entered in a
 * Telerik RadGrid. NeedDataSource reads the maintenance key and the user license key from the
 * global configuration and builds one grid row for each key of 21 characters. ItemCommand handles
 * the insert form: it tries the key first as a user license, then as a maintenance key, stores it,
 * and signals the services to reload. Activation errors are kept in two page fields during the
 * request, and ItemDataBound copies them into the grid's command item label.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Threading;
using System.Data.SqlClient;
using System.Media;
using System.Web.Profile;
using System.Web.UI.WebControls;
using Telerik.Web.UI;

using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.StgBase;

public partial class Etc_License : System.Web.UI.Page
{
    #region Property for StrongTypeDataSource Access
    protected new DefaultProfile Profile
    {
        get { return Context.Profile as DefaultProfile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return this.Context.ApplicationInstance as ASP.global_asax; }
    }
    #endregion

    #region Language Settings
    /// <summary>
    /// Uses the before all page load activities event to set the culture info of the UI thread.
    /// </summary>
    protected override void InitializeCulture()
    {
        // Sets the request culture from the user's language before any control loads, so resource
        // strings and ToShortDateString follow it.
        string LanguageToUse = WebUser.CurrentUser.UiLanguage;

        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(LanguageToUse);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(LanguageToUse);
        base.InitializeCulture();
    }
    #endregion


    ////
    // -----------------------------------
    //		'$Event
    // -----------------------------------
    ////
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
        }

    }

    #region Event Handlers for LicenseGrid Control
    protected void LicenseGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        // For non-administrators no DataSource is assigned, so the grid shows nothing.
        if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
        {
            return;
        }

        // All columns are untyped strings; dates, counts and placeholders such as "-" are all
        // stored as text.
        DataTable tb = new DataTable();
        tb.Columns.Add("lic_id");
        tb.Columns.Add("lic_key");
        tb.Columns.Add("lic_type");
        tb.Columns.Add("lic_count");
        tb.Columns.Add("lic_date");
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        // No catch: a database or parsing exception still reaches the caller, but only after the
        // finally has closed the connection.
        try
        {
            conn.Open();
            // Maintenance License
            License.MaintenanceLicenseInfo maintInfo = null;
            License lic = new License("");
            string maintKey;
            Mcsp.McGlobalConfigGetValue(conn, "MaintenanceKey", out maintKey);

            // Only a 21-character key gets a row; any other length, including empty, is left out
            // of the grid.
            if (maintKey.Length == 21)
            {
                // Domain Seat License
                DataRow row = tb.NewRow();
                row["lic_id"] = "0";
                // The key is shown in three groups of 7, for example "AAAAAAABBBBBBBCCCCCCC"
                // becomes "AAAAAAA-BBBBBBB-CCCCCCC".
                row["lic_key"] = string.Format("{0}-{1}-{2}", maintKey.Substring(0, 7), maintKey.Substring(7, 7), maintKey.Substring(14));
                maintInfo = lic.GetMaintenanceLicenseInfo(maintKey);
                if (maintInfo.Valid)
                {
                    row["lic_type"] = maintInfo.LicenseName;
                    row["lic_count"] = "-";
                    row["lic_date"] = maintInfo.ExpireDate.ToShortDateString();
                }
                else
                {
                    row["lic_type"] = Resources.McRes.LicenseInvalid;
                    row["lic_count"] = "-";
                    row["lic_date"] = Resources.McRes.LicenseExpired;
                }
                tb.Rows.Add(row);
            }

            // User License
            string key;
            Mcsp.McGlobalConfigGetValue(conn, "LicenseKey", out key);
            if (key.Length == 21)
            {
                // User License
                DataRow row = tb.NewRow();
                row["lic_id"] = "1";
                row["lic_key"] = string.Format("{0}-{1}-{2}", key.Substring(0, 7), key.Substring(7, 7), key.Substring(14));
                License.LicenseInfo info = lic.GetLicenseInfo(key);
                if (info.Valid)
                {
                    if (info.LicenseName == "User Permanent")
                    {
                        row["lic_type"] = info.LicenseName;
                        row["lic_count"] = info.PermitCount.ToString();
                        row["lic_date"] = Resources.McRes.LicenseNoExpired;
                    }
                    else if (info.LicenseName == "User Lease")
                    {
                        row["lic_type"] = info.LicenseName;
                        row["lic_count"] = info.PermitCount.ToString();
                        // A lease shows the expiry date of the maintenance license, which is set
                        // only if a 21-character maintenance key was read above; otherwise it
                        // shows the expired text.
                        row["lic_date"] = maintInfo != null ? maintInfo.ExpireDate.ToShortDateString() : Resources.McRes.LicenseExpired;
                    }
                    else if (info.LicenseName == "Free")
                    {
                        row["lic_type"] = info.LicenseName;
                        row["lic_count"] = info.PermitCount.ToString();
                        row["lic_date"] = Resources.McRes.LicenseNoExpired;
                    }
                    else if (info.LicenseName == "Express")
                    {
                        row["lic_type"] = info.LicenseName;
                        row["lic_count"] = info.PermitCount.ToString();
                        row["lic_date"] = Resources.McRes.LicenseNoExpired;
                    }
                    else
                    {
                        // Any other license name takes its expiry from the first global settings
                        // row, showing the expired text when ExpireDate is NULL.
                        DataSet ds = Mcsp.McGlobalSelectAll(conn);
                        DataRow trialRow = ds.Tables[0].Rows[0];
                        string expdate = McspUtil.IsNull(trialRow["ExpireDate"]) ? Resources.McRes.LicenseExpired :
                            ((DateTime)trialRow["ExpireDate"]).ToShortDateString();

                        row["lic_type"] = info.LicenseName;
                        row["lic_count"] = info.PermitCount.ToString();
                        row["lic_date"] = expdate;
                    }
                }
                else
                {
                    row["lic_type"] = Resources.McRes.LicenseInvalid;
                    row["lic_count"] = "0";
                    row["lic_date"] = Resources.McRes.LicenseExpired;
                }
                tb.Rows.Add(row);
            }
        }
        finally
        {
            conn.Close();
        }

        LicenseGrid.DataSource = tb;
    }

    protected void LicenseGrid_ItemCommand(object source, GridCommandEventArgs e)
    {
        if (e.CommandName == RadGrid.PerformInsertCommandName && e.Item is GridEditFormItem)
        {
            GridEditFormItem item = e.Item as GridEditFormItem;
            TextBox serialEditBox = item.FindControl("LicKeyTextBox") as TextBox;
            // Uppercasing and removing dashes turns the 7-7-7 form shown in the grid back into the
            // 21-character form that is stored.
            string serial = serialEditBox.Text.ToUpper();
            serial = serial.Replace("-", "");

            License lic = new License(GlobalConfig.ConnString);
            License.LicenseInfo info = lic.GetLicenseInfo(serial);
            if (info.Valid)
            {
                int error = 0;
                // Free and Express keys go through FreeActivation; every other valid user key goes
                // through Activation, and both receive the main version.
                if (info.LicenseName == "Free" || info.LicenseName== "Express")
                    error = lic.FreeActivation(serial, GlobalConfig.MainVersion);
                else
                    error = lic.Activation(serial, GlobalConfig.MainVersion);

                // 1 means success and the key is saved, 0 means an invalid license, 2 means the
                // activation server failed; any other code sets no error message.
                switch (error)
                {
                    case 1:
                        UpdateLicenseKey(serial);
                        RequestToReloadService();
                        break;
                    case 0:
                        _licenseErrorMsg = Resources.ErrorMsg.InvalidLicense;
                        _licenseError = true;
                        break;
                    case 2:
                        _licenseErrorMsg = Resources.ErrorMsg.ActivationServerFail;
                        _licenseError = true;
                        break;
                }
            }
            else
            {
                // A key that is not a valid user license is tried as a maintenance key, which is
                // saved without an activation call.
                License.MaintenanceLicenseInfo maintInfo = lic.GetMaintenanceLicenseInfo(serial);
                if (maintInfo.Valid)
                {
                    UpdateMaintenanceKey(serial);
                    RequestToReloadService();
                }
                else
                {
                    _licenseErrorMsg = Resources.ErrorMsg.InvalidLicense;
                    _licenseError = true;
                }
            }

        }
    }

    /// <summary>
    /// These fields live only for the current request, so the error appears only when the grid
    /// binds after ItemCommand in the same postback.
    /// </summary>
    private bool _licenseError = false;
    private string _licenseErrorMsg = null;
    protected void LicenseGrid_ItemDataBound(object sender, GridItemEventArgs e)
    {
        if (e.Item is GridCommandItem)
        {
            GridCommandItem commandItem = e.Item as GridCommandItem;
            Label errorLabel = commandItem.FindControl("ErrorLabel") as Label;
            // With no error, the text stays null and the label is hidden.
            errorLabel.Text = _licenseErrorMsg;
            errorLabel.Visible = _licenseError;
        }
    }
    #endregion


    #region Entry just doing at this page

    /// <summary>
    /// License Key info change.
    /// </summary>
    private void UpdateLicenseKey(string licKey)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();
            Mcsp.McGlobalConfigUpdate(conn, "LicenseKey", licKey);
        }
        catch (SqlException se)
        {
            Debug.WriteLine(se.ToString());
        }
        finally
        {
            conn.Close();
        }
    }

    public void UpdateMaintenanceKey(string licKey)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();
            Mcsp.McGlobalConfigUpdate(conn, "MaintenanceKey", licKey);
        }
        catch (SqlException se)
        {
            Debug.WriteLine(se.ToString());
        }
        finally
        {
            conn.Close();
        }
    }

    /// <summary>
    /// 서비스에 라이선스 변경을 알림
    /// </summary>
    private void RequestToReloadService()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();
            // Sets the reload request flag, sets the notify setting to "true", and raises the
            // change counter, all before the event is signalled.
            Mcsp.McSmtprSetReqFlag(conn);

            // Set a Noti to Control Pnl for Notification Svr.
            Mcsp.McGlobalConfigUpdate(conn, "ServicAvHostNotify", "true");
            string mjver;
            Mcsp.McGlobalConfigGetValue(conn, "MajCurrentChange", out mjver);
            // The counter is stored as text, so "7" is written back as "8"; a value that is not a
            // number throws, and the finally still closes the connection.
            int new_mjver = int.Parse(mjver) + 1;
            Mcsp.McGlobalConfigUpdate(conn, "MajCurrentChange", new_mjver.ToString());
            try
            {
                // Wakes up whatever process is waiting on this global named event; if the event
                // does not exist, the exception is ignored and the database flags remain the only
                // notice.
                EventWaitHandle hwait = EventWaitHandle.OpenExisting("Global\\mc7_smtpr_optionchange");
                hwait.Set();
            }
            catch
            {
            }

        }
        finally
        {
            conn.Close();
        }
    }
    #endregion
}
