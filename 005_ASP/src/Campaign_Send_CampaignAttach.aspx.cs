/*
 * Takes an uploaded file for the campaign named in the query string and stores it in the database
 * in two steps. An insert records the file name and length and returns a 16-byte text pointer,
 * then StoreBinaryData writes the file content through that pointer in chunks. Either way, a
 * script block reports the result, and on success it calls a refresh function on the parent
 * window.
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
using System.Data.SqlTypes;
using TORVINIA.Mailer.StgBase;
using Telerik.Web.UI;

public partial class Campaign_Send_CampaignAttach : System.Web.UI.Page {
    protected Guid _campaign;

    protected void Page_Load(object sender, EventArgs e) {
        // Read on every request, because the upload handler runs on a postback and needs the
        // campaign id.
        _campaign = WebParam.GetGuidParamValue("campaign");
    }

    protected void ActionToolbar_Click(object sender, RadToolBarEventArgs e) {
        if (e.Item.Value == "Upload") {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            try {
                conn.Open();
                if (FileUpload1.HasFile) {
                    SqlBinary pointer = default(SqlBinary);
                    // The insert creates the row and hands back through the ref parameter the
                    // pointer that StoreBinaryData writes to; the length recorded is the full
                    // stream length cast to int.
                    Tmsp.CampaignAttachInsert(conn, null, _campaign, Guid.NewGuid(), FileUpload1.FileName, (int)FileUpload1.FileContent.Length, ref pointer);
                    StoreBinaryData(conn, (byte[])pointer, FileUpload1.FileContent);
                }
                if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "AttachFile"))
                    ClientScript.RegisterClientScriptBlock(this.GetType(), "AttachFile", "window.parent.AttachFileRefresh();", true);
            } catch {
                // A failure in opening, inserting or writing all end here, so the user sees the
                // same alert whatever the cause.
                if (!ClientScript.IsClientScriptBlockRegistered(this.GetType(), "AttachFileError"))
                    ClientScript.RegisterClientScriptBlock(this.GetType(), "AttachFileError", "alert('The attachment could not be uploaded.');", true);
            } finally {
                conn.Close();
            }
        }
    }

    /// <summary>
    /// Appends the stream in 16384-byte chunks at a running offset, deleting zero bytes each time.
    /// A 40000-byte file is sent as 16384, 16384 and 7232 bytes at offsets 0, 16384 and 32768, and
    /// an empty stream sends nothing.
    /// </summary>
    protected void StoreBinaryData(SqlConnection conn, byte[] pointer, System.IO.Stream stream) {
        int bufferLen = 16384;
        SqlCommand cmd = new SqlCommand("UPDATETEXT CampaignAttach.ca_attach @Pointer @Offset 0 @Bytes", conn);
        SqlParameter pointerParam = cmd.Parameters.Add("@Pointer", SqlDbType.Binary, 16);
        pointerParam.Value = pointer;
        SqlParameter bytesParam = cmd.Parameters.Add("@Bytes", SqlDbType.Image, bufferLen);
        SqlParameter offsetParam = cmd.Parameters.Add("@Offset", SqlDbType.Int);
        offsetParam.Value = 0;

        System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
        byte[] buffer = reader.ReadBytes(bufferLen);
        int offset = 0;
        while (buffer.Length > 0) {
            bytesParam.Value = buffer;
            cmd.ExecuteNonQuery();
            offset += bufferLen;
            offsetParam.Value = offset;
            buffer = reader.ReadBytes(bufferLen);
        }
        // Closing the reader also closes the upload stream that was passed in.
        reader.Close();
    }
}
