/*
 * Shows a paged grid of archive log entries that come from a separate archive server, not from the
 * database directly. On each NeedDataSource call, GetConnInfo reads that server's address and port
 * from global config in SQL Server. ArchiveClient then requests only the current page, and the
 * returned XML is turned node by node into a DataTable bound to the grid. The root's total
 * attribute becomes the grid's virtual item count, so the grid pages across the whole log while
 * holding one page. Message owner IDs are resolved to user@domain through the same SQL connection.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Xml;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.AuxLib;

public partial class MailServer_Archive_LogList : System.Web.UI.Page
{
    protected override void InitializeCulture() 
    {
        // The current user's UI language sets both the formatting culture (made specific, so a
        // neutral code gets a region) and the resource culture before the base call, so the page
        // renders in that language.
        string lang = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(lang);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lang);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Page size is set only on first load; postbacks leave the grid's value unchanged.
            LogGrid.PageSize = AppSetting.GridDefaultPageSize;
        }
    }

    protected void LogGrid_NeedDataSource(object sender, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        string serverIp;
        int port;
        // 获取检索引擎服务器地址
        GetConnInfo(conn, out serverIp, out port);

        // 构建表
        DataTable dt = new DataTable();
        // Every column is added without a type, so each holds string values.
        dt.Columns.Add("No");
        dt.Columns.Add("AccessTime");
        dt.Columns.Add("AdminID");
        dt.Columns.Add("AgentIP");
        dt.Columns.Add("Operation");
        dt.Columns.Add("DomainUser");
        dt.Columns.Add("MsgID");

        ArchiveClient client = new ArchiveClient(serverIp, port);
        string retXml;
        // Only the current page is requested. If the call fails, the grid gets the empty table and
        // its virtual count is not touched.
        if (client.GetLogList(LogGrid.CurrentPageIndex, LogGrid.PageSize, out retXml))
        {
            int total = 0;
            // 解析检索结果
            XmlDocument resDoc = new XmlDocument();
            resDoc.XmlResolver = null;
            // An XmlException is swallowed: rows added before it stay in the table, and total
            // keeps whatever was parsed, 0 if the root never loaded.
            try
            {
                resDoc.LoadXml(retXml);
                XmlElement root = resDoc.DocumentElement;
                total = int.Parse(root.GetAttribute("total"));
                foreach (XmlElement nodeLog in root.ChildNodes)
                {
                    DataRow row = dt.NewRow();
                    foreach (XmlElement nodeItem in nodeLog.ChildNodes)
                    {
                        switch (nodeItem.Name)
                        {
                            case "sno":
                                row["No"] = nodeItem.InnerText;
                                break;
                            case "actime":
                                DateTime activeTime = DateTime.Parse(nodeItem.InnerText);
                                // The timestamp is converted to server local time and written in
                                // the sortable "s" form, yyyy-MM-ddTHH:mm:ss.
                                row["AccessTime"] = activeTime.ToLocalTime().ToString("s");
                                break;
                            case "adminid":
                                row["AdminID"] = nodeItem.InnerText;
                                break;
                            case "browserip4":
                                row["AgentIP"] = nodeItem.InnerText;
                                break;
                            case "command":
                                row["Operation"] = nodeItem.InnerText;
                                break;
                            case "msgownerid":
                                // The owner ID must parse as a Guid. If no user row matches, the
                                // raw ID is shown instead of user@domain.
                                DataSet dsUser = Mcsp.McDomainUserSelectById2(conn, new Guid(nodeItem.InnerText));
                                if (dsUser.Tables[0].Rows.Count > 0)
                                {
                                    DataRow rowUser = dsUser.Tables[0].Rows[0];
                                    row["DomainUser"] = string.Format("{0}@{1}", rowUser["du_userId"], rowUser["dm_name"]);
                                }
                                else
                                {
                                    row["DomainUser"] = nodeItem.InnerText;
                                }
                                break;
                            case "msgid":
                                row["MsgID"] = nodeItem.InnerText;
                                break;
                        }
                    }
                    dt.Rows.Add(row);
                }
            }
            catch (XmlException)
            {
            }
            LogGrid.MasterTableView.VirtualItemCount = total;
        }
        LogGrid.DataSource = dt;
    }

    /// <summary>
    /// Any failure while opening the connection or reading either setting, including a non-numeric
    /// port, falls back to the fixed loopback address and port. The connection is closed in every
    /// case.
    /// </summary>
    private void GetConnInfo(SqlConnection conn, out string serverIp, out int port)
    {
        try
        {
            conn.Open();
            Mcsp.McGlobalConfigGetValue(conn, "MajServerIP", out serverIp);
            string strPort;
            Mcsp.McGlobalConfigGetValue(conn, "MajListenPort", out strPort);
            port = int.Parse(strPort);
        }
        catch
        {
            serverIp = "127.0.0.1";
            port = 19997;
        }
        finally
        {
            conn.Close();
        }
    }
}
