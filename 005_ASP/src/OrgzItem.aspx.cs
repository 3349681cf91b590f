/*
 * Edits one organization entry's name, title and view order. The first load fills a title combo
 * box from the titles defined for the "orid" unit, plus an "Unspecified" choice, and preselects
 * the entry's current values. OK checks access again and saves all three fields.
 */
using System;
using Telerik.Web.UI;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI;
using System.Threading;
using System.Globalization;
using System.Data.SqlTypes;
using TORVINIA.MailCarrier.StgBase;

public partial class Domain_Organization_OrgzItem : System.Web.UI.Page
{
	protected void Page_Load(object sender, EventArgs e)
	{
        if (IsPostBack == false)
        {
            WebUser.AdminInfo admin = WebUser.CurrentUser;
            // A domain administrator may open the entry only if their domain owns the organization
            // given by "id".
            if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin && admin.DmId != WebUtil.GetOrgzOwnerId(WebParam.GetGuidParamValue("id")))
                return;

            SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
            Guid orId = WebParam.GetGuidParamValue("orid");
            DataSet ds = Mcsp.McOrgzTitleSelectByOrId(cn, orId);

            foreach (DataRow row in ds.Tables[0].Rows)
                TitleComboBox.Items.Add(new RadComboBoxItem((string)row["ort_name"], row["ort_id"].ToString()));
            // The "Unspecified" choice carries Guid.Empty, so a null title on the record selects
            // it and saving it stores Guid.Empty.
            TitleComboBox.Items.Add(new RadComboBoxItem(GetLocalResourceObject("Unspecified").ToString(), Guid.Empty.ToString()));

            Guid orzId = WebParam.GetGuidParamValue("id");
            ds = Mcsp.McOrganizationSelectById2(cn, orzId);
            if (ds.Tables[0].Rows.Count == 1)
            {
                DataRow row = ds.Tables[0].Rows[0];
                NameTextBox.Text = (string)row["orz_name"];
                TitleComboBox.SelectedValue = McspUtil.IsNull(row["ort_id"], Guid.Empty).ToString();
                // A null view order shows as 0.
                int viewOrder = McspUtil.IsNull(row["orz_vieworder"], 0);
                ViewOrderTextBox.Value = viewOrder;
            }
        }
    }

    protected override void InitializeCulture()
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;
        string lang = admin.UiLanguage;
        // CreateSpecificCulture turns a neutral language such as "en" into a specific culture
        // usable for formatting; the UI culture picks the localized resources read by
        // GetLocalResourceObject.
        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(lang);
        Thread.CurrentThread.CurrentUICulture = new CultureInfo(lang);
        base.InitializeCulture();
    }

    protected void OKButton_Click(object sender, EventArgs e)
    {
        WebUser.AdminInfo admin = WebUser.CurrentUser;
        if (admin.GroupType == Mcsp.AccessGroupType.DomainAdmin && admin.DmId != WebUtil.GetOrgzOwnerId(WebParam.GetGuidParamValue("id")))
            return;

        SqlConnection cn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            Guid id = WebParam.GetGuidParamValue("id");
            // An empty number box is saved as 0; any fraction is dropped by the cast to int.
            int viewOrder = (int)ViewOrderTextBox.Value.GetValueOrDefault(0);

            cn.Open();
            Mcsp.McOrganizationUpdate2(cn, null, id, NameTextBox.Text.Trim(), new Guid(TitleComboBox.SelectedValue), viewOrder);
        }
        finally
        {
            cn.Close();
        }

        // CloseOnReload() runs on the client after a save.
        if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "clientScript"))
            ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript", "CloseOnReload();", true);
    }
}
