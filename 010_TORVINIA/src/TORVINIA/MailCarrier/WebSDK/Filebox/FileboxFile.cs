using System;
using System.Data;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;

namespace TORVINIA.MailCarrier.WebSDK.Filebox
{
	/// <summary>A file of a filebox (McFileBoxFile): Load finds where it is stored.</summary>
	public class FileboxFile
	{
		private Guid _flId;

		public FileboxFile(Guid flId)
		{
			_flId = flId;
			Path = "";
			Name = "";
		}

		/// <summary>The stored file; "" when there is no such file.</summary>
		public string Path { get; private set; }

		public string Name { get; private set; }

		public void Load()
		{
			DataSet ds = Mcsp.McFileboxFileSelectById(new SqlConnection(GlobalConfig.ConnString), _flId);
			if (ds.Tables[0].Rows.Count != 1)
				return;
			DataRow row = ds.Tables[0].Rows[0];
			Name = (string)row["fl_name"];
			Path = GlobalConfig.FileGroup.GetDataFilePath((Guid)row["fg_id"], _flId);
		}
	}
}
