using System;
using System.Data;
using System.Data.SqlClient;
using TORVINIA.MailCarrier.StgBase;

namespace etctools
{
	/// <summary>
	/// Where a filebox file (McFileBoxFile) is stored: its data file group's hash folder.
	/// </summary>
	class FileboxDownload : DbTool
	{
		/// <summary>The stored file's path; "" when the id is no filebox file's.</summary>
		public string GetFilePath(string id)
		{
			Guid flId;
			if (!Initialize() || !Guid.TryParse(id, out flId))
				return "";

			DataSet ds = Mcsp.McFileboxFileSelectById(new SqlConnection(_connString), flId);
			if (ds.Tables[0].Rows.Count != 1)
				return "";
			return new FileGroup(_connString, "").GetDataFilePath((Guid)ds.Tables[0].Rows[0]["fg_id"], flId);
		}
	}
}
