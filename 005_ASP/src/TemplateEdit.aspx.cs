/*
 * Creates or edits an approval template for a domain. The query string's "new" value chooses
 * between insert and update, "template" names the template being edited, and all three values are
 * read on every request. Domain admins may change only templates of their own domain, which is
 * checked on the first load and again when Apply is clicked. The approval-line XML moves between a
 * hidden field, Session and the approval-line grid; an AJAX request with "ApvLineDataUpdated"
 * copies the Session value back into the field. Referees are kept in a hidden field as
 * "#[label](id)|..." and are turned into an XML form for storage and back into that form when
 * loading. Apply converts the retention years to days, rejects a duplicate code, saves, writes an
 * access-log entry and returns to the template list.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using Telerik.Web.UI;
using Telerik.Web.UI.GridExcelBuilder;

using TORVINIA.MailCarrier.StgBase;
using Mcsp = TORVINIA.MailCarrier.StgBase.Mcsp;
using TORVINIA.MailCarrier.WebSDK.Approval;

public partial class Domain_Approval_TemplateEdit : System.Web.UI.Page
{
    /// <summary>
    /// Domain whose templates are edited, read from the query string on each request.
    /// </summary>
    protected Guid _domainId;
    private Guid _templateId;
    /// <summary>
    /// True only when the "new" query value is exactly "true"; the comparison is case-sensitive.
    /// </summary>
    private bool _new;

    protected override void InitializeCulture()
    {
        string langCulture = WebUser.CurrentUser.UiLanguage;
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(langCulture);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langCulture);
        base.InitializeCulture();
    }

    /// <summary>
    /// Editor settings added in Init apply on every request, postbacks included.
    /// </summary>
    protected void Page_Init(object sender, EventArgs e)
    {
        if (AppSetting.UseNewEditorWrapTemplate)
        {
            ContentEditor.CssFiles.Add("Editor.css");
            ContentEditor.OnClientLoad = "OnRadEditorClientLoad";
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _new = (WebParam.GetStrParamValue("new") == "true") ? true : false;
        _domainId = WebParam.GetGuidParamValue("domain");
        _templateId = WebParam.GetGuidParamValue("template");

        if (! IsPostBack)
        {
            WebUser.AdminInfo user = WebUser.CurrentUser;
            // For domain admins only: the query domain must be their own, and when editing, the
            // template's stored owner must be as well (&& binds tighter than ||). Failing either
            // leaves the form empty and Session untouched.
            if (user.GroupType == Mcsp.AccessGroupType.DomainAdmin && (user.DmId != _domainId || !_new && user.DmId != TemplateOwnerId()))
            {
                ApplyButton.Enabled = false;    // 도메인 관리자는 타 도메인 변경 불가.
                return;
            }

            ContentEditor.Language = WebUser.CurrentUser.UiLanguage;
            // The default approval line holds only a writer entry with a localized label and an
            // empty id; LoadApvTemplate replaces it when a stored line exists.
            ApvLineManager apvMan = new ApvLineManager();
            apvMan.SetWriter(GetLocalResourceObject("Writer").ToString(), "", Guid.Empty);
            ApvLineHidden.Value = apvMan.GetXml();

            if (! _new && _templateId != Guid.Empty)
                LoadApvTemplate();

            // The Session copy is the starting value for approval-line edits and is read back in
            // RadAjaxPanel1_AjaxRequest.
            Session["ApvLineXml"] = ApvLineHidden.Value;
        }
    }

    protected void ApplyButton_Click(object sender, EventArgs e)
    {
        WebUser.AdminInfo user = WebUser.CurrentUser;
        // Same rule as in Page_Load, applied on the postback itself, so a rejected user returns
        // before anything is written.
        if (user.GroupType == Mcsp.AccessGroupType.DomainAdmin && (user.DmId != _domainId || !_new && user.DmId != TemplateOwnerId()))
            return;     // 도메인 관리자는 타 도메인 변경 불가.

        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();

            // Years become days: 3 gives 1095, while 0 or a negative number gives -1. int.Parse
            // throws on empty or non-numeric text, and finally still closes the connection.
            int keepDays = int.Parse(KeepDaysTextBox.Text);
            keepDays = (keepDays > 0) ? keepDays * 365 : -1 ;    // 보존일자 연단위 -> 일 단위 변환, 무한
            int apvLineFlag = ApvLineFixCheckBox.Checked ? 1 : 0;
            string content = WebUtil.GetFullHtmlWithContainer(ContentEditor.Content);
            int applyFlag = ApplyTemplateCheckBox.Checked ? 1 : 0;
            string code = CodeTextBox.Text.Trim();

            if (_new)
            {
                // A new template passes Guid.Empty to the duplicate-code check, where the update
                // branch passes the template's own id.
                if (!Mcsp.ApvTemplateExistSameCode(conn, _domainId, Guid.Empty, code))   // 코드 검사
                {
                    Mcsp.ApvTemplateInsert(conn, null, _domainId, NameTextBox.Text, content, RemarkTextBox.Text, 
                                           code, keepDays, GetRefereesXml(RefereesHidden.Value), CategoryTextBox.Text,
                                           ApvLineHidden.Value, apvLineFlag, applyFlag);

                    Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
                        string.Format("결재 템플릿 생성: {0}/{1}", CodeTextBox.Text, WebUtil.GetDomainName(_domainId)));
                }
                else    // 코드 중복 .. 경고 표시
                {
                    // Returning here skips the redirect, so the form keeps the entered values
                    // while the client script shows the error.
                    ScriptManager.RegisterClientScriptBlock(Page, GetType(), "ExistSameCode", "ShowErrorDuplicateCode();", true);
                    return;
                }
            }
            else
            {
                if (!Mcsp.ApvTemplateExistSameCode(conn, _domainId, _templateId, code))   // 코드 검사
                {
                    Mcsp.ApvTemplateUpdate(conn, null, _templateId, NameTextBox.Text, content, RemarkTextBox.Text, 
                                           code, keepDays, GetRefereesXml(RefereesHidden.Value), CategoryTextBox.Text,
                                           ApvLineHidden.Value, apvLineFlag, applyFlag);

                    Mcsp.McAdminAccessLogInsert(conn, null, WebUtil.GetClientIP(), WebUser.CurrentUser.UserId, (int)AdminLogType.AdminModified,
                        string.Format("결재 템플릿 수정: {0}/{1}", CodeTextBox.Text, WebUtil.GetDomainName(_domainId)));
                }
                else    // 코드 중복 .. 경고 표시
                {
                    ScriptManager.RegisterClientScriptBlock(Page, GetType(), "ExistSameCode", "ShowErrorDuplicateCode();", true);
                    return;
                }
            }
        }
        finally
        {
            conn.Close();
        }

        // Reached only after a successful insert or update; it uses the same URL as GotoListPage.
        Response.Redirect("TemplateList.aspx?type=domain_template&value=" + _domainId);
    }

    protected void GoListButton_Click(object sender, EventArgs e)
    {
        GotoListPage();
    }

    protected void RadAjaxPanel1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        // The argument is split on '|', only its first part is checked, and unknown commands are
        // ignored.
        string[] param = e.Argument.Split('|');

        switch (param[0])
        {
            case "ApvLineDataUpdated":
                ApvLineHidden.Value = (string)Session["ApvLineXml"];
                ApvLineGrid.Rebind();
                break;
        }
    }

    protected void ApvLineGrid_NeedDataSource(object sender, GridNeedDataSourceEventArgs e)
    {
        // Grid rows are rebuilt from the hidden field's XML on every bind, so that field holds the
        // approval line state.
        ApvLineManager apvMan = new ApvLineManager(ApvLineHidden.Value);
        ApvLineGrid.DataSource = apvMan.ApvLineData;
    }

    protected void ApvLineGrid_ItemDataBound(object sender, GridItemEventArgs e)
    {
        if (e.Item is GridDataItem)
        {
            GridDataItem item = e.Item as GridDataItem;
            ApvLinePerson person = (ApvLinePerson)item.DataItem;

            switch (person.AppRight)
            {
                case ApprovalPerson.AppRights.Approver: // 승인
                    item["AppRightName"].Font.Bold = true;
                    break;
                case ApprovalPerson.AppRights.Agreement :  // 합의
                case ApprovalPerson.AppRights.Reception :   // 수신
                    item["AppRightName"].Style["padding-left"] = "30px";
                    break;
            }

            // Styling alternates by step number, not row index: odd steps get rgRow and even steps
            // get rgAltRow, so persons in the same step share a style.
            item.CssClass = (person.StepNo % 2 == 1) ? "rgRow" : "rgAltRow";
        }
    }
    
    /// <summary>The domain that holds the template the query names.</summary>
    private Guid TemplateOwnerId()
    {
        // Reads the owning domain from the dm_id column of the template looked up by _templateId.
        return WebUtil.GetOwnerId(Mcsp.ApvTemplateSelectById(new SqlConnection(GlobalConfig.ConnString), _templateId), "dm_id");
    }

    private void GotoListPage()
    {
        Response.Redirect("TemplateList.aspx?type=domain_template&value=" + _domainId);
    }

    private void LoadApvTemplate()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.ApvTemplateSelectById(conn, _templateId);
        
        if (ds.Tables[0].Rows.Count == 1)
        {
            DataRow row = ds.Tables[0].Rows[0];

            CodeTextBox.Text = (string)row["apt_code"];
            NameTextBox.Text = (string)row["apt_name"];
            RemarkTextBox.Text = (string)row["apt_remark"];
            ContentEditor.Content = WebUtil.GetHtml4WebEditor((string)row["apt_content"]);
            // Stored days are turned back into years by integer division: 1095 shows 3, and -1
            // shows 0, which saves again as -1.
            KeepDaysTextBox.Text = ((int)row["apt_keepdays"] / 365).ToString();
            CategoryTextBox.Text = (row["apt_category"] is DBNull) ? "" : (string)row["apt_category"];
            if (! (row["apt_apvline"] is DBNull))
                ApvLineHidden.Value = (string)row["apt_apvline"];

            if (! (row["apt_apvline_flag"] is DBNull))
                ApvLineFixCheckBox.Checked = ((int)row["apt_apvline_flag"] == 1);

            // Bit 0 of apt_flag sets the apply checkbox; a null flag counts as 0.
            int flag = McspUtil.IsNull(row["apt_flag"], 0);
            ApplyTemplateCheckBox.Checked = ((flag & 1) > 0);
            string xml = (row["apt_referee"] is DBNull) ? "" : (string)row["apt_referee"];

            // Referee Xml 에서 label 만 추출하여 Textbox 에 표시
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading the XML fetches no external DTDs or entities.
                doc.XmlResolver = null;
                doc.LoadXml(xml);
                // The first referee starts both strings; the rest are appended with ',' for
                // display and '|' for the hidden value. For example, A(id1) and B(id2) give "A,B"
                // and "#[A](id1)|#[B](id2)". Empty XML or missing nodes throw, and the empty catch
                // leaves both controls unchanged.
                XmlNode rootNode = doc.DocumentElement.SelectSingleNode("/referees");
                XmlNodeList nodeList = rootNode.SelectNodes("referee");

                string name = nodeList[0].Attributes["label"].Value;
                string hidden = "#[" + name + "](" + nodeList[0].Attributes["id"].Value + ")";
                for (int i = 1; i < nodeList.Count; i++)
                {
                    name += "," + nodeList[i].Attributes["label"].Value;
                    hidden += "|" + "#[" + nodeList[i].Attributes["label"].Value + "](" + nodeList[i].Attributes["id"].Value + ")";
                }

                RefereesTextBox.Text = name;
                RefereesHidden.Value = hidden;
            }
            catch
            {
            }
        }

    }

    /// <summary>
    /// Reverses the hidden format into &lt;referees&gt; XML; an empty input returns "" rather than
    /// an empty element.
    /// </summary>
    private string GetRefereesXml(string hiddenValue)
    {
        // #[사용자명](ID)|#[사용자명](ID)|...
        if (hiddenValue.Length == 0)
            return "";

        string nodeXml = "";
        string[] nodes = hiddenValue.Split('|');
        foreach (string node in nodes)
        {
            if (node != "")
            {
                // \x5b, \x5d, \x28 and \x29 stand for '[', ']', '(' and ')'; group 1 captures the
                // label (no ']') and group 2 captures the id (no ')').
                string pattern = @"#\x5b([^\x5d]+)\x5d\x28([^\x29]+)\x29";
                Regex re = new Regex(pattern, RegexOptions.IgnoreCase);
                for (Match m = re.Match(node); m.Success; m = m.NextMatch())
                {
                    string label = m.Groups[1].ToString();
                    string orzId = m.Groups[2].ToString();
                    // new Guid throws on an id that is not in GUID form. Only the label is
                    // XML-escaped, while the id and mid are inserted as they are.
                    Guid userId = GetDomainUserIdFromOrzId(new Guid(orzId));

                    nodeXml += string.Format("<referee label=\"{0}\" id=\"{1}\" mid=\"{2}\" />",
                        System.Security.SecurityElement.Escape(label), orzId, userId);
                }
            }
        }

        return string.Format("<referees>{0}</referees>", nodeXml);
    }

    /// <summary>
    /// Returns orz_member_id only when exactly one organization row matches and its type is Person;
    /// otherwise it returns Guid.Empty.
    /// </summary>
    private Guid GetDomainUserIdFromOrzId(Guid orzId)
    {
        Guid userId = Guid.Empty;
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        DataSet ds = Mcsp.McOrganizationSelectById(conn, orzId);
        if (ds.Tables[0].Rows.Count == 1)
        {
            DataRow row = ds.Tables[0].Rows[0];
            if ((Mcsp.OrgzNodeType)row["orz_type"] == Mcsp.OrgzNodeType.Person)
                userId = (Guid)row["orz_member_id"];
        }
        return userId;
    }
}
