/*
 * Edits an approval line held as XML in session state. On the first request the XML is wrapped in
 * an ApvLineManager, which is kept in ViewState so later postbacks work on the same object. The
 * grid binds to the manager's data. Buttons and client AJAX requests change the manager and then
 * rebind the grid. OK turns the manager back into XML, passes it to a client function and writes
 * it back to session.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.WebSDK.Approval;
using Telerik.Web.UI;

public partial class Domain_Approval_AppLineEdit : System.Web.UI.Page
{
    /// <summary>
    /// Only used on the first request, to build the manager from the session XML.
    /// </summary>
    private string _apvLineXml;
    private string _domainId;

    /// <summary>
    /// Every event handler relies on Page_Load having set this field, because Page_Load runs before
    /// postback control events.
    /// </summary>
    private ApvLineManager _apvLineManager;


    /// <summary>
    /// Takes the thread culture from the current user's UI language. CreateSpecificCulture turns a
    /// neutral name into a specific culture, so dates and numbers can be formatted.
    /// </summary>
    protected override void InitializeCulture()
    {
        var userlanguage = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture =
            System.Globalization.CultureInfo.CreateSpecificCulture(userlanguage);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(userlanguage);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The domain is read on every request because the person dialog script on each row needs
        // it.
        _domainId = WebParam.GetStrParamValue("domain");
        if (IsPostBack == false)
        {
            _apvLineXml = (string)Session["ApvLineXml"];
            _apvLineManager = new ApvLineManager(_apvLineXml);
            ViewState["ApvLineManager"] = _apvLineManager;
        }
        else
        {
            // Control events on postbacks change this restored object, so the changes last only as
            // long as ViewState is posted back.
            _apvLineManager = (ApvLineManager)ViewState["ApvLineManager"];
        }
    }

    protected void ApvLineGrid_NeedDataSource(object sender, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        ApvLineGrid.DataSource = _apvLineManager.ApvLineData;
    }

    protected void ApvLineGrid_ItemDataBound(object sender, GridItemEventArgs e)
    {
        if (e.Item is GridDataItem)
        {
            var item = e.Item as GridDataItem;
            var apvPerson = (ApvLinePerson)item.DataItem;
            // In a grid button column, the button is the cell's first control.
            var personButton = ((Button)((GridEditableItem)item)["AddPerson"].Controls[0]);
            var captionButton = ((Button)((GridEditableItem)item)["AddCaption"].Controls[0]);

            // Step 1 rows lose the add-person and delete buttons. The check compares the rendered
            // cell text, not the data item.
            if (((GridEditableItem)item)["StepNo"].Text == "1")
            {
                personButton.Visible = false;
                ((Button)((GridEditableItem)item)["Delete"].Controls[0]).Visible = false;
            }

            personButton.Attributes.Add("onclick", "return OpenPersonSelectDialog('" + apvPerson.Key + "','" + HttpUtility.JavaScriptStringEncode(_domainId) + "');");
            captionButton.Attributes.Add("onclick", "return OpenCaptionDialog('" + apvPerson.Key + "');");

            // APV rights are shown in bold. VIEW and ONEWAY are indented 30px, so they look nested
            // under approvers.
            if (apvPerson.AppRight == ApprovalPerson.AppRights.APV)
                ((GridEditableItem)item)["AppRightName"].Font.Bold = true;
            else if (apvPerson.AppRight == ApprovalPerson.AppRights.VIEW ||
                apvPerson.AppRight == ApprovalPerson.AppRights.ONEWAY)
                ((GridEditableItem)item)["AppRightName"].Style["padding-left"] = "30px";

            (item as WebControl).CssClass = (apvPerson.StepNo % 2 == 1) ? "rgRow" : "rgAltRow";
        }
    }

    protected void ApvLineGrid_DeleteCommand(object sender, GridCommandEventArgs e)
    {
        var rowIndex = e.Item.ItemIndex;
        // This works only if the grid declares Key as a data key name holding a Guid.
        var key = (Guid)((Hashtable)e.Item.OwnerTableView.DataKeyValues[rowIndex])["Key"];
        _apvLineManager.Remove(key);
    }

    protected void AddApvLineButton_Click(object sender, EventArgs e)
    {
        _apvLineManager.AddApvLine();
        // Rebind raises NeedDataSource, so the grid shows the manager's current data.
        ApvLineGrid.Rebind();
    }

    protected void DelApvLineButton_Click(object sender, EventArgs e)
    {
        _apvLineManager.DeleteApvLine();
        ApvLineGrid.Rebind();
    }

    protected void AddApvPersonButton_Click(object sender, EventArgs e)
    {
        // The combo value must be the enum's integer value. An empty step box makes .Value throw.
        var appRight = (ApprovalPerson.AppRights)int.Parse(RightsComboBox.SelectedValue);
        _apvLineManager.AddPerson((int)StepNoTextBox.Value.Value, appRight);
        ApvLineGrid.Rebind();
    }

    protected void OKButton_Click(object sender, EventArgs e)
    {
        string xml = _apvLineManager.GetXml();
        // The XML is escaped so it can sit inside a JavaScript string literal.
        ScriptManager.RegisterClientScriptBlock(Page, GetType(), "ApvLineDataCreated",
            String.Format("ApvLineDataCreated('{0}');", HttpUtility.JavaScriptStringEncode(xml)), true);
        Session["ApvLineXml"] = xml;
    }

    protected void RadAjaxPanel1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        // The argument looks like "SetCaption|key|caption" or
        // "SetPerson|key|name|department|duid". Other event types are ignored. A '|' inside a
        // value would shift the fields.
        var args = e.Argument.Split('|');
        string eventType = args[0];
        switch (eventType)
        {
            case "SetCaption":
                SetCaption(args[1], args[2]);
                break;
            case "SetPerson":
                SetPerson(args[1], args[2], args[3], args[4]);
                break;
        }
    }

    private void SetCaption(string key, string caption)
    {
        _apvLineManager.SetName(key, caption);
        ApvLineGrid.Rebind();
    }

    private void SetPerson(string key, string name, string department, string duid)
    {
        _apvLineManager.SetPerson(key, name, department, duid);
        ApvLineGrid.Rebind();
    }
}
