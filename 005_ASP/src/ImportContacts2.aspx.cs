/*
 * Imports contacts from an uploaded comma-separated text file into one address book. The Save
 * handler stores the upload in the temp folder and preloads existing emails when duplicates are to
 * be skipped or updated. InsertContactsFromFile then reads the file twice: once to count lines for
 * progress, then row by row. HeaderFromFile maps column positions, and GetContact fills one reused
 * Contact for each row. The SaveContact delegate, chosen from the duplicate option, either queues
 * the row in a DataTable or updates or deletes directly inside a transaction; queued rows are
 * bulk-copied after that pass commits.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Text.RegularExpressions;
using System.IO;
using System.Data.SqlClient;

using Telerik.Web.UI;
using Telerik.Web.UI.Upload;

public partial class AddrBook_ImportContacts2 : System.Web.UI.Page
{
    private Guid _addrBook;
    /// <summary>
    /// Per-import counters, reset at the start of each import; all but _contactsSkipped are shown
    /// in the result labels.
    /// </summary>
    private int _contactsSkipped;
    private int _contactsInserted;
    private int _contactsUpdated;
    private int _contactsDeleted;
    /// <summary>
    /// Line count without the header, used as the denominator in both progress phases.
    /// </summary>
    private int _totalLines;
    private RadProgressContext _progressContext;

    /// <summary>
    /// Maps each file column position to a field code set by HeaderFromFile; 0 means ignore, and
    /// positions beyond the header stay 0.
    /// </summary>
    private int[] _field = new int[128];
    /// <summary>
    /// Lower-cased emails already known, used as a set by the skip and update modes; the byte value
    /// is never read.
    /// </summary>
    private Dictionary<string, byte> _emailMap = new Dictionary<string, byte>(100000);

    protected SaveContactProto SaveContact;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Allows up to 3600 seconds for a large import before the request is aborted.
        Server.ScriptTimeout = 3600;
        _addrBook = WebParam.GetGuidParamValue("addrBook");

        if (!IsPostBack)
        {
            // 초기화
            UploadProgressArea.Localization.UploadedFiles = "진행률: ";
            UploadProgressArea.Localization.CurrentFileName = "작업: ";
            UploadProgressArea.Localization.TotalFiles = "예상 전체 개수:";
        }
    }

    protected void DomainConnToolBar_ButtonClick(object sender, RadToolBarEventArgs e)
    {
        if (e.Item.Value == "Save")
        {
            // Without an uploaded file the click does nothing.
            if (FileUpload.HasFile)
            {
                string tempFolder = GlobalConfig.WebTempPath;
                // A new Guid names each upload, and only the original extension is kept, e.g. a
                // .csv upload becomes <temp>\<guid>.csv.
                string uploadFileName = string.Format("{0}\\{1}{2}", tempFolder, Guid.NewGuid(), Path.GetExtension(FileUpload.FileName));

                FileUpload.SaveAs(uploadFileName);  // Temp 폴더에 uploadFileName 으로 저장됨

                // Existing emails must be in the map before the import starts, so duplicates are
                // detected against the database.
                LoadAllEmails();
                InsertContactsFromFile(uploadFileName);
            }
        }
    }

    private void LoadAllEmails()
    {
        // Only the skip and update modes consult the map; the insert and delete modes leave it
        // empty.
        if (DupProc1.Checked || DupProc2.Checked)
        {
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.ContactSelectByAbId(conn, _addrBook);
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // The empty catch drops rows whose third column is not a string, such as
                    // DBNull, and emails that repeat after lower-casing, where Dictionary.Add
                    // throws.
                    try
                    {
                        string email = (string)row[2];
                        _emailMap.Add(email.ToLower(), 0);
                    }
                    catch
                    { }
                }
            }
        }
    }

    private void InsertContactsFromFile(string filePath)
    {
        _progressContext = RadProgressContext.Current;
        string line = "";

        _contactsSkipped = 0;
        _contactsInserted = 0;
        _contactsUpdated = 0;
        _contactsDeleted = 0;

        int importedContacts = 0; //파일에서 읽고 처리한 행의 개수
        // DupProc1 skips duplicates, DupProc2 updates them, DupProc3 inserts every row, and any
        // other choice deletes the file's emails from the book.
        if (DupProc1.Checked)
            SaveContact = new SaveContactProto(SaveContactDupSkip);
        else if (DupProc2.Checked)
            SaveContact = new SaveContactProto(SaveContactDupUpdate);
        else if (DupProc3.Checked)
            SaveContact = new SaveContactProto(SaveContactDupInsert);
        else
            SaveContact = new SaveContactProto(SaveContactDupDelete);

        int totalLines = 0;
        // Splits on commas followed by an even number of quotes, meaning commas outside quoted
        // cells: "a,b",c splits into "a,b" (quotes kept) and c.
        Regex r = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");
        try
        {
            // 전체 행의 개수 계산
            using (StreamReader file = new StreamReader(filePath, System.Text.Encoding.Default))
            {
                while ((line = file.ReadLine()) != null)
                {
                    totalLines++;
                }
            }

            // One line is the header, so a 201-line file gives 200; a header-only file gives 0 and
            // the row loop never runs.
            _totalLines = totalLines - 1;	//헤더 내용을 제외할 총 행의 개수
            _progressContext["SecondaryTotal"] = _totalLines.ToString();

            using (StreamReader file = new StreamReader(filePath, System.Text.Encoding.Default))
            {
                line = file.ReadLine();

                if (line != null)
                {   //헤더 쓰기
                    string[] headerFields = r.Split(line);
                    HeaderFromFile(headerFields);

                    Contact contact = new Contact();
                    // Receives only the schema of dbo.Contact (TOP 0 returns no rows), so the rows
                    // queued later can be bulk-copied column for column.
                    DataTable contactTable = new DataTable();

                    using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
                    {
                        conn.Open();

                        //DataTable 스키마를 iPostal2.Contact 테이블 스키마와 같도록 만들고 이를 기반으로 루프를 돌며 데이터를 DataTable 에 쓰기함
                        using (SqlDataAdapter sqlAdapter = new SqlDataAdapter("SELECT TOP 0 * FROM dbo.Contact", conn))
                        {
                            sqlAdapter.Fill(contactTable);
                        }
                        // Updates and deletes run in this transaction as rows are read, while
                        // inserts only build up in contactTable until the bulk copy.
                        SqlTransaction tran = conn.BeginTransaction();

                        while ((line = file.ReadLine()) != null)
                        {
                            // A quoted cell containing a line break leaves an odd quote count, so
                            // following lines are appended until the quotes balance or the file
                            // ends; the line break itself is not kept.
                            while (!IsValidLine(line))
                            {
                                string nextLine = file.ReadLine();		//엔터처리된 데이터를 처리하기 위해 반복적으로 처리해야함 
                                if (nextLine == null)
                                    break;

                                line += nextLine;
                            }

                            headerFields = r.Split(line);
                            // Rows without an email are dropped but still counted toward progress
                            // below.
                            if (GetContact(headerFields, contact))
                            {
                                SaveContact(conn, tran, contact, contactTable);

                                //1000건 처리시 마다 커밋
                                if (_contactsUpdated > 0 && (_contactsUpdated % 1000) == 0)
                                {
                                    tran.Commit();
                                    tran = conn.BeginTransaction();
                                }
                                // The Contact object is reused for every row, so it is cleared
                                // before the next row is parsed.
                                contact.Reset();
                            }

                            ++importedContacts;
                            // Rounded to two decimals and then scaled, e.g. 50 of 200 gives 0.25
                            // and then 25; a joined multi-line row counts once, so the value can
                            // end below 100.
                            double progressPercentage = Math.Round(importedContacts / (double)_totalLines, 2) * 100;

                            _progressContext["SecondaryValue"] = importedContacts.ToString();
                            _progressContext["SecondaryPercent"] = progressPercentage.ToString();
                            _progressContext["CurrentOperationText"] = "업데이트 중...";
                        }

                        // 커밋
                        tran.Commit();

                        //진행률 초기화
                        _progressContext["SecondaryValue"] = 0;
                        _progressContext["SecondaryPercent"] = 0;
                        _progressContext["CurrentOperationText"] = "대량 복사 중...";

                        //SqlBulkCopy
                        using (SqlBulkCopy sqlCopy = new SqlBulkCopy(conn))
                        {
                            sqlCopy.BulkCopyTimeout = 1800;		//30분
                            sqlCopy.BatchSize = 5000;
                            sqlCopy.DestinationTableName = "Contact";    // 대상 테이블

                            // 카운팅 이벤트를 호출할 이벤트 핸들러 등록
                            sqlCopy.SqlRowsCopied += new SqlRowsCopiedEventHandler(OnSqlRowsCopied);
                            sqlCopy.NotifyAfter = 5000;		//5000건씩 이벤트 발생

                            // The transaction above has already been committed, so the copy runs
                            // without one on the same open connection and writes only rows queued
                            // by the insert path.
                            sqlCopy.WriteToServer(contactTable);
                        }

                        // 전체 건수 업데이트
                        TORVINIA.Mailer.StgBase.Tmsp.AddrBookCountUpdate(conn, null, _addrBook);
                    }
                }
            }

            // Reached only when every step succeeded; after an exception the temporary file stays
            // on disk.
            File.Delete(filePath);		//임시파일 삭제

            ResultLabel1.Text = string.Format("추가된 개수: {0}", _contactsInserted);
            ResultLabel2.Text = string.Format("수정된 개수: {0}", _contactsUpdated);
            ResultLabel3.Text = string.Format("삭제된 개수: {0}", _contactsDeleted);

            // FileUpload 컨트롤 비활성화
            ((RadToolBarButton)DomainConnToolBar.Items[0]).Enabled = false;
            FileUpload.Enabled = false;

            ResultPanel.Visible = true;
        }
        catch (Exception e)
        {
            // Any failure ends here, including a non-numeric subscribe value in int.Parse. The
            // alert shows the file's total physical line count and the last text read, both
            // JavaScript-encoded.
            string script = string.Format("alert('{0}, line {1} - {2}');", HttpUtility.JavaScriptStringEncode(e.Message), totalLines, HttpUtility.JavaScriptStringEncode(line));
            if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "clientScript"))
                ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript", script, true);
        }
    }

    /// <summary>
    /// 텍스트 파일을 읽어들여 header 컬럼들을 0 ~ 8 로 세팅해 
    /// _field 배열에 세팅함.
    /// 
    /// 0: 알 수 없는 컬럼
    /// 1: name
    /// 2: email
    /// 3: subscribe
    /// 4: usrcol01
    /// 5: usrcol02
    /// 6: usrcol03
    /// 7: usrcol04
    /// 8: usrcol05
    /// 
    /// </summary>
    /// <param name="fields">파일에서 읽어들인 헤더 행의 컬럼들</param>
    protected void HeaderFromFile(string[] fields)
    {
        // j always advances together with i, so _field[i] holds the code for column i; e.g. the
        // header email,Name,x gives 2, 1, 0.
        int j = 0;

        for (int i = 0; i < fields.Length; ++i)
        {
            // Removes surrounding quotes only; spaces are kept, so a header cell of " email" maps
            // to 0.
            string field = fields[i].Trim(new char[] { '"' });	//양쪽에 붙어있는 스트링 뿌수기

            switch (field.ToLower())
            {
                case "name":
                    _field[j++] = 1;
                    break;
                case "email":
                    _field[j++] = 2;
                    break;
                case "subscribe":
                    _field[j++] = 3;
                    break;
                case "usrcol01":
                    _field[j++] = 4;
                    break;
                case "usrcol02":
                    _field[j++] = 5;
                    break;
                case "usrcol03":
                    _field[j++] = 6;
                    break;
                case "usrcol04":
                    _field[j++] = 7;
                    break;
                case "usrcol05":
                    _field[j++] = 8;
                    break;
                default:
                    _field[j++] = 0;
                    break;
            }
        }
    }

    protected bool GetContact(string[] fields, Contact contact)
    {
        //_field 배열의 내용과 매핑 fields 배열의 i -> j 번째 컬럼을 가져옴
        for (int i = 0, j = 0; j < fields.Length; ++i, ++j)
        {
            // i and j advance together, so each cell uses the code of the header column in the
            // same position; cells beyond the header's width get code 0 and are ignored.
            string value = fields[j].Trim(new char[] { '"' });

            switch (_field[i])
            {
                case 1:
                    // Name and email are trimmed of whitespace, but the user columns keep their
                    // spacing.
                    contact.Name = value.Trim();
                    break;
                case 2:
                    contact.Email = value.Trim();
                    break;
                case 3:
                    // An empty subscribe cell falls back to "1", the same default Reset uses.
                    contact.Subscribe = value != "" ? value : "1";
                    break;
                case 4:
                    contact.UserCol01 = value;
                    break;
                case 5:
                    contact.UserCol02 = value;
                    break;
                case 6:
                    contact.UserCol03 = value;
                    break;
                case 7:
                    contact.UserCol04 = value;
                    break;
                case 8:
                    contact.UserCol05 = value;
                    break;
            }
        }

        // An empty email rejects the row, and the partial data is cleared so it does not carry
        // into the next row.
        if (contact.Email == "")
        {
            contact.Reset();
            return false;
        }

        return true;
    }

    //---------- SaveContact ----------

    protected delegate void SaveContactProto(SqlConnection conn, SqlTransaction tran, Contact contact, DataTable contactTable);

    /// <summary>
    /// Holds one parsed row and is reused for the whole import; every field is non-null, with ""
    /// meaning absent and Subscribe defaulting to "1".
    /// </summary>
    protected class Contact
    {
        public string Name;
        public string Email;
        public string Subscribe;
        public string UserCol01;
        public string UserCol02;
        public string UserCol03;
        public string UserCol04;
        public string UserCol05;

        public Contact()
        {
            Reset();
        }

        public void Reset()
        {
            Name = "";
            Email = "";
            Subscribe = "1";
            UserCol01 = "";
            UserCol02 = "";
            UserCol03 = "";
            UserCol04 = "";
            UserCol05 = "";
        }
    }

    protected void SaveContactDupSkip(SqlConnection conn, SqlTransaction tran, Contact contact, DataTable contactTable)
    {
        string email = contact.Email.ToLower();
        // A new email is queued for insert and added to the map, so a repeat later in the same
        // file, even with different letter case, is skipped too.
        if (!_emailMap.ContainsKey(email))
        {
            SaveContactDupInsert(conn, tran, contact, contactTable);

            _emailMap.Add(email, 0);
        }
        else
        {
            _contactsSkipped++;
        }
    }

    protected void SaveContactDupUpdate(SqlConnection conn, SqlTransaction tran, Contact contact, DataTable contactTable)
    {
        string email = contact.Email.ToLower();
        // Same lookup as the skip mode, but a known email updates the stored contact by email
        // instead of being skipped.
        if (!_emailMap.ContainsKey(email))
        {
            SaveContactDupInsert(conn, tran, contact, contactTable);

            _emailMap.Add(email, 0);
        }
        else
        {
            // Empty user columns are passed as null, as in the insert path.
            TORVINIA.Mailer.StgBase.Tmsp.ContactUpdateByEmail(conn, tran, _addrBook, contact.Name, contact.Email, int.Parse(contact.Subscribe),
                        contact.UserCol01 != "" ? contact.UserCol01 : null,
                        contact.UserCol02 != "" ? contact.UserCol02 : null,
                        contact.UserCol03 != "" ? contact.UserCol03 : null,
                        contact.UserCol04 != "" ? contact.UserCol04 : null,
                        contact.UserCol05 != "" ? contact.UserCol05 : null
                        );

            _contactsUpdated++;
        }
    }

    protected void SaveContactDupInsert(SqlConnection conn, SqlTransaction tran, Contact contact, DataTable contactTable)
    {
        // Rows are only queued here and reach the database in the bulk copy after the read pass;
        // the counter rises before that copy runs.
        DataRow contactRow = contactTable.NewRow();

        contactRow["ab_id"] = _addrBook;
        contactRow["c_email"] = contact.Email;
        contactRow["c_name"] = contact.Name;
        contactRow["c_subscribe"] = int.Parse(contact.Subscribe);
        // Empty user columns are set to null instead of an empty string.
        contactRow["c_usrcol01"] = contact.UserCol01 != "" ? contact.UserCol01 : null;
        contactRow["c_usrcol02"] = contact.UserCol02 != "" ? contact.UserCol02 : null;
        contactRow["c_usrcol03"] = contact.UserCol03 != "" ? contact.UserCol03 : null;
        contactRow["c_usrcol04"] = contact.UserCol04 != "" ? contact.UserCol04 : null;
        contactRow["c_usrcol05"] = contact.UserCol05 != "" ? contact.UserCol05 : null;

        contactTable.Rows.Add(contactRow);
        _contactsInserted++;
    }

    protected void SaveContactDupDelete(SqlConnection conn, SqlTransaction tran, Contact contact, DataTable contactTable)
    {
        // _contactsDeleted counts file rows that removed at least one contact, not the number of
        // contacts removed.
        int rowCount = TORVINIA.Mailer.StgBase.Tmsp.ContactDeleteByEmail(conn, tran, _addrBook, contact.Email);
        if (rowCount > 0)
            _contactsDeleted++;
    }

    //---------- Utils ----------

    /// <summary>
    /// " 기호로 시작하는 셀에 엔터가 있을 경우 검사해서
    /// 라인이 다음 예를 따를 경우 유효하지 않는 행이 된다.
    /// </summary>
    /// "some \n cell"
    protected bool IsValidLine(string line)
    {
        // Toggles on every quote, so a line is complete only when its quote count is even: a"b"c
        // is valid, "some cell is not, and a doubled "" is neutral.
        bool inValue = false;
        // " 기호로 시작하는 셀에 엔터가 있을 경우.
        for (int i = 0; i < line.Length; ++i)
        {
            if (line[i] == '\"')
                inValue = !inValue;
        }

        return !inValue;
    }

    //---------- Event ----------

    private void OnSqlRowsCopied(object sender, SqlRowsCopiedEventArgs e)
    {
        // RowsCopied is cumulative, so the display shows a running total against _totalLines, e.g.
        // 5000 of 20000 gives 25.
        int rowsCopied = (int)e.RowsCopied;
        double progressPercentage = Math.Round(rowsCopied / (double)_totalLines, 2) * 100;

        _progressContext["SecondaryValue"] = rowsCopied.ToString();
        _progressContext["SecondaryPercent"] = progressPercentage.ToString();
        _progressContext["CurrentOperationText"] = "대량 복사 중...";
    }
}
