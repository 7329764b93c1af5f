/*
 * Checks two rules of the data layer. A failing query comes back as null or false instead of
 * throwing, and its message is appended to App.log. Writes made in a rolled-back or
 * never-committed transaction leave no rows. The log's length is taken first, so only text written
 * by this test is searched.
 */
using System;
using System.IO;
using App.Common;
using Xunit;

namespace App.DataAccess.Tests
{
    /// <summary>
    /// The rules of DataAccessBase that the jobs rest on.
    /// </summary>
    public class RulesTests : TempDatabases
    {
        [Fact]
        public void FailedQueriesGiveNullOrFalseAndAreLogged()
        {
            string log = Path.Combine(AppContext.BaseDirectory, "App.log");
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;
            using (AppDBs app = new AppDBs())
            {
                Assert.Null(app.GetSysData("SELECT * FROM TNone", "TNone"));
                Assert.Null(app.GetDataSet("SELECT * FROM TNone"));
                Assert.Null(app.GetExecString("SELECT FNone FROM TNone"));
                Assert.False(app.GetExecBool("DELETE FROM TNone"));
            }
            // A connection string with a provider but no Data Source cannot be opened, so both
            // writes return false instead of throwing.
            AppConfig.UpdateDBConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0";
            using (AppDBs app = new AppDBs())
            {
                Assert.False(app.InsertTDefConn(0, "Sales", "Data Source=a"));
                Assert.False(app.UpdateTDefData(1, "2026-12-01", 5));
            }
            Assert.Contains("no such table: TNone", File.ReadAllText(log).Substring((int)before));
        }

        [Fact]
        public void UncommittedWritesLeaveNothing()
        {
            using (AppDBs app = new AppDBs())
            {
                Assert.True(app.BeginTransaction());
                Assert.True(app.InsertTDefConn(0, "Sales", "Data Source=a"));
                Assert.NotNull(app.GetFDBID(0));
                app.RollbackTransaction();
                // After the rollback the same object no longer finds the row it inserted.
                Assert.Null(app.GetFDBID(0));
            }
            // Dispose closes the connection, which drops the open transaction and its lock.
            AppDBs open = new AppDBs();
            Assert.True(open.BeginTransaction());
            Assert.True(open.InsertTDefConn(1, "Shop", "Data Source=b"));
            open.Dispose();
            using (AppDBs app = new AppDBs())
            {
                // The row written in the disposed object's open transaction is absent, and a new
                // insert of the same type succeeds.
                Assert.Null(app.GetFDBID(1));
                Assert.True(app.InsertTDefConn(1, "Shop", "Data Source=b"));
                Assert.NotNull(app.GetFDBID(1));
            }
        }
    }
}
