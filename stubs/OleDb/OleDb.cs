// Stand-in for System.Data.OleDb, which Mono does not implement. Compiled as source into the
// projects that use OLE DB (a type in source wins over System.Data's). It serves the SQL Server
// OLE DB providers the code names (SQLOLEDB, SQLNCLI*, MSOLEDBSQL*) by handing the work on to
// System.Data.SqlClient: the OLE DB connection string is turned into a SqlClient one. Only the
// members the code calls are here.
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace System.Data.OleDb
{
	public sealed class OleDbConnection : IDisposable
	{
		internal readonly SqlConnection Connection;

		public OleDbConnection( string connectionString )
		{
			Connection = new SqlConnection( ToSqlClient( connectionString ) );
		}

		public void Open() { Connection.Open(); }

		public void Close() { Connection.Close(); }

		public void Dispose() { Connection.Dispose(); }

		/// <summary>
		/// Provider must be a SQL Server provider; Data Source, Initial Catalog, User ID and Password
		/// carry over, other OLE DB keys (e.g. "Use Encryption for Data") are not passed on.
		/// </summary>
		internal static string ToSqlClient( string oleDb )
		{
			var source = new DbConnectionStringBuilder { ConnectionString = oleDb };
			string provider = source.TryGetValue( "Provider", out object p ) ? Convert.ToString( p ) : "";
			string name = provider.Split( '.' )[0].ToUpperInvariant();
			if( name != "SQLOLEDB" && !name.StartsWith( "SQLNCLI" ) && !name.StartsWith( "MSOLEDBSQL" ) )
				throw new InvalidOperationException( string.Format( "The '{0}' provider is not registered on the local machine.", provider ) );

			var target = new SqlConnectionStringBuilder();
			foreach( string key in new[] { "Data Source", "Initial Catalog", "User ID", "Password" } )
			{
				if( source.TryGetValue( key, out object value ) )
					target[key] = value;
			}
			return target.ConnectionString;
		}
	}

	public sealed class OleDbCommand : IDisposable
	{
		readonly SqlCommand command;

		public OleDbCommand( string cmdText, OleDbConnection connection )
		{
			command = new SqlCommand( cmdText, connection.Connection );
		}

		public OleDbDataReader ExecuteReader()
		{
			return new OleDbDataReader( command.ExecuteReader() );
		}

		public void Dispose() { command.Dispose(); }
	}

	public sealed class OleDbDataReader : IDisposable
	{
		readonly SqlDataReader reader;

		internal OleDbDataReader( SqlDataReader reader )
		{
			this.reader = reader;
		}

		public bool Read() { return reader.Read(); }

		public void Close() { reader.Close(); }

		public void Dispose() { reader.Dispose(); }
	}
}
