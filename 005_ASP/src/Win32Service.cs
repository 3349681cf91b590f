/*
 * Lists the Windows services of a local or remote machine through WMI, and starts or stops one.
 * The constructor builds one scope from the host and credentials. GetServices and ControlServices
 * each connect that scope and query Win32_Service: GetServices copies every service into the table
 * GetEmptyServices shapes, and ControlServices calls StartService or StopService on the named
 * service and returns that method's code.
 */
using System;
using System.Data;
using System.Management;

/// <summary>
/// The Windows services of a machine through WMI (Win32_Service), reached with the given
/// domain, host, account and password: their list, and starting or stopping one.
/// </summary>
public class Win32Service
{
    private readonly ManagementScope _scope;

    public Win32Service(string domain, string host, string account, string password)
    {
        ConnectionOptions options = new ConnectionOptions();
        // With an empty account no credentials are set, so WMI runs under the calling process's
        // identity.
        if (account != "")
        {
            options.Username = account;
            options.Password = password;
            // The authority is set only when a domain is given, as "ntlmdomain:" plus the domain.
            if (domain != "")
                options.Authority = "ntlmdomain:" + domain;
        }
        // An empty host gives "." (the local machine), e.g. host "" yields \\.\root\cimv2.
        _scope = new ManagementScope(string.Format(@"\\{0}\root\cimv2", host == "" ? "." : host), options);
    }

    /// <summary>The table the list shows, without rows.</summary>
    public DataTable GetEmptyServices()
    {
        DataTable table = new DataTable("Win32_Service");
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("DisplayName", typeof(string));
        table.Columns.Add("State", typeof(string));
        table.Columns.Add("StartMode", typeof(string));
        return table;
    }

    public DataTable GetServices()
    {
        DataTable table = GetEmptyServices();
        _scope.Connect();
        using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(_scope, new ObjectQuery("SELECT * FROM Win32_Service")))
        using (ManagementObjectCollection services = searcher.Get())
        {
            // Rows.Add places values by column position, so their order must match the columns of
            // GetEmptyServices.
            foreach (ManagementObject service in services)
                table.Rows.Add(service["Name"], service["DisplayName"], service["State"], service["StartMode"]);
        }
        return table;
    }

    /// <summary>Starts or stops the named service; the method's return value (0: done).</summary>
    public int ControlServices(string serviceName, bool start)
    {
        _scope.Connect();
        // Single quotes are removed so the name cannot end the WQL string literal early, e.g.
        // "a'b" is queried as "ab".
        using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(_scope,
            new ObjectQuery(string.Format("SELECT * FROM Win32_Service WHERE Name = '{0}'", serviceName.Replace("'", "")))))
        using (ManagementObjectCollection services = searcher.Get())
        {
            foreach (ManagementObject service in services)
                return Convert.ToInt32(service.InvokeMethod(start ? "StartService" : "StopService", null));
        }
        // Reached only when the query matched no service.
        throw new ManagementException(ManagementStatus.NotFound, "Not found: " + serviceName);
    }
}
