// Stand-in for System.Data.OleDb, which Mono does not implement. Compiled as source into the
// projects that use OLE DB (a type in source wins over System.Data's): the Initializer and the web
// console (a campaign's recipients query). It serves the SQL Server OLE DB providers the code names
// (SQLOLEDB, SQLNCLI*, MSOLEDBSQL*) by handing the work on to System.Data.SqlClient: the OLE DB
// connection string is turned into a SqlClient one; any other provider is refused as Windows does
// when it is not installed. The classes are System.Data.Common's, so they serve as IDbConnection,
// IDbCommand and IDataAdapter too; only the members the code calls do work.
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace System.Data.OleDb
{
	public sealed class OleDbConnection : DbConnection
	{
		internal readonly SqlConnection Connection;

		public OleDbConnection( string connectionString )
		{
			Connection = new SqlConnection( ToSqlClient( connectionString ) );
		}

		public override void Open() { Connection.Open(); }

		public override void Close() { Connection.Close(); }

		protected override void Dispose( bool disposing ) { if( disposing ) Connection.Dispose(); base.Dispose( disposing ); }

		public override string ConnectionString { get { return Connection.ConnectionString; } set { throw new NotSupportedException(); } }
		public override string Database { get { return Connection.Database; } }
		public override string DataSource { get { return Connection.DataSource; } }
		public override string ServerVersion { get { return Connection.ServerVersion; } }
		public override ConnectionState State { get { return Connection.State; } }
		public override void ChangeDatabase( string databaseName ) { Connection.ChangeDatabase( databaseName ); }
		protected override DbTransaction BeginDbTransaction( IsolationLevel isolationLevel ) { return Connection.BeginTransaction( isolationLevel ); }
		protected override DbCommand CreateDbCommand() { return new OleDbCommand( "", this ); }

		/// <summary>
		/// Provider must be a SQL Server provider; Data Source, Initial Catalog, User ID and Password
		/// carry over, other OLE DB keys (e.g. "Use Encryption for Data") are not passed on.
		/// </summary>
		internal static string ToSqlClient( string oleDb )
		{
			// None given: as with OLE DB, the connection fails when it is opened.
			if( string.IsNullOrEmpty( oleDb ) )
				return "";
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

	public sealed class OleDbCommand : DbCommand
	{
		readonly SqlCommand command;
		readonly OleDbConnection connection;

		public OleDbCommand( string cmdText, OleDbConnection connection )
		{
			this.connection = connection;
			command = new SqlCommand( cmdText, connection.Connection );
		}

		public new OleDbDataReader ExecuteReader()
		{
			return new OleDbDataReader( command.ExecuteReader() );
		}

		protected override void Dispose( bool disposing ) { if( disposing ) command.Dispose(); base.Dispose( disposing ); }

		public override string CommandText { get { return command.CommandText; } set { command.CommandText = value; } }
		public override int CommandTimeout { get { return command.CommandTimeout; } set { command.CommandTimeout = value; } }
		public override CommandType CommandType { get { return command.CommandType; } set { command.CommandType = value; } }
		public override UpdateRowSource UpdatedRowSource { get { return command.UpdatedRowSource; } set { command.UpdatedRowSource = value; } }
		public override bool DesignTimeVisible { get; set; }
		protected override DbConnection DbConnection { get { return connection; } set { throw new NotSupportedException(); } }
		protected override DbParameterCollection DbParameterCollection { get { return command.Parameters; } }
		protected override DbTransaction DbTransaction { get { return command.Transaction; } set { command.Transaction = (SqlTransaction)value; } }
		public override void Cancel() { command.Cancel(); }
		public override void Prepare() { command.Prepare(); }
		protected override DbParameter CreateDbParameter() { return command.CreateParameter(); }
		protected override DbDataReader ExecuteDbDataReader( CommandBehavior behavior ) { return command.ExecuteReader( behavior ); }
		public override int ExecuteNonQuery() { return command.ExecuteNonQuery(); }
		public override object ExecuteScalar() { return command.ExecuteScalar(); }
	}

	public sealed class OleDbDataAdapter : DbDataAdapter
	{
		public OleDbDataAdapter( OleDbCommand selectCommand )
		{
			SelectCommand = selectCommand;
		}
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
