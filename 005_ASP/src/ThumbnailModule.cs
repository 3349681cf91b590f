/*
 * Serves thumbnails for requests under /MediaFile/Image/ or /MediaFile/Users/ whose URL carries
 * ?thumb& followed by an extension. The source image path is the requested physical path with its
 * extension swapped for that one. A 100 by 100 thumbnail is made when its hashed file is missing
 * from the Thumb folder, and the request is then rewritten to that file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Web;

public class ThumbnailModule
{
    public ThumbnailModule()
    {
    }

    /// <summary>
    /// 썸네일 이미지를 사용할 경우
    /// </summary>
    public static void Start(HttpContext Context)
    {
        if ((Context.Request.RawUrl.IndexOf("/MediaFile/Image/") != -1)
            || (Context.Request.RawUrl.IndexOf("/MediaFile/Users/") != -1))
        {

            // 썸네일 파일인지 검사한다.
            if (Context.Request.RawUrl.LastIndexOf("?thumb&") != -1)
            {
                // 썸네일 이미지의 PhysicalPath를 구함
                string reqRawUrl = Context.Request.RawUrl;               
                int extStart = reqRawUrl.LastIndexOf('&');
                // Example: /MediaFile/Image/a.x?thumb&jpg gives jpg, so the source becomes
                // ...\Image\a.jpg.
                string requestedExt = reqRawUrl.Substring(extStart + 1);

                // 확장자는 파일명의 일부로만 사용한다.
                if (requestedExt.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                    return;

                string findExt = string.Format(".{0}", requestedExt);
                string thumbnailPath = Context.Request.PhysicalPath;
                extStart = thumbnailPath.LastIndexOf('.');
                thumbnailPath = thumbnailPath.Remove(extStart) + findExt;

                string thumbnailRealPath = string.Format("{0}\\Thumb\\{1}", GlobalConfig.MediaFolder, ResourceUtils.GetThumnailName(thumbnailPath));

                // 파일 존재여부 검사                
                if (!File.Exists(thumbnailRealPath))
                {
                    ImageManager imgMgr = new ImageManager(thumbnailPath);
                    imgMgr.SaveThumbnail(100, 100);
                }

                Context.RewritePath(string.Format("~/MediaFile/Thumb/{0}", ResourceUtils.GetThumnailName(thumbnailPath)));
            }
        }
    }
}
