/*
 * Finds database records whose stored file no longer exists on disk and, on request, deletes those
 * records. Do builds a FileGroup from the connection string and then runs one pass for each
 * selected store: mailbox messages, filebox files together with board files, and approval files.
 * Each pass loads every (item id, file group id) pair and asks FileGroup for the expected path. It
 * collects the items whose file is absent into the shared _unlinkList, prints a detail line for
 * each, and deletes them one by one if asked. Every loop polls Program.forceExit, so Ctrl+C stops
 * between items and keeps deletions already made.
 */
namespace stgchk {
    using System;
    using System.Data.SqlClient;
    using System.Data;
    using System.IO;
    using System.Collections.Generic;
    using TORVINIA.MailCarrier.StgBase;
    using TORVINIA.MailCarrier.AuxLib;

    class CheckConsistency {
        /// <summary>
        /// One record whose file is missing: the id used for the detail lookup and the delete, and
        /// the path that was probed, which is printed in the report.
        /// </summary>
        private class UnlinkItem {
            public Guid ItemID;
            public string FilePath;

            public UnlinkItem(Guid id, string filePath) {
                ItemID = id;
                FilePath = filePath;
            }
        }

        /// <summary>
        /// Shared by all passes; each pass clears it before scanning, so it only ever holds the
        /// current store's findings.
        /// </summary>
        List<UnlinkItem> _unlinkList = new List<UnlinkItem>();
        private string _connString;
        private string _databaseName;
        private LogWriter _logw;
        /// <summary>
        /// Created at the start of Do and used only by the path helpers, so those helpers must not
        /// run before Do.
        /// </summary>
        private FileGroup _fileGroup;

        public CheckConsistency(AppConfig appConfig) {
            _connString = appConfig.ConnString;
            _databaseName = appConfig.DatabaseName;
            _logw = appConfig.logWriter;
        }

        /// <summary>
        /// Passes run in a fixed order: mailbox, filebox, board, approval. The filebox flag covers
        /// both filebox and board files. deleteRecord reaches every pass but only acts in a pass
        /// that found missing files.
        /// </summary>
        public void Do(bool applyMailbox, bool applyFilebox, bool applyApv, bool deleteRecord) {
            _fileGroup = new FileGroup(_connString, "");

            if (applyMailbox) {
                DoMailbox(deleteRecord);
            }

            if (applyFilebox) {
                DoFilebox(deleteRecord);
                DoBoardFile(deleteRecord);
            }

            if (applyApv) {
                DoApvFile(deleteRecord);
            }
        }

        /// <summary>
        /// Runs in three phases: scan every message row and probe its file, list details for the
        /// missing ones, then delete them if asked. A failed load (null DataSet) ends the pass
        /// after the error printed by the loader. A return on forceExit skips the summary lines, so
        /// a cancelled scan logs no total.
        /// </summary>
        private void DoMailbox(bool deleteRecord) {
            DataSet ds = GetAllMailboxMsg();

            if (ds == null) {
                return;
            }

            int count = 0;
            string logStr = String.Format("Total {0} messages will be checked", ds.Tables[0].Rows.Count);

            Console.WriteLine(logStr);
            _logw.Write(logStr);

            _unlinkList.Clear();
            foreach (DataRow row in ds.Tables[0].Rows) {
                if (Program.forceExit) {
                    return;
                }
                // Columns are read by position, so the query must select the item id first and the
                // file group id second; a NULL in either column would make the Guid cast throw.
                Guid id = (Guid)row[0];
                Guid groupId = (Guid)row[1];

                // FileGroup maps the group id and item id to the path where the message file is
                // expected.
                string msgFile = GetMsgFilePath(groupId, id);

                // File.Exists also returns false for an invalid path or one the current, possibly
                // impersonated, identity may not see, so such records are listed as missing too.
                if (!File.Exists(msgFile)) {
                    _unlinkList.Add(new UnlinkItem(id, msgFile));
                }

                // Prints progress every 1000 rows, after rows 1000, 2000 and so on; a store of 999
                // rows prints no progress line.
                if (++count % 1000 == 0) {
                    Console.WriteLine("{0} messages processed", count);
                }
            }

            logStr = String.Format("Total {0} messages have been processed", count);
            Console.WriteLine(logStr);
            _logw.Write(logStr);

            if (_unlinkList.Count > 0) {
                logStr = String.Format("Unlink messages are following: {0}", _unlinkList.Count);
                Console.WriteLine(logStr);
                _logw.Write(logStr);

                // A single connection, created but not opened here, is handed to every detail
                // lookup in this pass.
                SqlConnection conn = new SqlConnection(_connString);
                foreach (UnlinkItem item in _unlinkList) {
                    if (Program.forceExit) {
                        return;
                    }

                    string fromAddr, toAddr, subject;
                    DateTime rsTime;

                    // An item whose lookup fails or does not return exactly one row is left out of
                    // the listing but is still deleted below.
                    if (SelectMailboxMsg(conn, item.ItemID, out fromAddr, out toAddr, out subject, out rsTime)) {
                        logStr = String.Format("{0} | {1} | {2} | {3} | {4} | {5}", item.ItemID, item.FilePath, rsTime, fromAddr, toAddr, subject);
                        Console.WriteLine(logStr);
                        _logw.Write(logStr);
                    }
                }

                // Deletion starts only after the whole listing is printed. Each record is removed
                // on its own connection, so one failed id is reported as Failed and the loop goes
                // on to the next.
                if (deleteRecord) {
                    Console.WriteLine("Remove unlink records from database");
                    _logw.Write("Remove unlink records from database");

                    foreach (UnlinkItem item in _unlinkList) {
                        if (Program.forceExit) {
                            return;
                        }

                        logStr = String.Format("Removing {0} message...", item.ItemID);
                        Console.Write(logStr);
                        if (RemoveMailboxMsg(item.ItemID)) {
                            Console.WriteLine("OK");
                            _logw.Write(logStr + "OK");
                        }
                        else {
                            Console.WriteLine("Failed");
                            _logw.Write(logStr + "Failed");
                        }
                    }
                }
            }
            else {
                Console.WriteLine("No unlink messages exist");
                _logw.Write("No unlink messages exist");
            }
        }

        /// <summary>
        /// Same three phases as DoMailbox, over filebox file rows; the detail line adds create
        /// time, file name and creator name.
        /// </summary>
        private void DoFilebox(bool deleteRecord) {
            DataSet ds = GetAllFileboxFile();

            if (ds == null) {
                return;
            }

            int count = 0;
            string logStr = String.Format("Total {0} files will be checked", ds.Tables[0].Rows.Count);

            Console.WriteLine(logStr);
            _logw.Write(logStr);

            _unlinkList.Clear();
            foreach (DataRow row in ds.Tables[0].Rows) {
                if (Program.forceExit) {
                    return;
                }
                Guid id = (Guid)row[0];
                Guid groupId = (Guid)row[1];

                // Filebox files resolve through the data-file lookup, not the message-file lookup
                // used for mailbox messages.
                string dataFile = GetFileboxFilePath(groupId, id);

                if (!File.Exists(dataFile)) {
                    _unlinkList.Add(new UnlinkItem(id, dataFile));
                }

                if (++count % 1000 == 0) {
                    Console.WriteLine("{0} files processed", count);
                }
            }

            logStr = String.Format("Total {0} files have been processed", count);
            Console.WriteLine(logStr);
            _logw.Write(logStr);

            if (_unlinkList.Count > 0) {
                logStr = String.Format("Unlink files are following: {0}", _unlinkList.Count);
                Console.WriteLine(logStr);
                _logw.Write(logStr);

                SqlConnection conn = new SqlConnection(_connString);
                foreach (UnlinkItem item in _unlinkList) {
                    if (Program.forceExit) {
                        return;
                    }

                    string fileName, creatorName;
                    DateTime createTime;

                    if (SelectFileboxFile(conn, item.ItemID, out fileName, out creatorName, out createTime)) {
                        logStr = String.Format("{0} | {1} | {2} | {3} | {4}", item.ItemID, item.FilePath, createTime, fileName, creatorName);
                        Console.WriteLine(logStr);
                        _logw.Write(logStr);
                    }
                }

                if (deleteRecord) {
                    Console.WriteLine("Remove unlink records from database");
                    _logw.Write("Remove unlink records from database");

                    foreach (UnlinkItem item in _unlinkList) {
                        if (Program.forceExit) {
                            return;
                        }

                        logStr = String.Format("Removing {0} file...", item.ItemID);
                        Console.Write(logStr);
                        if (RemoveFileboxFile(item.ItemID)) {
                            Console.WriteLine("OK");
                            _logw.Write(logStr + "OK");
                        }
                        else {
                            Console.WriteLine("Failed");
                            _logw.Write(logStr + "Failed");
                        }
                    }
                }
            }
            else {
                Console.WriteLine("No unlink files exist");
                _logw.Write("No unlink files exist");
            }
        }

        /// <summary>
        /// Board files are scanned like filebox files and share the data-file path lookup; their
        /// detail line shows only the file name.
        /// </summary>
        private void DoBoardFile(bool deleteRecord) {
            DataSet ds = GetAllBoardFile();

            if (ds == null) {
                return;
            }

            int count = 0;
            string logStr = String.Format("Total {0} files will be checked", ds.Tables[0].Rows.Count);

            Console.WriteLine(logStr);
            _logw.Write(logStr);

            _unlinkList.Clear();
            foreach (DataRow row in ds.Tables[0].Rows) {
                if (Program.forceExit) {
                    return;
                }
                Guid id = (Guid)row[0];
                Guid groupId = (Guid)row[1];

                // Board files go through the same data-file lookup as filebox files, keyed by
                // their own group and item ids.
                string dataFile = GetFileboxFilePath(groupId, id);

                if (!File.Exists(dataFile)) {
                    _unlinkList.Add(new UnlinkItem(id, dataFile));
                }

                if (++count % 1000 == 0) {
                    Console.WriteLine("{0} files processed", count);
                }
            }

            logStr = String.Format("Total {0} files have been processed", count);
            Console.WriteLine(logStr);
            _logw.Write(logStr);

            if (_unlinkList.Count > 0) {
                logStr = String.Format("Unlink files are following: {0}", _unlinkList.Count);
                Console.WriteLine(logStr);
                _logw.Write(logStr);

                SqlConnection conn = new SqlConnection(_connString);
                foreach (UnlinkItem item in _unlinkList) {
                    if (Program.forceExit) {
                        return;
                    }

                    string fileName;

                    // The fileName out value is printed only when the lookup succeeds; otherwise
                    // nothing is listed for this id, though it stays in the delete list.
                    if (SelectBoardFile(conn, item.ItemID, out fileName)) {
                        logStr = String.Format("{0} | {1} | {2}", item.ItemID, item.FilePath, fileName);
                        Console.WriteLine(logStr);
                        _logw.Write(logStr);
                    }
                }

                if (deleteRecord) {
                    Console.WriteLine("Remove unlink records from database");
                    _logw.Write("Remove unlink records from database");

                    foreach (UnlinkItem item in _unlinkList) {
                        if (Program.forceExit) {
                            return;
                        }

                        logStr = String.Format("Removing {0} file...", item.ItemID);
                        Console.Write(logStr);
                        if (RemoveBoardFile(item.ItemID)) {
                            Console.WriteLine("OK");
                            _logw.Write(logStr + "OK");
                        }
                        else {
                            Console.WriteLine("Failed");
                            _logw.Write(logStr + "Failed");
                        }
                    }
                }
            }
            else {
                Console.WriteLine("No unlink files exist");
                _logw.Write("No unlink files exist");
            }
        }

        /// <summary>
        /// Approval files follow the same scan, list and delete pattern and also resolve through
        /// the data-file path lookup; their detail line shows file name and owner.
        /// </summary>
        private void DoApvFile(bool deleteRecord) {
            DataSet ds = GetAllApvFile();

            if (ds == null) {
                return;
            }

            int count = 0;
            string logStr = String.Format("Total {0} files will be checked", ds.Tables[0].Rows.Count);

            Console.WriteLine(logStr);
            _logw.Write(logStr);

            _unlinkList.Clear();
            foreach (DataRow row in ds.Tables[0].Rows) {
                if (Program.forceExit) {
                    return;
                }
                Guid id = (Guid)row[0];
                Guid groupId = (Guid)row[1];

                // The path comes from the group and item ids only, so the kind of store does not
                // change how the path is built.
                string dataFile = GetFileboxFilePath(groupId, id);

                if (!File.Exists(dataFile)) {
                    _unlinkList.Add(new UnlinkItem(id, dataFile));
                }

                if (++count % 1000 == 0) {
                    Console.WriteLine("{0} files processed", count);
                }
            }

            logStr = String.Format("Total {0} files have been processed", count);
            Console.WriteLine(logStr);
            _logw.Write(logStr);

            if (_unlinkList.Count > 0) {
                logStr = String.Format("Unlink files are following: {0}", _unlinkList.Count);
                Console.WriteLine(logStr);
                _logw.Write(logStr);

                SqlConnection conn = new SqlConnection(_connString);
                foreach (UnlinkItem item in _unlinkList) {
                    if (Program.forceExit) {
                        return;
                    }

                    string fileName, fileOwner;

                    if (SelectApvFile(conn, item.ItemID, out fileName, out fileOwner)) {
                        logStr = String.Format("{0} | {1} | {2} | {3}", item.ItemID, item.FilePath, fileName, fileOwner);
                        Console.WriteLine(logStr);
                        _logw.Write(logStr);
                    }
                }

                if (deleteRecord) {
                    Console.WriteLine("Remove unlink records from database");
                    _logw.Write("Remove unlink records from database");

                    foreach (UnlinkItem item in _unlinkList) {
                        if (Program.forceExit) {
                            return;
                        }

                        logStr = String.Format("Removing {0} file...", item.ItemID);
                        Console.Write(logStr);
                        if (RemoveApvFile(item.ItemID)) {
                            Console.WriteLine("OK");
                            _logw.Write(logStr + "OK");
                        }
                        else {
                            Console.WriteLine("Failed");
                            _logw.Write(logStr + "Failed");
                        }
                    }
                }
            }
            else {
                Console.WriteLine("No unlink files exist");
                _logw.Write("No unlink files exist");
            }
        }

        /// <summary>
        /// Loads every message id with its file group id into a table named McItems, and returns
        /// null after printing and logging a SqlException. The adapter is given a closed
        /// connection, so it opens and closes it around the fill itself.
        /// </summary>
        private DataSet GetAllMailboxMsg() {
            DataSet ds = null;

            SqlConnection conn = new SqlConnection(_connString);

            string query = "SELECT mm_id, fg_id FROM dbo.McMailboxMsg";

            try {
                Console.Write("Selecting messages from database...");
                _logw.Write("Selecting messages from database");

                SqlDataAdapter adapter = new SqlDataAdapter(new SqlCommand(query, conn));
                ds = new DataSet();

                // Rows come back in whatever order the server returns them, and the scan follows
                // that order.
                adapter.Fill(ds, "McItems");

                Console.WriteLine("OK");

                _logw.Write("Selecting messages from database...OK");
            }
            catch (SqlException ex) {
                Console.WriteLine("\nDatabase Error: {0}", ex.Message);
                _logw.Write("\tError: " + ex.Message);

                ds = null;
            }

            return ds;
        }

        /// <summary>
        /// Returns true only when exactly one row comes back. Otherwise the out values keep their
        /// defaults: empty strings and the current time. Only a SqlException is caught and turned
        /// into false.
        /// </summary>
        private bool SelectMailboxMsg(SqlConnection conn, Guid id, out string fromAddr, out string toAddr, out string subject, out DateTime rsTime) {
            bool isSuccess = false;

            fromAddr = "";
            toAddr = "";
            subject = "";
            // A placeholder so the out parameter is always assigned; the caller prints it only
            // when the method returns true.
            rsTime = DateTime.Now;

            try {
                DataSet ds = Mcsp.McMailboxMsgSelectById(conn, id);

                if (ds.Tables[0].Rows.Count == 1) {
                    DataRow row = ds.Tables[0].Rows[0];

                    fromAddr = (string)row["mm_fromAddr"];
                    toAddr = (string)row["mm_sentTo"];
                    subject = (string)row["mm_subject"];
                    rsTime = (DateTime)row["mm_rsTime"];

                    isSuccess = true;
                }
            }
            catch (SqlException) {
            }

            return isSuccess;
        }

        /// <summary>
        /// Opens a connection for this one call and closes it in finally. True means the delete
        /// call returned without a SqlException, not that a row was known to be removed.
        /// </summary>
        private bool RemoveMailboxMsg(Guid id) {
            bool isSuccess = false;

            SqlConnection conn = new SqlConnection(_connString);
            try {
                conn.Open();
                Mcsp.McMailboxMsgDeleteEx(conn, id);
                isSuccess = true;
            }
            catch (SqlException) {
            }
            finally {
                conn.Close();
            }

            return isSuccess;
        }

        /// <summary>
        /// Same loading pattern as GetAllMailboxMsg over the filebox file table, filling the same
        /// table name McItems.
        /// </summary>
        private DataSet GetAllFileboxFile() {
            DataSet ds = null;

            SqlConnection conn = new SqlConnection(_connString);

            string query = "SELECT fl_id, fg_id FROM dbo.McFileBoxFile";

            try {
                Console.Write("Selecting filebox files from database...");
                _logw.Write("Selecting filebox files from database");

                SqlDataAdapter adapter = new SqlDataAdapter(new SqlCommand(query, conn));
                ds = new DataSet();

                adapter.Fill(ds, "McItems");

                Console.WriteLine("OK");

                _logw.Write("Selecting filebox files from database...OK");
            }
            catch (SqlException ex) {
                Console.WriteLine("\nDatabase Error: {0}", ex.Message);
                _logw.Write("\tError: " + ex.Message);

                ds = null;
            }

            return ds;
        }

        /// <summary>
        /// Same loading pattern over the board file table; the caller checks the result for null
        /// before using it.
        /// </summary>
        private DataSet GetAllBoardFile() {
            DataSet ds = null;

            SqlConnection conn = new SqlConnection(_connString);

            string query = "SELECT bf_id, fg_id FROM dbo.McBoardFile";

            try {
                Console.Write("Selecting board files from database...");
                _logw.Write("Selecting board files from database");

                SqlDataAdapter adapter = new SqlDataAdapter(new SqlCommand(query, conn));
                ds = new DataSet();

                adapter.Fill(ds, "McItems");

                Console.WriteLine("OK");

                _logw.Write("Selecting board files from database...OK");
            }
            catch (SqlException ex) {
                Console.WriteLine("\nDatabase Error: {0}", ex.Message);
                _logw.Write("\tError: " + ex.Message);

                ds = null;
            }

            return ds;
        }

        /// <summary>
        /// Same loading pattern over the approval file table, again filling a table named McItems.
        /// </summary>
        private DataSet GetAllApvFile() {
            DataSet ds = null;

            SqlConnection conn = new SqlConnection(_connString);

            string query = "SELECT apf_id, fg_id FROM dbo.ApvFile";

            try {
                Console.Write("Selecting apv files from database...");
                _logw.Write("Selecting apv files from database");

                SqlDataAdapter adapter = new SqlDataAdapter(new SqlCommand(query, conn));
                ds = new DataSet();

                adapter.Fill(ds, "McItems");

                Console.WriteLine("OK");

                _logw.Write("Selecting apv files from database...OK");
            }
            catch (SqlException ex) {
                Console.WriteLine("\nDatabase Error: {0}", ex.Message);
                _logw.Write("\tError: " + ex.Message);

                ds = null;
            }

            return ds;
        }

        /// <summary>
        /// Same single-row contract as SelectMailboxMsg: true only when exactly one row comes back,
        /// with defaults otherwise.
        /// </summary>
        private bool SelectFileboxFile(SqlConnection conn, Guid id, out string fileName, out string creatorName, out DateTime createTime) {
            bool isSuccess = false;

            fileName = "";
            creatorName = "";
            createTime = DateTime.Now;

            try {
                DataSet ds = Mcsp.McFileboxFileSelectById(conn, id);

                if (ds.Tables[0].Rows.Count == 1) {
                    DataRow row = ds.Tables[0].Rows[0];

                    fileName = (string)row["fl_name"];
                    creatorName = (string)row["fl_creatorName"];
                    createTime = (DateTime)row["fl_createTime"];

                    isSuccess = true;
                }
            }
            catch (SqlException) {
            }

            return isSuccess;
        }

        /// <summary>
        /// Same single-row contract; only the file name is read back.
        /// </summary>
        private bool SelectBoardFile(SqlConnection conn, Guid id, out string fileName) {
            bool isSuccess = false;

            fileName = "";

            try {
                DataSet ds = Mcsp.McBoardFileSelectById(conn, id);

                if (ds.Tables[0].Rows.Count == 1) {
                    DataRow row = ds.Tables[0].Rows[0];

                    fileName = (string)row["bf_name"];

                    isSuccess = true;
                }
            }
            catch (SqlException) {
            }

            return isSuccess;
        }

        /// <summary>
        /// Same single-row contract; returns the name and the owner, or empty strings when the
        /// lookup does not match exactly one row.
        /// </summary>
        private bool SelectApvFile(SqlConnection conn, Guid id, out string fileName, out string fileOwner) {
            bool isSuccess = false;

            fileName = "";
            fileOwner = "";

            try {
                DataSet ds = Mcsp.ApvFileSelectById(conn, id);

                if (ds.Tables[0].Rows.Count == 1) {
                    DataRow row = ds.Tables[0].Rows[0];

                    fileName = (string)row["bf_name"];
                    fileOwner = (string)row["apf_owner"];

                    isSuccess = true;
                }
            }
            catch (SqlException) {
            }

            return isSuccess;
        }

        /// <summary>
        /// Same open, delete, close pattern as RemoveMailboxMsg, used by the filebox pass.
        /// </summary>
        private bool RemoveFileboxFile(Guid id) {
            bool isSuccess = false;

            SqlConnection conn = new SqlConnection(_connString);
            try {
                conn.Open();
                Mcsp.McFileboxFileDelete(conn, null, id);
                isSuccess = true;
            }
            catch (SqlException) {
            }
            finally {
                conn.Close();
            }

            return isSuccess;
        }

        /// <summary>
        /// Same pattern for board file records.
        /// </summary>
        private bool RemoveBoardFile(Guid id) {
            bool isSuccess = false;

            SqlConnection conn = new SqlConnection(_connString);
            try {
                conn.Open();
                Mcsp.McBoardFileDelete(conn, null, id);
                isSuccess = true;
            }
            catch (SqlException) {
            }
            finally {
                conn.Close();
            }

            return isSuccess;
        }

        /// <summary>
        /// Same pattern for approval file records.
        /// </summary>
        private bool RemoveApvFile(Guid id) {
            bool isSuccess = false;

            SqlConnection conn = new SqlConnection(_connString);
            try {
                conn.Open();
                Mcsp.ApvFileDelete(conn, null, id);
                isSuccess = true;
            }
            catch (SqlException) {
            }
            finally {
                conn.Close();
            }

            return isSuccess;
        }

        /// <summary>
        /// Thin wrappers over the FileGroup built in Do: message paths and data-file paths come
        /// from two different FileGroup lookups.
        /// </summary>
        private string GetMsgFilePath(Guid fileGroupId, Guid itemId) {
            return _fileGroup.GetMsgFilePath(fileGroupId, itemId);
        }

        private string GetFileboxFilePath(Guid fileGroupId, Guid itemId) {
            return _fileGroup.GetDataFilePath(fileGroupId, itemId);
        }
    }
}
