/*
 * Fetches one picture column with a parameterized query and writes its bytes unchanged; a missing
 * or malformed IDPhoto becomes Guid.Empty and so most likely ends in 404.
 */
using System.Data.SqlClient;
using System.Web;

/// <summary>UserIDPhotoHandler.ashx?IDPhoto=&lt;du_id&gt;: the user's picture (du_picture), a JPEG; 404 when there is none.</summary>
public class Domain_User_UserIDPhotoHandler : IHttpHandler
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
        using (SqlCommand cmd = new SqlCommand("SELECT du_picture FROM McDomainUserInfo WHERE du_id = @duId", conn))
        {
            cmd.Parameters.AddWithValue("@duId", WebParam.GetGuidParamValue("IDPhoto"));
            conn.Open();
            // No matching row gives null and a null column gives DBNull; the as cast turns both
            // into null.
            byte[] picture = cmd.ExecuteScalar() as byte[];
            if (picture == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentType = "image/jpeg";
            context.Response.BinaryWrite(picture);
        }
    }
}
