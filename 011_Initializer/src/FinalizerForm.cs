/*
 * Runs as a small window that, once shown, connects to a SQL Server instance on a worker thread
 * and prepares an application database. A timer tick started in Load launches the
 * BackgroundWorker. DoWork logs in, falling back to a second sa password if the first fails, and
 * creates the database, tables, procedures and seed rows only when the database is absent. It then
 * rewrites connection settings in two sibling web applications' Web.config files and applies
 * upgrade scripts chosen by the stored schema version. Script steps split files on GO lines and
 * report status and progress through helpers that marshal to the UI thread; failures come back as
 * false plus a message, which DoWork shows before it closes the form.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Xml;

namespace Initializer
{
    /// <summary>
    /// Form with no control box, no minimise or maximise buttons and a fixed border, so the user
    /// cannot act on it; its whole lifetime is the sequence of Load, timer tick, worker run and
    /// CloseWindow.
    /// </summary>
    public class FinalizerForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Container that owns the timer created in InitializeComponent; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Status line; worker-thread code writes it only through SetStatusText, so the change is
        /// marshalled to the UI thread.
        /// </summary>
        private Label label1;
        /// <summary>
        /// Shows batch progress for the current script: SetProgressMaximum resets its Maximum for
        /// each script, and InitBgWorker_ProgressChanged sets its Value from ReportProgress.
        /// </summary>
        private ProgressBar InitProgressBar;

        /// <summary>
        /// One-shot trigger: started in Load and stopped on its first tick, so the worker starts
        /// after loading has finished rather than inside the Load handler.
        /// </summary>
        private Timer InitTimer;
        /// <summary>
        /// Runs InitBgWorker_DoWork off the UI thread; WorkerReportsProgress is switched on in
        /// InitializeComponent, which the ReportProgress calls in the script steps require.
        /// </summary>
        private BackgroundWorker InitBgWorker;

        /// <summary>
        /// Connection settings filled from DefaultDatabaseInfo in Load and read by DoWork, by the
        /// USE statements and by UpdateWebConfig; nothing changes them after Load, so the fallback
        /// password in DoWork only ever goes into the connection string.
        /// </summary>
        private DBConnStr _dbConn = new DBConnStr();

        /// <summary>
        /// Folder of the running executable; the Schema scripts are resolved beneath it.
        /// </summary>
        private string m_AppPath = Application.StartupPath;
        /// <summary>
        /// Full script paths, built in Load from m_AppPath; the versioned upgrade scripts in DoWork
        /// are built inline instead.
        /// </summary>
        private string m_SqlBase = "";
        private string m_SqlSp = "";
        private string m_SqlInit = "";
        private string m_SqlMimeMap = "";
        private string m_SqlUpdate = "";
        private string m_SqlSpUpdate = "";
        /// <summary>
        /// Sibling of the executable's folder named Storage, derived in Load; it receives the
        /// database files and the file group paths, and UpdateWebConfig derives the web application
        /// folders from it.
        /// </summary>
        private string m_StoragePath = "";
        //한국어는 UTF-8
        private Encoding encode = Encoding.UTF8;

        /// <summary>
        /// Built-in connection defaults, held as static fields so Load can read them without an
        /// instance.
        /// </summary>
        private struct DefaultDatabaseInfo
        {
            public static string Server = @"(local)\MC7";
            public static string Database = "MC7";
            public static string UserId = "sa";
            public static string Password = "<SA_PASSWORD>";
            public static bool IsWindowsAuth = false;
        }

        /// <summary>
        /// Initailize class instance
        /// </summary>
		public FinalizerForm()
		{
			// Creates the controls and wires the Load, timer tick and worker events; no database
			// work starts until Load.
			InitializeComponent();
		}

        /// <summary>
        /// 초기화
        /// </summary>
        private void FinalizerForm_Load(object sender, EventArgs e)
        {
            // These defaults are copied into _dbConn before anything reads it; DoWork and
            // UpdateWebConfig both depend on the values.
            _dbConn.Server = FinalizerForm.DefaultDatabaseInfo.Server;
            _dbConn.Database = FinalizerForm.DefaultDatabaseInfo.Database;
            _dbConn.Uid = FinalizerForm.DefaultDatabaseInfo.UserId;
            _dbConn.Pwd = FinalizerForm.DefaultDatabaseInfo.Password;
            _dbConn.IsWindowsAuth = FinalizerForm.DefaultDatabaseInfo.IsWindowsAuth;

            string fullPath = Application.StartupPath;
            // Swaps the last path segment for Storage, e.g. C:\Prog\Initializer becomes
            // C:\Prog\Storage. Replace acts on every occurrence of that segment's text in the
            // path, not only on the final one.
            m_StoragePath = fullPath.Replace(fullPath.Substring(fullPath.LastIndexOf("\\") + 1), "Storage");
            
            // 진행바 설정
            InitProgressBar.Minimum = 0;
            
            // Schema 명령어 파일
            m_SqlBase = String.Format(@"{0}\Schema\Schema.sql", m_AppPath);
            // The remaining paths follow the same pattern: Sp.sql feeds CreateStoredProcedure,
            // Initialize.sql InitMailServerInfo and McMimeMap.sql InitMimeMapInfo, while
            // Schema.sql above feeds CreateTable.
            m_SqlSp = String.Format(@"{0}\Schema\Sp.sql", m_AppPath);
            m_SqlInit = String.Format(@"{0}\Schema\Initialize.sql", m_AppPath);
            m_SqlMimeMap = String.Format(@"{0}\Schema\McMimeMap.sql", m_AppPath);
			m_SqlUpdate = String.Format(@"{0}\Schema\Update.sql", m_AppPath);
            m_SqlSpUpdate = String.Format(@"{0}\Schema\UpdateSp.sql", m_AppPath);

            // A 50 ms delay lets the form appear and paint before the work begins.
            InitTimer.Interval = 50;
            InitTimer.Start();
        }

        private void InitTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before RunWorkerAsync so it cannot tick again; a second
            // RunWorkerAsync while the worker is busy would throw.
            InitTimer.Stop();
            SetStatusText(Initializer.DB_CONNECTING);
            InitBgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs the whole sequence on the worker thread and always ends by closing the form, either
        /// by the early return when no login works or in the finally block.
        /// </summary>
        private void InitBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // BackgroundWorker 쓰레드 Work
            // 실제 작어을 수행하는 부분
            bool bIsAssistSqlAcc = false;

            // This single connection is shared by every step. USE statements change its current
            // database for the steps that follow, so the order of the steps matters.
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString =
                    String.Format(
                            Initializer.CONNSTR_01
                            , _dbConn.Server
                            , _dbConn.Uid, _dbConn.Pwd
                    );

            // If logging in with the current sa password fails, the older password is tried. If
            // that also fails, a warning is shown and the window is closed.
            try
            {
                conn.Open();
            }
            catch (Exception)
            {
                // Same server and user as the first attempt; only the password differs.
                conn.ConnectionString =
                        string.Format(
                                Initializer.CONNSTR_01
                                , _dbConn.Server
                                , _dbConn.Uid
                                , @"<SA_OLD_PASSWORD>"
                        );
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {
                    // MessageBox.Show runs here on the worker thread; the form is then closed
                    // through CloseWindow, which marshals to the UI thread.
                    MessageBox.Show(
                            String.Format("{0} ({1})", Initializer.DB_INIT_ERR, ex.Message)
                            , Initializer.DB_MGR_EXP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    CloseWindow();
                    return;
                }
                // Records that the fallback password worked, so the sa password is changed once
                // all other steps have succeeded.
                bIsAssistSqlAcc = true;
            }

            try
            {
                string sException = "";

				// FindDatabase returns true only when the database name is absent from the
				// server's list, so creation and seeding run just for a new database and an
				// existing one goes straight to the config and upgrade steps. A failed lookup also
				// returns false, which skips creation as well.
				if (FindDatabase(conn, ref sException) == true)
				{
					// database 생성
					if (CreateDatabase(conn, ref sException) == false)
						throw new Exception(String.Format("CreateDatabase: {0}", sException));

					// table 생성
					if (CreateTable(conn, ref sException) == false)
						throw new Exception(String.Format("CreateTable: {0}", sException));

					// Stored Procedure 생성
					if (CreateStoredProcedure(conn, ref sException) == false)
						throw new Exception(String.Format("CreateStoredProcedure: {0}", sException));

					// 메일서버정보 DB 초기화
					if (InitMailServerInfo(conn, ref sException) == false)
						throw new Exception(String.Format("InitMailServerInfo: {0}", sException));

					// 메일 매핑테이블 DB 초기화
					if (InitMimeMapInfo(conn, ref sException) == false)
						throw new Exception(String.Format("InitMimeMapInfo: {0}", sException));

                    // 파일그룹 설정
					if (InitFileGroup(conn, ref sException) == false)
						throw new Exception(String.Format("InitFileGroup: {0}", sException));
				}

                // WebManager, WebAccess의 Config 수정
                if (UpdateWebConfig(ref sException) == false)
                    throw new Exception(String.Format("UpdateWebConfig: {0}", sException));

                // 스키마 버전 체크하여 차례대로 업데이트
                switch (GetSchemaVersion(conn))
                {
                    // Each case applies, in ascending order, every upgrade script newer than the
                    // stored version and finishes with UpdateSp671; e.g. 650 runs Update660,
                    // Update670 and Update671, then UpdateSp671. No stored row reads as 600 and an
                    // empty value is treated the same, so both run the full chain. A version that
                    // no case lists, such as 671, runs nothing.
                    case "600":
                    case "":
                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update610.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update620.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update650.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update660.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update670.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update671.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        // The procedure script runs last, after all table scripts of this case.
                        if (UpdateStoredProcedure(conn, String.Format(@"{0}\Schema\UpdateSp671.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        break;
                    // From 610 the chain starts at Update620.
                    case "610":
                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update620.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update650.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update660.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update670.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update671.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateStoredProcedure(conn, String.Format(@"{0}\Schema\UpdateSp671.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        break;
                    // 620 and 621 share one starting point, Update650.
                    case "620":
                    case "621":
                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update650.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update660.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update670.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update671.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateStoredProcedure(conn, String.Format(@"{0}\Schema\UpdateSp671.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        break;
                    // From 650 the chain starts at Update660.
                    case "650":
                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update660.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update670.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update671.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateStoredProcedure(conn, String.Format(@"{0}\Schema\UpdateSp671.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        break;
                    // From 660 only Update670, Update671 and the procedure script remain.
                    case "660":
                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update670.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update671.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateStoredProcedure(conn, String.Format(@"{0}\Schema\UpdateSp671.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        break;
                    // From 670 only Update671 and the procedure script remain.
                    case "670":
                        if (UpdateDatabase(conn, String.Format(@"{0}\Schema\Update671.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        if (UpdateStoredProcedure(conn, String.Format(@"{0}\Schema\UpdateSp671.sql", m_AppPath), ref sException) == false)
                            throw new Exception(String.Format("UpdateDatabase: {0}", sException));

                        break;
                }
                    // Runs only after a fallback login, and only once every earlier step has
                    // succeeded, because any earlier failure throws past this line.
                    if (bIsAssistSqlAcc == true && ExecuteSpPassword(conn, ref sException) == false)
						throw new Exception("sa 암호 변경 실패: " + sException);
            }
            catch (Exception ex)
            {
                // Any step failure lands here: the user sees the message, and the finally block
                // still closes the connection and the form.
                MessageBox.Show(
                        String.Format("{0} ({1})", Initializer.DB_INIT_ERR, ex.Message)
                        , Initializer.DB_MGR_EXP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Because this is in finally, the form closes after success as well as after
                // failure.
                conn.Close();
                CloseWindow();
            }
        }

        private void InitBgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread. The value passed to ReportProgress is a batch index rather
            // than a percent, which works because SetProgressMaximum set Maximum to the batch
            // count beforehand.
            InitProgressBar.Value = e.ProgressPercentage;
        }

        private string GetSchemaVersion(SqlConnection conn)
        {
            // Switches the shared connection to the configured database and reads SchemaVersion
            // from McGlobalConfig.
            string sql = String.Format("USE {0} ", _dbConn.Database);
            sql += "SELECT gc_attrvalue as version FROM McGlobalConfig WHERE gc_attrname='SchemaVersion'";

            SqlCommand comm = new SqlCommand(sql, conn);
            SqlDataReader reader = comm.ExecuteReader();
            // With no matching row the default 600 is returned, and with several rows the last one
            // read wins. A NULL value becomes null through the as cast, and null matches no case
            // in DoWork.
            string version = "600";

            while (reader.Read())
            {
                version = reader["version"] as string;
            }

            reader.Close();

            return version;
        }

		private bool FindDatabase(SqlConnection conn, ref string exceptionMessage)
		{
			// Lists databases with sp_databases and compares each name to _dbConn.Database using
			// exact, case-sensitive string equality.
			string sql = "exec sp_databases";
			SqlDataReader reader = null;

			try
			{
				SqlCommand comm = new SqlCommand(sql, conn);
				reader = comm.ExecuteReader();
				if (reader.HasRows)
				{
					while (reader.Read())
					{
						if (reader["DATABASE_NAME"] as string == _dbConn.Database)
						{
							reader.Close();
							// Found: false tells DoWork to skip creation. Reaching the end of the
							// list without a match returns true, while a query error returns false
							// with its message in exceptionMessage.
							return false;
						}
					}
				}

			}
			catch (Exception e)
			{
				exceptionMessage = e.Message;
				return false;
			}
			finally
			{
				reader.Close();
			}

			return true;
		}

		/// <summary>
		/// 데이터베이스 생성
		/// </summary>
		private bool CreateDatabase(SqlConnection conn, ref string exceptionMessage)
		{
			string sql = "";
			SetStatusText(Initializer.DB_INIT_MSG);

			try
			{
				// Places the data and log files in the Storage folder, e.g. database MC7 gets
				// MC7_Data.mdf and MC7_Log.ldf there. Single quotes in the path are doubled
				// because the path sits inside T-SQL string literals; the database name is
				// inserted as is.
				sql = string.Format(
						"CREATE DATABASE {0} ON PRIMARY ( NAME = '{0}_Data', FILENAME = '{1}\\{0}_Data.mdf' ) " +
						"LOG ON ( NAME = '{0}_Log', FILENAME = '{1}\\{0}_Log.ldf' )"
						, _dbConn.Database, m_StoragePath.Replace("'", "''")
				);

				SqlCommand comm = new SqlCommand(sql, conn);
				comm.ExecuteNonQuery();

				// Recovery and auto options are set immediately after creation, on the same
				// command object.
				sql = string.Format(
						"ALTER DATABASE " + _dbConn.Database + " "
						+ "SET RECOVERY SIMPLE, AUTO_SHRINK ON, AUTO_CLOSE ON "
				);

				comm.CommandText = sql;
				comm.ExecuteNonQuery();

				// USE moves this shared connection into the new database. CreateTable and the
				// later creation steps issue no USE of their own and rely on it.
				sql = string.Format("USE {0}", _dbConn.Database);

				comm.CommandText = sql;
				comm.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				exceptionMessage = e.Message;
				return false;
			}

			return true;
		}

		/// <summary>
		/// 테이블 생성
		/// </summary>
		private bool CreateTable(SqlConnection conn, ref string exceptionMessage)
		{
			SetStatusText(Initializer.TABLE_INIT_MSG);

			try
			{
				// Reads Schema.sql as UTF-8 and splits it into batches at lines that are exactly
				// GO in any letter case; a GO with surrounding spaces or a trailing semicolon
				// stays inside its batch.
				using (StreamReader sr = new StreamReader(m_SqlBase, this.encode))
				{
					List<string> commands = new List<string>();

					string sql = "";
					string line;

					while ((line = sr.ReadLine()) != null)
					{
						if (line.ToUpper() == "GO" && line.Length == 2)
						{
							commands.Add(sql);
							sql = "";
						}
						else
						{
							sql += line;
							sql += "\r\n";
						}
					}
					// Text after the last GO becomes a final batch only if there is any.
					if (sql != "")
					{
						commands.Add(sql);
					}

					// Maximum is the batch count and ReportProgress(i) sends indexes 0 to count-1;
					// e.g. 12 batches set Maximum to 12 and values 0 through 11.
					SetProgressMaximum(commands.Count);
					SqlCommand comm = new SqlCommand();
					comm.Connection = conn;

					for (int i = 0; i < commands.Count; i++)
					{
						comm.CommandText = commands[i];
						// Batches run one at a time with no surrounding transaction, so if one
						// fails the loop stops and the batches already run stay in effect.
						comm.ExecuteNonQuery();

						// Shows the first 55 characters of the batch that just ran.
						SetStatusText(GetShortCutString(commands[i], 55));
						InitBgWorker.ReportProgress(i);
					}
				}
			}
			catch (Exception e)
			{
				exceptionMessage = e.Message;
				return false;
			}
			finally
			{
				// Resets the bar to 0 whether the script succeeded or failed, ready for the next
				// step.
				InitBgWorker.ReportProgress(0);
			}

			return true;
		}

		/// <summary>
		/// Stored Procedure 생성
		/// </summary>
		private bool CreateStoredProcedure(SqlConnection conn, ref string exceptionMessage)
		{
			// Same GO splitting, execution and progress handling as CreateTable, here applied to
			// Sp.sql against the database selected by CreateDatabase.
			SetStatusText(Initializer.SP_INIT_MSG);

			try
			{
				using (StreamReader sr = new StreamReader(m_SqlSp, this.encode))
				{
					List<string> commands = new List<string>();

					string sql = "";
					string line;

					while ((line = sr.ReadLine()) != null)
					{
						if (line.ToUpper() == "GO" && line.Length == 2)
						{
							commands.Add(sql);
							sql = "";
						}
						else
						{
							sql += line;
							sql += "\r\n";
						}
					}
					if (sql != "")
					{
						commands.Add(sql);
					}

					SetProgressMaximum(commands.Count);
					SqlCommand comm = new SqlCommand();
					comm.Connection = conn;

					for (int i = 0; i < commands.Count; i++)
					{
						comm.CommandText = commands[i];
						comm.ExecuteNonQuery();

						SetStatusText(GetShortCutString(commands[i], 55));
						InitBgWorker.ReportProgress(i);
					}
				}
			}
			catch (Exception e)
			{
				exceptionMessage = e.Message;
				return false;
			}
			finally
			{
				InitBgWorker.ReportProgress(0);
			}

			return true;
		}

        /// <summary>
        /// 메일서버정보 DB 초기화
        /// </summary>
        private bool InitMailServerInfo(SqlConnection conn, ref string exceptionMessage)
        {
            // Runs Initialize.sql with the same batch handling as CreateTable, still in the
            // database selected by CreateDatabase.
            SetStatusText(Initializer.MAILSERVER_INIT_MSG);

            try
            {
                using (StreamReader sr = new StreamReader(m_SqlInit, this.encode))
                {
                    List<string> commands = new List<string>();
                    string line;
                    string sql = "";

                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.ToUpper() == "GO" && line.Length == 2)
                        {
                            commands.Add(sql);
                            sql = "";
                        }
                        else
                        {
                            sql += line;
                            sql += "\r\n";
                        }
                    }
                    if (sql != "")
                    {
                        commands.Add(sql);
                    }

                    SetProgressMaximum(commands.Count);
                    SqlCommand comm = new SqlCommand();
                    comm.Connection = conn;

                    for (int i = 0; i < commands.Count; i++)
                    {
                        comm.CommandText = commands[i];
                        comm.ExecuteNonQuery();

                        SetStatusText(GetShortCutString(commands[i], 55));
                        InitBgWorker.ReportProgress(i);
                    }
                }
            }
            catch (Exception e)
            {
                exceptionMessage = e.Message;
                return false;
            }
            finally
            {
                InitBgWorker.ReportProgress(0);
            }

            return true;
        }

        /// <summary>
        /// 메일 매핑테이블 DB 초기화
        /// </summary>
        private bool InitMimeMapInfo(SqlConnection conn, ref string exceptionMessage)
        {
            // Runs McMimeMap.sql with the same batch handling as CreateTable.
            SetStatusText(Initializer.MIMEMAP_INIT_MSG);

            try
            {
                using (StreamReader sr = new StreamReader(m_SqlMimeMap, this.encode))
                {
                    List<string> commands = new List<string>();
                    string line;

                    string sql = "";

                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.ToUpper() == "GO" && line.Length == 2)
                        {
                            commands.Add(sql);
                            sql = "";
                        }
                        else
                        {
                            sql += line;
                            sql += "\r\n";
                        }
                    }
                    if (sql != "")
                    {
                        commands.Add(sql);
                    }

                    SetProgressMaximum(commands.Count);
                    SqlCommand comm = new SqlCommand();
                    comm.Connection = conn;

                    for (int i = 0; i < commands.Count; i++)
                    {
                        comm.CommandText = commands[i];
                        comm.ExecuteNonQuery();

                        SetStatusText(GetShortCutString(commands[i], 55));
                        InitBgWorker.ReportProgress(i);
                    }
                }
            }
            catch (Exception e)
            {
                exceptionMessage = e.Message;
                return false;
            }
            finally
            {
                InitBgWorker.ReportProgress(0);
            }

            return true;
        }

        /// <summary>
        /// 전문검색 인덱스 구성/설정
        /// </summary>
        private bool InitFullTextSearch(SqlConnection conn, ref string exceptionMessage)
        {
            // Turns on full-text search for two tables when the service is installed. It chooses
            // statement syntax by checking whether 2005, or else 2000, appears in the first 24
            // characters of @@VERSION. Every outcome returns true, including an exception, and
            // exceptionMessage is never assigned.
            SetStatusText(Initializer.FULLTEXT_INIT_MSG);
            SqlDataReader reader = null;

            try
            {
                SqlCommand comm = new SqlCommand();
                comm.Connection = conn;

                comm.CommandText = "SELECT FULLTEXTSERVICEPROPERTY('IsFullTextInstalled')";
                reader = comm.ExecuteReader();

                // No row, or a value other than 1, means the service is not installed and nothing
                // is done.
                if (reader.HasRows)
                {
                    reader.Read();

                    if ((int)reader[0] == 1)
                    {
                        reader.Close();

                        // SqlServer 2005 이상
                        comm.CommandText = "SELECT PATINDEX('%2005%', @@VERSION)";
                        reader = comm.ExecuteReader();
                        reader.Read();

                        // PATINDEX returns a 1-based position, or 0 when the text is absent, so
                        // this test accepts positions 1 through 24.
                        if ((int)reader[0] < 25 && (int)reader[0] > 0)
                        {
                            string textQuery =
                                    "sp_fulltext_database 'enable' " +
									"CREATE FULLTEXT CATALOG DiamondCatalog " +
									"CREATE FULLTEXT INDEX ON dbo.McMailboxMsg"+
									"(mm_subject, mm_searchText) KEY INDEX PK_McMailBoxMsg ON DiamondCatalog " +
									"WITH CHANGE_TRACKING AUTO " +
									"CREATE FULLTEXT INDEX ON dbo.McBoardThread"+
									"(bt_title, bt_content) KEY INDEX PK_McBoardThread ON DiamondCatalog " +
									"WITH CHANGE_TRACKING AUTO";

                            comm.CommandText = textQuery;
                            // The reader is closed before ExecuteNonQuery because an open reader
                            // on a connection normally blocks other commands on it.
                            reader.Close();
                            comm.ExecuteNonQuery();
                        }
                        else
                        {
                            reader.Close();

                            // SqlServer 2000
                            comm.CommandText = "SELECT PATINDEX('%2000%', @@VERSION)";
                            reader = comm.ExecuteReader();
                            reader.Read();

                            if ((int)reader[0] < 25 && (int)reader[0] > 0)
                            {
                                // This form uses the older system procedures: it creates the
                                // catalog, registers each table with its key and columns, then
                                // activates each table.
                                string textQuery =
									"EXEC sp_fulltext_catalog 'DiamondCatalog', 'create'\r\n" +
									"EXEC sp_fulltext_database 'enable'\r\n" +

									"EXEC sp_fulltext_table 'McMailBoxMsg', 'create', 'DiamondCatalog', 'PK_McMailBoxMsg'\r\n" +
									"EXEC sp_fulltext_column 'McMailBoxMsg', 'mm_subject', 'add'\r\n" +
									"EXEC sp_fulltext_column 'McMailBoxMsg', 'mm_searchText', 'add'\r\n" +
									"EXEC sp_fulltext_table 'McMailBoxMsg','activate'\r\n" +

									"EXEC sp_fulltext_table 'McBoardThread', 'create', 'DiamondCatalog', 'PK_McBoardThread'\r\n" +
									"EXEC sp_fulltext_column 'McBoardThread', 'bt_title', 'add'\r\n" +
									"EXEC sp_fulltext_column 'McBoardThread', 'bt_content', 'add'\r\n" +
									"EXEC sp_fulltext_table 'McBoardThread','activate'\r\n";

                                comm.CommandText = textQuery;
                                reader.Close();
                                comm.ExecuteNonQuery();
                            }
                        }
                    }
                    else
                    {
                        reader.Close();
                        // 전문검색서비스 설치안됨
                    }
                }
                else
                {
                    reader.Close();
                    // 전문검색서비스 설치안됨
                }
            }
            catch (Exception)
            {
                return true;
            }

            return true;
        }

		/// <summary>
		/// 파일그룹테이블 DB 초기화
		/// </summary>
		private bool InitFileGroup(SqlConnection conn, ref string exceptionMessage)
		{
			try
			{
				// dbo.McFileGroup is named without a database, so this relies on the connection
				// still sitting in the new database after CreateDatabase's USE.
				SqlCommand comm = new SqlCommand();
				comm.Connection = conn;

				string mailBoxFullPath = String.Format("{0}\\Mailbox", m_StoragePath);
				string fileBoxFullPath = String.Format("{0}\\Filebox", m_StoragePath);

				// Inserts two rows with fixed ids, type 2 for Filebox and type 1 for Mailbox, both
				// with weight 100 and pointing at subfolders of Storage. The paths go in as
				// parameters, so quotes in them need no escaping.
				comm.CommandText = "INSERT INTO dbo.McFileGroup(fg_id, fg_type, fg_name, fg_path, fg_weight) "
								   + "VALUES ('512162eb-889c-48eb-b1c3-887d27d63413', 2, 'Filebox', @fileboxPath, 100) "
								   + "INSERT INTO dbo.McFileGroup(fg_id, fg_type, fg_name, fg_path, fg_weight) "
								   + "VALUES ('7f1d19cb-9553-4785-836f-f3165d44a0f1', 1, 'Mailbox', @mailboxPath, 100)";
				comm.Parameters.AddWithValue("@fileboxPath", fileBoxFullPath);
				comm.Parameters.AddWithValue("@mailboxPath", mailBoxFullPath);

				comm.ExecuteNonQuery();

				return true;
			}
			catch (Exception e)
			{
				exceptionMessage = e.Message;
				return false;
			}
		}

		/// <summary>
		/// 설치된 테이블 업데이트
		/// </summary>
		private bool UpdateDatabase(SqlConnection conn, string sqlUpdate, ref string exceptionMessage)
		{
			// Applies one upgrade script. A missing file counts as success with an empty message,
			// so DoWork can call this for every listed version without checking first.
			SetStatusText(Initializer.DB_UPDATING);

			if (!File.Exists(sqlUpdate))
			{
				exceptionMessage = "";
				return true;
			}

			try
			{
				using (StreamReader sr = new StreamReader(sqlUpdate, this.encode))
				{
					List<string> commands = new List<string>();
					string line;

					string sql = "";

					while ((line = sr.ReadLine()) != null)
					{
						if (line.ToUpper() == "GO" && line.Length == 2)
						{
							commands.Add(sql);
							sql = "";
						}
						else
						{
							sql += line;
							sql += "\r\n";
						}
					}
					if (sql != "")
					{
						commands.Add(sql);
					}

					SetProgressMaximum(commands.Count);
					SqlCommand comm = new SqlCommand();
					comm.Connection = conn;
					comm.CommandTimeout = 0;    // infinite

					// Selects the database itself rather than relying on an earlier USE on the
					// shared connection.
					comm.CommandText = String.Format("USE {0}", _dbConn.Database);
					comm.ExecuteNonQuery();

					for (int i = 0; i < commands.Count; i++)
					{
						comm.CommandText = commands[i];
						comm.ExecuteNonQuery();

						SetStatusText(GetShortCutString(commands[i], 55));
						InitBgWorker.ReportProgress(i);
					}
				}
			}
			catch (Exception e)
			{
				exceptionMessage = e.Message;
				return false;
			}
			finally
			{
				InitBgWorker.ReportProgress(0);
			}

			return true;
		}

		/// <summary>
		/// 설치된 테이블 업데이트
		/// </summary>
		private bool UpdateStoredProcedure(SqlConnection conn, string sqlSpUpdate, ref string exceptionMessage)
		{
			// Works the same way as UpdateDatabase; DoWork uses it for the procedure upgrade
			// script.
			SetStatusText(Initializer.DB_UPDATING);

			if (!File.Exists(sqlSpUpdate))
			{
				exceptionMessage = "";
				return true;
			}

			try
			{
				using (StreamReader sr = new StreamReader(sqlSpUpdate, this.encode))
				{
					List<string> commands = new List<string>();
					string line;

					string sql = "";

					while ((line = sr.ReadLine()) != null)
					{
						if (line.ToUpper() == "GO" && line.Length == 2)
						{
							commands.Add(sql);
							sql = "";
						}
						else
						{
							sql += line;
							sql += "\r\n";
						}
					}
					if (sql != "")
					{
						commands.Add(sql);
					}

					SetProgressMaximum(commands.Count);
					SqlCommand comm = new SqlCommand();
					comm.Connection = conn;
					comm.CommandTimeout = 0;    // infinite

					comm.CommandText = String.Format("USE {0}", _dbConn.Database);
					comm.ExecuteNonQuery();

					for (int i = 0; i < commands.Count; i++)
					{
						comm.CommandText = commands[i];
						comm.ExecuteNonQuery();

						SetStatusText(GetShortCutString(commands[i], 55));
						InitBgWorker.ReportProgress(i);
					}
				}
			}
			catch (Exception e)
			{
				exceptionMessage = e.Message;
				return false;
			}
			finally
			{
				InitBgWorker.ReportProgress(0);
			}

			return true;
		}

        /// <summary>
        /// Password Change
        /// </summary>
        protected bool ExecuteSpPassword(SqlConnection conn, ref string errorMessage)
        {
            try
            {
                // Runs sp_password on the open connection to move the sa login from the older
                // password to the current one; DoWork calls this only after the fallback login
                // succeeded.
                SqlCommand comm = new SqlCommand
                {
                    Connection = conn,
                    CommandText = @"EXEC sp_password @old='<SA_OLD_PASSWORD>', @new='<SA_PASSWORD>', @loginame='sa'"
                };

                comm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }

            return true;
        }

        private bool UpdateWebConfig(ref string exceptionMessage)
        {
            // Site folders come from replacing Storage in the Storage path, e.g. C:\Prog\Storage
            // gives C:\Prog\WebAccess and C:\Prog\WebManager; every occurrence of Storage in the
            // path is replaced.
            string webAccessPath = m_StoragePath.Replace("Storage", "WebAccess");
            string webManagerPath = m_StoragePath.Replace("Storage", "WebManager");

            try
            {
                string webAccessConfig = String.Format(@"{0}\Web.config", webAccessPath);
                XmlDocument xmldoc = new XmlDocument();
                // A null resolver keeps Load from fetching external DTDs or entities while
                // parsing.
                xmldoc.XmlResolver = null;
                xmldoc.Load(webAccessConfig);

                // Matches every add element in the document, whatever its parent, by the values of
                // its attributes.
                XmlNodeList xnl = xmldoc.GetElementsByTagName("add");
                foreach (XmlNode n in xnl)
                {
                    foreach (XmlAttribute atb in n.Attributes)
                    {
                        if (atb.Name == "key" && atb.Value == "Telerik.RadUpload.TempFolder")
                        {
                            // A matching element must carry a value attribute; without one the
                            // indexer yields null, the assignment throws, and the step returns
                            // false.
                            n.Attributes["value"].Value = String.Format(@"{0}\WebTemp", webAccessPath);
                        }

                        if (atb.Name == "name" && atb.Value == "MC7DB")
                        {
                            // Rebuilds the MC7DB connection string from WEB_CONFIG_DBSTR using the
                            // server, database, user and password held in _dbConn.
                            n.Attributes["connectionString"].Value = string.Format(Initializer.WEB_CONFIG_DBSTR,
                                _dbConn.Server, _dbConn.Database, _dbConn.Uid, _dbConn.Pwd);
                        }
                    }
                }

                // Overwrites the file as indented UTF-8. WriteContentTo writes all of the loaded
                // document's child nodes, including any XML declaration it had.
                using (XmlTextWriter xtwr = new XmlTextWriter(webAccessConfig, Encoding.UTF8))
                {
                    xtwr.Formatting = Formatting.Indented;

                    xmldoc.WriteContentTo(xtwr);
                }

                // The second site is handled only after the first file has been written, so a
                // failure from here on leaves WebAccess already changed.
                string webManagerConfig = String.Format(@"{0}\Web.config", webManagerPath);
                xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.Load(webManagerConfig);

                XmlNodeList xnl1 = xmldoc.GetElementsByTagName("add");
                foreach (XmlNode n in xnl1)
                {
                    foreach (XmlAttribute atb in n.Attributes)
                    {
                        if (atb.Name == "key" && atb.Value == "Telerik.RadUpload.TempFolder")
                        {
                            n.Attributes["value"].Value = String.Format(@"{0}\WebTemp", webManagerPath);
                        }

                        if (atb.Name == "name" && atb.Value == "MC7DB")
                        {
                            n.Attributes["connectionString"].Value = string.Format(Initializer.WEB_CONFIG_DBSTR,
                                 _dbConn.Server, _dbConn.Database, _dbConn.Uid, _dbConn.Pwd);
                        }
                    }
                }

                using (XmlTextWriter xtwr = new XmlTextWriter(webManagerConfig, Encoding.UTF8))
                {
                    xtwr.Formatting = Formatting.Indented;

                    xmldoc.WriteContentTo(xtwr);
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
                return false;
            }
            finally
            {
                // Resets the progress bar as the script steps do, although this step never
                // advances it.
                InitBgWorker.ReportProgress(0);
            }

            return true;
        }

        private string GetShortCutString(string str, int length)
        {
            // Removes line breaks, then cuts the text to length characters plus an ellipsis. Only
            // text shorter than length comes back whole: with 55, a 40-character text is
            // unchanged, while a 55-character text becomes its 55 characters followed by ...
            string temp = str.Replace("\r\n", "");
            temp = temp.Replace("\n", "");

            if (length > temp.Length)
                return temp;
            else
                return temp.Substring(0, length) + "...";
        }

        private void SetStatusText(string text)
        {
            // Called from the worker thread. Invoke re-enters this method on the UI thread and
            // waits for it to finish, so the label is only ever touched by the thread that owns
            // it.
            if (this.InvokeRequired == true)
            {
                SetTextCallback d = new SetTextCallback(this.SetStatusText);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                label1.Text = text;
            }
        }

        /// <summary>
        /// Signature SetStatusText uses to marshal itself to the UI thread.
        /// </summary>
        private delegate void SetTextCallback(string text);

        private void SetProgressMaximum(int maximum)
        {
            // Invoke blocks the worker until Maximum is set, so the ReportProgress indexes that
            // follow are always within the new range.
            if (this.InvokeRequired == true)
                this.Invoke((MethodInvoker)delegate { InitProgressBar.Maximum = maximum; });
            else
                InitProgressBar.Maximum = maximum;
        }

        private void CloseWindow()
        {
            // Closes the form from either thread; on the worker, Invoke runs Close on the UI
            // thread and waits for it.
            if (this.InvokeRequired == true)
            {
                CloseWindowCallback d = new CloseWindowCallback(this.CloseWindow);
                this.Invoke(d);
            }
            else
            {
                this.Close();
            }
        }

        private delegate void CloseWindowCallback();

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the container, which owns the timer, before the base cleanup; the
            // BackgroundWorker was not added to the container, so this does not dispose it.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize Component
        /// This method was automatically generated by the Windows Form Designer
        /// If you want to change it, use the Windows Form Designer or change it manually
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FinalizerForm));
            this.label1 = new System.Windows.Forms.Label();
            this.InitProgressBar = new System.Windows.Forms.ProgressBar();
            this.InitTimer = new System.Windows.Forms.Timer(this.components);
            this.InitBgWorker = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // InitProgressBar
            // 
            resources.ApplyResources(this.InitProgressBar, "InitProgressBar");
            this.InitProgressBar.Name = "InitProgressBar";
            // 
            // InitTimer
            // 
            this.InitTimer.Tick += new System.EventHandler(this.InitTimer_Tick);
            // 
            // InitBgWorker
            // 
            this.InitBgWorker.WorkerReportsProgress = true;
            this.InitBgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.InitBgWorker_DoWork);
            this.InitBgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.InitBgWorker_ProgressChanged);
            // 
            // FinalizerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.InitProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FinalizerForm";
            this.Load += new System.EventHandler(this.FinalizerForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

	}
}
