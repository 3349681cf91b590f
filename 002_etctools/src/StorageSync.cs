/*
 * Mirrors numbered subfolders from a source tree into a destination tree, optionally running as
 * another Windows account. The constructor may log on and impersonate a user first, so later file
 * access uses that account. DoSync walks four-digit folder names, creates each missing destination
 * folder and hands the pair to SyncFiles. SyncFiles merges the two sorted file lists by name,
 * copying files missing from the destination and deleting files absent from the source. Progress
 * goes to the console and, when a log path is given, to the log writer, which DoSync opens at the
 * start and closes at the end.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using stgchk;

namespace etctools
{
	class StorageSync
	{
		private const Int32 LOGON_TYPE_INTERACTIVE				= 2;
		private const Int32 LOGON_TYPE_PROVIDER_DEFAULT			= 0;
		private const Int32 LOGON32_LOGON_NETWORK_CLEARTEXT		= 8;

		/// <summary>
		/// Win32 logon call; on success it fills accessToken with a handle for the given account,
		/// and SetLastError lets the failure code be read afterwards.
		/// </summary>
		[DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Unicode)]
		public static extern bool LogonUser(
			String userName, 
			String domain, 
			String passWord, 
			Int32 logonType, 
			Int32 logonProvider, 
			ref IntPtr accessToken
		);

		private LogWriter _logw = new LogWriter();

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="user">user name</param>
		/// <param name="password">password</param>
		public StorageSync(string user, string password)
		{
			// An empty user or password skips logon, so the process keeps its own identity.
			if (user != "" && password != "")
			{
				// login to storage
				Impersonate(user, password);
			}
		}

		/// <summary>
		/// Do synchronize
		/// </summary>
		/// <param name="srcFolder">source storage folder</param>
		/// <param name="dstFolder">destination storage folder</param>
		/// <param name="ignoreError">true if continue to sync when error occured</param>
		/// <param name="logFile">log file</param>
		public void DoSync(string srcFolder, string dstFolder, bool ignoreError, string logFile)
		{
			// An empty log path skips opening the log; a log that fails to open ends the run
			// before any folder is touched.
			if (logFile != "" && _logw.Open(logFile) == false)
			{
				return;
			}

			int totalCopyNum = 0;
			int totalDelNum = 0;
			string message = "";

			ElapedTime elapedTime = new ElapedTime();

			_logw.Write(string.Format("Storage sync started: src={0}, dst={1}, ignore={2}",
				srcFolder, dstFolder, ignoreError));

			// Folder names run from 0000 to 5002; with srcFolder "src", siteId 7 becomes
			// "src\0007". Numbers with no source folder are skipped.
			for (int siteId = 0; siteId < 5003; siteId++)
			{
				string srcPath = string.Format("{0}\\{1:0000}", srcFolder, siteId);
				string dstPath = string.Format("{0}\\{1:0000}", dstFolder, siteId);
				if (Directory.Exists(srcPath))
				{
					//
					// create folder
					//
					try
					{
						if (!Directory.Exists(dstPath))
						{
							Directory.CreateDirectory(dstPath);
						}
					}
					catch (Exception e)
					{
						message = string.Format("Error: cannot create directory '{0}'\n\t{1}",
							dstPath, e.ToString());
						Console.WriteLine(message);
						_logw.Write(message);

						// Stops the whole loop, but the totals below are still reported and the
						// log is closed.
						break;
					}

					//
					// copy files
					//
					Console.WriteLine("{0}", srcPath);

					try
					{
						int copyNum = 0;
						int delNum = 0;
						// With ignoreError false, the first failing file throws out of SyncFiles
						// and lands in the catch below, which also stops the loop.
						SyncFiles(srcPath, dstPath, ignoreError, out copyNum, out delNum);

						Console.WriteLine();
						if (copyNum > 0 || delNum > 0)
						{
							message = string.Format("folder No.{0:0000} : {1} file(s) copied, {2} file(s) deleted",
								siteId, copyNum, delNum);
							Console.WriteLine(message);
							_logw.Write(message);
						}

						totalCopyNum += copyNum;
						totalDelNum += delNum;

						message = string.Format("{0} elapsed", elapedTime.GetFormmatedTotalElapsed());
						Console.WriteLine(message);
						_logw.Write(message);
					}
					catch (Exception e)
					{
						message = string.Format("Error: cannot copy directory '{0}'\n\t{1}",
							srcPath, e.ToString());
						Console.WriteLine(message);
						_logw.Write(message);

						break;
					}
				}
			}

			message = string.Format("Total {0} file(s) copied, {1} file(s) deleted", totalCopyNum, totalDelNum);
			Console.WriteLine(message);
			_logw.Write(message);

			_logw.Close();
		}

		/// <summary>
		/// compare comparer class for FileInfo
		/// </summary>
		private class FileInfoComparer : System.Collections.IComparer
		{
			/// <summary>
			/// Case-insensitive name order. It must match the comparison in SyncFiles, because the
			/// merge there relies on both lists being sorted by the same rule.
			/// </summary>
			public int Compare(object x, object y)
			{
				return String.Compare((x as FileInfo).Name, (y as FileInfo).Name, true);
			}
		}

		/// <summary>
		/// Synchronize two file folders
		/// </summary>
		/// <param name="srcPath">source folder</param>
		/// <param name="dstPath">destination folder</param>
		/// <param name="ignoreError">true if exceptions should be ignored</param>
		/// <param name="copyNum">number of copied files</param>
		/// <param name="delNum">number of deleted files</param>
		public void SyncFiles(string srcPath, string dstPath, bool ignoreError, out int copyNum, out int delNum)
		{
			FileInfoComparer comparer = new FileInfoComparer();

			//
			// src folder
			//
			DirectoryInfo diSrc = new DirectoryInfo(srcPath);
			FileInfo[] fisrc = diSrc.GetFiles();
			Array.Sort(fisrc, comparer);

			//
			// dst folder
			//
			DirectoryInfo diDst = new DirectoryInfo(dstPath);
			FileInfo[] fidst = diDst.GetFiles();
			Array.Sort(fidst, comparer);

			copyNum = 0;
			delNum = 0;

			int srcIndex = 0;
			int dstIndex = 0;
			// Two-pointer merge over the sorted lists. For source a,b,d and destination b,c: a is
			// copied, b is matched, and c is deleted. Then d is copied once the destination list
			// runs out, giving 2 copies and 1 delete. Files with the same name are left as they
			// are, since only names are compared.
			while (srcIndex < fisrc.Length)
			{
				FileInfo fiSrc = fisrc[srcIndex];

				try
				{
					if (dstIndex < fidst.Length)
					{
						FileInfo fiDst = fidst[dstIndex];
						int cmp = String.Compare(fiSrc.Name, fiDst.Name, true);
						if (cmp == 0)
						{
							// Each branch advances its index before any copy or delete. An ignored
							// failure therefore still moves the loop on instead of retrying the
							// same file forever.
							srcIndex++;
							dstIndex++;

							Console.Write('.');
						}
						else if (cmp < 0)
						{
							srcIndex++;
							
							// copy
							string newFileName = String.Format("{0}\\{1}", dstPath, fiSrc.Name);
							File.Copy(fiSrc.FullName, newFileName);
							copyNum++;
							Console.Write('c');
						}
						else // (cmp > 0)
						{
							dstIndex++;

							// delete
							File.Delete(fiDst.FullName);
							delNum++;
							Console.Write('d');
						}
					}
					else //  (dstIndex >= fidst.Length)
					{
						srcIndex++;
						// copy
						string newFileName = String.Format("{0}\\{1}", dstPath, fiSrc.Name);
						File.Copy(fiSrc.FullName, newFileName);
						copyNum++;
						Console.Write('c');
					}
				}
				catch (Exception e)
				{
					if (ignoreError == false)
					{
						throw e;
					}
				}
			}

			// Whatever remains in the destination list has no source counterpart and is deleted.
			while (dstIndex < fidst.Length)
			{
				try
				{
					// delete
					FileInfo fiDel = fidst[dstIndex];
					dstIndex++;
					File.Delete(fiDel.FullName);
					delNum++;
					Console.Write('d');
				}
				catch (Exception e)
				{
					if (ignoreError == false)
					{
						throw e;
					}
				}
			}
		}

		/// <summary>
		/// Login Windows as the specified user
		/// </summary>
		private bool Impersonate(string user, string password)
		{
			bool success = false;

			if (user != "")
			{
				Console.Write("Impersonate to {0}...", user);
				IntPtr accessToken = new IntPtr(0);
				// Uses logon type 8, network logon with cleartext credentials, with the default
				// provider and a null domain.
				if (LogonUser(user, null, password, LOGON32_LOGON_NETWORK_CLEARTEXT, LOGON_TYPE_PROVIDER_DEFAULT,
					ref accessToken))
				{
					WindowsIdentity identity = new WindowsIdentity(accessToken);
					// From here the current thread acts as the logged-on user for file access.
					WindowsImpersonationContext impersonateContext = identity.Impersonate();

					Console.WriteLine("OK");
					success = true;
				}
				else
				{
					Console.WriteLine("Error: cannot impersonate to {0}.", user);
				}
			}
			else
			{
				// No user means nothing to do, which counts as success.
				success = true;
			}
			return success;
		}
	}
}
