using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using TORVINIA.MailCarrier.StgBase;
using Xunit;

namespace Backend.Tests
{
	/// <summary>
	/// evleria, the web-push notifier: createkey from its start, webpush from its start until Ctrl+C,
	/// and the work of the loop (which the daily licence check guards) through CmdWebPush's own
	/// methods, pushing to the stand-in push service (stubs/PushService).
	/// </summary>
	public class EvleriaTests
	{
		static readonly Database db = Database.Shared;
		static readonly Assembly evleria = Assembly.LoadFrom(Path.Combine(Tool.BinDir, "evleria.exe"));
		const int PersonalSchedule = 0x8, Excepted = 0x20, Alerted = 0x4;

		[Fact]
		public void CreateKeyPrintsAVapidKeyPairOnOneLine()
		{
			var run = Tool.Run("evleria.exe", "createkey");

			// Read as the console's WebPush page reads it: "OK" first, three tokens split at spaces.
			Assert.Equal(0, run.Exit);
			Assert.StartsWith("OK ", run.Out);
			string[] tokens = run.Out.Split(' ');
			Assert.Equal(3, tokens.Length);
			Assert.Equal(65, Base64Url(tokens[1]).Length);
			Assert.Equal(4, Base64Url(tokens[1])[0]);
			Assert.Equal(32, Base64Url(tokens[2]).Length);
		}

		[Fact]
		public void WebPushRunsUntilCtrlC()
		{
			string install = InstallFolder();

			// Ctrl+C reaches a Mono program only from a terminal: run it in one (script).
			var psi = new ProcessStartInfo("script", $"-qfec \"mono --debug '{Path.Combine(Tool.BinDir, "evleria.exe")}' webpush\" /dev/null")
			{
				UseShellExecute = false,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				WorkingDirectory = Tool.BinDir,
			};
			var output = new StringBuilder();
			using (var p = Process.Start(psi))
			{
				p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
				p.BeginOutputReadLine();
				WaitFor(() => { lock (output) return output.ToString().Contains("No exit event opened"); }, 30);
				p.StandardInput.Write("\x03");
				p.StandardInput.Flush();
				Assert.True(p.WaitForExit(10000), output.ToString());
			}

			string log = File.ReadAllText(Path.Combine(install, "LogFiles", "WebPush", "wp.log"));
			Assert.Contains("Service started", log);
			// No maintenance licence here: the start refuses to send.
			Assert.Contains("Invalid maintenance license", log);
			// Mono keeps named events inside one process: Global\EvleRiaExit of another process
			// can't be opened, so Ctrl+C is the way to stop it here.
			Assert.Contains("No exit event opened", log);
			Assert.Contains("Service stopped", log);
		}

		[Fact]
		public void LoopStopsWhenTheExitEventIsSet()
		{
			InstallFolder();
			using (var exit = new EventWaitHandle(false, EventResetMode.ManualReset, "Global\\EvleRiaExit"))
			{
				Initialize();
				object cmd = New("evleria.CmdWebPush");
				var loop = new Thread(() => Call(cmd, "Run"));
				loop.Start();
				Thread.Sleep(1500);
				exit.Set();
				Assert.True(loop.Join(5000));
			}
		}

		[Fact]
		public void LoopPushesMailCalendarBoardAndApprovalToSubscribers()
		{
			using (var push = new PushService())
			{
				string[] keys = CreateAndStoreKeys();
				Guid domain = AddDomain("push.example");
				Guid alice = AddUser(domain, "alice"), bob = AddUser(domain, "bob"), carol = AddUser(domain, "carol"), dave = AddUser(domain, "dave");
				string aliceSub = Subscribe(push, keys[0], alice, 3), bobSub = Subscribe(push, keys[0], bob, 7), carolSub = Subscribe(push, keys[0], carol, 3);
				string daveSub = Subscribe(push, keys[0], dave, 1);
				push.Gone(daveSub);
				// Alice is always notified, Bob has no rule, Carol's window is far from now.
				db.Execute("INSERT INTO dbo.WpuUserNotifyRule (du_id, ur_flag, ur_weekday, ur_begintime, ur_endtime, ur_utcoffset) VALUES (@du, 1, 0, 0, 0, 0)", ("@du", alice));
				double hour = (DateTime.UtcNow.TimeOfDay.TotalHours + 12) % 24;
				TimeSpan quiet = TimeSpan.FromHours(hour > 23 ? hour - 1 : hour);
				db.Execute("INSERT INTO dbo.WpuUserNotifyRule (du_id, ur_flag, ur_weekday, ur_begintime, ur_endtime, ur_utcoffset) VALUES (@du, 0, 127, @b, @e, 0)",
					("@du", carol), ("@b", quiet.Ticks), ("@e", (quiet + TimeSpan.FromMinutes(30)).Ticks));

				foreach (var user in new[] { alice, bob, carol, dave })
				{
					db.Execute("INSERT INTO dbo.WpuMailNotifyList (du_id, mm_id, mn_rstime, mn_from, mn_subject) VALUES (@du, @mm, GETUTCDATE(), 'boss@push.example', 'Quarterly report')", ("@du", user), ("@mm", Guid.NewGuid()));
					db.Execute("INSERT INTO dbo.WpuBoardNotifyList (du_id, bt_id, bn_bname, bn_writer, bn_subject, bn_type, bn_indate) VALUES (@du, 42, 'Notices', 'boss', 'Office move', 1, GETDATE())", ("@du", user));
					db.Execute("INSERT INTO dbo.WpuApvNotifyList (du_id, apd_id, an_drafter, an_subject, an_comment, an_acttype, an_actdate, an_apvtype) VALUES (@du, @apd, 'boss', 'Travel request', 'ok', 2, GETUTCDATE(), 'normal')", ("@du", user), ("@apd", Guid.NewGuid()));
					AddCalendar(user, "Personal");
				}
				// Alice: a personal item due now. Bob: a daily series in a calendar shared with him.
				AddItem((Guid)db.Scalar("SELECT c_id FROM dbo.McRsCalendar WHERE c_owner_id = @du", ("@du", alice)), "Dentist", DateTime.Now.AddMinutes(-30), 15, PersonalSchedule);
				Guid shared = AddCalendar(domain, "Team");
				db.Execute("INSERT INTO dbo.McResourceDomainUser (du_id, resourceId, accessFlag) VALUES (@du, @c, 1)", ("@du", bob), ("@c", shared));
				AddDailySeries(shared, "Stand-up", DateTime.Now.AddMinutes(-30).AddDays(-3), PersonalSchedule);

				Initialize();
				object cmd = New("evleria.CmdWebPush");
				Assert.False((bool)Call(cmd, "CheckValidLicense"));  // nothing here passes it
				SetKeysAsRunDoes(cmd);
				object mcsp = New("evleria.StgBase.Mcsp");
				Call(cmd, "MakeSubAndRuleDataSet", mcsp);
				Call(cmd, "ProcessMailNotification", mcsp);
				Call(New("evleria.Notify.CalendarNotifyBuilder"), "Build");
				Call(cmd, "ProcessCalendarNotification", mcsp);
				Call(cmd, "ProcessBoardNotification", mcsp);
				Call(cmd, "ProcessApvNotification", mcsp);

				WaitFor(() => push.Received().Count() >= 8 && (int)db.Scalar("SELECT COUNT(*) FROM dbo.WpuUserSubscription WHERE du_id = @du", ("@du", dave)) == 0, 60);
				var received = push.Received().ToList();
				foreach (string sub in new[] { aliceSub, bobSub })
				{
					var payloads = received.Where(r => (string)r["subscription"] == sub).Select(r => JObject.Parse((string)r["payload"])).ToList();
					Assert.Equal(new[] { "appointment", "approval", "article", "mail" }, payloads.Select(p => (string)p["ntype"]).OrderBy(t => t));
					Assert.Equal("Quarterly report", (string)payloads.Single(p => (string)p["ntype"] == "mail")["subject"]);
					Assert.Equal("Office move", (string)payloads.Single(p => (string)p["ntype"] == "article")["subject"]);
					Assert.Equal("Travel request", (string)payloads.Single(p => (string)p["ntype"] == "approval")["subject"]);
					Assert.Equal(604800, (int)received.First(r => (string)r["subscription"] == sub)["ttl"]);
				}
				Assert.Equal("Dentist", (string)received.Select(r => JObject.Parse((string)r["payload"])).Single(p => (string)p["email"] == "alice@push.example" && (string)p["ntype"] == "appointment")["subject"]);
				Assert.Equal("Team", (string)received.Select(r => JObject.Parse((string)r["payload"])).Single(p => (string)p["email"] == "bob@push.example" && (string)p["ntype"] == "appointment")["calname"]);
				Assert.DoesNotContain(received, r => (string)r["subscription"] == carolSub || (string)r["subscription"] == daveSub);
				// Dave's push service answered 410 Gone: his subscription is deleted.
				Assert.Equal(0, (int)db.Scalar("SELECT COUNT(*) FROM dbo.WpuUserSubscription WHERE du_id = @du", ("@du", dave)));
			}
		}

		[Fact]
		public void CalendarAlertsSkipAlertedAndRemovedItemsAndCollapseASeries()
		{
			Guid domain = AddDomain("cal.example");
			Guid user = AddUser(domain, "erin");
			db.Execute("INSERT INTO dbo.WpuUserSubscription (du_id, ud_service, ud_scope, ud_subscription, ud_time) VALUES (@du, 2, '/', '{}', GETDATE())", ("@du", user));
			Guid cal = AddCalendar(user, "Personal");
			DateTime now = DateTime.Now;
			AddItem(cal, "Already alerted", now.AddMinutes(-30), 0, PersonalSchedule | Alerted);
			AddItem(cal, "Meeting request", now.AddMinutes(-30), 0, 0x10);
			AddItem(cal, "Not yet due", now.AddMinutes(90), 0, PersonalSchedule);
			// A daily series whose newest due instance was removed: the alert names the one before.
			Guid series = AddDailySeries(cal, "Gym", now.AddMinutes(-30).AddDays(-2), PersonalSchedule);
			DateTime removed = now.AddMinutes(-30);
			removed = new DateTime(removed.Year, removed.Month, removed.Day, removed.Hour, removed.Minute, 0);
			db.Execute("INSERT INTO dbo.McCalendar (ci_id, c_id, cr_id, ci_begin, ci_end, ci_subject, ci_place, ci_flag, ci_alertminute, ci_excepttime) VALUES (@id, @c, @cr, @b, @e, 'Gym', '', @f, 0, @b)",
				("@id", Guid.NewGuid()), ("@c", cal), ("@cr", series), ("@b", removed), ("@e", removed.AddHours(1)), ("@f", PersonalSchedule | Excepted));

			Initialize();
			Call(New("evleria.Notify.CalendarNotifyBuilder"), "Build");
			Call(New("evleria.Notify.CalendarNotifyBuilder"), "Build");  // the next pass adds nothing again

			var keys = new List<string>();
			using (var conn = db.Open())
			using (var reader = new SqlCommand("SELECT cn_key, cn_subject FROM dbo.WpuCalendarNotifyList WHERE du_id = @du", conn) { Parameters = { new SqlParameter("@du", user) } }.ExecuteReader())
				while (reader.Read())
					keys.Add(reader.GetString(0));
			string key = Assert.Single(keys);
			Assert.Equal(Guid.Empty + ":" + series + ":" + removed.AddDays(-1).ToString("s"), key);
		}

		[Fact]
		public void OldNotifyRowsAreCleanedUp()
		{
			Guid user = Guid.NewGuid();
			db.Execute("INSERT INTO dbo.WpuMailNotifyList (du_id, mm_id, mn_rstime, mn_from, mn_subject) VALUES (@du, @mm, DATEADD(dd, -9, GETUTCDATE()), 'a', 'old'), (@du, @mm, GETUTCDATE(), 'a', 'new')", ("@du", user), ("@mm", Guid.NewGuid()));
			db.Execute("INSERT INTO dbo.WpuCalendarNotifyList (du_id, cn_key, cn_calname, cn_subject, cn_indate, cn_notified) VALUES (@du, 'k1', 'c', 'old', DATEADD(dd, -16, GETDATE()), 1), (@du, 'k2', 'c', 'new', DATEADD(dd, -9, GETDATE()), 1)", ("@du", user));
			db.Execute("INSERT INTO dbo.WpuBoardNotifyList (du_id, bt_id, bn_bname, bn_writer, bn_subject, bn_type, bn_indate) VALUES (@du, 1, 'b', 'w', 'old', 1, DATEADD(dd, -9, GETDATE())), (@du, 1, 'b', 'w', 'new', 1, GETDATE())", ("@du", user));
			db.Execute("INSERT INTO dbo.WpuApvNotifyList (du_id, apd_id, an_drafter, an_subject, an_comment, an_acttype, an_actdate, an_apvtype) VALUES (@du, @du, 'd', 'old', '', 1, DATEADD(dd, -9, GETDATE()), 'n'), (@du, @du, 'd', 'new', '', 1, GETDATE(), 'n')", ("@du", user));

			Initialize();
			Call(New("evleria.CmdWebPush"), "DeleteOldNotifyData", New("evleria.StgBase.Mcsp"));

			foreach (string table in new[] { "WpuMailNotifyList mn_subject", "WpuCalendarNotifyList cn_subject", "WpuBoardNotifyList bn_subject", "WpuApvNotifyList an_subject" })
			{
				string[] t = table.Split(' ');
				Assert.Equal("new", (string)db.Scalar($"SELECT {t[1]} FROM dbo.{t[0]} WHERE du_id = @du", ("@du", user)));
				Assert.Equal(1, (int)db.Scalar($"SELECT COUNT(*) FROM dbo.{t[0]} WHERE du_id = @du", ("@du", user)));
			}
		}

		// ---- helpers ----

		/// <summary>The install folder (HKLM\...\7 default value): evleria writes LogFiles\WebPush there.</summary>
		static string InstallFolder()
		{
			var _ = db;
			string dir = Tool.NewFolder("install");
			using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7"))
				key.SetValue("", dir);
			return dir;
		}

		/// <summary>createkey, then the keys stored as the console's WebPush page stores them, with WebPushApply on.</summary>
		static string[] CreateAndStoreKeys()
		{
			string[] tokens = Tool.Run("evleria.exe", "createkey").Out.Split(' ');
			using (var conn = db.Open())
			{
				Mcsp.McGlobalConfigUpdate(conn, null, "WebPushApply", "true");
				Mcsp.McGlobalConfigUpdate(conn, null, "WebPushAppServerPublicKey", tokens[1]);
				Mcsp.McGlobalConfigUpdate(conn, null, "WebPushAppServerPrivateKey", tokens[2]);
			}
			return new[] { tokens[1], tokens[2] };
		}

		/// <summary>What Run does first: the application server keys from McGlobalConfig.</summary>
		static void SetKeysAsRunDoes(object cmd)
		{
			using (var conn = db.Open())
			{
				object mcsp = New("evleria.StgBase.Mcsp");
				foreach (var pair in new[] { ("_appServerPublicKey", "WebPushAppServerPublicKey"), ("_appServerPrivateKey", "WebPushAppServerPrivateKey") })
					cmd.GetType().GetField(pair.Item1, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cmd, Call(mcsp, "McGlobalConfigGetValue", conn, pair.Item2));
			}
		}

		static void Initialize()
		{
			Call(New("evleria.StgBase.Mcsp"), "Initialize");
		}

		static Guid AddDomain(string name)
		{
			Guid id = Guid.NewGuid();
			db.Execute("INSERT INTO dbo.McDomain (dm_id, dm_name) VALUES (@id, @name)", ("@id", id), ("@name", name));
			return id;
		}

		static Guid AddUser(Guid domain, string userId)
		{
			Guid id = Guid.NewGuid();
			db.Execute("INSERT INTO dbo.McDomainUser (du_id, dm_id, du_userId, du_name, du_pwd, du_status, du_permitMboxSize, du_permitProtocol, du_permitFboxSize) " +
				"VALUES (@id, @dm, @uid, @uid, '', 0, 0, 0, 0)", ("@id", id), ("@dm", domain), ("@uid", userId));
			return id;
		}

		static string Subscribe(PushService push, string serverKey, Guid user, int service)
		{
			string subscription = push.Subscribe(serverKey);
			db.Execute("INSERT INTO dbo.WpuUserSubscription (du_id, ud_service, ud_scope, ud_subscription, ud_time) VALUES (@du, @svc, '/', @sub, GETDATE())",
				("@du", user), ("@svc", service), ("@sub", subscription));
			return ((string)JObject.Parse(subscription)["endpoint"]).Split('/').Last();
		}

		static Guid AddCalendar(Guid owner, string name)
		{
			Guid id = Guid.NewGuid();
			db.Execute("INSERT INTO dbo.McRsCalendar (c_id, c_owner_id, c_name, c_desc, c_type, c_order) VALUES (@id, @owner, @name, '', 0, 0)", ("@id", id), ("@owner", owner), ("@name", name));
			return id;
		}

		static void AddItem(Guid calendar, string subject, DateTime begin, int alertMinute, int flag)
		{
			db.Execute("INSERT INTO dbo.McCalendar (ci_id, c_id, cr_id, ci_begin, ci_end, ci_subject, ci_place, ci_flag, ci_alertminute, ci_excepttime) VALUES (@id, @c, @cr, @b, @e, @s, '', @f, @a, NULL)",
				("@id", Guid.NewGuid()), ("@c", calendar), ("@cr", Guid.Empty), ("@b", begin), ("@e", begin.AddHours(1)), ("@s", subject), ("@f", flag), ("@a", alertMinute));
		}

		static Guid AddDailySeries(Guid calendar, string subject, DateTime begin, int flag)
		{
			Guid id = Guid.NewGuid();
			begin = new DateTime(begin.Year, begin.Month, begin.Day, begin.Hour, begin.Minute, 0);
			db.Execute("INSERT INTO dbo.McCalendarRecur2 (cr_id, c_id, cr_type, cr_begin, cr_end, cr_subject, cr_memo, cr_place, cr_flag, cr_alertminute, cr_endtype, cr_occurrence, cr_until, " +
				"cr_interval, cr_weekofmonth, cr_dayofweek, cr_monthofyear, cr_dayofmonth) VALUES (@id, @c, 0, @b, @e, @s, '', '', @f, 0, 0, 0, @b, 1, 1, 0, 0, 0)",
				("@id", id), ("@c", calendar), ("@b", begin), ("@e", begin.AddHours(1)), ("@s", subject), ("@f", flag));
			return id;
		}

		static object New(string type) => Activator.CreateInstance(evleria.GetType(type, true), true);

		static object Call(object target, string method, params object[] args)
		{
			try
			{
				return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		static void WaitFor(Func<bool> done, int seconds)
		{
			for (int i = 0; i < seconds * 10 && !done(); i++)
				Thread.Sleep(100);
		}

		static byte[] Base64Url(string text)
		{
			text = text.Replace('-', '+').Replace('_', '/');
			return Convert.FromBase64String(text.PadRight(text.Length + (4 - text.Length % 4) % 4, '='));
		}

		/// <summary>The stand-in push service (stubs/PushService) on a free loopback port.</summary>
		sealed class PushService : IDisposable
		{
			readonly Process process;
			readonly string url;

			public PushService()
			{
				string dll = Path.Combine(Database.RepoRoot, "stubs", "PushService", "bin", "Debug", "net10.0", "PushService.dll");
				process = Tool.StartServer("dotnet", $"\"{dll}\"");
				url = process.StandardOutput.ReadLine().Substring("Listening on ".Length);
			}

			public string Subscribe(string serverKey) => new WebClient().UploadString(url + "subscribe", serverKey);

			public void Gone(string id) => new WebClient().UploadString(url + "gone/" + id, "");

			public IEnumerable<JObject> Received() => JArray.Parse(new WebClient().DownloadString(url + "received")).Cast<JObject>();

			public void Dispose()
			{
				process.StandardInput.Close();
				process.Dispose();
			}
		}
	}
}
