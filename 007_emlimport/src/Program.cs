/*
 * Reads the command line for importing eml files into a user's mailbox and hands the options to
 * EmlImporter. The first two arguments are always the address and the folder. Any later argument
 * not starting with '-' becomes the mailbox name, and the last such argument wins. Initialize,
 * then Impersonate, then TestDatabase must succeed before the options are copied onto the importer
 * and Import runs.
 */
using System;


namespace emlimport
{
	/// <summary>
	/// Main class for eml import program
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			if (args.Length < 2) {
				Console.WriteLine("Usage: emlimport mail_address eml_folder mailbox [-s][-c][-d date][-u]");
				Console.WriteLine("\tmail_address: e-mail address to add mails");
				Console.WriteLine("\teml_folder: folder storing eml files to be imported");
				Console.WriteLine("\tmailbox: name of mailbox to save eml files");
				Console.WriteLine("\t\tspecify one of mcInbox, mcSent, mcTemp, mcSpam, mcTrash,\n\t\tor user's mailbox");
				Console.WriteLine("\t-s: importing eml files in sub folders of eml_folder");
				Console.WriteLine("\t-c: creating new one if the mailbox specified does not exist");
				Console.WriteLine("\t-d: importing eml files that Date field is passed the specified date");
				Console.WriteLine("\t-u: marking mails as unread");
				Console.WriteLine("Example: emlimport user@domain \"c:\\mailbox\\user\" mcInbox");
				Console.WriteLine("         emlimport user@domain \"c:\\mailbox\\user\\sent\" mcSent -s");
				Console.WriteLine("         emlimport user@domain \"c:\\mailbox\\user\\news\" News -s -c");
				Console.WriteLine("         emlimport user@domain \"c:\\mailbox\\abc\\news\" mcInbox -d 2010-3-15 -c -s");
				return;
			}

			string mailAddress = "";
			string emlFolder = "";
			string mboxName = "";
			bool traverseSubFolder = false;
			bool createNew = false;
			bool datePassed = false;
			bool markUnread = false;
			// Only read when -d parses. A failed parse returns before passDate is used.
			DateTime passDate = DateTime.Now;

			try {
				for (int i=0; i<args.Length; i++) {
					string arg = args[i];
					if (i == 0)
						mailAddress = arg;
					else if (i == 1)
						emlFolder = arg;
					else if (arg[0] != '-')
						mboxName = arg;
					else {
						// Flags are matched without regard to case, so "-S" works like "-s".
						// Unknown flags are ignored.
						switch (arg.ToLower()) {
							case "-s": traverseSubFolder = true; break;
							case "-c": createNew = true; break;
							case "-u": markUnread = true; break;
							case "-d":
								datePassed = true;
								// A "-d" given as the last argument makes args[i+1] throw. The
								// catch below prints that message and exits. The i++ skips the
								// date so it is not taken as the mailbox name.
								if (DateTime.TryParse(args[i+1], out passDate))
									i++;
								else {
									Console.WriteLine("Error: date format is invalid.");
									return;
								}
								break;
							default: break;
						}
					}
				}
			}
			catch (System.Exception ex) {
				Console.WriteLine(ex.Message);
				return;
			}

			EmlImporter emlIn = new EmlImporter();
			if (emlIn.Initialize()) {
				// The && stops after a failed impersonation, so the database is not tested under
				// the wrong account.
				if (emlIn.Impersonate() && emlIn.TestDatabase()) {
					emlIn.TraverseSubFolder = traverseSubFolder;
					emlIn.CreateNew = createNew;
					emlIn.MarkUnread = markUnread;
					emlIn.DatePass = datePassed;
					emlIn.PassDate = passDate;
					emlIn.Import(mailAddress, emlFolder, mboxName);
				}
			}
			else
				Console.WriteLine("Error: cannot initialize this program.");
		}
	}
}
