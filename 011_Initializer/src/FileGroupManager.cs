/*
 * Holds file groups read from a SQL Server database in two in-memory lists, one for fileboxes and
 * one for mailboxes, and forwards insert, update and delete requests to the Mcsp calls.
 * ConnectionString must be set first, because each method builds its own SqlConnection from it.
 * Add, Edit and Remove open the connection, catch any exception, report it only as a false return,
 * and close the connection in every case. None of the write methods touch the in-memory lists, so
 * the lists reflect the database only as of the last LoadFileGroup.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.SqlClient;

using System.Windows.Forms;

using TORVINIA.MailCarrier.StgBase;

namespace Initializer
{
    /// <summary>
    /// A plain mutable record in which Weight travels as text and Id as GUID text; both are parsed
    /// only when the record is written to the database.
    /// </summary>
    public class FileGroup
    {
        private string _id;
        private FileGroupType _type;
        private string _name;
        private string _path;
        private string _weight;

        public FileGroup(string id, FileGroupType type, string name, string path, string weight)
        {
            this._id = id;
            this._type = type;
            this._name = name;
            this._path = path;
            this._weight = weight;
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public FileGroupType Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }
        public string Weight
        {
            get { return _weight; }
            set { _weight = value; }
        }
    }

    public class FileGroupManager
    {
        private List<FileGroup> _mailboxes = new List<FileGroup>();
        private List<FileGroup> _fileboxes = new List<FileGroup>();

        public List<FileGroup> Mailboxes
        {
            get { return this._mailboxes; }
        }

        public List<FileGroup> Fileboxes
        {
            get { return this._fileboxes; }
        }

        /// <summary>
        /// This value is write-only, and every database method reads it at call time, so changing
        /// it affects only later calls.
        /// </summary>
        private string _connString;
        public string ConnectionString
        {
            set { _connString = value; }
        }

        /// <summary>
        /// Database에서 GROUP DATA를 로딩한다
        /// </summary>
        public bool LoadFileGroup()
        {
            // Unlike the write methods, this one does not open or close the connection itself and
            // does not catch exceptions, so a database error propagates to the caller.
            SqlConnection sqlConn = new SqlConnection(_connString);

            DataSet ds = Mcsp.McFileGroupSelectAll(sqlConn);
            // Returns false when the first table has no rows and leaves the lists unchanged; rows
            // are appended without clearing the lists, so a second call adds every row again.
            if (ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // The fg_type column is unboxed directly to the enum, and a Filebox row goes
                    // to _fileboxes while every other value goes to _mailboxes.
                    FileGroupType ftype = (FileGroupType)row["fg_type"];
                    if (ftype == FileGroupType.Filebox)
                    {
                        _fileboxes.Add(new FileGroup(row["fg_id"].ToString(),
                                                   ftype,
                                                   row["fg_name"].ToString(),
                                                   row["fg_path"].ToString(),
                                                   row["fg_weight"].ToString()));
                    }
                    else
                    {
                        _mailboxes.Add(new FileGroup(row["fg_id"].ToString(),
                                                   ftype,
                                                   row["fg_name"].ToString(),
                                                   row["fg_path"].ToString(),
                                                   row["fg_weight"].ToString()));
                    }
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Database에 GROUP DATA를 삽입한다.
        /// </summary>
        public bool AddFileGroup(FileGroup fg)
        {
            SqlConnection sqlConn = new SqlConnection(_connString);
            try
            {
                sqlConn.Open();
                // new Guid throws FormatException for text not in GUID form, and Int32.Parse
                // throws for non-integer weight text; both land in the catch and yield false, the
                // same as a database failure, while a weight of "100" becomes 100.
                Mcsp.McFileGroupInsert(sqlConn, null
                                             , new Guid(fg.Id)
                                             , (int)fg.Type
                                             , fg.Name
                                             , fg.Path
                                             , Int32.Parse(fg.Weight));
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                sqlConn.Close();
            }
            return true;
        }

        /// <summary>
        /// Database에 GROUP DATA를 변경한다.
        /// </summary>
        public bool EditFileGroup(FileGroup fg)
        {
            SqlConnection sqlConn = new SqlConnection(_connString);
            try
            {
                sqlConn.Open();
                // This uses the same conversions and failure handling as AddFileGroup, and the
                // cached lists are not updated here either.
                Mcsp.McFileGroupUpdate(sqlConn, null
                                              , new Guid(fg.Id)
                                              , (int)fg.Type
                                              , fg.Name
                                              , fg.Path
                                              , Int32.Parse(fg.Weight));
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                sqlConn.Close();
            }
            return true;
        }

        /// <summary>
        /// Database에서 GROUP DATA를 삭제한다.
        /// </summary>
        public bool RemoveFileGroup(Guid id)
        {
            SqlConnection sqlConn = new SqlConnection(_connString);
            try
            {
                sqlConn.Open();
                // The id arrives as a Guid, so nothing is parsed before the call, and false means
                // that the open or the delete threw.
                Mcsp.McFileGroupDelete(sqlConn, id);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                sqlConn.Close();
            }
            return true;
        }
    }
}
