/*
 * Reads and updates approval entries kept in PsConfirmList and PsConfirmListMsg. It can list a
 * confirmer's waiting or full list or a sender's list, fetch an entry's recipients, and fetch the
 * id of its stored .eml file. Confirming changes bits on the entry's queued messages in
 * McSmtpsMsgQueue, and rejecting deletes them from that queue and marks their mailbox records;
 * both act only while cl_flag is 0 and return the flag read just before. After a reject,
 * SendRejectMail can build a notice from global config values and save it into the sender's inbox
 * through a temporary .eml file.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using TORVINIA.MailCarrier.StgBase;

/// <summary>
/// 전자결재 DB 처리 담당 클래스
/// </summary>
public class PermitSend
{
	/// <summary>
	/// Enabled starts false. With load set, Load opens its own connection and reads the setting, so
	/// a failure to connect or read escapes from this constructor.
	/// </summary>
	public PermitSend(bool load = false)
	{
        Enabled = false;
        if (load)
            this.Load();
	}
    /// <summary>For the confirmation screens of one domain.</summary>
    public PermitSend(Guid domainId) : this(false)
    {
        // Only this constructor sets DomainId; the other one leaves it Guid.Empty.
        DomainId = domainId;
    }
    #region 필드
    public bool Enabled { get; set; }
    public Guid DomainId { get; private set; }
    #endregion
    #region 전자결재 메시지 리스트
    /// <summary>
    /// The {0} slot in either query takes an optional LIKE clause or nothing. listMode "ListWait"
    /// keeps only entries with cl_flag 0, and any other value lists every flag. Both queries filter
    /// on the confirmer's cl_rulerid and sort newest first.
    /// </summary>
    public DataSet PsConfirmListSelectByConfirmer(SqlConnection conn, Guid crId, string listMode, string searchField, string searchKeyword)
    {
        string sql = "";
        if (listMode == "ListWait")
            sql = "SELECT cl_id, cl_from, cl_to, cl_subject, cl_date, cl_flag, cl_confirmdate, cl_count FROM dbo.PsConfirmList WHERE cl_rulerid=@crId AND cl_flag=0 {0} ORDER BY cl_date DESC";
        else
            sql = "SELECT cl_id, cl_from, cl_to, cl_subject, cl_date, cl_flag, cl_confirmdate, cl_count FROM dbo.PsConfirmList WHERE cl_rulerid=@crId {0} ORDER BY cl_date DESC";

        // searchKeyword must not be null, because its Length is read. A searchField other than the
        // three names leaves the filter empty, so every entry of the confirmer is returned.
        if (searchKeyword.Length > 0)
        {
            string where = "";
            switch (searchField)
            {
                case "sender":
                    where = "AND cl_from LIKE @keyword";
                    break;
                case "receiver":
                    where = "AND cl_searchto LIKE @keyword";
                    break;
                case "subject":
                    where = "AND cl_subject LIKE @keyword";
                    break;
            }
            // For example, searchField "subject" with keyword "abc" yields "... cl_flag=0 AND
            // cl_subject LIKE @keyword ORDER BY ...", and @keyword becomes "%abc%".
            sql = string.Format(sql, where);
        }
        else
            sql = string.Format(sql, "");


        SqlCommand cmd = new SqlCommand(sql, conn);
        cmd.Parameters.Add("@crId", SqlDbType.UniqueIdentifier);
        cmd.Parameters["@crId"].Value = crId;
        if (searchKeyword.Length > 0)
        {
            cmd.Parameters.Add("@keyword", SqlDbType.NVarChar);
            // The surrounding % gives a contains match, and any % or _ typed by the user also acts
            // as a LIKE wildcard.
            cmd.Parameters["@keyword"].Value = "%" + searchKeyword + "%";
        }

        SqlDataAdapter da = new SqlDataAdapter(cmd);
        DataSet ds = new DataSet();
        // SqlDataAdapter.Fill opens a closed connection and closes it again, but leaves an already
        // open one open.
        da.Fill(ds, "PsConfirmList");
        return ds;
    }
    /// <summary>
    /// 보낸 메시지
    /// </summary>
    public DataSet PsConfirmListSelectBySender(SqlConnection conn, Guid senderId, string searchField, string searchKeyword)
    {
        string sql = "";
        sql = "SELECT cl_id, cl_from, cl_to, cl_subject, cl_date, cl_flag, cl_confirmdate, cl_count FROM dbo.PsConfirmList WHERE cl_senderid=@senderId {0} ORDER BY cl_date DESC";

        // Searching by sender is not offered here, since every row already has this sender;
        // "sender" or an unknown field applies no filter.
        if (searchKeyword.Length > 0)
        {
            string where = "";
            switch (searchField)
            {
                case "receiver":
                    where = "AND cl_searchto LIKE @keyword";
                    break;
                case "subject":
                    where = "AND cl_subject LIKE @keyword";
                    break;
            }
            sql = string.Format(sql, where);
        }
        else
            sql = string.Format(sql, "");


        SqlCommand cmd = new SqlCommand(sql, conn);
        cmd.Parameters.Add("@senderId", SqlDbType.UniqueIdentifier);
        cmd.Parameters["@senderId"].Value = senderId;
        if (searchKeyword.Length > 0)
        {
            cmd.Parameters.Add("@keyword", SqlDbType.NVarChar);
            cmd.Parameters["@keyword"].Value = "%" + searchKeyword + "%";
        }

        SqlDataAdapter da = new SqlDataAdapter(cmd);
        DataSet ds = new DataSet();
        da.Fill(ds, "PsConfirmList");
        return ds;
    }
    #endregion
    #region 특정 전자결재 메시지의 수신인
    /// <summary>
    /// 특정 확인 메시지 ID에 포증된 수신인 리스트를 가져옴
    /// </summary>
    /// <param name="clId">확인 메시지 ID</param>
    public DataSet PsConfirmListMsgSelect(SqlConnection conn, Guid clId)
    {
        // No ORDER BY, so recipients come back in whatever order the server returns them.
        string strSql = "SELECT cm_to FROM PsConfirmListMsg WHERE cl_id=@clId";

        SqlCommand readCommand = new SqlCommand(strSql, conn);
        readCommand.Parameters.Add("@clId", System.Data.SqlDbType.UniqueIdentifier);
        readCommand.Parameters["@clId"].Value = clId;

        SqlDataAdapter readAdapter = new SqlDataAdapter(readCommand);
        DataSet readDataSet = new DataSet();

        readAdapter.Fill(readDataSet, "PsConfirmListMsg");
        return readDataSet;
    }
    #endregion
    #region 승인
    public int PsConfirmListConfirm(SqlConnection conn, SqlTransaction tran, Guid clId)
    {
        // Runs only while the entry is still waiting (cl_flag 0). Each linked queue row loses bit
        // 32 and gains bit 64; for example, sq_flag 33 becomes (33 & ~32) | 64 = 65. The entry
        // then gets cl_flag 1 and a UTC confirm time.
        string strSql = "IF EXISTS(SELECT * FROM PsConfirmList WHERE cl_flag=0 AND cl_id=@clId)\n"
            + "BEGIN\n"
            + "UPDATE dbo.McSmtpsMsgQueue SET sq_flag=((sq_flag & ~32) | 64) WHERE sq_msgid IN (SELECT cm_msgid FROM PsConfirmListMsg WHERE cl_id=@clId)\n"
            + "UPDATE dbo.PsConfirmList SET cl_flag=1, cl_confirmdate=GETUTCDATE() WHERE cl_id=@clId\n"
            + "END";

        SqlCommand command = new SqlCommand(strSql, conn);
        command.Parameters.Add("@clId", System.Data.SqlDbType.UniqueIdentifier);
        command.Parameters["@clId"].Value = clId;
           
        // Without tran, the command runs outside any transaction, so the caller must pass tran
        // whenever one is open on conn.
        if (tran != null)
            command.Transaction = tran;
        // The flag is read before the batch runs. It is 0 exactly when the IF EXISTS branch is
        // expected to act; 1, 2, 3 or -1 tell the caller that nothing was changed.
        int flag = GetConfirmFlag(conn, tran, clId);
        command.ExecuteNonQuery();
        return flag;
    }
    #endregion
    #region 거부
    public int PsConfirmListReject(SqlConnection conn, SqlTransaction tran, Guid clId)
    {
        // Removes the entry's messages from the send queue, sets cl_flag 2 with a UTC time, and
        // sets mrr_sendstatus 8 on the mailbox records linked through PsConfirmListMsg, all
        // guarded by the same cl_flag 0 check.
        string strSql = "IF EXISTS(SELECT * FROM PsConfirmList WHERE cl_flag=0 AND cl_id=@clId)\n"
            + "BEGIN\n"
            + "DELETE FROM dbo.McSmtpsMsgQueue WHERE sq_msgid IN (SELECT cm_msgid FROM PsConfirmListMsg WHERE cl_id=@clId)\n"
            + "UPDATE dbo.PsConfirmList SET cl_flag=2, cl_confirmdate=GETUTCDATE() WHERE cl_id=@clId\n"
            + "UPDATE dbo.McMailboxRr SET mrr_sendstatus=8 WHERE mrr_id in (SELECT mrr_id FROM PsConfirmListMsg WHERE cl_id=@clId)\n"
            + "END";

        SqlCommand command = new SqlCommand(strSql, conn);
        command.Parameters.Add("@clId", System.Data.SqlDbType.UniqueIdentifier);
        command.Parameters["@clId"].Value = clId;

        if (tran != null)
            command.Transaction = tran;
        int flag = GetConfirmFlag(conn, tran, clId);
        command.ExecuteNonQuery();
        return flag;
    }
    #endregion
    #region 전자결재 거부 메시지 보내기
    /// <summary>
    /// Does nothing unless the config value PermitSendRejectMailApply is exactly "true"; the
    /// comparison is case-sensitive. It uses conn without a transaction.
    /// </summary>
    public void SendRejectMail(SqlConnection conn, Guid clId)
    {
        string sendEnable;
        Mcsp.McGlobalConfigGetValue(conn, "PermitSendRejectMailApply", out sendEnable);
        if (sendEnable != "true")
            return;

        SqlCommand cmd1 = new SqlCommand("SELECT cm_to FROM PsConfirmListMsg WHERE cl_id=@clId", conn);
        cmd1.Parameters.Add("@clId", SqlDbType.UniqueIdentifier);
        cmd1.Parameters["@clId"].Value = clId;
        SqlCommand cmd2 = new SqlCommand("SELECT cl_rulerid, cl_senderid, cl_subject FROM PsConfirmList WHERE cl_id=@clId", conn);
        cmd2.Parameters.Add("@clId", SqlDbType.UniqueIdentifier);
        cmd2.Parameters["@clId"].Value = clId;

        SqlDataAdapter da1 = new SqlDataAdapter(cmd1);
        SqlDataAdapter da2 = new SqlDataAdapter(cmd2);
        DataSet ds = new DataSet();
        da1.Fill(ds, "PsConfirmListMsg");   // [0]
        // Tables[0] and Tables[1] follow this Fill order.
        da2.Fill(ds, "PsConfirmList");      // [1]

        // from도 config에서...
        string fromAddress;
        Mcsp.McGlobalConfigGetValue(conn, "PermitSendRejectMailFromAddr", out fromAddress);
        string fromName;
        Mcsp.McGlobalConfigGetValue(conn, "PermitSendRejectMailFromName", out fromName);
        string subject;
        Mcsp.McGlobalConfigGetValue(conn, "PermitSendRejectMailSubject", out subject);
        string body;
        // The body template is read through McGlobalConfig2GetValue, while the other three values
        // use McGlobalConfigGetValue.
        Mcsp.McGlobalConfig2GetValue(conn, "PermitSendRejectMailBody", out body);

        string to = "";
        // Recipients are joined with "; ", so "a@x" and "b@y" give "a@x; b@y"; with no rows, the
        // string stays empty.
        foreach (DataRow dr in ds.Tables[0].Rows)
        {
            if (to.Length > 0)
                to += "; ";
            to += (string)dr["cm_to"];
        }

        // Rows[0] throws if the entry does not exist, and the Guid casts need non-null sender and
        // confirmer ids.
        DataRow drData = ds.Tables[1].Rows[0];
        Guid senderId = (Guid)drData["cl_senderid"];
        TORVINIA.MailCarrier.WebSDK.User.DomainUser senderUser = new TORVINIA.MailCarrier.WebSDK.User.DomainUser(senderId);
        Guid crId = (Guid)drData["cl_rulerid"];
        TORVINIA.MailCarrier.WebSDK.User.DomainUser confirmUser = new TORVINIA.MailCarrier.WebSDK.User.DomainUser(crId);

        // 본문 치환
        subject = subject.Replace("<$src_subject$>", (string)drData["cl_subject"]);
        body = body.Replace("<$rcpt_addr$>", to);
        body = body.Replace("<$confirmer_name$>", confirmUser.Name);
        // Placeholders are plain text replacements: <$src_subject$> in the subject, and the
        // recipient list, confirmer name and confirmer address in the body. The notice goes to the
        // original sender.
        body = body.Replace("<$confirmer_addr$>", confirmUser.MailAddress);

        // 보내기
        SendMessage(senderId, fromAddress, fromName, senderUser.MailAddress, senderUser.Name, subject, body);
    }
    #endregion
    #region 특정 메시지를 가져옴
    /// <summary>
    /// 특정 확인 메시지 ID의 cl_fl_id를 가져옴
    /// </summary>
    /// <param name="clId">확인 메시지 ID</param>
    public DataSet PsConfirmListSelectById(SqlConnection conn, Guid clId)
    {
        string strSql = "SELECT cl_fl_id FROM dbo.PsConfirmList WHERE cl_id=@clid";

        SqlCommand readCommand = new SqlCommand(strSql, conn);
        readCommand.Parameters.Add("@clId", System.Data.SqlDbType.UniqueIdentifier);
        readCommand.Parameters["@clId"].Value = clId;

        SqlDataAdapter readAdapter = new SqlDataAdapter(readCommand);
        DataSet readDataSet = new DataSet();

        readAdapter.Fill(readDataSet, "PsConfirmList");
        return readDataSet;
    }
    /// <summary>The filebox file holding the message's .eml; Guid.Empty when there is none.</summary>
    public Guid GetEmlFileID(SqlConnection conn, Guid clId)
    {
        // Guid.Empty is returned unless exactly one row exists and its cl_fl_id is not NULL.
        DataSet ds = PsConfirmListSelectById(conn, clId);
        if (ds.Tables[0].Rows.Count == 1 && !(ds.Tables[0].Rows[0]["cl_fl_id"] is DBNull))
            return (Guid)ds.Tables[0].Rows[0]["cl_fl_id"];
        return Guid.Empty;
    }
    #endregion

    /// <summary>
    /// The entry's cl_flag before confirming or rejecting it: 0 waiting (the call acts), 1
    /// confirmed, 2 rejected, 3 confirmed automatically; -1 when there is no such entry.
    /// </summary>
    private int GetConfirmFlag(SqlConnection conn, SqlTransaction tran, Guid clId)
    {
        // Runs on the caller's connection and transaction, so it sees the same state as the update
        // that follows.
        SqlCommand cmd = new SqlCommand("SELECT cl_flag FROM dbo.PsConfirmList WHERE cl_id=@clId", conn, tran);
        cmd.Parameters.Add("@clId", SqlDbType.UniqueIdentifier).Value = clId;
        object flag = cmd.ExecuteScalar();
        // ExecuteScalar returns null when no row matches, and that becomes -1.
        return flag == null ? -1 : (int)flag;
    }

    private void Load()
    {
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        try
        {
            conn.Open();
            string strEnabled;
            Mcsp.McGlobalConfigGetValue(conn, "PermitSendEnable", out strEnabled);
            // Only the exact string "true" turns the feature on.
            this.Enabled = strEnabled == "true";
        }
        finally
        {
            conn.Close();
        }
    }
    /// <summary>
    /// 특정 도메인의 inbox로 메시지를 보냄
    /// </summary>
    private void SendMessage(Guid duId, string fromAddr, string fromName, string toAddr, string toName, string subject, string textBody)
    {
        // Nothing is sent when the user has no single root inbox.
        Guid inboxId = GetInbox(duId);
        if (inboxId != Guid.Empty)
        {
            TORVINIA.MailCarrier.AuxNet.AuxMailMaker mailMaker = new TORVINIA.MailCarrier.AuxNet.AuxMailMaker();
            mailMaker.To.Add(new TORVINIA.MailCarrier.AuxNet.AuxRcpt(toAddr, toName));
            mailMaker.BodyFormat = TORVINIA.MailCarrier.AuxNet.AuxMailMaker.BodyFormatType.Text;
            mailMaker.Encoding = TORVINIA.MailCarrier.AuxNet.AuxMailMaker.EncodingType.Base64;
            mailMaker.FromAddress = fromAddr;
            mailMaker.FromName = fromName;
            mailMaker.Charset = "utf-8";
            mailMaker.Subject = subject;
            mailMaker.Body = textBody;

            // The same Guid names the temporary file and is passed to SaveIntoFolder with it.
            Guid tempGuid = Guid.NewGuid();
            string tempPath = string.Format(@"{0}\{1}.eml", GlobalConfig.WebTempPath, tempGuid);
            int fileSize = 0;

            if (mailMaker.CreateSaveMsg(tempPath, ref fileSize))
            {
                TORVINIA.MailCarrier.AuxLib.MailboxMsg mbMsg = new TORVINIA.MailCarrier.AuxLib.MailboxMsg(TORVINIA.MailCarrier.WebSDK.GlobalConfig.ConnString, TORVINIA.MailCarrier.WebSDK.GlobalConfig.FileGroup);
                mbMsg.SaveIntoFolder(tempPath, tempGuid, inboxId, Mcsp.MsgNewFlag.New, Mcsp.MsgActionFlag.None, "");
                // The temporary .eml is removed once it has been copied into the inbox folder.
                DeleteFile(tempPath);
            }
        }
    }
    /// <summary>
    /// Opens its own connection from GlobalConfig.ConnString. Any exception is swallowed and
    /// returns Guid.Empty, as does a result that is not exactly one row.
    /// </summary>
    private Guid GetInbox(Guid duId)
    {
        Guid tgtGuid = Guid.Empty;
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        {
            try
            {
                DataSet ds = Mcsp.McMailboxFolderSelectRoot(conn, duId, "mcInbox");
                if (ds.Tables[0].Rows.Count == 1)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    tgtGuid = (Guid)dr["md_id"];
                }
            }
            catch
            {
            }
        }
        return tgtGuid;
    }
    ///<summary>
    /// 지정된 파일을 삭제한다.
    ///</summary>
    ///<param name="delFile">삭제할 파일명</param>
    private void DeleteFile(string delFile)
    {
        // A failed delete is ignored, so a leftover temporary file does not fail the send that has
        // already been saved.
        try
        {
            System.IO.File.Delete(delFile);
        }
        catch
        {
        }
    }
}
