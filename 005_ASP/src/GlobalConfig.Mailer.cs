/// <summary>The Mailer's folders (appSettings MediaFolder, MailerAppFolder).</summary>
public partial class GlobalConfig
{
    /// <summary>Where the Mailer's images and users' files are kept: the web root's MediaFile
    /// folder unless set (its pages link the files as /MediaFile/...).</summary>
    public static string MediaFolder
    {
        get { return GetAppValue("MediaFolder", System.Web.Hosting.HostingEnvironment.MapPath("~/MediaFile")); }
    }

    /// <summary>The Mailer's install folder; each campaign's queue file is under Campaign\{id}.</summary>
    public static string MailerAppFolder
    {
        get { return GetAppValue("MailerAppFolder", ""); }
    }
}
