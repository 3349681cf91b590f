/*
 * Edits one tracked link of a campaign, keyed by the campaign and link ids from the request. On
 * first load a missing link id is replaced by a new one (add mode), or the toolbar is switched to
 * update mode; then the stored row fills the form. The link id travels across postbacks in
 * LinkIDTextBox, and ActionToolbar_Click inserts or updates by the button's Value.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Data.SqlClient;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Telerik.Web.UI;
using TORVINIA.Mailer.StgBase;

public partial class Campaign_Send_CampaignLink : System.Web.UI.Page
{
    protected Guid _campaign;
    protected Guid _link;

    protected void Page_Load(object sender, EventArgs e)
    {
        _campaign = WebParam.GetGuidParamValue("campaign");
        _link = WebParam.GetGuidParamValue("link");

        if (!IsPostBack)
        {
            // An empty id means a new link; the fresh Guid reaches ActionToolbar_Click only
            // because LoadCampaignLink writes it into LinkIDTextBox.
            if (_link == Guid.Empty)
            {
                _link = Guid.NewGuid();
            }
            else
            {
                // ActionToolbar_Click dispatches on Value, so Value must become "Update" for
                // saving to update rather than insert.
                RadToolBarButton button = ActionToolbar.Items[0] as RadToolBarButton;
                button.CommandName = "Update";
                button.Text = "수정";
                button.Value = "Update";

                CreatedLinkTextBox.ReadOnly = true;
            }

            LoadCampaignLink();
        }
        else
        {
            // On postback the id comes back from the text box, so a Guid minted on first load is
            // reused; this throws if the box does not hold a Guid.
            _link = new Guid(LinkIDTextBox.Text);
        }
    }

    private void LoadCampaignLink()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Tmsp.CampaignLinkSelectById(conn, _link);

        LinkIDTextBox.Text = _link.ToString();

        // With no stored row only the id is shown, and the name, URL and generated link stay
        // empty.
        if (ds.Tables[0].Rows.Count == 1)
        {
            DataRow row = ds.Tables[0].Rows[0];

            LinkNameTextBox.Text = row["cl_name"].ToString();
            DestURLTextBox.Text = row["cl_desturl"].ToString();

            CreatedLinkTextBox.Text = GetLinkURL(_campaign, _link);
        }
    }

    /// <summary>
    /// Replaces this page's path with the trace page under the same host: a request path of
    /// /app/Campaign/Send/CampaignLink.aspx becomes /app/Trace/LinkClick.aspx. #msgid# stays
    /// literal in the result.
    /// </summary>
    private string GetLinkURL(Guid _campaign, Guid _link)
    {
        string host = Request.Url.Authority;
        string path = Request.Url.AbsolutePath;

        path = path.Replace("/Campaign/Send/CampaignLink.aspx", "/Trace/LinkClick.aspx");

        return string.Format("http://{0}{1}?campaign={2}&msgid=#msgid#&link={3}",
            host, path, _campaign.ToString(), _link.ToString());
    }

    protected void ActionToolbar_Click(object sender, RadToolBarEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

        try
        {
            conn.Open();

            if (e.Item.Value == "Add")
                Tmsp.CampaignLinkInsert(conn, null, _campaign, _link,
                    LinkNameTextBox.Text, DestURLTextBox.Text);
            else if (e.Item.Value == "Update")
                Tmsp.CampaignLinkUpdate(conn, null, _link,
                    LinkNameTextBox.Text, DestURLTextBox.Text);

            if (!this.Page.ClientScript.IsClientScriptBlockRegistered(this.GetType(), "CampaignLink"))
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CampaignLink",
                    "window.parent.CampaignLinkRefresh();", true);
        }
        catch
        {
            // Any exception from opening or saving ends up here and shows an alert.
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered(this.GetType(), "CampaignLinkError"))
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CampaignLinkError",
                    "alert('저장하지 못했습니다.');", true);
        }
        finally
        {
            conn.Close();
        }
    }
}
