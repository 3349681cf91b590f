/*
 * Reads and writes a domain user's personal information through stored procedures. The lookup
 * returns the row as a DataSet through Fill. The update sends the name, home, job and memo fields.
 * It then sets its last parameter up as a 16-byte binary output and hands the picture's text
 * pointer back through the ref argument. The caller uses that pointer for a later UPDATETEXT on
 * the picture.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using TORVINIA.Mailer.StgBase;

namespace TORVINIA.MailCarrier.StgBase
{
	/// <summary>
	/// Personal information of domain users (McDomainUserInfo).
	/// </summary>
	public partial class Mcsp
	{
		/// <summary>The user's information with the picture's length in bytes (picturelen).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static DataSet McDomainUserInfoSelectById(
			[NonCommandParameter] SqlConnection connection
			, Guid duId
		)
		{
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
			);
			return Fill(command, "McDomainUserInfo");
		}

		/// <summary>Adds or updates the user's personal information and gives back the text pointer of its picture (du_picture), for UPDATETEXT.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SqlCommandMethod(CommandType.StoredProcedure)]
		public static void McDomainUserInfoUpdate(
			[NonCommandParameter] SqlConnection connection
			, [NonCommandParameter] SqlTransaction tran
			, Guid duId
			, [SqlParameter(256)] string firstName
			, [SqlParameter(256)] string lastName
			, [SqlParameter(256)] string middleName
			, [SqlParameter(256)] string displayName
			, [SqlParameter(256)] string nickName
			, [SqlParameter(256)] string email
			, [SqlParameter(256)] string homeStreet
			, [SqlParameter(256)] string homeCity
			, [SqlParameter(256)] string homeZipcode
			, [SqlParameter(256)] string homeState
			, [SqlParameter(256)] string homeCountry
			, [SqlParameter(256)] string homePhone
			, [SqlParameter(256)] string homeFax
			, [SqlParameter(256)] string homeMobile
			, [SqlParameter(256)] string homePage
			, [SqlParameter(256)] string jobStreet
			, [SqlParameter(256)] string jobCity
			, [SqlParameter(256)] string jobZipcode
			, [SqlParameter(256)] string jobState
			, [SqlParameter(256)] string jobCountry
			, [SqlParameter(256)] string jobWebpage
			, [SqlParameter(256)] string jobPhone
			, [SqlParameter(256)] string jobFax
			, [SqlParameter(256)] string jobPager
			, [SqlParameter(256)] string jobCompany
			, [SqlParameter(256)] string jobTitle
			, [SqlParameter(256)] string jobDepartment
			, [SqlParameter(256)] string jobOffice
			, [SqlParameter(-1)] string memo
			, ref SqlBinary pointer
		)
		{
			// The trailing null fills the @pointer slot; a null value gives no type or size, so
			// both are set below.
			SqlCommand command = SqlCommandGenerator.GenerateCommand(
				connection
				, null
				, duId
				, firstName
				, lastName
				, middleName
				, displayName
				, nickName
				, email
				, homeStreet
				, homeCity
				, homeZipcode
				, homeState
				, homeCountry
				, homePhone
				, homeFax
				, homeMobile
				, homePage
				, jobStreet
				, jobCity
				, jobZipcode
				, jobState
				, jobCountry
				, jobWebpage
				, jobPhone
				, jobFax
				, jobPager
				, jobCompany
				, jobTitle
				, jobDepartment
				, jobOffice
				, memo
				, null
			);
			// The transaction has to be set before the command runs; when tran is null, the
			// command runs on the connection alone.
			if( tran != null )
				command.Transaction = tran;

			// Found by name, so this works only while the procedure's parameter is called
			// @pointer.
			SqlParameter ptr = command.Parameters["@pointer"];
			ptr.SqlDbType = SqlDbType.Binary;
			// Text pointers are 16 bytes long, so the output is sized to hold exactly one.
			ptr.Size = 16;
			// Starts as DBNull, so whatever the caller put into the ref pointer is never sent.
			ptr.Value = DBNull.Value;
			command.ExecuteNonQuery();
			// When the procedure returns no byte array, the caller gets SqlBinary.Null instead of
			// a failed cast. A returned 16-byte array becomes a SqlBinary of Length 16.
			pointer = ptr.Value is byte[] ? new SqlBinary((byte[])ptr.Value) : SqlBinary.Null;
		}
	}
}
