// Stand-in for System.Management (WMI), which Mono does not implement, and for the Windows service
// manager it reaches. Compiled as source into the web console (005_ASP), whose service list uses
// it. It answers "SELECT * FROM Win32_Service" and the Win32_Service methods StartService and
// StopService for this machine only, over the services kept in Mono's registry under
// HKLM\SYSTEM\CurrentControlSet\Services\<name> (values Name, DisplayName, State), where the product's
// services (and its directory server) are registered, stopped, when first asked. Only the members
// the console calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;

namespace System.Management
{
	public enum ManagementStatus
	{
		Failed = unchecked((int)0x80041001),
		NotFound = unchecked((int)0x80041002),
		AccessDenied = unchecked((int)0x80041003),
		InvalidQuery = unchecked((int)0x80041017),
	}

	public class ManagementException : SystemException
	{
		public ManagementException(ManagementStatus errorCode, string message) : base(message)
		{
			ErrorCode = errorCode;
		}

		public ManagementStatus ErrorCode { get; }
	}

	public class ConnectionOptions
	{
		public string Username { get; set; }
		public string Password { get; set; }
		public string Authority { get; set; }
	}

	public class ManagementScope
	{
		const string Services = @"SYSTEM\CurrentControlSet\Services";
		static readonly string[][] Product = {
			new[] { "mce7smtpr", "MailCarrier SMTP Receive" }, new[] { "mce7smtps", "MailCarrier SMTP Send" },
			new[] { "mce7pop3", "MailCarrier POP3" }, new[] { "mce7imap", "MailCarrier IMAP" },
			new[] { "mce7avhost", "MailCarrier Antivirus Host" }, new[] { "mce7mangr", "MailCarrier Manager" },
			new[] { "OpenLDAP-slapd", "OpenLDAP Directory Service" } };

		public ManagementScope(string path, ConnectionOptions options)
		{
			Path = path;
			Options = options;
		}

		public string Path { get; }
		public ConnectionOptions Options { get; }

		/// <summary>\\host\root\cimv2 on this machine only.</summary>
		public void Connect()
		{
			string host = Path.TrimStart('\\').Split('\\')[0].ToLowerInvariant();
			if (host != "" && host != "." && host != "localhost" && host != "127.0.0.1" && host != Environment.MachineName.ToLowerInvariant())
				throw new ManagementException(ManagementStatus.Failed, "The RPC server is unavailable.");
		}

		internal static RegistryKey Open()
		{
			RegistryKey key = Registry.LocalMachine.CreateSubKey(Services);
			foreach (string[] service in Product)
				if (Array.IndexOf(key.GetSubKeyNames(), service[0]) < 0)
					using (RegistryKey s = key.CreateSubKey(service[0]))
					{
						s.SetValue("Name", service[0]);
						s.SetValue("DisplayName", service[1]);
						s.SetValue("State", "Stopped");
					}
			return key;
		}
	}

	public class ObjectQuery
	{
		public ObjectQuery(string queryString)
		{
			QueryString = queryString;
		}

		public string QueryString { get; }
	}

	public class ManagementBaseObject
	{
		internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		public object this[string propertyName]
		{
			get
			{
				object value;
				if (!Properties.TryGetValue(propertyName, out value))
					throw new ManagementException(ManagementStatus.NotFound, "Not found");
				return value;
			}
		}
	}

	public class ManagementObject : ManagementBaseObject
	{
		/// <summary>StartService or StopService: 0, or 10 when the service already is in that state.</summary>
		public object InvokeMethod(string methodName, object[] args)
		{
			string state = methodName == "StartService" ? "Running" : methodName == "StopService" ? "Stopped" : null;
			if (state == null)
				throw new ManagementException(ManagementStatus.Failed, "Method not found: " + methodName);
			using (RegistryKey key = ManagementScope.Open())
			using (RegistryKey s = key.OpenSubKey((string)this["Name"], true))
			{
				if ((string)s.GetValue("State", "Stopped") == state)
					return 10u;
				s.SetValue("State", state);
				Properties["State"] = state;
				return 0u;
			}
		}
	}

	public class ManagementObjectCollection : IEnumerable, IDisposable
	{
		internal readonly List<ManagementObject> Items = new List<ManagementObject>();

		public int Count => Items.Count;

		public IEnumerator GetEnumerator() => Items.GetEnumerator();

		public void Dispose()
		{
		}
	}

	public class ManagementObjectSearcher : IDisposable
	{
		readonly ManagementScope scope;
		readonly ObjectQuery query;

		public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
		{
			this.scope = scope;
			this.query = query;
		}

		/// <summary>SELECT * FROM Win32_Service [WHERE Name = 'x']: Name, DisplayName, State, StartMode.</summary>
		public ManagementObjectCollection Get()
		{
			scope.Connect();
			var match = System.Text.RegularExpressions.Regex.Match(query.QueryString.Trim(),
				@"^SELECT \* FROM Win32_Service(?: WHERE Name\s*=\s*'([^']*)')?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			if (!match.Success)
				throw new ManagementException(ManagementStatus.InvalidQuery, "Invalid query");
			var result = new ManagementObjectCollection();
			using (RegistryKey key = ManagementScope.Open())
				foreach (string name in key.GetSubKeyNames())
				{
					if (match.Groups[1].Success && !string.Equals(name, match.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
						continue;
					using (RegistryKey s = key.OpenSubKey(name))
					{
						var service = new ManagementObject();
						service.Properties["Name"] = s.GetValue("Name", name);
						service.Properties["DisplayName"] = s.GetValue("DisplayName", name);
						service.Properties["State"] = s.GetValue("State", "Stopped");
						service.Properties["StartMode"] = s.GetValue("StartMode", "Auto");
						result.Items.Add(service);
					}
				}
			return result;
		}

		public void Dispose()
		{
		}
	}
}
