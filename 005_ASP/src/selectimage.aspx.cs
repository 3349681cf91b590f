/*
 * Lets a user upload a picture, edit it in a Telerik image editor and save the result as a JPEG in
 * the web temp folder. The upload handler copies the file into a MemoryStream and caches it for 20
 * minutes under the session ID plus a fixed suffix. The editor's loading event takes that stream
 * out of the cache, gives the editor a copy and records in ViewState that an image was loaded.
 * Saving writes a GUID-named JPEG at quality 95 and returns its file name, or an empty string if
 * nothing was loaded.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.IO;

using System.Drawing;
using System.Drawing.Imaging;

using Telerik.Web.UI;
using Telerik.Web.UI.ImageEditor;

using TORVINIA.MailCarrier.WebSDK;

using ImageFormat = System.Drawing.Imaging.ImageFormat;


public partial class User_SelectImage : System.Web.UI.Page
{
    /// <summary>
    /// Appended to the session ID to form the per-session cache key shared by the load, upload and
    /// image-loading handlers.
    /// </summary>
    private const string CacheName = "SelectImage";

    protected override void InitializeCulture()
    {
        // The user's language name sets both the formatting culture and the UI culture for this
        // request.
        string userlang = WebUser.CurrentUser.UiLanguage;

        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(userlang);
        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(userlang);

        base.InitializeCulture();
    }
    
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.IsPostBack)
        {
            AsyncUpload.TemporaryFolder = GlobalConfig.WebTempPath;

            // Clearing the key on the first GET keeps an earlier upload from this session out of
            // the editor.
            Context.Cache.Remove(Session.SessionID + CacheName);
            ViewState["ImageLoaded"] = false;
        }
    }

    protected void AsyncUpload_FileUploaded(object sender, Telerik.Web.UI.FileUploadedEventArgs e)
    {
        // Drops edits made to the previous image before the new upload replaces it.
        ImageEditor.ResetChanges();

        //clear the previous cache item
        Context.Cache.Remove(Session.SessionID + CacheName);

        using(Stream st = e.File.InputStream)
        {
            // The buffer is sized to the whole upload, so the entire file is held in memory.
            byte[] imagebuffer = new byte[st.Length];
            st.Read(imagebuffer, 0, imagebuffer.Length);

            MemoryStream ms = new MemoryStream();
            ms.Write(imagebuffer, 0, imagebuffer.Length);
            
            // Absolute expiry after 20 minutes, with no sliding window.
            Context.Cache.Insert(Session.SessionID + CacheName, ms, null, DateTime.Now.AddMinutes(20), System.TimeSpan.Zero);
        }        
    }

    // MemoryStream 같은 unmanaged resource 는 다 사용한 후 다른 곳으로 넘어갈 때 Dispose() 해줘야 리소스 해제 => RAM 용량 감소
    protected void ImageEditor_ImageLoading(object sender, ImageEditorLoadingEventArgs args)
    {
        if (!object.Equals(Context.Cache.Get(Session.SessionID + CacheName), null))
        {
            // Cache.Remove returns the removed item, so each cached upload is loaded once and a
            // later loading event finds nothing until the next upload.
            using (EditableImage img = new EditableImage((MemoryStream)Context.Cache.Remove(Session.SessionID + CacheName)))
            {
                args.Image = img.Clone();
                args.Cancel = true;
                ViewState["ImageLoaded"] = true;
            }
        }
    }

    protected void ImageEditor_ImageSaving(object sender, ImageEditorSavingEventArgs args)
    {
        // Page_Load sets this flag on the first GET, so it is present on postbacks.
        if ((bool) ViewState["ImageLoaded"])
        {
            // A fresh GUID name keeps saves from overwriting each other's files.
            string tempfile_orgname = string.Format("{0}.jpg", Guid.NewGuid());
            string tempfile_fullpath = string.Format("{0}\\{1}", GlobalConfig.WebTempPath, tempfile_orgname);

            ImageCodecInfo CodecInfo;
            Encoder Enc;
            EncoderParameters EncPs;
            EncoderParameter EncP ;

            CodecInfo = GetEncoder(ImageFormat.Jpeg);
            Enc = Encoder.Quality;
            EncPs = new EncoderParameters(1);
            EncP = new EncoderParameter(Enc, 95L);  // 95
            EncPs.Param[0] = EncP;

            EditableImage image = args.Image;
            image.Image.Save(Path.GetFullPath(tempfile_fullpath), CodecInfo, EncPs);    // libgdiplus takes the path as given: GetFullPath turns '\' into Mono's '/'
            // Only the file name goes back, not the server folder path.
            args.Argument = tempfile_orgname;
            args.Cancel = true;
        }
        else
        {
            // Nothing is written when no upload was loaded on this page.
            args.Argument = "";
            args.Cancel = true;
        }
    }

    private ImageCodecInfo GetEncoder(ImageFormat format)
    {
        // Returns the first codec whose FormatID matches the format's GUID, or null if none does.
        ImageCodecInfo[] icInfoList = ImageCodecInfo.GetImageDecoders();

        foreach (ImageCodecInfo encInfo in icInfoList)
            if (encInfo.FormatID == format.Guid)
                return encInfo;
        return null;
    }
}
