/*
 * Loads two lookup tables into memory and wraps the stored procedures that change organization
 * items. McDomainUser and McOrgzTitle each fill one DataSet in their constructor, then answer
 * account-to-id and title-to-id lookups without touching the database again. The static
 * McOrganization methods run one command per call on a connection the caller has already opened.
 * Lookups return Guid.Empty for a missing or ambiguous key, and CreateMember and UpdateMember send
 * a Guid.Empty title as NULL, so an unknown title name is stored as no title.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using TORVINIA.MailCarrier.StgBase;

namespace orztools_db
{
    #region class McDomainUser

    class McDomainUser
    {
        /// <summary>
        /// Filled once in the constructor; GetDuId reads its du_userid and du_id columns from the
        /// first table.
        /// </summary>
        DataSet _ds = null;

        public McDomainUser(string connString, Guid dmId)
        {
            using (SqlConnection conn = new SqlConnection(connString))
            {
                // The connection is disposed when the block ends and only the DataSet is kept, so
                // later lookups never reach the database.
                _ds = Mcsp.McDomainUserSelectAll(conn, dmId);
            }
        }

        public Guid GetDuId(string account)
        {
            Guid duId = Guid.Empty;

            // Builds a DataTable.Select filter with single quotes doubled, so an account like
            // o'neil becomes du_userid='o''neil' and cannot end the literal early; a null account
            // is searched as the empty string.
            DataRow[] rows = _ds.Tables[0].Select(string.Format("du_userid='{0}'",
                (account ?? "").Replace("'", "''")));
            // Exactly one match is required: no row or a duplicated account both leave duId as
            // Guid.Empty, which Import and Update treat as an unknown account.
            if (rows.Length == 1)
                duId = (Guid)rows[0]["du_id"];

            return duId;
        }
    }

    #endregion // class McDomainUser

    class McOrganization
    {
        /// <summary>
        /// Removes only the organization's rows of type 1, one at a time by id; Fill finishes
        /// reading the whole list before the loop, so each delete then runs on the same connection.
        /// </summary>
        public static void DeleteAll(SqlConnection conn, Guid orId)
        {
            // Dlete all org items
            SqlCommand cmd = new SqlCommand(
                    @"SELECT orz_id
                    FROM McOrganization
                    WHERE or_id=@OrId AND orz_type=1",
                    conn);
            cmd.Parameters.Add("@OrId", SqlDbType.UniqueIdentifier);
            cmd.Parameters["@OrId"].Value = orId;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet();
            da.Fill(ds, "McOrganization");

            foreach (DataRow orz in ds.Tables[0].Rows)
            {
                Guid orzId = (Guid)orz["orz_id"];

                // Text command naming the procedure with its argument, whereas DeleteMember calls
                // the same procedure with CommandType.StoredProcedure.
                SqlCommand c = new SqlCommand(@"UsOrgzDeleteItem @OrzId", conn);
                c.Parameters.Add("@OrzId", SqlDbType.UniqueIdentifier);
                c.Parameters["@OrzId"].Value = orzId;

                c.ExecuteNonQuery();
            }
        }

        public static Guid CreatePart(SqlConnection conn, Guid dmId, Guid orId, string displayName,
            Guid parentId)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "UsOrgzCreatePart";
            cmd.Parameters.Add("@DomainId", SqlDbType.UniqueIdentifier);
            cmd.Parameters["@DomainId"].Value = dmId;
            cmd.Parameters.Add("@OrId", SqlDbType.UniqueIdentifier);
            cmd.Parameters["@OrId"].Value = orId;
            cmd.Parameters.Add("@PartName", SqlDbType.NVarChar);
            cmd.Parameters["@PartName"].Value = displayName;
            cmd.Parameters.Add("@ParentId", SqlDbType.UniqueIdentifier);
            cmd.Parameters["@ParentId"].Value = parentId;
            cmd.Parameters.Add("@ViewOrder", SqlDbType.Int);
            cmd.Parameters["@ViewOrder"].Value = 1;
            cmd.Parameters.Add("@OrzId", SqlDbType.UniqueIdentifier);
            cmd.Parameters["@OrzId"].Direction = ParameterDirection.Output;

            cmd.ExecuteNonQuery();
            return (Guid)cmd.Parameters["@OrzId"].Value;
        }

        public static void UpdatePart(SqlConnection conn, Guid orzId, string displayName,
            int? viewOrder)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "UsOrgzUpdatePart";
            cmd.Parameters.Add("@OrzId", SqlDbType.UniqueIdentifier);
            cmd.Parameters["@OrzId"].Value = orzId;
            cmd.Parameters.Add("@PartName", SqlDbType.NVarChar);
            cmd.Parameters["@PartName"].Value = displayName;
            cmd.Parameters.Add("@ViewOrder", SqlDbType.Int);
            // A null viewOrder is sent as DBNull.
            if (viewOrder.HasValue)
                cmd.Parameters["@ViewOrder"].Value = viewOrder.Value;
            else
                cmd.Parameters["@ViewOrder"].Value = System.DBNull.Value;

            cmd.ExecuteNonQuery();
        }

        public static Guid CreateMember(SqlConnection conn, Guid dmId, Guid orId, Guid duId, string displayName,
            Guid titleId, Guid parentId)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "UsOrgzCreateMember";
            cmd.Parameters.Add("@DomainId", SqlDbType.UniqueIdentifier);
            cmd.Parameters["@DomainId"].Value = dmId;
            cmd.Parameters.Add("@OrId", SqlDbType.UniqueIdentifier);
            cmd.Parameters["@OrId"].Value = orId;
            cmd.Parameters.Add("@MemberName", SqlDbType.NVarChar);
            cmd.Parameters["@MemberName"].Value = displayName;
            cmd.Parameters.Add("@MemberId", SqlDbType.UniqueIdentifier);
            cmd.Parameters["@MemberId"].Value = duId;
            cmd.Parameters.Add("@ParentId", SqlDbType.UniqueIdentifier);
            cmd.Parameters["@ParentId"].Value = parentId;
            cmd.Parameters.Add("@TitleId", SqlDbType.UniqueIdentifier);
            // Guid.Empty is what McOrgzTitle.GetTitleId returns for an unknown title, so it is
            // sent as NULL rather than as an empty id.
            if (titleId != Guid.Empty)
                cmd.Parameters["@TitleId"].Value = titleId;
            else
                cmd.Parameters["@TitleId"].Value = System.DBNull.Value;
            cmd.Parameters.Add("@OrzId", SqlDbType.UniqueIdentifier);
            cmd.Parameters["@OrzId"].Direction = ParameterDirection.Output;

            cmd.ExecuteNonQuery();
            return (Guid)cmd.Parameters["@OrzId"].Value;
        }

        public static void UpdateMember(SqlConnection conn, Guid orzId, string displayName,
            Guid titleId)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "UsOrgzUpdateMember";
            cmd.Parameters.Add("@OrzId", SqlDbType.UniqueIdentifier);
            cmd.Parameters["@OrzId"].Value = orzId;
            cmd.Parameters.Add("@MemberName", SqlDbType.NVarChar);
            cmd.Parameters["@MemberName"].Value = displayName;
            cmd.Parameters.Add("@TitleId", SqlDbType.UniqueIdentifier);
            if (titleId != Guid.Empty)
                cmd.Parameters["@TitleId"].Value = titleId;
            else
                cmd.Parameters["@TitleId"].Value = System.DBNull.Value;

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Removes one organization item by id; TraverseUpdate calls it for members the CSV no
        /// longer lists.
        /// </summary>
        public static void DeleteMember(SqlConnection conn, Guid orzId)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "UsOrgzDeleteItem";
            cmd.Parameters.Add("@OrzId", SqlDbType.UniqueIdentifier);
            cmd.Parameters["@OrzId"].Value = orzId;

            cmd.ExecuteNonQuery();
        }
    }

    #region class McOrgzTitle

    /// <summary>
    /// Same load-once pattern as McDomainUser, keyed on ort_name for one organization's titles.
    /// </summary>
    class McOrgzTitle
    {
        DataSet _ds = null;

        public McOrgzTitle(string connString, Guid orId)
        {
            using (SqlConnection conn = new SqlConnection(connString))
            {
                _ds = Mcsp.McOrgzTitleSelectByOrId(conn, orId);
            }
        }

        public Guid GetTitleId(string titleName)
        {
            Guid ortId = Guid.Empty;

            // Quotes are doubled as in GetDuId; a title matching no row or several rows yields
            // Guid.Empty.
            DataRow[] rows = _ds.Tables[0].Select(string.Format("ort_name='{0}'",
                (titleName ?? "").Replace("'", "''")));
            if (rows.Length == 1)
                ortId = (Guid)rows[0]["ort_id"];

            return ortId;
        }
    }

    #endregion // class McOrgzTitle
}
