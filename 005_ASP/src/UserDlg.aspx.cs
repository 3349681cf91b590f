/*
 * Shows a domain's users as tree nodes labelled "userId (name)", with the user's du_id as the node
 * value. The first load lists every user. The filter button reloads them from the database and
 * narrows the list in memory with a DataView sorted by name. Domain administrators of another
 * domain get an empty tree.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using Telerik.Web.UI;

using TORVINIA.MailCarrier.StgBase;

public partial class Domain_Access_UserDlg : System.Web.UI.Page
{
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
    }
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)(this.Context.ApplicationInstance);
        }
    }

    protected override void InitializeCulture()
    {
        string lan = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lan);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lan);
        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        Guid domainId = WebParam.GetGuidParamValue("domain");

        if (!IsPostBack)
        {
            WebUser.AdminInfo ai = WebUser.CurrentUser;
            if ((ai.GroupType == Mcsp.AccessGroupType.DomainAdmin) && (ai.DmId != domainId))
                return;
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            DataSet user = Mcsp.McDomainUserSelectAll(conn, domainId);
            foreach (DataRow row in user.Tables[0].Rows)
            {
                string userName = string.Format("{0} ({1})", (string)row["du_userId"], (string)row["du_name"]);
                string userId = row["du_id"].ToString();
                UserView.Nodes.Add(new RadTreeNode(userName, userId));
            }            
        }
    }

    protected void FilterButton_Click(object sender, EventArgs e)
    {
        // The domain is read again from the query string because the page keeps no field for it;
        // the same domain check as on load applies.
        Guid domainId = WebParam.GetGuidParamValue("domain");
        WebUser.AdminInfo ai = WebUser.CurrentUser;
        if ((ai.GroupType == Mcsp.AccessGroupType.DomainAdmin) && (ai.DmId != domainId))
            return;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);        
        UserView.Nodes.Clear();
        // A LIKE '*x*' row filter matches names or login ids that contain the text anywhere. An
        // empty box gives an empty filter, which keeps every row.
        string filter = NameFilterTextBox.Text != "" ? string.Format("du_name LIKE '*{0}*' OR du_userid LIKE '*{0}*'", EscapeFilterValue(NameFilterTextBox.Text)) : "";
        
        DataSet user = Mcsp.McDomainUserSelectAll(conn, domainId);
        if (user.Tables[0].Rows.Count > 0)
        {
            DataView filteredUserList = new DataView(user.Tables[0], filter, "du_name",
                DataViewRowState.CurrentRows);
            
            foreach (DataRowView rowView in filteredUserList)
            {
                string userName = string.Format("{0} ({1})", (string)rowView["du_userId"], (string)rowView["du_name"]);
                string userId = rowView["du_id"].ToString();
                UserView.Nodes.Add(new RadTreeNode(userName, userId));
            }
        }
    }

    /// <summary>
    /// Escapes text for a quoted DataView row-filter literal. Wildcard and bracket characters are
    /// wrapped in brackets so they match literally, and a quote is doubled so it stays inside the
    /// string. Example: a'b*c becomes a''b[*]c.
    /// </summary>
    private static string EscapeFilterValue(string value)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (char c in value)
        {
            if (c == '*' || c == '%' || c == '[' || c == ']')
                sb.Append('[').Append(c).Append(']');
            else if (c == '\'')
                sb.Append("''");
            else
                sb.Append(c);
        }
        return sb.ToString();
    }
}
