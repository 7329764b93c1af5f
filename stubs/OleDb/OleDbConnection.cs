// Stand-in for the Windows OLE DB providers (Jet/ACE for Access, SQLOLEDB for SQL Server) and their
// databases: the SQLite file named by the connection string's Data Source stands for the .mdb file
// or the SQL Server database, and Microsoft.Data.Sqlite does the work.
using System;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection : SqliteConnection
    {
        // The catalogs that the data layer reads: MSysObjects of Access, sysobjects of SQL Server.
        private const string Catalogs =
            "CREATE TEMP VIEW IF NOT EXISTS MSysObjects AS SELECT name AS Name, 1 AS Type, 0 AS Flags FROM main.sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite%';" +
            "CREATE TEMP VIEW IF NOT EXISTS sysobjects AS SELECT name, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS xtype FROM main.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%';";

        /// <summary>
        /// Keeps the Data Source only; Provider, Initial Catalog and the other keys are ignored.
        /// </summary>
        public OleDbConnection(string connectionString) : base(DataSourceOf(connectionString))
        {
        }

        private static string DataSourceOf(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            object file;
            if (!builder.TryGetValue("Data Source", out file))
                return "";
            return new SqliteConnectionStringBuilder { DataSource = file.ToString() }.ToString();
        }

        public override void Open()
        {
            if (ConnectionString.Length == 0)
                throw new InvalidOperationException("The connection string names no Data Source.");
            base.Open();
            using (SqliteCommand command = CreateCommand())
            {
                command.CommandText = Catalogs;
                command.ExecuteNonQuery();
            }
        }

        public new OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(base.BeginTransaction());
        }
    }

    public class OleDbTransaction
    {
        internal readonly SqliteTransaction Inner;

        internal OleDbTransaction(SqliteTransaction inner)
        {
            Inner = inner;
        }

        /// <summary>
        /// A committed or rolled-back transaction has no connection any more.
        /// </summary>
        internal bool Completed
        {
            get { return Inner.Connection == null; }
        }

        public void Commit()
        {
            Inner.Commit();
        }

        public void Rollback()
        {
            Inner.Rollback();
        }
    }
}
