/*
 * Sets up log4net to write to the console and to a daily rolling file under an install path read
 * from the registry, and deletes rolled files older than 30 days.
 */
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using System;
using System.IO;
using System.Text;

namespace evleria
{
	class LogWriter
	{
		private static string _logPath = ""; // 설치경로\LogFiles\WebPush 형태로 사용, 뒤에 \ 붙이지 말것

		public static void Initialize()
		{
			string installPath = "";

			// The install path is this key's default value; if the key or value is missing, the
			// path becomes \LogFiles\WebPush at the current drive's root.
			using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Tab\MailCarrier Enterprise\7", false))
			{
				if (regKey != null)
				{
					installPath = regKey.GetValue("") as string;
				}
			}

			_logPath = string.Format("{0}\\LogFiles\\WebPush", installPath);

//log path check
			if (!Directory.Exists(_logPath))
			{
				try
				{
					Directory.CreateDirectory(_logPath);
				}
				catch { }
			}

			ILoggerRepository repository = LogManager.GetRepository();
			repository.Configured = true;

			ConsoleAppender appConsole = new ConsoleAppender();
			appConsole.Name = "Console";
			appConsole.Layout = new PatternLayout("%d [%t] %-5p %c - %m%n");

			RollingFileAppender appFile = new RollingFileAppender();
			appFile.Name = "RollingFile";
			appFile.AppendToFile = true;
			// Date rolling names finished days wp.log-yyyy-MM-dd, which is the pattern
			// RemoveOldLogFiles matches.
			appFile.DatePattern = "-yyyy-MM-dd"; // 일별 롤링 : 날짜만 붙임
			appFile.File = _logPath + "\\wp.log";
			appFile.RollingStyle = RollingFileAppender.RollingMode.Date; // 일별 롤링 : 날짜만 붙임
			appFile.Layout = new PatternLayout("%d [%t] %-5p %m%n");
			appFile.Encoding = Encoding.UTF8;

			Hierarchy rootRepo = (Hierarchy)repository;
			rootRepo.Root.AddAppender(appConsole);
			rootRepo.Root.AddAppender(appFile);
			appFile.ActivateOptions(); // Must call

			rootRepo.Root.Level = Level.All;
		}

		/// <summary>
		/// Does nothing before Initialize has set _logPath; age is judged by last write time, and
		/// any file-system error silently ends the pass.
		/// </summary>
		public static void RemoveOldLogFiles()
		{
			if (_logPath != "")
			{
				try
				{
					DateTime now = DateTime.Now;
					DirectoryInfo di = new DirectoryInfo(_logPath);
					FileInfo[] arrOldFiles = di.GetFiles("wp.log-*");

					foreach (FileInfo fi in arrOldFiles)
					{
						if (now.Subtract(fi.LastWriteTime).TotalDays > 30) // 30일이 지난 로그 파일 삭제
						{
							File.Delete(fi.FullName);
						}
					}
				}
				catch (Exception) { }
			}
		}
	}
}
