using System;
using System.Threading;

/// <summary>
/// Tells a running service that its options in the database have changed, by setting the named
/// event it waits on. Where the service is not running the event is missing and nothing is done.
/// </summary>
public class OptionNotifier
{
    public static void NotifySmtprOptionChange()
    {
        Notify(@"Global\MC7_SMTPR_OPTION_EVENT");
    }

    public static void NotifyPop3OptionChange()
    {
        Notify(@"Global\MC7_POP3_OPTION_EVENT");
    }

    public static void NotifyImapOptionChange()
    {
        Notify(@"Global\MC7_IMAP_OPTION_EVENT");
    }

    public static void NotifySmtpsOptionChange()
    {
        Notify(@"Global\MC7_SMTPS_OPTION_EVENT");
    }

    public static void NotifyAvhostOptionChange()
    {
        Notify(@"Global\MC7_AVHOST_OPTION_EVENT");
    }

    private static void Notify(string eventName)
    {
        EventWaitHandle wh;
        if (EventWaitHandle.TryOpenExisting(eventName, out wh))
        {
            wh.Set();
            wh.Close();
        }
    }
}
