using System;
using System.Threading;

/// <summary>
/// Tells a running service that its settings changed, by setting the named event it waits on;
/// when the service is not running there is nobody to tell.
/// </summary>
public class OptionNotifier
{
    public static void NotifySmtpsOptionChange()
    {
        Notify("Global\\mc7_smtps_optionchange");
    }

    private static void Notify(string name)
    {
        EventWaitHandle handle;
        if (EventWaitHandle.TryOpenExisting(name, out handle))
            handle.Set();
    }
}
