/*
 * Deletes each file directly inside the web temp folder or the media Thumb folder whose last
 * access time is more than fourteen days ago. A missing folder is skipped, and subfolders are not
 * visited.
 */
using System;
using System.IO;

public class FileRemover
{
    public FileRemover()
    {
    }

    public static void RemoveWebTempFiles()
    {
        RemoveFiles(GlobalConfig.WebTempPath);
    }

    public static void RemoveThumbnailFiles()
    {
        string path = string.Format("{0}\\Thumb", GlobalConfig.MediaFolder);
        RemoveFiles(path);
    }

    private static void RemoveFiles(string path)
    {
        DirectoryInfo di = new DirectoryInfo(path);
        if (di.Exists)
        {
            foreach (FileInfo fi in di.GetFiles())
            {
                DateTime criteria = DateTime.Now.AddDays(-14.0F);

                if (fi.LastAccessTime < criteria)
                    fi.Delete();
            }
        }
    }
}
