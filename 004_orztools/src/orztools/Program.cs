/*
 * Parses the command line, then runs setup in a fixed order: registry-based initialization, a
 * database connection test, SDK configuration from the rebuilt connection string, and finally the
 * chosen command.
 */
using System;
using TORVINIA.MailCarrier.WebSDK;

namespace orztools
{
    class Program
	{
		static void Main(string[] args)
		{
			// 引数なしなら使い方を表示
			if (args.Length < 1)
			{
				PrintUsage();
				return;
			}

			// 引数確認
			string command = "";
			string orid = "";
			string csvFile = "";
			bool ignoreNoAccount = false;
			// After the command, -orid takes the next argument and -ignore sets a flag. Any other
			// token becomes the CSV file, so the last such token wins; for example, "export -orid
			// X a.csv b.csv" uses b.csv.
			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				if (i == 0)
				{
					// コマンドは強制的に小文字化する
					command = arg.ToLower();
				}
				else
				{
					// オプションは大文字小文字を区別しない
					switch (args[i].ToLower())
					{
						case "-orid":
							// A trailing -orid with nothing after it leaves the ID empty, which
							// later fails GUID parsing.
							orid = (i + 1 < args.Length) ? args[++i] : "";
							break;
						case "-ignore":
							ignoreNoAccount = true;
							break;
						default:
							csvFile = arg;
							break;
					}
				}
			}

			// 引数チェック
			if (command != "import" && command != "export" && command != "update")
			{
				PrintUsage();
				return;
			}
			if (csvFile == "")
			{
				PrintUsage();
				return;
			}

			// 初期化
            OrzTools ot = new OrzTools();
			// ConnString holds a usable value only once this succeeds.
			if (!ot.Initialize())
			{
				Console.WriteLine("ERR: cannot initialize this program.");
				return;
			}

			// DB接続確認
			if (!ot.TestDatabase()) return;

            // SDK初期化
            GlobalConfig.Initialize(OrzTools.ConnString, "", false);

			// 処理
			switch (command)
			{
				case "import":
					ot.Import(orid, ignoreNoAccount, csvFile);
					break;
				case "export":
					ot.Export(orid, csvFile);
					break;
				case "update":
					ot.Update(orid, ignoreNoAccount, csvFile);
					break;
			}
		}

		// commandline引数表示
		static void PrintUsage()
		{
			Console.WriteLine("Usage: orztools import|export|update [-ignore] -orid organization_chart_id csv_file");
			Console.WriteLine("       orztools import -orid organization_chart_id csv_file");
			Console.WriteLine("       orztools export -orid organization_chart_id csv_file");
			Console.WriteLine("       orztools update -orid organization_chart_id csv_file");
		}
    }
}
