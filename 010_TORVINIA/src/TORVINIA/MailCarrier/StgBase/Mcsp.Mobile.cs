/*
 * Lists the devices kept in AsSyncKeyCache and removes one, each method running on the caller's
 * connection outside any transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Users' mobile devices, as the sync service keeps them in AsSyncKeyCache.
	/// </summary>
	public partial class Mcsp
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet AsSyncKeyCacheSelectDevice(
			[NonCommandParameter] SqlConnection connection
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
			);
			return Fill(command, "AsSyncKeyCache");
		}

		/// <summary>
		/// Picks the device by the user's duId together with its deviceId of up to 64 characters,
		/// so the same deviceId under another user is left alone.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void AsSyncKeyCacheDelete(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
			, [SqlParameter(64)] string deviceId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, deviceId
			);
			command.ExecuteNonQuery();
		}
	}
}
