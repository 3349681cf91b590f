/*
 * Shows the state of a fixed set of mail-related Windows services on a remote host and lets an
 * administrator start or stop them through the Win32Service wrapper, whose failures surface as
 * ManagementException. Connection details come from the domain, host and account text boxes plus a
 * password held in session. Until a password has been applied, the grid is filled with an empty
 * service table and no remote query is made. Apply stores the password and rebinds the grid. Each
 * row button carries a command name derived from the service state, and SvcControlButton_Command
 * routes that command to ControlService. The state-mapping helpers supply the image, command and
 * text for each row.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Threading;
using System.Data;
using System.Management;
using TORVINIA.MailCarrier.StgBase;
using Telerik.Web.UI;

public partial class MailServer_ServiceList : System.Web.UI.Page
{
    /// <summary>
    /// UI 언어에 따라 동적으로 culture 설정
    /// </summary>
    protected override void InitializeCulture()
    {
        string language;

        language = WebUser.CurrentUser.UiLanguage;

        System.Threading.Thread.CurrentThread.CurrentCulture =
            System.Globalization.CultureInfo.CreateSpecificCulture(language);

        System.Threading.Thread.CurrentThread.CurrentUICulture =
            new System.Globalization.CultureInfo(language);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, System.EventArgs e)
    {
        if (!this.IsPostBack)
        {
            // ApplyButton is disabled for users other than SystemAdmin, so they cannot store a
            // password and the grid shows only the empty table.
            if (WebUser.CurrentUser.GroupType != Mcsp.AccessGroupType.SystemAdmin)
                ApplyButton.Enabled = false;

            // Every fresh GET clears the stored password, so a new visit must enter it again
            // before any services are queried.
            Session["wmi_password"] = "";
        }
    }
    protected void ServiceGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        Win32Service service = new Win32Service(DomainTextBox.Text, HostTextBox.Text, AccountTextBox.Text, (string)Session["wmi_password"]);

        if ((string)Session["wmi_password"] == "")
        {
            // An empty password skips the remote call entirely.
            ServiceGrid.DataSource = service.GetEmptyServices();
        }
        else
        {
            try
            {
                DataTable serviceTable = service.GetServices();
                // The row filter keeps only the seven listed service names and sorts the rows by
                // Name.
                DataView fview = new DataView(serviceTable,
                    "Name in ('mce7smtps', 'mce7avhost', 'mce7pop3', 'mce7smtpr', 'mce7imap', 'mce7mangr', 'OpenLDAP-slapd')",
                    "Name", DataViewRowState.CurrentRows);
                ServiceGrid.DataSource = fview;
            }
            catch (ManagementException me)
            {
                // The error code is appended in parentheses, and the empty table keeps the grid
                // bindable after a failure.
                ErrorLabel.Text = me.Message + "(" + me.ErrorCode + ")";
                ServiceGrid.DataSource = service.GetEmptyServices();
            }
            catch (Exception ex)
            {
                ErrorLabel.Text = ex.Message;
                ServiceGrid.DataSource = service.GetEmptyServices();
            }
        }
    }
    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        // A blank box keeps the previously stored password, so the host or account can be changed
        // without typing it again.
        if (PasswdTextBox.Text != "")
            Session["wmi_password"] = PasswdTextBox.Text;

        ErrorLabel.Text = "";
        ServiceGrid.Rebind();
    }
    protected void SvcControlButton_Command(object sender, CommandEventArgs e)
    {
        string serviceName = e.CommandArgument.ToString();

        // Any other command name, such as the "None" returned by GetCommandName, is ignored.
        switch (e.CommandName)
        {
            case "Start":
                ControlService(serviceName,true);
                break;
            case "Stop":
                ControlService(serviceName,false);
                break;
        }
    }
    protected void ControlService(string serviceName,bool start)
    {
        Win32Service service = new Win32Service(DomainTextBox.Text, HostTextBox.Text, AccountTextBox.Text, (string)Session["wmi_password"]);
        try
        {
            int result = service.ControlServices(serviceName,start);

            // The grid is refreshed after a three-second wait only when the call returns 0; any
            // other result leaves the grid and the error label unchanged.
            if (result == 0)
            {
                System.Threading.Thread.Sleep(3000);
                ServiceGrid.DataBind();
            }
        }
        catch (ManagementException me)
        {
            ErrorLabel.Text = me.Message + "(" + me.ErrorCode + ")";
        }
        catch (Exception ex)
        {
            ErrorLabel.Text = ex.Message;
        }
    }
    protected string GetImageUrl(string state)
    {
        // "Stopped" shows the start icon and "Running" shows the stop icon; every other state,
        // such as a pending one, gets the disabled icon.
        switch (state)
        {
            case "Stopped":
                return "../Images/MailServer/Start.gif";
            case "Running":
                return "../Images/MailServer/Stop.gif";
            default:
                return "../Images/MailServer/StopDisable.gif";
        }
    }
    protected string GetCommandName(string state)
    {
        string retVal = "None";
        // The mapping matches GetImageUrl, and unknown states give "None", which
        // SvcControlButton_Command ignores.
        switch (state)
        {
            case "Stopped":
                retVal = "Start";
                break;
            case "Running":
                retVal = "Stop";
                break;
        }
        return retVal;
    }
    protected string GetCommandText(string state)
    {
        string retVal = "";
        // Unknown states give empty button text.
        switch (state)
        {
            case "Stopped":
                retVal = Resources.McRes.ServiceStart;
                break;
            case "Running":
                retVal = Resources.McRes.ServiceStop;
                break;
        }
        return retVal;
    }
}
