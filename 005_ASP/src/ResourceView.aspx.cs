/*
 * Shows one image under the session's image root and handles delete, move and copy requests for
 * it. Page_Load reads the file name, subfolders and size from the request on every load, builds
 * the folder path from the session root, and points Image1 at the matching URL. On the first
 * request it issues a license key and keeps it in ViewState for postbacks. The Ajax handler runs
 * the command named by the first argument. Delete, move and upload-complete redirect back to
 * ResourceList for the same subfolder, while copy stays here because the file is still in place.
 */
using Telerik.Web.UI;

using System;
using System.IO;
using TORVINIA.Mailer.Crypt;

public partial class Media_ImageManager_ResourceView : System.Web.UI.Page
{
    #region Variable Declaration

    protected String _name;
    protected String _subFolders;
    protected String _jsSubFolders;
    protected String _fullName;
    protected String _fileSize;

    // fileupX key 
    protected String _licKey;

    #endregion

    #region Page

    protected void Page_Load(object sender, EventArgs e)
    {
        _name = WebParam.GetStrParamValue("name");
        _subFolders = WebParam.GetStrParamValue("subfolders");
        _fileSize = WebParam.GetStrParamValue("fileSize");
        _fullName = GetResourceFullName(_subFolders);
        _jsSubFolders = WebUtils.EncodeJsString2(_subFolders);

        // Folder URL and name are joined with a slash: "/media/Logos" and "a.png" give
        // "/media/Logos/a.png".
        Image1.ImageUrl = string.Format("{0}/{1}", ResourceUtils.GetURLFromPath(this.Context, _fullName), _name);


        if (!IsPostBack)
        {
                DateTime cur_time = DateTime.UtcNow;
                DateTime duetime = cur_time.AddHours(3);
                
                // Two UTC times three hours ahead, one shifted back by a fixed number of seconds;
                // postbacks reuse the saved key.
                _licKey = CryptData.Encrypt4FileupX(duetime.AddSeconds(-975467), duetime);
                this.ViewState["_licKey"] = _licKey;
        }
        else
            _licKey = this.ViewState["_licKey"].ToString();
    }

    #endregion

    #region RadAjaxManager Event

    protected void RadAjaxManager1_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        // Move and Copy read the destination folder's full path from the second part; without it,
        // indexing throws.
        string[] arguments = e.Argument.Split('|');

        if (arguments[0] == "DeleteResource")
        {
            // The file is gone after this, so the page goes back to the folder listing.
            DeleteResource(Path.Combine(_fullName, _name));
            Response.Redirect("ResourceList.aspx?subFolders=" + _subFolders);
        }
        else if (arguments[0] == "OnCompletedPostMultipartFormData")
        {
            Response.Redirect("ResourceList.aspx?subFolders=" + _subFolders);
        }
        else if (arguments[0] == "MoveResource")
        {
            string srcPath = _fullName;
            string destPath = arguments[1];

            MoveResource(srcPath, destPath, this._name);

            Response.Redirect("ResourceList.aspx?subFolders=" + _subFolders);
        }
        else if (arguments[0] == "CopyResource")
        {
            string srcPath = _fullName;
            string destPath = arguments[1];

            // No redirect: the source file remains, so this view stays valid.
            CopyResource(srcPath, destPath, this._name);
        }
    }

    #endregion

    #region utility function

    /// <summary>
    /// A path outside the root does nothing, and the caller still redirects as though the delete
    /// ran.
    /// </summary>
    private void DeleteResource(string fullName)
    {
        if (!IsInsideRoot(fullName))
            return;

        IResourceManager fileManager = new ImageManager(fullName);
        fileManager.Delete();
    }

    /// <summary>
    /// Builds both full names with a backslash, and moves only when both resolve inside the root.
    /// </summary>
    private void MoveResource(string srcPath, string destPath, string name)
    {
        string srcFullName = string.Format("{0}\\{1}", srcPath, name);
        string destFullName = string.Format("{0}\\{1}", destPath, name);

        if (!IsInsideRoot(srcFullName) || !IsInsideRoot(destFullName))
            return;

        IResourceManager fileManager = new ImageManager(srcFullName);
        fileManager.Move(destFullName);
    }

    private void CopyResource(string srcPath, string destPath, string name)
    {
        string srcFullName = string.Format("{0}\\{1}", srcPath, name);
        string destFullName = string.Format("{0}\\{1}", destPath, name);

        if (!IsInsideRoot(srcFullName) || !IsInsideRoot(destFullName))
            return;

        IResourceManager fileManager = new ImageManager(srcFullName);
        fileManager.Copy(destFullName);
    }


    /// <summary>
    /// Joins with no separator, so subfolders must start with one, as in ResourceList.
    /// </summary>
    private string GetResourceFullName(string path)
    {
        return string.Format("{0}{1}", (string)Session["imageRootPath"], path);
    }

    /// <summary>
    /// Resolves ".." with GetFullPath, trims trailing backslashes and compares without case. A
    /// separator must follow the root prefix so a sibling folder with a longer name fails.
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
