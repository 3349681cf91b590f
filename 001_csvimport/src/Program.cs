/*
 * Reads the CSV path and domain name from the command line, then initializes, tests the database
 * and imports, stopping at the first failing step.
 */
using System;

namespace csvimport
{
	class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] args)
		{
			// The first argument is always the CSV path; "-domain", in any case, takes the next
			// argument.
			if(args.Length!=3)
			{
				Console.WriteLine("Usage: csvimport csvfile -domain domain_name");
				return;
			}
			string csvFile = "";
			string domain = "";
			for(int i = 0; i<args.Length; i++)
			{
				if(i==0)
				{
					csvFile = args[0];
				}
				else if(args[i].ToLower()=="-domain")
				{
					domain = args[i+1];
					i++;
				}
			}
			CsvImport imp = new CsvImport();
			if(imp.Initialize())
			{
				if(imp.TestDatabase())
				{
					imp.Import(csvFile, domain.ToLower());
				}
			}
			else
			{
				Console.WriteLine("Error: cannot initialize this program.");
			}
		}
	}
}
