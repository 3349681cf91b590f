/*
 * Wraps one image file and keeps a thumbnail in the media folder's Thumb directory in step with
 * it. Delete, Move and Copy act only when the file exists. Delete and Move remove the thumbnail
 * derived from the current path. Move and Copy then build a new thumbnail, bounded by 100 pixels,
 * for the file at its new path.
 */
using System;
using System.Drawing;
using System.IO;

public class ImageManager : IResourceManager
{

    private FileInfo _fi;

    public ImageManager(string path)
    {
        _fi = new FileInfo(path);
    }

    public bool Exists
    {
        get
        {
            return _fi.Exists;
        }
    }

    //---------- Methods ----------

    public void SaveThumbnail(int width, int height)
    {
        string file = ResourceUtils.GetThumnailName(_fi.FullName);
        // Delete and Move rebuild this same path, so they find the thumbnail written here.
        string filePath = string.Format(@"{0}\Thumb\{1}", GlobalConfig.MediaFolder, file);

        using (System.Drawing.Image img = System.Drawing.Image.FromFile(_fi.FullName))
        {
            float realWidth = img.Width;
            float realHeight = img.Height;

            int realThumbWidth = (int)realWidth;
            int realThumbHeight = (int)realHeight;


            // Example with a 100x100 box: 800x400 gives 100x50 (100 * 400/800), 400x800 gives
            // 50x100, and an 80x60 image keeps its own size because neither bound is exceeded.
            if (realWidth > realHeight)		// 이미지의 폭이 높이보다 큰 경우
            {
                if (realWidth > width)
                {
                    realThumbWidth = width;
                    realThumbHeight = (int)(height * (realHeight / realWidth));
                }
            }
            else
            {
                if (realHeight > height)
                {
                    realThumbHeight = height;
                    realThumbWidth = (int)(width * (realWidth / realHeight));
                }
            }

            // GetThumbnailImage requires an abort delegate; a zero IntPtr is passed as callback
            // data.
            System.Drawing.Image thumbnail = img.GetThumbnailImage(realThumbWidth, realThumbHeight, new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallBack), new IntPtr());	//섬네일을 생성한다

            thumbnail.Save(Path.GetFullPath(filePath));    // libgdiplus takes the path as given: GetFullPath turns '\' into Mono's '/'

        }
    }

    public void Delete()
    {
        if (Exists)
        {
            _fi.Delete();

            string file = ResourceUtils.GetThumnailName(_fi.FullName);	// 섬네일 경로 생성
            string filePath = string.Format(@"{0}\Thumb\{1}", GlobalConfig.MediaFolder, file);

            if (File.Exists(filePath))
                File.Delete(filePath);
        }
    }

    public void Move(string destName)
    {
        if (Exists)
        {
            string orgName = _fi.FullName;

            string file = ResourceUtils.GetThumnailName(orgName);	// 섬네일 경로 생성
            string filePath = string.Format(@"{0}\Thumb\{1}", GlobalConfig.MediaFolder, file);

            // The old thumbnail is removed before moving, since its name comes from the original
            // path; after MoveTo, _fi refers to destName, so SaveThumbnail names the new thumbnail
            // from it.
            if (File.Exists(filePath))
                File.Delete(filePath);

            _fi.MoveTo(destName);
			
            // 이동후에 썸네일 만들기
            SaveThumbnail(100, 100);
        }
    }

    public void Copy(string destName)
    {
        if (Exists)
        {
            // CopyTo without overwrite throws if destName exists, and _fi still points at the
            // source, so a separate manager builds the copy's thumbnail.
            _fi.CopyTo(destName);

            // 복사후에 썸네일 만들기
            ImageManager im = new ImageManager(destName);
            im.SaveThumbnail(100, 100);
        }
    }

    //---------- implementation of delegate ----------    

    /// <summary>
    /// 섬네일 이미지 생성시 사용되는 Abort 콜백 함수이다.
    /// </summary>
    /// <returns>항상 true 를 리턴한다.</returns>
    private bool ThumbnailCallBack()
    {
        return true;
    }
}
