/*
 * Lists the image files in one folder under the session's image root and handles delete, move and
 * copy requests sent through Ajax. Page_Load works out the search pattern and the folder path on
 * every request, postbacks included, because the Ajax handlers depend on them. On the first
 * request it binds the list and issues a license key that ViewState carries across postbacks. Each
 * file operation checks every path with IsInsideRoot, skips any that fail, and then rebinds the
 * list. GetResource and GetCheckBoxWithFileInfo return HTML for the markup to render per row.
 */
using Telerik.Web.UI;

using System;
using System.IO;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using TORVINIA.Mailer.Crypt;

public partial class Media_ImageManager_ResourceList : System.Web.UI.Page
{
    #region Variable Declaration
    /// <summary>
    /// Overwritten in Page_Load before any use.
    /// </summary>
    private string _keyword = "*";
    private string _subFolders;
    private string _fullName;

    // fileupX key 
    protected String _licKey;

    #endregion

    #region Page

    protected void Page_Load(object sender, EventArgs e)
    {
        // A keyword "cat" becomes "*cat*", which matches any file name containing cat.
        _keyword = string.Format("*{0}*", WebParam.GetStrParamValue("keyword"));


        _subFolders = WebParam.GetStrParamValue("subfolders");
        // The root and subfolders are joined with nothing in between, so the parameter carries its
        // own leading separator: root C:\Images with \Logos gives C:\Images\Logos.
        _fullName = GetResourceFullName(_subFolders);

        if (!IsPostBack)
        {
            this.LoadResource(_fullName, _keyword);
            //get licKey
           
                DateTime cur_time = DateTime.UtcNow;
                DateTime duetime = cur_time.AddHours(3);
               
                // Built from two UTC times, one three hours ahead and one a fixed number of
                // seconds earlier; on postback the saved value is reused rather than issuing a new
                // key.
                _licKey = CryptData.Encrypt4FileupX(duetime.AddSeconds(-975467), duetime);
                this.ViewState["_licKey"] = _licKey;
        }
        else
            _licKey = this.ViewState["_licKey"].ToString();
    }

    #endregion

    #region RadAjaxManager1 Event

    /// <summary>
    /// The first pipe-separated part names the command; Move and Copy also read the destination
    /// folder's full path from the second part, which is used as sent and only checked through
    /// IsInsideRoot. Unknown commands do nothing.
    /// </summary>
    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        string[] arguments = e.Argument.Split('|');

        if (arguments[0] == "DeleteResource")
        {
            // Delete, move and copy all read their pipe-separated file names from this one hidden
            // field.
            string deletedResources = DeletedFilesHiddenField.Value;
            this.DeleteResource(_fullName, deletedResources);
        }
        else if (arguments[0] == "OnCompletedPostMultipartFormData")
        {
            // An upload finished, so the list is rebound to show the new files.
            this.LoadResource(_fullName, _keyword);
        }
        else if (arguments[0] == "MoveResource")
        {
            string resourcesToMove = DeletedFilesHiddenField.Value;
            this.MoveResource(_fullName, arguments[1], resourcesToMove);
        }
        else if (arguments[0] == "CopyResource")
        {
            string resourcesToCopy = DeletedFilesHiddenField.Value;
            this.CopyResource(_fullName, arguments[1], resourcesToCopy);
        }
    }

    #endregion

    #region Resource(User control) Utility function

    /// <summary>
    /// A folder outside the root binds an empty table, so the list shows no rows instead of
    /// throwing.
    /// </summary>
    private void LoadResource(string fullName, string keyword)
    {
        if (!IsInsideRoot(fullName))
        {
            ResourceList.DataSource = GetResourceByFiles(new FileInfo[0]);
            ResourceList.DataBind();
            return;
        }

        DirectoryInfo di = new DirectoryInfo(fullName);

        // Only files directly in this folder are matched; subfolders are not searched.
        FileInfo[] files = di.GetFiles(keyword);

        ResourceList.DataSource = GetResourceByFiles(files);
        ResourceList.DataBind();
    }

    /// <summary>
    /// Each name is checked on its own, so one bad entry such as ..\..\x is skipped while the rest
    /// are still deleted.
    /// </summary>
    private void DeleteResource(string fullName, string values)
    {
        foreach (string item in values.Split('|'))
        {
            string path = string.Format("{0}\\{1}", fullName, item);

            if (!IsInsideRoot(path))
                continue;

            IResourceManager fileManager = new ImageManager(path);
            fileManager.Delete();
        }

        this.LoadResource(_fullName, _keyword);
    }

    /// <summary>
    /// Both source and destination must resolve inside the root; if either fails, that item is
    /// skipped without an error.
    /// </summary>
    private void MoveResource(string srcName, string destName, string values)
    {
        foreach (string item in values.Split('|'))
        {
            string srcPath = string.Format("{0}\\{1}", srcName, item);
            string destPath = string.Format("{0}\\{1}", destName, item);

            if (!IsInsideRoot(srcPath) || !IsInsideRoot(destPath))
                continue;

            IResourceManager fileManager = new ImageManager(srcPath);
            fileManager.Move(destPath);
        }

        this.LoadResource(_fullName, _keyword);
    }

    private void CopyResource(string srcName, string destName, string values)
    {
        foreach (string item in values.Split('|'))
        {
            string srcPath = string.Format("{0}\\{1}", srcName, item);
            string destPath = string.Format("{0}\\{1}", destName, item);

            if (!IsInsideRoot(srcPath) || !IsInsideRoot(destPath))
                continue;

            IResourceManager fileManager = new ImageManager(srcPath);
            fileManager.Copy(destPath);
        }

        this.LoadResource(_fullName, _keyword);
    }

    /// <summary>
    /// Rows get three columns for the markup: name, URL and size in bytes. Files whose extension is
    /// not an image type are dropped, and an empty array gives a view with no rows.
    /// </summary>
    private DataView GetResourceByFiles(FileInfo[] files)
    {
        DataTable dt = new DataTable();
        DataColumn dc = new DataColumn();

        dc.DataType = Type.GetType("System.String");
        dc.ColumnName = "rs_name";
        dt.Columns.Add(dc);

        dc = new DataColumn();
        dc.DataType = Type.GetType("System.String");
        dc.ColumnName = "rs_imgUrl";
        dt.Columns.Add(dc);

        dc = new DataColumn();
        dc.DataType = Type.GetType("System.Int64");
        dc.ColumnName = "rs_fileSize";
        dt.Columns.Add(dc);

        foreach (FileInfo fileInfo in files)
        {
            if (WebUtils.IsImageExtension(fileInfo.Extension))
            {
                DataRow dr = dt.NewRow();
                dr["rs_name"] = fileInfo.Name;
                dr["rs_imgUrl"] = GetImageURL(fileInfo.FullName);
                dr["rs_fileSize"] = fileInfo.Length;

                dt.Rows.Add(dr);
            }
        }

        return new DataView(dt);
    }

    private string GetDisplayFileName(string name)
    {
        return name;
    }

    private string GetImageURL(string fullName)
    {
        return ResourceUtils.GetURLFromPath(this.Context, fullName);
    }

    /// <summary>
    /// Swaps the extension for a thumbnail request: "/img/a.jpg" gives "/img/a.aspx?thumb&amp;jpg".
    /// It splits at the last dot in the whole URL, and with no dot Remove(-1) throws.
    /// </summary>
    private string GetRequestURL(string url)
    {
        int index = url.LastIndexOf('.');
        string extension = url.Substring(index + 1);
        return string.Format("{0}.aspx?thumb&{1}", url.Remove(index), extension);
    }

    #endregion

    #region Web form utility function

    /// <summary>
    /// Placeholders: {0} the URL-encoded subfolders, {1} the file name, {2} the thumbnail URL, {3}
    /// the formatted size.
    /// </summary>
    protected string GetResource(string url, string name, long size)
    {
        string imageSrc = this.GetRequestURL(url);
        string fileSize = WebUtils.GetFormattedFileSize(size);

        string strFormat = "<a href=\"ResourceView.aspx?subFolders={0}&name={1}&fileSize={3}\" alt=\"{1}\"><img src=\"{2}\" alt=\"{1}\" style=\"border: 0\" /></a>";

        return string.Format(strFormat, Server.UrlEncode(_subFolders), name, imageSrc, fileSize);
    }

    protected string GetCheckBoxWithFileInfo(string name, long size)
    {
        string returnHTML = "";

        // A new GUID per call keeps checkbox ids unique across rows; the value holds the bare file
        // name.
        string id = "ResCheckBox" + Guid.NewGuid();
        string displayName = GetDisplayFileName(name);
        string fileSize = WebUtils.GetFormattedFileSize(size);

        string strFormat = "<input type=\"checkbox\" id=\"{0}\" name=\"ResourceCheckBox\" value=\"{1}\" onclick=\"SelectResource(this)\" /> {2} ({3})";

        returnHTML = string.Format(strFormat, id, name, displayName, fileSize);

        return returnHTML;
    }

    private string GetResourceFullName(string path)
    {
        return string.Format("{0}{1}", (string)Session["imageRootPath"], path);
    }

    /// <summary>
    /// GetFullPath resolves ".." first, so C:\Images\a\..\..\x becomes C:\x and fails. Trailing
    /// backslashes are trimmed so "C:\Images\" equals "C:\Images". Requiring a separator after the
    /// root stops C:\ImagesOld from passing, and the comparison ignores case. A missing root or
    /// empty path gives false.
    /// </summary>
    private bool IsInsideRoot(string path)
    {
        string rootPath = (string)Session["imageRootPath"];
        if (string.IsNullOrEmpty(rootPath) || string.IsNullOrEmpty(path))
            return false;

        string root = Path.GetFullPath(rootPath).TrimEnd('\\');
        string full = Path.GetFullPath(path).TrimEnd('\\');

        return full.Equals(root, StringComparison.OrdinalIgnoreCase)
            || full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
    }
    #endregion
}
