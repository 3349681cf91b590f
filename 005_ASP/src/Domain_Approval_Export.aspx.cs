/*
 * Writes approval records from the ApvDocPerson4Report view to UTF-8 CSV files in the web temp
 * folder. Both click handlers read rows sorted by document code and step, and build one CSV line
 * per document. The first row of a code supplies the document columns, and each later approver row
 * appends four fields. The line-in-progress s, the last seen code preCode and the step count
 * filled carry state across reads, so a line is written only when the code changes or after the
 * loop. OKButton1_Click also copies rows with app_rights 3, one line each, to a second file.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.IO;
using TORVINIA.MailCarrier.StgBase;
using System.Text;

public partial class Domain_Approval_Export1 : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }

    protected void OKButton_Click(object sender, EventArgs e)
    {
        // Passing false for append overwrites any earlier export at this path.
        string fileName = string.Format("{0}\\결재.csv", GlobalConfig.WebTempPath);

        using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
        {
            // The header has six document columns, then six blocks of four columns, one block per
            // approver step.
            writer.WriteLine("품의번호,상태,품의자,품의자소속,품의제목,상신일자,1차승인자,결재일자,상태,코멘트,2차승인자,결재일자,상태,코멘트,3차승인자,결재일자,상태,코멘트,4차승인자,결재일자,상태,코멘트,5차승인자,결재일자,상태,코멘트,6차승인자,결재일자,상태,코멘트");

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                // Sorting by apd_code, then app_step, keeps each document's rows together in step
                // order, which the code-change test below relies on.
                string sql = "select apd_code, apd_status, apd_subject, apd_createdate, app_step, app_name, app_department, app_status, app_decisiondate, app_reject, app_rights from ApvDocPerson4Report where apd_status<>0 and (app_rights=1 or app_rights=2) and apd_createdate >='2016-1-1' and apd_createdate <='2017-5-31' order by apd_code, app_step";
                SqlCommand cmd = new SqlCommand(sql, conn);

                SqlDataReader reader = cmd.ExecuteReader();
                // Starting empty means the first row read always opens a new line, unless its code
                // is itself empty.
                string preCode = "";
                int filled = 0;
                // The padding loops run from filled up to this value inclusive.
                int maxStep = 1 + 5;

                string s = "";
                while (reader.Read())
                {
                    int rights = (int)reader["app_rights"];
                    // A new code closes the previous document: its line is padded, written, and
                    // the step count reset.
                    if (preCode != (string)reader["apd_code"])
                    {
                        if (s != "")
                        {
                            // Example: with filled = 2, i runs 2 to 6, so ",,," is appended five
                            // times.
                            for (int i = filled; i <= maxStep; i++) 
                                s += ",,,";
                            writer.WriteLine(s);
                            filled = 0;
                        }

                        // The first row of a code gives the requester's name and department
                        // through app_name and app_department. It adds no step, so filled stays 0.
                        s = string.Format("{0},{1},{2},{3},{4},{5}", 
                            reader["apd_code"],
                            FmtStatus(reader["apd_status"]),
                            FmtStr(reader["app_name"]),
                            FmtStr(reader["app_department"]),
                            FmtStr(reader["apd_subject"]),
                            FmtDate(reader["apd_createdate"]));
                        preCode = (string)reader["apd_code"];
                    }
                    else
                    {
                        // Each further row of the same code appends name, decision date, status
                        // and comment as one step.
                        s += string.Format(",{0},{1},{2},{3}",
                            FmtStr(reader["app_name"]),
                            FmtDate(reader["app_decisiondate"]),
                            FmtAppStatus(reader["app_status"]),
                            FmtText(reader["app_reject"]));
                        filled++;
                    }
                }
                // The last document's line is still pending after the loop. With no rows at all, s
                // stays empty and only the header is written.
                if (s != "")
                {
                    for (int i = filled; i <= maxStep; i++) 
                        s += ",,";
                    writer.WriteLine(s);
                }

                reader.Close();
            }
            finally { conn.Close(); }
            writer.Close();
        }
    }

    protected void OKButton1_Click(object sender, EventArgs e)    // 결재 && 협조
    {
        string fileName1 = string.Format("{0}\\결재.csv", GlobalConfig.WebTempPath);
        string fileName2 = string.Format("{0}\\결재-협조.csv", GlobalConfig.WebTempPath);

        using (StreamWriter writer1 = new StreamWriter(fileName1, false, Encoding.UTF8))
        using (StreamWriter writer2 = new StreamWriter(fileName2, false, Encoding.UTF8))
        {
            writer1.WriteLine("품의번호,상태,품의자,품의자소속,품의제목,상신일자,1차승인자,결재일자,상태,코멘트,2차승인자,결재일자,상태,코멘트,3차승인자,결재일자,상태,코멘트,4차승인자,결재일자,상태,코멘트,5차승인자,결재일자,상태,코멘트,6차승인자,결재일자,상태,코멘트");
            writer2.WriteLine("품의번호,단계,소속,협조자,결재일자,상태,코멘트");

            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try
            {
                conn.Open();
                // Unlike the first handler, this query also reads rows with app_rights 3, which go
                // to the second file.
                string sql = "select apd_code, apd_status, apd_subject, apd_createdate, app_step, app_name, app_department, app_status, app_decisiondate, app_reject, app_rights from ApvDocPerson4Report where apd_status<>0 and (app_rights=1 or app_rights=2 or app_rights=3) and apd_createdate >='2016-1-1' and apd_createdate <='2017-5-31' order by apd_code, app_step";
                SqlCommand cmd = new SqlCommand(sql, conn);
                SqlDataReader reader = cmd.ExecuteReader();
                string preCode = "";
                int filled = 0;
                int maxStep = 1 + 5;

                string s = "";
                while (reader.Read())
                {
                    int rights = (int)reader["app_rights"];
                    // The first row of a code opens the line whatever its rights value, so its
                    // approver data is not appended as a step.
                    if (preCode != (string)reader["apd_code"])
                    {
                        if (s != "")
                        {
                            for (int i = filled; i <= maxStep; i++) 
                                s += ",,,";
                            writer1.WriteLine(s);
                            filled = 0;
                        }
                        s = string.Format("{0},{1},{2},{3},{4},{5}",
                            reader["apd_code"],
                            FmtStatus(reader["apd_status"]),
                            FmtStr(reader["app_name"]),
                            FmtStr(reader["app_department"]),
                            FmtStr(reader["apd_subject"]),
                            FmtDate(reader["apd_createdate"]));
                        preCode = (string)reader["apd_code"];
                    }
                    else if (rights == 1 || rights == 2)
                    {
                        s += string.Format(",{0},{1},{2},{3}",
                            FmtStr(reader["app_name"]),
                            FmtDate(reader["app_decisiondate"]),
                            FmtAppStatus(reader["app_status"]),
                            FmtText(reader["app_reject"]));
                        filled++;
                    }
                    else if (rights == 3)
                    {
                        // Each rights-3 row becomes its own line carrying the document code and
                        // step number. It is not counted in filled.
                        string s2 = string.Format("{0},{1},{2},{3},{4},{5},{6}",
                            (string)reader["apd_code"],
                            (int)reader["app_step"],
                            FmtStr(reader["app_department"]),
                            FmtStr(reader["app_name"]),
                            FmtDate(reader["app_decisiondate"]),
                            FmtAppStatus(reader["app_status"]),
                            FmtText(reader["app_reject"]));
                        writer2.WriteLine(s2);
                    }
                }
                if (s != "")
                {
                    for (int i = filled; i <= maxStep; i++) 
                        s += ",,";
                    writer1.WriteLine(s);
                }

                reader.Close();
            }
            finally { conn.Close(); }
            writer1.Close();
        }
    }

    /// <summary>
    /// Replaces each comma with a space so the field cannot split the row, and each pair of double
    /// quotes with one space. The result is not wrapped in quotes.
    /// </summary>
    private string FmtStr(object s)
    {
        string str = (string)s;
        str = str.Replace(",", " ");
        return str.Replace("\"\"", " ");
    }

    /// <summary>
    /// Returns "" for DBNull; any other value comes back wrapped in double quotes. Example: -ok,
    /// done has a comma, no quote or line break, is trimmed, loses its leading '-', and is returned
    /// as "ok, done" in quotes.
    /// </summary>
    protected string FmtText(object s)
    {
        if (s is System.DBNull) return "";

        string str = (string)s;
        bool quotation = str.IndexOf('"') >= 0;
        // Line breaks become spaces only when the text also needs quoting. Embedded quotes are
        // doubled so the quoted field stays intact.
        if (str.IndexOf(',') >= 0 || str.IndexOf('\n') >= 0 || quotation)
        {
            str = str.Replace('\r', ' ');
            str = str.Replace('\n', ' ');

            if (quotation)
                str = str.Replace("\"", "\"\"");
        }
        str = str.Trim();
        if (str.Length > 0)
        {
            // Only one leading sign is removed, so --x becomes -x.
            if (str[0] == '+' || str[0] == '-')
                str = str.Substring(1);
        }
        return "\"" + str + "\"";

    }


    private string FmtDate(object d)
    {
        if (d is System.DBNull) return "";
        // The "d" format is the short date pattern of the current thread culture.
        return ((DateTime)d).ToString("d");
    }
    /// <summary>
    /// Maps document status codes 1 to 4 to their labels. Any other value gives an empty field.
    /// </summary>
    private string FmtStatus(object s)
    {
        string s1 = "";
        switch ((int)s)
        {
            case 1: s1 = "진행"; break;
            case 2: s1 = "승인"; break;
            case 3: s1 = "반려"; break;
            case 4: s1 = "취소"; break;
        }
        return s1;
    }
    /// <summary>
    /// Maps approver status codes 1 to 3 to their labels. Any other value gives an empty field.
    /// </summary>
    private string FmtAppStatus(object s)
    {
        string s1 = "";
        switch ((int)s)
        {
            case 1: s1 = "대기"; break;
            case 2: s1 = "승인"; break;
            case 3: s1 = "반려"; break;
        }
        return s1;
    }
}
