using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// The mail server's settings kept as columns of the one row of McGlobal.
	/// </summary>
	public partial class Mcsp
	{
		/// <summary>UseAv: whether mail is scanned by the antivirus engine named by McGlobalConfig AvEngine.</summary>
		public enum AntiVirusFlag
		{
			NotUse = 0,
			Use = 1,
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McGlobalSelectAll(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			return Fill(command, "McGlobal");
		}
	}
}
