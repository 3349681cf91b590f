using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using TORVINIA.MailCarrier.StgBase;

/// <summary>
/// Asks the maker's update server (its address in McGlobalConfig "NewVersionUrl") whether a newer
/// version than GlobalConfig.MainVersion exists. The server answers lines "name=value": exist and
/// notify (1 or 0), message, product, releasenote and download (addresses).
/// </summary>
public class NewVersion
{
    public bool Exist { get; private set; }
    public bool NeedNotify { get; private set; }
    public string Message { get; private set; }
    public string Product { get; private set; }
    public string ReleaseNoteURL { get; private set; }
    public string DownloadURL { get; private set; }

    /// <summary>False when the server could not be asked within timeout (ms); result then says why.</summary>
    public bool Check(int timeout, out string result)
    {
        try
        {
            string url;
            using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
            {
                conn.Open();
                Mcsp.McGlobalConfigGetValue(conn, "NewVersionUrl", out url);
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url + "?version=" + Uri.EscapeDataString(GlobalConfig.MainVersion));
            request.Timeout = timeout;
            var values = new Dictionary<string, string>();
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                        values[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            }
            Exist = Value(values, "exist") == "1";
            NeedNotify = Value(values, "notify") == "1";
            Message = Value(values, "message");
            Product = Value(values, "product");
            ReleaseNoteURL = Value(values, "releasenote");
            DownloadURL = Value(values, "download");
            result = "";
            return true;
        }
        catch (Exception e)
        {
            result = e.Message;
            return false;
        }
    }

    static string Value(Dictionary<string, string> values, string name)
    {
        string value;
        return values.TryGetValue(name, out value) ? value : "";
    }
}
