/*
 * Picks the query, the CSV header and the column layout by the handler's file name. Rows are
 * collected into object arrays while the connection is open, and the connection is closed before
 * anything is written. Each CSV line is then cut to as many fields as the header names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using System.Text;
using System.Web;
using TORVINIA.Mailer.Report;
using TORVINIA.Mailer.StgBase;

/// <summary>
/// The campaign reports' exports (Campaign/Report/Export*.ashx, told apart by the file's name): the
/// rows the report's grid shows for the link's cno (and domain, begin, end) as a CSV download, a
/// line of the grid's column names first. A link without both dates exports every date; the
/// pages' other narrowing (LogList's filter boxes, the domain pages' letter range) is not applied.
/// </summary>
public class Campaign_Report_Export : IHttpHandler
{
	/// <summary>
	/// The handler has no fields and keeps everything in locals, so one instance can serve many
	/// requests.
	/// </summary>
	public bool IsReusable => true;

	public void ProcessRequest(HttpContext context)
	{
		string name = Path.GetFileNameWithoutExtension(context.Request.FilePath), header;
		int cno = WebParam.GetIntParamValue("cno");
		SqlDateTime begin = SqlDateTime.Null, end = SqlDateTime.Null;
		DateTime b, e;
		// The dates are used only if both parse; otherwise begin and end stay Null. The end is
		// moved to the midnight after the given day so that the whole end day is covered.
		if (DateTime.TryParse(WebParam.GetStrParamValue("begin"), out b) && DateTime.TryParse(WebParam.GetStrParamValue("end"), out e))
		{
			begin = b;
			end = e.AddDays(1);
		}

		List<object[]> lines = new List<object[]>();
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
		try
		{
			conn.Open();
			if (name == "ExportLog")
			{
				header = "Time,Result,Code,From,To,Size,Server,Opened,Attempts";
				SqlDataReader r = Tmsp.SendLogSelectAll(conn, cno, "1=1 ");
				r.NextResult();	// the count first
				while (r.Read())
					lines.Add(new object[] { r["sl_time"], Campaign_Report_ErrDomainDetail.GetErrorType((int)r["sl_errtype"]), r["sl_errcode"], r["sl_from"],
						r["sl_to"], r["sl_bytes"], r["sl_serverip"], r["sl_read_time"] is DBNull ? null : Campaign_Report_LogList.GetOpenTime(r["sl_read_time"]), r["sl_nsend"] });
				r.Close();
			}
			else if (name == "ExportErrEmail" || name == "ExportErrDomainDetail")
			{
				bool detail = name == "ExportErrDomainDetail";
				DataSet ds = detail ? Tmsp.SendLogDetailSelectByDomain(conn, cno, WebParam.GetStrParamValue("domain"), 1000, begin, end)
					: Tmsp.SendLogSelectErrorAll(conn, cno, 1000, begin, end);
				// Detail rows carry sld_errtype and sld_errcode, while the other rows carry the
				// sl_ forms. sl_time and sl_to are read under the same name in both cases.
				string p = detail ? "sld_" : "sl_";
				header = detail ? "Time,To,Error,Code,Message" : "Time,To,Error,Code";
				foreach (DataRow dr in ds.Tables[0].Rows)
					lines.Add(new object[] { dr["sl_time"], dr["sl_to"], Campaign_Report_ErrDomainDetail.GetErrorType((int)dr[p + "errtype"]), dr[p + "errcode"],
						detail ? dr["sld_errmsg"] : null });
			}
			else
			{
				// ExportErrDomain(2), ExportDomain(2): DomainReport's rows; the "2" pages' sort and top 1000.
				bool err = name.StartsWith("ExportErr");
				List<DomainReportRow> list = new List<DomainReportRow>(1000);
				SqlDataReader reader = err ? Tmsp.SendLogSelectByErrDomain(conn, cno, begin, end, "1=1") : Tmsp.SendLogSelectByToDomain(conn, cno, begin, end, "1=1");
				if (err) new DomainReport().GetErrDomainReportRowList(reader, list);
				else new DomainReport().GetDomainReportRowList(reader, list);
				reader.Close();
				// The "2" pages sort the rows, cap them at 1000 and renumber them, so No is the
				// rank after sorting. For example, 1200 rows lose the last 200 and are numbered 1
				// to 1000.
				if (name.EndsWith("2"))
				{
					list.Sort(err ? (Comparison<DomainReportRow>)Campaign_Report_ErrorDomain2.OrderBySuccessCountDesc : Campaign_Report_SendPerDomain2.OrderBySuccessCountDesc);
					if (list.Count > 1000) list.RemoveRange(1000, list.Count - 1000);
					for (int i = 0; i < list.Count; i++) list[i].No = i + 1;
				}
				header = err ? "No,Domain,Failed,DNS,TCP,SMTP" : "No,Domain,Sent,Delivered,Failed,DNS,TCP,SMTP,Bytes,Opened";
				foreach (DomainReportRow row in list)
					lines.Add(err ? new object[] { row.No, row.Domain, row.FailCount, row.DnsErrorCount, row.TcpErrorCount, row.SmtpErrorCount }
						: new object[] { row.No, row.Domain, row.TotalCount, row.SuccessCount, row.FailCount, row.DnsErrorCount, row.TcpErrorCount,
							row.SmtpErrorCount, row.SendBytes, Campaign_Report_SendPerDomain.GetReadCount(row.SuccessCount, row.ReadCount) });
			}
		}
		finally
		{
			conn.Close();
		}

		context.Response.ContentType = "text/csv";
		// Substring(6) drops the leading "Export", so ExportLog with cno 12 downloads as
		// Log_12.csv.
		context.Response.AddHeader("Content-Disposition", string.Format("attachment; filename={0}_{1}.csv", name.Substring(6), cno));
		// Extra array elements are never written. For ExportErrEmail the header has 4 names, so
		// the fifth element, a null, is skipped.
		int n = header.Split(',').Length;
		StreamWriter sw = new StreamWriter(context.Response.OutputStream, Encoding.UTF8);
		sw.WriteLine(header);
		foreach (object[] line in lines)
		{
			for (int i = 0; i < n; i++)
				MailServer_Archive_Search.WriteField(sw, Convert.ToString(line[i]), i < n - 1);
			sw.WriteLine();
		}
		// The writer is never disposed, so without this Flush its buffered text could stay out of
		// the response.
		sw.Flush();
	}
}
