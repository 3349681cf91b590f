/*
 * Builds a folder tree for picking a target folder, starting at the image root path kept in
 * session. On the first request a root node is made for that path, and every subfolder below it is
 * added recursively to ResourceTreeView. Each node's value is the folder's full physical path.
 * Top-level folders are labelled "Image" with a folder icon.
 */
using Telerik.Web.UI;
using System;
using System.IO;
using System.Drawing;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class Media_ImageManager_MoveOrCopyResource : System.Web.UI.Page
{
    #region Variable Declaration

    protected string _mode;

    #endregion

    #region Page

    protected void Page_Load(object sender, EventArgs e)
    {
        _mode = WebParam.GetStrParamValue("mode");

        // Built only on the first request, so postbacks do not add a second copy of the nodes.
        if (!IsPostBack)
            LoadFolderTree((string)Session["imageRootPath"]);
    }

    #endregion

    #region utility function

    private void LoadFolderTree(string path)
    {
        RadTreeNode rootNode = new RadTreeNode("이미지", path);
        rootNode.Category = "Media";
        rootNode.ImageUrl = "~/Images/Media/image_16.gif";
        rootNode.Expanded = true;

        DirectoryInfo di = new DirectoryInfo(path);

        DirectoryInfo[] dis = di.GetDirectories();
        foreach (DirectoryInfo subdi in dis)
        {
            // The match is exact and case-sensitive, and only happens at this level;
            // GetDirectories adds every nested folder, CVS included.
            if (subdi.Name != "CVS")
            {
                RadTreeNode childNode = new RadTreeNode(subdi.Name, subdi.FullName);
                childNode.Category = "Image";
                childNode.ImageUrl = "~/Images/Media/foldr_16.gif";

                rootNode.Nodes.Add(childNode);
                GetDirectories(childNode, subdi);
            }
        }

        this.ResourceTreeView.Nodes.Add(rootNode);
    }

    /// <summary>
    /// Walks depth-first, so a child's whole subtree is added before its next sibling; recursion
    /// depth follows folder nesting.
    /// </summary>
    private void GetDirectories(RadTreeNode parent, DirectoryInfo parentDirectory)
    {
        DirectoryInfo[] directories = parentDirectory.GetDirectories();

        foreach (DirectoryInfo directory in directories)
        {
            RadTreeNode child = new RadTreeNode(directory.Name, directory.FullName);
            child.Category = "Image";
            child.ImageUrl = "~/Images/Media/foldr_16.gif";

            parent.Nodes.Add(child);
            GetDirectories(child, directory);
        }
    }


    #endregion
}
