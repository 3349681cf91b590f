/*
 * Shows the addresses in the blocked-IP table in a grid and lets an administrator unblock one
 * address or all of them. Page_Load loads two domestic IP range tables on every request, and
 * GetOverseas needs them when the grid builds its rows. The grid handler copies each blocked row
 * into a display table and adds a numeric address for sorting, a service name and a mark for
 * addresses outside every domestic range. Delete and remove-all write straight to the database;
 * remove-all then rebinds the grid itself.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.WebSDK;
using TORVINIA.MailCarrier.StgBase;
using System.Net;

public partial class Rtds_RtdsBlockedIPs : System.Web.UI.Page
{
    /// <summary>
    /// Rows carry inclusive numeric bounds mi_sno and mi_eno, compared with the address value in
    /// GetOverseas.
    /// </summary>
    private DataTable _domesticRanges;
    private DataTable _userDefinedDomesticRanges;

    override protected void InitializeCulture()
    {
        string locale = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(locale);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(locale);

        base.InitializeCulture();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The using block disposes the connection after both range tables are read.
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            _domesticRanges = Mcsp.McIp4DomesticSelectAll(conn).Tables[0];
            _userDefinedDomesticRanges = Mcsp.McIp4DomesticUserDefinedSelectAll(conn).Tables[0];
        }
    }

    #region Grid Event Handler -Start
    protected void RtdsGrid_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McBlockedIPSelectAll(conn);

        // 표시함
        DataTable dtTemp = new DataTable();
        dtTemp.Columns.Add("bi_ip");
        dtTemp.Columns.Add("bi_ip_num", typeof(uint));
        dtTemp.Columns.Add("bi_blocktime", typeof(DateTime));
        dtTemp.Columns.Add("bi_lastblocktime", typeof(DateTime));
        dtTemp.Columns.Add("bi_category");
        dtTemp.Columns.Add("bi_blockcount", typeof(int));
        dtTemp.Columns.Add("bi_desc");
        dtTemp.Columns.Add("bi_overseas");

        foreach (DataRow row in ds.Tables[0].Rows)
        {
            DataRow dr = dtTemp.NewRow();
            string bi_ip = (string)row["bi_ip"];
            dr["bi_ip"] = bi_ip;
            dr["bi_ip_num"] = GetIpNum(bi_ip);
            dr["bi_blocktime"] = row["bi_blocktime"];
            dr["bi_lastblocktime"] = row["bi_lastblocktime"];
            // Categories 1 to 3 map to SMTP, POP3 and IMAP; any other value shows empty.
            dr["bi_category"] = GetServiceName((int)row["bi_category"]);
            dr["bi_blockcount"] = row["bi_blockcount"];
            dr["bi_desc"] = row["bi_desc"];
            // "O" marks an IPv4 address outside both range tables.
            dr["bi_overseas"] = GetOverseas(bi_ip);
            dtTemp.Rows.Add(dr);
        }

        RtdsGrid.DataSource = dtTemp;
    }

    protected void RtdsGrid_DeleteCommand(object source, Telerik.Web.UI.GridCommandEventArgs e)
    {
        int itemIndex = e.Item.ItemIndex;

        // The address itself is the row key, so bi_ip must be among the table view's key names.
        string ip = (string)((Hashtable)e.Item.OwnerTableView.DataKeyValues[itemIndex])["bi_ip"];

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            Mcsp.McBlockedIPDelete(conn, null, ip);
        }
        finally
        {
            conn.Close();
        }
    }
    #endregion -End

    #region Button Event Handler -Start

    protected void RefreshButton_Click(object sender, EventArgs e)
    {
        RtdsGrid.Rebind();
    }

    protected void RemoveAllButton_Click(object sender, EventArgs e)
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();

            // Removes every row with no condition, in one statement.
            SqlCommand cmd = new SqlCommand("DELETE FROM [dbo].[McBlockedIP]", conn);
            cmd.ExecuteNonQuery();
        }
        finally
        {
            conn.Close();
        }

        // Rebinding shows the emptied list at once.
        RtdsGrid.Rebind();
    }
    #endregion -End

    #region 제반 메소드 -Start
    private string GetServiceName(int category)
    {
        string sName = "";
        switch (category)
        {
            case 1:
                sName = "SMTP";
                break;
            case 2:
                sName = "POP3";
                break;
            case 3:
                sName = "IMAP";
                break;
        }
        return sName;
    }

    /// <summary>
    /// Returns "O" only for an IPv4 address found in neither range table; null, non-IPv4 or
    /// domestic addresses give an empty string.
    /// </summary>
    private string GetOverseas(string ip)
    {
        string retValue = "";

        if (!McspUtil.IsNull(ip))
        {
            IPAddress addr = System.Net.IPAddress.Parse(ip);
            byte[] arIp = addr.GetAddressBytes();
            if (BitConverter.IsLittleEndian)
                Array.Reverse(arIp);
            if (arIp.Length == 4)
            {
                long ipValue = BitConverter.ToUInt32(arIp, 0);

                // Both bounds are inclusive, so the first and last address of a range count as
                // inside.
                string rowFilter = string.Format("mi_sno <= {0} AND mi_eno >= {0}", ipValue);

                DataRow[] foundRows1 = _domesticRanges.Select(rowFilter);
                DataRow[] foundRows2 = _userDefinedDomesticRanges.Select(rowFilter);
                if (foundRows1.Length > 0 || foundRows2.Length > 0)
                    retValue = "";
                else
                    retValue = "O";
            }
        }

        return retValue;
    }

    // 오름차순 정렬이 가능하도록 uint로 변환함
    private uint GetIpNum(string ip)
    {
        IPAddress addr = System.Net.IPAddress.Parse(ip);
        byte[] arIp = addr.GetAddressBytes();
        Array.Reverse(arIp);
        return BitConverter.ToUInt32(arIp, 0);
    }
    #endregion
}
