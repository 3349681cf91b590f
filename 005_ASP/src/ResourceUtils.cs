/*
 * Converts between physical media file paths and web URLs, builds hashed thumbnail file names and
 * picks a file name not yet used in a folder. Paths are first normalised to backslashes, and the
 * MediaFile and MediaFile\Image folders anchor each conversion.
 */
using System;

using System.Web;
using System.IO;
using System.Text.RegularExpressions;

public class ResourceUtils
{
    /// <summary>
    /// 썸네일의 파일명을 생성
    /// </summary>
    /// <param name="path">원본이미지의 Physical 경로</param>
    public static string GetThumnailName(string path)
    {
        path = path.Replace('/', '\\');    // Mono gives full names with '/'
        FileInfo fi = new FileInfo(path);
        string ext = fi.Extension;
        string tempPath = "\\MediaFile\\Image\\";
        // Keeps the part after \MediaFile\Image\, so the hash also reflects the image's subfolder.
        // If that marker is absent, IndexOf gives -1 and the cut starts at character 16.
        string target = path.Substring(path.IndexOf(tempPath) + tempPath.Length);
        // Replace drops every occurrence of the extension text, not only the trailing one.
        target = target.Replace(ext, "");
        return WebUtils.GetMd5Hash(target) + ext;
    }

    public static string Rename(string path, string fileName)
    {
        string target = Path.Combine(path, fileName);
        string ext = Path.GetExtension(fileName);

        while (File.Exists(target))
        {
            // The greedy ".*" makes the last parenthesised number in the file name the one that is
            // incremented.
            Regex regex = new Regex(".*\\((?<Num>\\d*)\\)");
            // Example: if photo.jpg is taken, the next try is photo(2).jpg. If that is taken too,
            // the match finds 2 and the name becomes photo(3).jpg, repeating until no file exists.
            Match m = regex.Match(Path.GetFileNameWithoutExtension(target));
            if (m.Success)
            {
                string numString = m.Groups["Num"].Value;
                int num = int.Parse(numString) + 1;
                int start = target.LastIndexOf("(" + numString + ")");
                target = string.Format("{0}({1}){2}", target.Substring(0, start), num, ext);
            }
            else
                target = Path.Combine(path, string.Format("{0}(2){1}", Path.GetFileNameWithoutExtension(fileName), ext));
        }

        // Only the free file name is returned, not the combined path.
        return Path.GetFileName(target);
    }

    public static string GetURLFromPath(HttpContext Context, string fullName)
    {
        string url = "";

        fullName = fullName.Replace('/', '\\');    // Mono gives full names with '/'
        int start = fullName.IndexOf(@"\MediaFile");

        // A marker at index 0 or not found yields an empty URL. For example,
        // D:\site\MediaFile\Image\a.jpg becomes the app URL plus /MediaFile/Image/a.jpg.
        if (start > 0)
        {
            string sub = fullName.Substring(start);
            url = GetCurrentWebAppUrl(Context) + sub.Replace('\\', '/');
        }

        return url;
    }

    public static string GetPathFromURL(HttpContext Context, string url)
    {
        HttpRequest Request = Context.Request;
        
        string path = string.Format(@"{0}\Image\", GlobalConfig.MediaFolder);
        string target = @"/MediaFile/Image";

        // Image 폴더의 하위 Path에 대한 처리패스 생성
        int start = url.IndexOf(target);
        if (start > 0)
            url = url.Substring(start + target.Length);

        string[] folders = url.Split('/');
        // The segments of the remaining URL are joined with backslashes under the Image folder,
        // with no separator after the last one.
        for (int i = 0; i < folders.Length; i++)
        {
            if (i == folders.Length - 1)
                path += folders[i];
            else
                path += folders[i] + @"\";
        }

        return path;
    }

    public static string GetCurrentWebAppUrl(HttpContext Context)
    {
        HttpRequest request = Context.Request;

        bool isHttps = request.ServerVariables["HTTPS"].ToLower() == "on";
        string serverName = request.ServerVariables["SERVER_NAME"];
        string port = request.ServerVariables["SERVER_PORT"];
        string applicationPath = request.ApplicationPath;

        if (applicationPath == "/")
            applicationPath = "";

        if (port == "80")
            return string.Format("{0}://{1}{2}", isHttps ? "https" : "http", serverName, applicationPath);
        else
            return string.Format("{0}://{1}:{2}{3}", isHttps ? "https" : "http", serverName, port, applicationPath);
    }    
}
