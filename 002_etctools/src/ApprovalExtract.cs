using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using TORVINIA.MailCarrier.StgBase;

namespace etctools
{
	/// <summary>
	/// Writes the approval documents (ApvFile) out of the storage into a folder: each under its
	/// owner's subfolder, with its own name. A name met twice for one owner gets the file's id
	/// before it.
	/// </summary>
	class ApprovalExtract : DbTool
	{
		private string _folder;

		public ApprovalExtract(string folder)
		{
			_folder = folder;
		}

		public void Extract()
		{
			if (!Initialize())
				return;

			FileGroup fileGroup = new FileGroup(_connString, "");
			int count = 0;
			foreach (DataRow row in Mcsp.ApvFileSelectAll(new SqlConnection(_connString)).Tables[0].Rows)
			{
				Guid id = (Guid)row["apf_id"];
				string name = (string)row["bf_name"];
				Console.Write("Extracting {0} of {1}...", name, row["apf_owner"]);
				try
				{
					string folder = Path.Combine(_folder, (string)row["apf_owner"]);
					Directory.CreateDirectory(folder);
					string target = Path.Combine(folder, name);
					if (File.Exists(target))
						target = Path.Combine(folder, id + "_" + name);
					File.Copy(fileGroup.GetDataFilePath((Guid)row["fg_id"], id), target);
				}
				catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
				{
					Console.WriteLine("Error: {0}", e.Message);
					continue;
				}
				Console.WriteLine("OK");
				count++;
			}
			Console.WriteLine("{0} approval document(s) extracted to {1}", count, _folder);
		}
	}
}
