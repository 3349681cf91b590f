/*
 * Runs a folder manager over a media directory. On first load it picks a root folder from the
 * session user type, builds a tree of every subdirectory, and stores that root in session so later
 * postbacks reuse it. Each tree node's value is its path relative to the root, and every action
 * joins that value back onto `_resourcePath`. Ajax requests create, delete or refresh folders
 * under the selected node, and node edits rename a directory after the new name passes validation.
 */
using Telerik.Web.UI;

using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

public partial class Media_ImageManager_Default : System.Web.UI.Page
{
    #region Variable Declaration

    /// <summary>
    /// Absolute root folder. It is set on first load and read back from session on postbacks, and
    /// every node value is appended to it.
    /// </summary>
    private string _resourcePath = "";
    private string _accessType = "";

    #endregion

    #region Page

    protected void Page_Load(object sender, EventArgs e)
    {
        _accessType = WebParam.GetStrParamValue("type");

        // If the user type is neither Admin nor User, no tree is built and no root is stored in
        // session.
        if (!IsPostBack)
        {
            string userType = (string)Session["userType"];
            if (userType == "Admin")
            {
                if (_accessType == "user")
                {
                    // An admin opening with type=user sees the Users folder, which holds every
                    // per-user folder. Any other type value shows the Image folder.
                    _resourcePath = string.Format("{0}\\Users", GlobalConfig.MediaFolder);
                    CreateFolder(_resourcePath);
                }
                else
                    _resourcePath = string.Format("{0}\\Image", GlobalConfig.MediaFolder);

                LoadFolderTree(_resourcePath);

                Session["imageRootPath"] = _resourcePath;
            }
            else if (userType == "User")
            {

                // Each user is limited to a folder named by their loginId under Users, which is
                // created here if it is missing.
                _resourcePath = string.Format("{0}\\Users\\{1}", GlobalConfig.MediaFolder, (string)Session["loginId"]);
                CreateFolder(_resourcePath);
                LoadFolderTree(_resourcePath);

                Session["imageRootPath"] = _resourcePath;
            }
        }
        else
            _resourcePath = (string)Session["imageRootPath"];
    }

    #endregion

    #region RadAjaxManager Event

    protected void RadAjaxManager_AjaxRequest(object sender, AjaxRequestEventArgs e)
    {
        switch (e.Argument)
        {
            case "New":
                CreateFolder(this.MainTreeView.SelectedNode);
                break;
            case "Delete":
                RemoveFolder(this.MainTreeView.SelectedNode);
                break;
            case "Refresh":
                RefreshFolder(this.MainTreeView.SelectedNode);
                break;
        }
    }

    #endregion

    #region MainTreeView Event

    protected void MainTreeView_NodeEdit(object sender, RadTreeNodeEditEventArgs e)
    {
        string name = e.Text;
        // Node values start with a backslash, taken from GetSubFolders. With root C:\M\Image and
        // value \a\b, the result is C:\M\Image\a\b.
        string oldFullName = string.Format("{0}{1}", _resourcePath, e.Node.Value);
        string newFullName = string.Format("{0}\\{1}", Directory.GetParent(oldFullName), name);
        // The new relative value is computed before the move, from the target path.
        string subFolders = GetSubFolders(newFullName);


        // If the target already exists, the rename is skipped with no message. Validation failures
        // show their own alert.
        if (!Directory.Exists(newFullName) && ValidationCheck(name))
        {
            Directory.Move(oldFullName, newFullName);
            e.Node.Text = name;
            e.Node.Value = subFolders;
            // The children are rebuilt because their values still contain the old folder name.
            e.Node.Nodes.Clear();
            GetDirectories(e.Node, new DirectoryInfo(newFullName));
        }
    }

    #endregion

    #region RadTreeView utility function

    private void LoadFolderTree(string path)
    {
        // The root node has an empty value, so its path is the root itself, and RemoveFolder
        // refuses to delete it.
        RadTreeNode rootNode = new RadTreeNode("이미지", "");
        rootNode.Category = "Media";
        rootNode.ImageUrl = "~/Images/Media/image_16.gif";
        rootNode.Expanded = true;

        DirectoryInfo di = new DirectoryInfo(path);

        DirectoryInfo[] dis = di.GetDirectories();
        foreach (DirectoryInfo subdi in dis)
        {
            // The CVS folder is skipped only at the top level. GetDirectories recurses into deeper
            // levels without this filter.
            if (subdi.Name != "CVS")
            {
                RadTreeNode childNode = new RadTreeNode(subdi.Name, GetSubFolders(subdi.FullName));
                childNode.Category = "Image";
                childNode.ImageUrl = "~/Images/Media/foldr_16.gif";

                rootNode.Nodes.Add(childNode);
                GetDirectories(childNode, subdi);
            }
        }

        this.MainTreeView.Nodes.Add(rootNode);
    }

    /// <summary>
    /// Recurses depth-first, so the whole subtree is loaded at once rather than when a node
    /// expands.
    /// </summary>
    private void GetDirectories(RadTreeNode parent, DirectoryInfo parentDirectory)
    {
        DirectoryInfo[] directories = parentDirectory.GetDirectories();

        foreach (DirectoryInfo directory in directories)
        {
            RadTreeNode child = new RadTreeNode(directory.Name, GetSubFolders(directory.FullName));
            child.Category = "Image";
            child.ImageUrl = "~/Images/Media/foldr_16.gif";

            parent.Nodes.Add(child);
            GetDirectories(child, directory);
        }
    }

    private void CreateFolder(RadTreeNode selectedNode)
    {
        if (selectedNode != null)
        {
            string oldPath = selectedNode.Value;
            // The new folder always gets the fixed name NewFolder. Creating a second one in the
            // same parent triggers the alert, and the user renames the folder by editing its node.
            string newPath = string.Format("{0}{1}\\NewFolder", _resourcePath, oldPath);

            if (!Directory.Exists(newPath))
            {
                Directory.CreateDirectory(newPath);

                RadTreeNode child = new RadTreeNode("NewFolder", GetSubFolders(newPath));
                child.Category = "Image";
                child.ImageUrl = "~/Images/Media/foldr_16.gif";
                child.Selected = true;

                selectedNode.Nodes.Add(child);
                selectedNode.Expanded = true;
            }

            else
                RadAjaxManager.Alert("같은 이름의 폴더가 이미 존재합니다.");

        }
    }

    private void RemoveFolder(RadTreeNode selectedNode)
    {
        if (selectedNode != null)
        {
            string fullName = string.Format("{0}\\{1}", _resourcePath, selectedNode.Value);
            if (!string.IsNullOrEmpty(selectedNode.Value) && Directory.Exists(fullName))
            {
                // Deletes recursively, removing all files and subfolders before the node leaves
                // the tree.
                Directory.Delete(fullName, true);
                selectedNode.Remove();

            }
        }
    }

    private void RefreshFolder(RadTreeNode selectedNode)
    {
        // Reloads the selected node's parent, which rebuilds the node and its siblings. Only the
        // root, which has no parent, reloads itself.
        RadTreeNode parentNode = selectedNode.ParentNode;

        if (parentNode != null)
        {
            parentNode.Nodes.Clear();
            string path = string.Format("{0}\\{1}", _resourcePath, parentNode.Value);
            DirectoryInfo di = new DirectoryInfo(path);
            GetDirectories(parentNode, di);
        }
        else
        {
            selectedNode.Nodes.Clear();
            string path = string.Format("{0}\\{1}", _resourcePath, selectedNode.Value);
            DirectoryInfo di = new DirectoryInfo(path);
            GetDirectories(selectedNode, di);
        }
    }



    #endregion

    #region utility function

    /// <summary>
    /// Returns true only if every character is in an upper- or lowercase letter category or is a
    /// decimal digit. "abc1" passes; "a b" fails at the space. An empty name passes because the
    /// loop never runs.
    /// </summary>
    private bool ValidationCheck(string name)
    {
        bool valid = true;

        char[] chars = name.ToCharArray();

        try
        {
            foreach (char c in chars)
            {

                char[] invalidchars = Path.GetInvalidPathChars();
                foreach (char invalid in invalidchars)
                    if (c == invalid)
                    {
                        valid = false;
                        // The throw ends the scan at the first bad character, and the catch below
                        // turns it into a single alert.
                        throw new Exception("폴더명은 영문 혹은 영문 + 숫자 조합만 가능합니다.");
                    }

                UnicodeCategory category = Char.GetUnicodeCategory(c);
                // This sets valid to false early, but the default branch below also rejects these
                // letters.
                if (category == UnicodeCategory.OtherLetter)
                    valid = false;

                switch (category)
                {
                    case UnicodeCategory.UppercaseLetter:
                    case UnicodeCategory.LowercaseLetter:
                    case UnicodeCategory.DecimalDigitNumber:
                        continue;
                    default:
                        valid = false;
                        throw new Exception("폴더명은 영문 혹은 영문 + 숫자 조합만 가능합니다.");
                }
            }
        }
        catch (Exception ex)
        {
            RadAjaxManager.Alert(ex.Message);
        }

        return valid;
    }

    private string GetSubFolders(string fullName)
    {
        // Removes the root prefix to get the relative path: C:\M\Image\a becomes \a. Both strings
        // are normalised first so the match works.
        return fullName.Replace('/', '\\').Replace(_resourcePath.Replace('/', '\\'), "");    // Mono gives full names with '/'

    }

    /// <summary>
    /// Does nothing if the folder already exists, and any failure is silently ignored.
    /// </summary>
    private void CreateFolder(string path)
    {
        try
        {
            Directory.CreateDirectory(path);
        }
        catch { }
    }


    #endregion
}
