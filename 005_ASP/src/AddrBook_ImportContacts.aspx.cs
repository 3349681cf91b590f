/*
 * Imports contacts into one address book from an uploaded comma-separated text file and reports
 * progress through Telerik's progress context. A Save click stores the upload in the web temp
 * folder and, if needed, loads the book's existing emails into _emailMap. InsertContactsFromFile
 * then counts the lines, maps the header to column codes in _field, and reads each record into one
 * reused Contact. The chosen duplicate option fixes, for the whole run, which save method
 * SaveContact points to: skip, update or always insert. Rows are written in transactions committed
 * in batches, and any exception ends the import and is shown as a browser alert.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Telerik.Web.UI;
using Telerik.Web.UI.Upload;

public partial class AddrBook_ImportContacts : System.Web.UI.Page
{
    /// <summary>
    /// The counters are reset at the start of each import; the skipped count is kept but not
    /// displayed.
    /// </summary>
    private System.Guid _addrBook;
    private int _contactsSkipped;
    private int _contactsInserted;
    private int _contactsUpdated;

    protected void Page_Load(object sender, EventArgs e)
    {
        // The value is in seconds, so a large import gets up to 3600 s before ASP.NET stops the
        // request.
        Server.ScriptTimeout = 3600;  // 넉넉하게 60분(1시간)

        // 그리드 검색럴 위해 선택된 발송그룹 코드 받음
        _addrBook = WebParam.GetGuidParamValue("addrBook");

        if ( !IsPostBack )
        {
            UploadProgressArea.Localization.UploadedFiles = "진행률: ";
            UploadProgressArea.Localization.CurrentFileName = "현재 개수 ";
            UploadProgressArea.Localization.TotalFiles = "예상 전체 개수:";
        }

    }

    protected void DomainConnToolBar_ButtonClick(object sender, RadToolBarEventArgs e)
    {
        if ( e.Item.Value == "Save" && FileUpload.HasFile )
        {
            string tempdir = GlobalConfig.WebTempPath;
            // The saved name is a new Guid plus the upload's extension, e.g. tempdir\<guid>.csv,
            // so two uploads never share a file.
            string fileName = string.Format("{0}\\{1}{2}", tempdir, System.Guid.NewGuid(), System.IO.Path.GetExtension(FileUpload.FileName));
            FileUpload.SaveAs(fileName);

            // Has to run before the import, because the skip and update save methods look up
            // emails in _emailMap.
            LoadAllEmails();

            InsertContactsFromFile(fileName);
        }
    }

    private void LoadAllEmails()
    {
        // Only the skip and update options need existing emails; in insert mode the map stays
        // empty.
        if ( DupProc1.Checked || DupProc2.Checked ) 
        {
            using ( SqlConnection conn = new SqlConnection(GlobalConfig.ConnString) )
            {
                DataSet ds = TORVINIA.Mailer.StgBase.Tmsp.ContactSelectByAbId(conn, _addrBook);

                // email in the dictionary is lower label string
                foreach ( DataRow dr in ds.Tables[0].Rows )
                {
                    try 
                    {
                        string email =      dr[2] as string;        // c_email is 2nd column
                        // Keys are lower-cased so later lookups ignore case; any exception on a
                        // row, such as a duplicate key or a null email, is swallowed and that row
                        // is left out.
                        _emailMap.Add(email.ToLower(), 0);   
                    } 
                    catch 
                    {
                        // ignore ArgumentExpcetion of Dictionary.Add -> if email is non-unique
                    }
                }
            }
        }
    }

    /// <summary>
    /// Indexed by column position in the file; each value is a code from HeaderFromFile, 1 to 8, or
    /// 0 for an ignored column. A header with more than 128 columns throws
    /// IndexOutOfRangeException, which the import catch shows as an alert.
    /// </summary>
    private int[] _field = new int[128];     // 최대 128개 필드까지 가능하도록
    /// <summary>
    /// Used only as a set of lower-cased emails; the byte value is always 0.
    /// </summary>
    private Dictionary<string, byte> _emailMap = new Dictionary<string, byte>(100000);
    private void InsertContactsFromFile(string filePath)
    {
        // 업로드 상황 모니터링 객체 생성 
        RadProgressContext progress = RadProgressContext.Current;

        // 0. initialization
        _contactsSkipped = 0;
        _contactsInserted = 0;
        _contactsUpdated = 0;

        // The save method is picked once, before any record is read.
        if ( DupProc1.Checked )
            SaveContact = SaveContactDupSkip;
        else if ( DupProc2.Checked )
            SaveContact = SaveContactDupUpdate;
        else
            SaveContact = SaveContactDupInsert;


        Int32 LineNum = 0;
        String line = "";
        try
        {
            Regex re = new Regex(@",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))");

            // 2. count lines
            using ( StreamReader sr = new StreamReader(filePath, Encoding.Default) )
            {
                // A first pass reads the whole file only to get the line total for the progress
                // display.
                while ( (line = sr.ReadLine()) != null )
                    LineNum++;
            }
            // The total counts physical lines, including continuation lines of quoted multiline
            // values, so it can exceed the number of records.
            int totalNum = LineNum - 1;     // exclude header
            progress.SecondaryTotal = totalNum.ToString();


            // 3. upload contacts
            using ( StreamReader sr = new StreamReader(filePath, Encoding.Default) )
            {
                // 1. read header
                line = sr.ReadLine();
                // This increment is overwritten when LineNum is set back to 0 before the loop.
                // From then on, LineNum is the zero-based record index that the progress values
                // and the error alert report.
                LineNum++;

                if ( line != null )
                {
                    string[] fields = re.Split(line);
                    HeaderFromFile(fields);

                    // 3-2. iterate all lines
                    LineNum = 0;
                    // One Contact is reused for every record and reset after each save.
                    Contact contact = new Contact();
                    SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
                    SqlTransaction tran = null;
                    try
                    {
                        conn.Open();
                        tran = conn.BeginTransaction();

                        while ( (line = sr.ReadLine()) != null )
                        {
                            // 멀티라인 처리
                            while ( !IsValidLine(line) )
                            {
                                // An odd quote count means a quoted value continues on the next
                                // line; lines are joined without the line break, and at end of
                                // file the partial line is parsed as it is.
                                string buffer = sr.ReadLine();
                                if ( buffer == null )
                                    break;
                                line += buffer;
                            }

                            fields = re.Split(line);
                            // 3-3. insert a contact
                            if ( GetContact(fields, contact) )
                            {
                                // The Contact is saved only when GetContact found an email; rows
                                // without one are dropped without being counted.
                                SaveContact(conn, tran, contact);
                                // Commits and opens a new transaction whenever inserted plus
                                // updated is a multiple of 500, e.g. after the 500th and the
                                // 1000th save; a skipped row leaves the sum unchanged.
                                if ( (_contactsInserted + _contactsUpdated) % 500 == 0 )
                                {
                                    tran.Commit();
                                    tran = conn.BeginTransaction();
                                }
                                // GetContact writes only the columns present in a row, so without
                                // this reset a short row would keep values from the previous
                                // record.
                                contact.Reset();
                            }

                            // 3-4. update progress info
                            progress.SecondaryValue = LineNum.ToString();
                            // With LineNum 250 and totalNum 1000: 250/1000 = 0.25, rounded to
                            // 0.25, times 100 gives 25.
                            double percentage = Math.Round((double)LineNum / (double)totalNum, 2) * 100;
                            progress.SecondaryPercent = percentage.ToString();
                            progress.CurrentOperationText = LineNum.ToString(); // attribute KEY from graphs: currentoperationtext
                            LineNum++;

                            // The loop stops once the browser disconnects; the finally block still
                            // commits what was saved.
                            if ( !this.Response.IsClientConnected ) //User has cancelled operation; we should stop
                                break;
                        }
                    }
                    finally
                    {
                        // Runs on success, on disconnect and on exceptions alike, so rows saved
                        // before a failing record stay stored.
                        if ( tran != null )
                            tran.Commit();
                        conn.Close();
                    }
                }
            }

            // The temp file is deleted only when the import finishes without an exception.
            System.IO.File.Delete(filePath);
            ResultLabel1.Text = string.Format("추가된 개수: {0}", _contactsInserted );
            ResultLabel2.Text = string.Format("수정된 개수: {0}", _contactsUpdated);
            ((RadToolBarButton)DomainConnToolBar.Items[0]).Enabled = false;
            // Disabling the upload and the save button keeps the same page from starting a second
            // import.
            FileUpload.Enabled = false;
            ResultPanel.Visible = true;
        }
        catch ( Exception ex )
        {
            // The alert shows the exception message, the record index and the raw line text, each
            // JavaScript-encoded so quotes in them cannot break the script.
            string scriptString = string.Format("alert('{0}, line {1} - {2}');", HttpUtility.JavaScriptStringEncode(ex.Message), LineNum, HttpUtility.JavaScriptStringEncode(line));
            // The script is registered only once per page under the key clientScript.
            if ( !ClientScript.IsClientScriptBlockRegistered(this.GetType(), "clientScript") )
                ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript", scriptString, true);
        }
    }

    protected void HeaderFromFile(string[] fields)
    {
        // i always equals j here, so a column's code sits at the same index as the column.
        int i = 0;
        for ( int j = 0; j < fields.Length; j++ )
        {
            string field = fields[j];

            // Only quote characters at both ends are removed. A header cell with spaces around its
            // name therefore does not match and gets code 0.
            string trimText = field.Trim(new char[] { '\"' });

            switch ( trimText.ToLower() )
            {
                case "name":
                    _field[i++] = 1;
                    break;
                case "email":
                    _field[i++] = 2;
                    break;
                case "subscribe":
                    _field[i++] = 3;
                    break;
                case "usrcol01":
                    _field[i++] = 4;
                    break;
                case "usrcol02":
                    _field[i++] = 5;
                    break;
                case "usrcol03":
                    _field[i++] = 6;
                    break;
                case "usrcol04":
                    _field[i++] = 7;
                    break;
                case "usrcol05":
                    _field[i++] = 8;
                    break;
                default:
                    _field[i++] = 0;     // can't use: ex)label ...
                    break;
            }
        }
    }

    /// <summary>
    /// Holds one record's values as raw strings; Subscribe is parsed to int only when the record is
    /// saved.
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
            // A record without a subscribe value counts as subscribed.
            Subscribe = "1";
            UserCol01 = "";
            UserCol02 = "";
            UserCol03 = "";
            UserCol04 = "";
            UserCol05 = "";
        }
    }
    /// <summary>
    /// Fills contact from one split record using the column codes in _field and returns whether the
    /// record has an email.
    /// </summary>
    protected bool GetContact(string[] fields, Contact contact)
    {
        int i = 0;
        for ( int j = 0; j < fields.Length; j++, i++ )
        {
            string field = fields[j];
            string value = field.Trim(new char[] { '\"' });

            // Columns beyond the header's length have code 0 from the array's default values and
            // are ignored.
            switch ( _field[i] )
            {
                case 1: // Name
                    // Name and email are also trimmed of whitespace; the user columns keep their
                    // spaces.
                    contact.Name = value.Trim();
                    break;
                case 2: // Email
                    contact.Email = value.Trim();
                    break;
                case 3: // Subscribe
                    contact.Subscribe = ( value != "" ) ? value : "1";
                    break;
                case 4: // UserCol01
                    contact.UserCol01 = value;
                    break;
                case 5: // UserCol02
                    contact.UserCol02 = value;
                    break;
                case 6: // UserCol03
                    contact.UserCol03 = value;
                    break;
                case 7: // UserCol04
                    contact.UserCol04 = value;
                    break;
                case 8: // UserCol05
                    contact.UserCol05 = value;
                    break;
                default:
                    break;
            }
        }

        // A record with no email is reset and rejected, so a blank line or a line without an email
        // column is skipped.
        if ( contact.Email == "" )
        {
            contact.Reset();
            return false;
        }

        return true;          // parse ok
    }

    /// <summary>
    /// All three save methods share this signature, so InsertContactsFromFile calls whichever one
    /// SaveContact holds.
    /// </summary>
    protected delegate void SaveContactProto(SqlConnection conn, SqlTransaction tran, Contact contact);
    protected SaveContactProto SaveContact;

    /// <summary>
    /// A new email is added to the map after inserting, so a repeat of it later in the same file is
    /// skipped as well.
    /// </summary>
    protected void SaveContactDupSkip(SqlConnection conn, SqlTransaction tran, Contact contact)
    {
        string key = contact.Email.ToLower();

        if ( !_emailMap.ContainsKey(key) )
        {
            SaveContactDupInsert(conn, tran, contact);
            _emailMap.Add(key, 0);
        }
        else
        {
            _contactsSkipped++;
        }
    }

    /// <summary>
    /// The first occurrence of an email is inserted; existing or repeated emails update the row
    /// with that email in this address book.
    /// </summary>
    protected void SaveContactDupUpdate(SqlConnection conn, SqlTransaction tran, Contact contact)
    {
        string key = contact.Email.ToLower();

        if ( !_emailMap.ContainsKey(key) )
        {
            SaveContactDupInsert(conn, tran, contact);
            _emailMap.Add(key, 0);
        }
        else
        {
            // int.Parse throws FormatException for a non-numeric Subscribe value, which ends the
            // import with an alert.
            TORVINIA.Mailer.StgBase.Tmsp.ContactUpdateByEmail(conn, tran, _addrBook, 
                contact.Name,
                contact.Email,
                int.Parse(contact.Subscribe),
                (contact.UserCol01 != "") ? contact.UserCol01 : null,
                (contact.UserCol02 != "") ? contact.UserCol02 : null,
                (contact.UserCol03 != "") ? contact.UserCol03 : null,
                (contact.UserCol04 != "") ? contact.UserCol04 : null,
                (contact.UserCol05 != "") ? contact.UserCol05 : null);
            _contactsUpdated++;
        }
    }

    /// <summary>
    /// Inserts without checking _emailMap, so duplicate emails become separate contacts in this
    /// mode.
    /// </summary>
    protected void SaveContactDupInsert(SqlConnection conn, SqlTransaction tran, Contact contact)
    {
        TORVINIA.Mailer.StgBase.Tmsp.ContactInsert(conn, tran, _addrBook,
            contact.Name,
            contact.Email,
            int.Parse(contact.Subscribe),
            (contact.UserCol01 != "") ? contact.UserCol01 : null,
            (contact.UserCol02 != "") ? contact.UserCol02 : null,
            (contact.UserCol03 != "") ? contact.UserCol03 : null,
            (contact.UserCol04 != "") ? contact.UserCol04 : null,
            (contact.UserCol05 != "") ? contact.UserCol05 : null);
        _contactsInserted++;
    }

    /// <summary>
    /// Counts quotes: "a,b has one and returns false, while "a","b" has four and returns true.
    /// </summary>
    protected bool IsValidLine(string line)
    {
        bool inValue = false;

        for ( int i = 0; i < line.Length; i++ )
        {
            if ( line[i] == '\"' )
                inValue = !inValue;
        }

        return !inValue;
    }
}
