/*
 * Shows one campaign's targeting settings, picked by the "campaign" GUID request parameter, as
 * read-only labels filled only on the first request. Most values are HTML-encoded. The HTML body
 * is not encoded: it is flattened to one line and each anchor start tag is passed through
 * ReplaceWords with ReplaceLinkTarget, which strips its href. Send options come from GetSendOption
 * on a separate connection, and attachments are listed as numbered file names.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Telerik.Web.UI;
using TORVINIA.Mailer.StgBase;

public partial class Campaign_Send_TargetingView : System.Web.UI.Page
{
	/// <summary>
	/// Matches an anchor start tag such as &lt;a href="x"&gt;; &lt;abbr&gt; is not matched because
	/// \b needs a boundary after a.
	/// </summary>
	protected const string RE_LINK = @"<\s*a\b[^>]*(/)?>";

	protected delegate string ReplaceDelegate(string text);

	private Guid _campaign;

	protected void Page_Load(object sender, EventArgs e)
	{
		// Read on every request, including postbacks, since GetSendOption depends on it.
		_campaign = WebParam.GetGuidParamValue("campaign");

		if (!IsPostBack)
		{
			using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
			{
				DataSet dsCampaign = Tmsp.CampaignTargetSelectById(conn, _campaign);
				// Only the first row is used, and at least one row must exist.
				DataRow row = dsCampaign.Tables[0].Rows[0];
				ConnStrLabel.Text = HttpUtility.HtmlEncode(row["ct_connstr"] as string);
				QueryLabel.Text = HttpUtility.HtmlEncode(row["ct_query"] as string);
				MailFromLabel.Text = HttpUtility.HtmlEncode(row["ct_from_addr"] as string);
				SubjectLabel.Text = HttpUtility.HtmlEncode(row["ct_subject"] as string);
				// Drops CRLF, then any lone CR or LF, so the body is on one line.
				string htmlbody = (row["ct_htmlbody"] as string).Replace("\r\n", "");
				htmlbody = htmlbody.Replace("\r", "");
				htmlbody = htmlbody.Replace("\n", "");
				HtmlBodyLable.Text = ReplaceWords(htmlbody, RE_LINK, new ReplaceDelegate(ReplaceLinkTarget));

				// Only a value of 1 shows the "used" text.
				UseTraceLabel.Text = (int) row["ct_trace"] == 1 ? "사용함" : "사용 안 함";
				// An empty URL shows a non-breaking space.
				TraceURLLabel.Text = (row["ct_trace_url"] as string) != "" ? HttpUtility.HtmlEncode(row["ct_trace_url"] as string) : "&nbsp;";

				// 전송옵션
				Tmsp.SendOptionFlag flag;
				DateTime schedule;
				GetSendOption(out flag, out schedule);
				// The schedule time is shown only when the UseSchedule bit is set.
				if (((int) flag & (int) Tmsp.SendOptionFlag.UseSchedule) > 0)
				{
					ScheduleLabel.Text = "예약 발송";
					ScheduleTimeLabel.Text = schedule.ToString();
				}
				else
					ScheduleLabel.Text = "일반 발송";
				DkimLabel.Text = ((int) flag & (int) Tmsp.SendOptionFlag.UseDkim) > 0 ? "서명함" : "서명 안 함";

				// 첨부파일
				string attachText = "없음";
				dsCampaign = Tmsp.CampaignAttachSelectById(conn, _campaign);
				if (dsCampaign.Tables[0].Rows.Count > 0)
				{
					// For example, two files give "1. a.pdf<br />2. b.txt<br />".
					attachText = "";
					for (int i = 0; i < dsCampaign.Tables[0].Rows.Count; i++)
					{
						DataRow attachRow = dsCampaign.Tables[0].Rows[i];
						attachText += string.Format("{0}. {1}<br />", i + 1, HttpUtility.HtmlEncode(attachRow["ca_filename"] as string));
					}
				}
				AttachLabel.Text = attachText;
			}
		}
	}

	/// <summary>
	/// Opens its own connection and reads the first send-option row for _campaign, so a row with a
	/// non-null so_schedule must exist.
	/// </summary>
	private void GetSendOption(out Tmsp.SendOptionFlag flag, out DateTime schedule)
	{
		using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
		{
			DataSet ds = Tmsp.SendOptionSelectById(conn, _campaign);
			DataRow row = ds.Tables[0].Rows[0];
			flag = (Tmsp.SendOptionFlag) row["so_flag"];
			schedule = (DateTime)row["so_schedule"];
		}
	}

	/// <summary>
	/// Case-insensitive. Each match's text is replaced everywhere in the string, and the next
	/// search starts one character past that match in the updated text.
	/// </summary>
	protected string ReplaceWords(string text, string pattern, ReplaceDelegate replace)
	{
		Regex regexp = new Regex(pattern, RegexOptions.IgnoreCase);
		Match match = regexp.Match(text);
		string repText;
		while (match.Success)
		{
			repText = replace(match.Value);
			text = text.Replace(match.Value, repText);
			match = regexp.Match(text, match.Index + 1);
		}

		return text;
	}

	/// <summary>
	/// Lowercases the whole tag and deletes every href attribute, so &lt;a HREF="X.htm" class=Y&gt;
	/// becomes &lt;a  class=y&gt;.
	/// </summary>
	protected string ReplaceLinkTarget(string text)
	{
		string replText = text.ToLower();
		string cmp = "href\\s*=\\s*(?:\"(?<1>[^\"]*)\"|(?<1>\\S+))";
		for (Match m = Regex.Match(replText, cmp, RegexOptions.IgnoreCase | RegexOptions.Compiled); m.Success; m = m.NextMatch())
			replText = replText.Replace(m.Value, "");

		return replText;
	}
}
