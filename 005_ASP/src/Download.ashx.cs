using System;
using System.IO;
using System.Web;

/// <summary>
/// Download.ashx of the archive (MailServer/Archive) and of held mail (Mail/PermitSend): the
/// WebTemp file named by file (a download named name) or by content (shown inline), with the
/// content type of its extension; 404 when it is not there.
/// </summary>
public class WebTempDownload : IHttpHandler
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        string file = WebParam.GetStrParamValue("file");
        string name = Path.GetFileName(file != "" ? file : WebParam.GetStrParamValue("content"));
        string path = Path.Combine(GlobalConfig.WebTempPath, name);
        if (name == "" || !File.Exists(path))
        {
            context.Response.StatusCode = 404;
            return;
        }

        context.Response.ContentType = MimeMapping.GetMimeMapping(name);
        if (file != "")
            context.Response.AddHeader("Content-Disposition", "attachment; filename*=UTF-8''" + Uri.EscapeDataString(WebParam.GetStrParamValue("name", name)));
        context.Response.TransmitFile(path);
    }
}
