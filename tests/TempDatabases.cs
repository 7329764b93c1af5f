using System;
using System.IO;
using App.Common;
using App.DataAccess;
using Microsoft.Data.Sqlite;
using Xunit;

// AppConfig is static: one collection, so that no test runs beside another.
[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly)]

namespace App.DataAccess.Tests
{
    /// <summary>
    /// Points AppConfig at a new App DB made from AppDB.sql, a source and an Access database, all
    /// temp SQLite files reached through the OLE DB stand-in.
    /// </summary>
    public abstract class TempDatabases : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        protected TempDatabases()
        {
            Directory.CreateDirectory(folder);
            AppConfig.UpdateDBConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(folder, "App.db");
            AppConfig.SQLDBConnectionString = "Provider=SQLOLEDB;Initial Catalog=Sales;Data Source=" + Path.Combine(folder, "Source.db");
            AppConfig.AccessDBConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(folder, "Access.db");
            using (AppDBs app = new AppDBs())
                Assert.True(app.GetExecBool(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "AppDB.sql"))));
        }

        /// <summary>
        /// Runs SQL with its values as parameters on the source ("Source") or Access ("Access") file.
        /// </summary>
        protected void Run(string db, string sql, params object[] values)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(folder, db + ".db")))
            using (SqliteCommand command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            Directory.Delete(folder, true);
        }
    }
}
