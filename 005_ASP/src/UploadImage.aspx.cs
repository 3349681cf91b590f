/*
 * Saves images uploaded through the toolbar into a subfolder of the session's image root, named by
 * the subfolders query string. It writes a thumbnail for each accepted file, then triggers a
 * client-side completion script.
 */
using Telerik.Web.UI;
using System;

public partial class Media_ImageManager_UploadImage : System.Web.UI.Page
{
	protected void Page_Load(object sender, EventArgs e)
	{

	}
	
    protected void AddrBookToolBar_ButtonClick(object sender, RadToolBarEventArgs e)
    {
    	string subFolders = Request.QueryString["subfolders"];
    	
    	// Any ".." in the subfolder ends the whole upload without a message.
    	if (subFolders.IndexOf("..") >= 0)
    		return;

    	string validFileExtensions = ".jpeg;.jpg;.gif;.png;";
        string serverPath = string.Format("{0}{1}", (string)Session["imageRootPath"], subFolders);

    	foreach (UploadedFile uploadedFile in this.RadUpload1.UploadedFiles)
    	{
    		string fileExtension = uploadedFile.GetExtension().ToLower();
    		// Wrapping in semicolons forces an exact match: ".jpg" becomes ";.jpg;" and is found,
    		// while ".jp" is not. Other files are skipped silently.
    		if ((";" + validFileExtensions).IndexOf(";" + fileExtension + ";") >= 0)
    		{
                string filename = ResourceUtils.Rename(serverPath, uploadedFile.GetName());

                string fileFullPath = string.Format("{0}\\{1}", serverPath, filename);

    			uploadedFile.SaveAs(fileFullPath);

                // 파일 축소판(Thumbnail) 생성
                ImageManager imageManager = new ImageManager(fileFullPath);
                // Runs after SaveAs, so the image exists on disk when the thumbnail is made.
                imageManager.SaveThumbnail(100, 100);
       		}
    	}

    	// Runs on the client after the postback even if no file was accepted.
    	this.Page.ClientScript.RegisterStartupScript(this.GetType(), "UploadComplete", "UploadComplete();", true);
    }
}
