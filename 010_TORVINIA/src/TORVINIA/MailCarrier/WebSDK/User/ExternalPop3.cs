using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using MailKit.Net.Pop3;
using MailKit.Security;
using Microsoft.Win32;
using TORVINIA.MailCarrier.AuxLib;
using TORVINIA.MailCarrier.Crypt;
using TORVINIA.MailCarrier.StgBase;

namespace TORVINIA.MailCarrier.WebSDK.User
{
	/// <summary>
	/// A user's account on an external POP3 server (McExtPop3): its messages are fetched into a
	/// folder of the user's mailbox. Fetched messages are deleted from the server, unless the
	/// account leaves mail there; then their UIDLs are kept (McExtPop3Uidl) so each comes once.
	/// </summary>
	public class ExternalPop3
	{
		private Guid _pop3Id;

		public ExternalPop3(Guid pop3Id)
		{
			_pop3Id = pop3Id;
		}

		/// <summary>
		/// Fetches at most maxRetrCount new messages of the account of user duId. totalCount counts
		/// the messages fetched, invalidCount those of them the antivirus finds infected (they are
		/// not stored). False with err set when the account, the server or the store fails.
		/// </summary>
		public bool GetMails(Guid duId, int timeoutSec, int maxRetrCount, ref int totalCount, ref int invalidCount, ref string err)
		{
			string eml = Path.Combine(GlobalConfig.TempDirectory, "pop3retr_" + Guid.NewGuid().ToString() + ".eml");
			using (SqlConnection conn = new SqlConnection(GlobalConfig.ConnString))
			using (Pop3Client client = new Pop3Client())
			{
				try
				{
					conn.Open();
					DataTable accounts = Mcsp.McExtPop3SelectById(conn, duId, _pop3Id).Tables[0];
					if (accounts.Rows.Count != 1)
					{
						err = "The external POP3 account does not exist.";
						return false;
					}
					DataRow account = accounts.Rows[0];
					bool leaveMail = (bool)account["ep_leaveMail"];
					Guid folderId = (Guid)account["md_id"];
					bool scan = UseClamav(conn);

					HashSet<string> fetched = new HashSet<string>();
					if (leaveMail)
					{
						foreach (DataRow row in Mcsp.McExtPop3UidlSelectByEpId(conn, _pop3Id).Tables[0].Rows)
							fetched.Add((string)row["eu_uidl"]);
					}

					client.Timeout = timeoutSec * 1000;
					client.Connect((string)account["ep_server"], (int)account["ep_port"], SecureSocketOptions.None);
					client.Authenticate((string)account["ep_account"], GetPassword((string)account["ep_password"]));
					IList<string> uids = leaveMail ? client.GetMessageUids() : null;

					MailboxMsg store = new MailboxMsg(GlobalConfig.ConnString, GlobalConfig.FileGroup);
					bool result = true;
					for (int i = 0; i < client.Count && totalCount < maxRetrCount; i++)
					{
						if (leaveMail && fetched.Contains(uids[i]))
							continue;

						using (Stream message = client.GetStream(i))
						using (FileStream file = File.Create(eml))
							message.CopyTo(file);

						if (scan && IsInfected(eml))
						{
							invalidCount++;
						}
						else if (!store.SaveIntoFolder(eml, Guid.NewGuid(), folderId, Mcsp.MsgNewFlag.New, Mcsp.MsgActionFlag.None, ""))
						{
							err = "The message cannot be stored into the mailbox.";
							result = false;
							break;
						}
						totalCount++;

						if (leaveMail)
							Mcsp.McExtPop3UidlInsert(conn, null, _pop3Id, uids[i]);
						else
							client.DeleteMessage(i);
					}
					// QUIT: the server deletes the messages marked only now.
					client.Disconnect(true);
					return result;
				}
				catch (Exception ex)
				{
					err = ex.Message;
					return false;
				}
				finally
				{
					File.Delete(eml);
				}
			}
		}

		/// <summary>Stored as the console stores users' passwords: encrypted when UseEncryptPassword is 1.</summary>
		private static string GetPassword(string stored)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7\System", false))
			{
				if (key != null && (int)key.GetValue("UseEncryptPassword", 0) == 1)
					return CryptPassword.Decrypt(stored);
			}
			return stored;
		}

		/// <summary>
		/// The antivirus as the console sets it: McGlobal UseAv and McGlobalConfig AvEngine. Of its
		/// engines only ClamAV runs on this system; the others scan nothing here.
		/// </summary>
		private static bool UseClamav(SqlConnection conn)
		{
			DataTable global = Mcsp.McGlobalSelectAll(conn).Tables[0];
			if (global.Rows.Count == 0 || (Mcsp.AntiVirusFlag)global.Rows[0]["UseAv"] != Mcsp.AntiVirusFlag.Use)
				return false;

			string avEngine;
			Mcsp.McGlobalConfigGetValue(conn, "AvEngine", out avEngine);
			return avEngine.ToLower() == "clamav";
		}

		/// <summary>clamscan exits with 1 when it finds a virus in the file.</summary>
		private static bool IsInfected(string eml)
		{
			ProcessStartInfo psi = new ProcessStartInfo("clamscan", "--no-summary \"" + eml + "\"");
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			using (Process p = Process.Start(psi))
			{
				p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return p.ExitCode == 1;
			}
		}
	}
}
