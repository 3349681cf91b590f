/*
 * Lists the links in a campaign's saved HTML body so the user can choose which ones to track, then
 * records the chosen ones and continues the send wizard. On first load the campaign's existing
 * links are all deleted, so each visit starts over. LinkGrid_NeedDataSource scans the body with
 * regular expressions for anchor and image-map area tags and skips unsubscribe, personalized and
 * mailto targets. NextButton_Click stores the selected grid rows as new links and then goes to the
 * secure-mail step or the send step.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.Mailer.StgBase;
using System.Text.RegularExpressions;
using Telerik.Web.UI;

public partial class Campaign_Send_MailMessageLink : System.Web.UI.Page
{
    protected Guid _campaign;
    protected bool _isSecureMail;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Reread on every request, since page fields are not kept across postbacks.
        _campaign = WebParam.GetGuidParamValue("campaign");

        if (!IsPostBack)
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            try
            {
                DataSet dataSet;
                DataRow dr;
                Tmsp.CampaignType type;

                dataSet = Tmsp.CampaignSelectById(conn, _campaign);
                dr = dataSet.Tables[0].Rows[0];
                type = (Tmsp.CampaignType)dr["c_type"];
                if (type == Tmsp.CampaignType.Secure)
                    _isSecureMail = true;
                // Kept in ViewState so postbacks can restore the flag that PreRender and
                // NextButton_Click use.
                this.ViewState["_isSecureMail"] = _isSecureMail;

                conn.Open();
                // Clears previously saved links so that only the selection made on this visit is
                // stored by NextButton_Click.
                Tmsp.CampaignLinkDeleteAll(conn, null, _campaign);
            }
            finally
            {
                conn.Close();
            }
        }
        else
        {
            _isSecureMail = (bool)this.ViewState["_isSecureMail"];
        }
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        string query = "?campaign=" + _campaign;
        TargetingTabStrip.Tabs[0].NavigateUrl = "DataSource.aspx" + query;
        TargetingTabStrip.Tabs[1].NavigateUrl = "MailMessage.aspx" + query;
        TargetingTabStrip.Tabs[2].NavigateUrl = "MailMessage2.aspx" + query;
        TargetingTabStrip.Tabs[3].NavigateUrl = "MailMessageLink.aspx" + query;
        TargetingTabStrip.Tabs[4].NavigateUrl = "SecureMail.aspx" + query;
        TargetingTabStrip.Tabs[5].NavigateUrl = "CampaignSend.aspx" + query;

        if (_isSecureMail)
            TargetingTabStrip.Tabs[4].Visible = true;
    }

    /// <summary>
    /// Builds the grid rows from the stored body rather than from saved links. "Link" and "DestUrl"
    /// are read back as data keys in NextButton_Click.
    /// </summary>
    protected void LinkGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        DataSet dataSet;
        DataRow dr;
        dataSet = Tmsp.CampaignTargetSelectById(conn, _campaign);
        dr = dataSet.Tables[0].Rows[0];
        string htmlBody = dr["ct_htmlbody"] as string;        
        DataTable sendLogTable = new DataTable("SendLog");
        sendLogTable.Columns.Add("Type", typeof(string));
        sendLogTable.Columns.Add("Link", typeof(string));
        sendLogTable.Columns.Add("DestUrl", typeof(string));

        // Group 2 captures the anchor's inner content (text or an img tag), and regx2 finds the
        // first href attribute in the whole tag.
        Regex regx = new Regex("<\\s*a\\b[^>]*(/)?>\\s*(.*?)\\s*<\\/a>", RegexOptions.IgnoreCase);
        Regex regx2 = new Regex("href\\s*=\\s*(\"([^\"]*\")|'[^']*'|([^'\">\\s]+))", RegexOptions.IgnoreCase);
        int nStart = 0;
        bool parsing = true;
        while (parsing)
        {
            Match match = regx.Match(htmlBody, nStart);

            if (match.Success && match.Index < int.MaxValue)
            {
                string matchStrAll = match.Groups[0].Value;
                string matchStrImg = match.Groups[2].Value;

                DataRow newRow = sendLogTable.NewRow();
                newRow["Type"] = "A";

                Match m = regx2.Match(matchStrAll);
                if (m.Success)
                {
                    string str = m.Value.Substring("href=".Length);
                    // Unsubscribe links, including the block appended by MailMessage2, are never
                    // offered for tracking.
                    if (str.IndexOf("/Trace/RecvDenied.aspx?campaign=") == -1 &&
                        str.IndexOf("/Trace/RecvDeniedEx.aspx?campaign=") == -1)
                    {
                        // A target containing both "[%" and "%]" has a per-recipient field token
                        // and is skipped.
                        if (str.IndexOf("[%") == -1 || str.IndexOf("%]") == -1)
                        {
                            if (str.IndexOf("mailto:") == -1)
                            {
                                newRow["Link"] = matchStrImg;
                                // Line breaks are removed so a URL that wraps in the HTML source
                                // becomes one value.
                                newRow["DestUrl"] = str.Replace("\r", "").Replace("\n", "");

                                sendLogTable.Rows.Add(newRow);
                            }
                        }
                    }
                }

                // The next search starts after this match, so each anchor is visited once.
                nStart = match.Index + match.Length;
            }
            else
                parsing = false;
        }


        // Area Taget =============================================================================
        regx = new Regex("<\\s*area\\b[^>]*(/)?>", RegexOptions.IgnoreCase);
        nStart = 0;
        parsing = true;
        // The counter increases for every area tag, including skipped ones, so the names follow
        // each area's position in the body: "area1", "area2" and so on.
        int areaCount = 0;
        while (parsing)
        {
            Match match = regx.Match(htmlBody, nStart);

            if (match.Success && match.Index < int.MaxValue)
            {
                string matchStrArea = match.Value;

                DataRow newRow = sendLogTable.NewRow();
                newRow["Type"] = "MAP/AREA";
                newRow["Link"] = "area" + ++areaCount;

                Match m = regx2.Match(matchStrArea);
                if (m.Success)
                {
                    string strVal = m.Value.Substring("href=".Length);
                    if (strVal.IndexOf("[%") == -1 || strVal.IndexOf("%]") == -1)
                    {
                        if (strVal.IndexOf("mailto:") == -1)
                        {
                            newRow["DestUrl"] = strVal;

                            sendLogTable.Rows.Add(newRow);
                        }
                    }
                }

                nStart = match.Index + match.Length;
            }
            else
                parsing = false;
        }

        LinkGrid.DataSource = sendLogTable;
    }

    protected void PrevButton_Click(object sender, EventArgs e)
    {
        Response.Redirect("MailMessage2.aspx?campaign=" + _campaign.ToString());
    }

    /// <summary>
    /// All selected rows are inserted with new ids in one transaction, so either all of them are
    /// stored or none are. On failure the transaction is rolled back and the exception rethrown, so
    /// no redirect happens.
    /// </summary>
    protected void NextButton_Click(object sender, EventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        SqlTransaction tx = null;

        try
        {
            conn.Open();
            tx = conn.BeginTransaction();
            
            foreach (GridItem item in LinkGrid.SelectedItems)
            {
                string ctrlName = (string)((Hashtable)item.OwnerTableView.DataKeyValues[item.ItemIndex])["Link"];
                string href = (string)((Hashtable)item.OwnerTableView.DataKeyValues[item.ItemIndex])["DestUrl"];
                Tmsp.CampaignLinkInsert(conn, tx, _campaign,
                    Guid.NewGuid(), ctrlName, href);
            }
            
            tx.Commit();
        }
        catch
        {
            if (tx != null)
                tx.Rollback();
            throw;
        }
        finally
        {
            conn.Close();
        }

        // Secure campaigns go through the secure-mail step before sending.
        if (_isSecureMail)
            Response.Redirect("SecureMail.aspx?campaign=" + _campaign.ToString());
        else
            Response.Redirect("CampaignSend.aspx?campaign=" + _campaign.ToString());
    }

    /// <summary>
    /// Adds a click handler and a fixed thumbnail size to every img tag in a link's text so image
    /// links can be previewed in the grid.
    /// </summary>
    protected string GetLinkName(string linkName)
    {
        if (linkName.IndexOf("<img") != -1)
            linkName = linkName.Replace("<img", "<img onclick='ViewImage(this)' style='width: 130px; height: 30px; cursor: pointer'");

        return linkName;
    }
    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)base.Context.Profile; }
    }
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)base.Context.ApplicationInstance; }
    }
}
