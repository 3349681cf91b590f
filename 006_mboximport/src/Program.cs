/*
 * Parses the command line and runs the importer in order: Initialize, Impersonate, TestDatabase,
 * then Import, each only when the previous step returned true.
 */
using System;
using System.Data.SqlClient;
using Microsoft.Win32;
using TORVINIA.MailCarrier.StgBase;
using TORVINIA.MailCarrier.AuxLib;

namespace mboximport
{
	class Program
	{
		static void Main(string[] args)
		{
			// The mailbox argument is optional here, so two arguments pass and mboxName stays
			// empty.
			if(args.Length < 2)
			{
				Console.WriteLine(@"Usage: mboximport mail_address mbox_file mailbox [-c][-u]");
				Console.WriteLine("	mail_address: e-mail address to add mails");
				Console.WriteLine("	mbox_file: mbox file to be imported");
				Console.WriteLine("	mailbox: name of mailbox to save eml files");
				Console.WriteLine("		specify one of mcInbox, mcSent, mcTemp, mcSpam, mcTrash,\n		or user's mailbox");
				Console.WriteLine("	-c: creating new one if the folder specified does not exist");
				Console.WriteLine("	-u: marking mails as unread");
				Console.WriteLine("Example: mboximport user@domain \"c:\\mailbox.mbox\" mcInbox");
				Console.WriteLine(@"         emlimport user@domain ""c:\mailbox.mbox"" mcInbox -s");

				return;
			}

			string mailAddress = "";
			string mboxFile = "";
			string mboxName = "";

			bool isCreateFolder = false;
			bool isMarkUnread = false;

			try
			{
				// The first two arguments are positional; any later argument not starting with '-'
				// becomes the mailbox name, the last one winning. Unknown switches are ignored,
				// and an empty argument throws and ends the program through the catch below.
				for(int i = 0; i < args.Length; i++)
				{
					string param = args[i];
					if(i == 0)
					{
						mailAddress = param;
					}
					else if(i == 1)
					{
						mboxFile = param;
					}
					else if(param[0] != '-')
					{
						mboxName = param;
					}
					else
					{
						switch(param.ToLower())
						{
							case "-c":
								isCreateFolder = true;
								break;
							case "-u":
								isMarkUnread = true;
								break;
						}
					}
				}
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return;
			}

			MboxImporter importer = new MboxImporter();
			if(importer.Initialize())
			{
				if(importer.Impersonate())
				{
					if(importer.TestDatabase())
					{
						importer.CreateFolder = isCreateFolder;
						importer.MarkUnread = isMarkUnread;
						importer.Import(mailAddress, mboxFile, mboxName);
					}
				}
			}
			else
			{
				Console.WriteLine("Error: cannot initialize this program.");
			}
		}
	}
}
