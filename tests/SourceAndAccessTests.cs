/*
 * Seeds a source with two tables and a view, and an Access database with a keyed table and a table
 * whose name holds a space. It then checks listing, column reading and querying on each database.
 * It also checks the import that maps source columns to destination columns through the TDefRela
 * rows.
 */
using System.Data;
using App.Data;
using Xunit;

namespace App.DataAccess.Tests
{
    /// <summary>
    /// Jobs 8 to 10: the transaction source, an Access database, and the import between them.
    /// </summary>
    public class SourceAndAccessTests : TempDatabases
    {
        /// <summary>
        /// The constructor runs once per test because xUnit makes a new class instance for each
        /// one, so every test starts from these rows.
        /// </summary>
        public SourceAndAccessTests()
        {
            Run("Source", "CREATE TABLE TSale (Id INTEGER, Amt TEXT, Clerk TEXT); CREATE TABLE TItem (No INTEGER); CREATE VIEW VSale AS SELECT Id FROM TSale");
            Run("Source", "INSERT INTO TSale VALUES (@p0, @p1, @p2), (@p3, @p4, @p5)", 1, "9.50", "Ann", 2, "3.25", "Bob");
            // No is the primary key, so a second row with the same No is refused. The spaces in
            // the names exercise bracket quoting.
            Run("Access", "CREATE TABLE Sales (No TEXT PRIMARY KEY, [Sale Total] TEXT); CREATE TABLE [Daily Sales] (Day TEXT)");
            Run("Access", "INSERT INTO [Daily Sales] VALUES (@p0), (@p1)", "Mon", "Tue");
        }

        [Fact]
        public void BrowsesTheTransactionSource()
        {
            using (SQLDBs source = new SQLDBs())
            {
                // GetDataTable names its table TSysObjects and lists tables and views together,
                // sorted by name. FChecked starts as 0, read as a long.
                DataRowCollection tables = source.GetDataTable().Tables["TSysObjects"].Rows;
                Assert.Equal(new object[] { "TItem", "TSale", "VSale" }, new[] { tables[0]["FTblName"], tables[1]["FTblName"], tables[2]["FTblName"] });
                Assert.Equal(0L, tables[0]["FChecked"]);

                DataTable columns = source.GetDataColumns("TSale").Tables[0];
                Assert.Equal(new[] { "Id", "Amt", "Clerk" }, new[] { columns.Columns[0].ColumnName, columns.Columns[1].ColumnName, columns.Columns[2].ColumnName });
                // The columns come back with the table's shape but no rows, and an unknown table
                // gives null.
                Assert.Empty(columns.Rows);
                Assert.Null(source.GetDataColumns("TMissing"));

                DataRowCollection rows = source.GetData("SELECT Clerk FROM TSale ORDER BY Id").Tables[0].Rows;
                Assert.Equal(new object[] { "Ann", "Bob" }, new[] { rows[0]["Clerk"], rows[1]["Clerk"] });
            }
        }

        [Fact]
        public void BrowsesAnAccessDatabase()
        {
            using (AccessDBs access = new AccessDBs())
            {
                DataRowCollection tables = access.GetDataTable().Tables["TSysObjects"].Rows;
                Assert.Equal(2, tables.Count);
                Assert.Equal(new object[] { "Daily Sales", "Sales" }, new[] { tables[0]["FTblName"], tables[1]["FTblName"] });

                Assert.Equal("Day", access.GetDataColumns("Daily Sales").Tables[0].Columns[0].ColumnName);
                // A name already in brackets is accepted as well as a bare name with a space.
                Assert.Equal("No", access.GetDataColumns("[Sales]").Tables[0].Columns[0].ColumnName);

                DataRowCollection rows = access.GetData("SELECT Day FROM [Daily Sales] ORDER BY Day").Tables[0].Rows;
                Assert.Equal(new object[] { "Mon", "Tue" }, new[] { rows[0]["Day"], rows[1]["Day"] });
            }
        }

        /// <summary>
        /// Reads the source rows under their own names and imports them through the relations.
        /// </summary>
        private bool Import(AccessDBs access)
        {
            DataTable relations;
            using (AppDBs app = new AppDBs())
                relations = app.GetTDefRelaColumnsByFDstTblName("Sales").Tables["TDefRela"];
            DataTable rows;
            using (SQLDBs source = new SQLDBs())
                rows = source.GetData("SELECT Id, Amt FROM TSale").Tables[0];
            // Rows read from the source are marked Added so that the insert takes each of them as
            // a new row.
            foreach (DataRow row in rows.Rows)
                row.SetAdded();
            return access.InsertData("Sales", rows, relations);
        }

        [Fact]
        public void ImportsMappedRows()
        {
            using (AppDBs app = new AppDBs())
            {
                app.InsertTDefRela(0, "TSale", "Id", 1, "Sales", "No");
                // The destination column name holds a space and is stored without brackets.
                app.InsertTDefRela(0, "TSale", "Amt", 1, "Sales", "Sale Total");
            }
            using (AccessDBs access = new AccessDBs())
            {
                Assert.True(Import(access));
                DataRowCollection rows = access.GetData("SELECT No, [Sale Total] AS Total FROM Sales ORDER BY No").Tables[0].Rows;
                Assert.Equal(new object[] { "1", "9.50", "2", "3.25" }, new[] { rows[0]["No"], rows[0]["Total"], rows[1]["No"], rows[1]["Total"] });

                // Sale 3 is new, sale 1 is refused as a second No 1: the whole batch is rolled back.
                Run("Access", "DELETE FROM Sales WHERE No = @p0", "2");
                Run("Source", "INSERT INTO TSale VALUES (@p0, @p1, @p2)", 3, "1.00", "Cy");
                Assert.False(Import(access));
                // The single row left is No 1 from the first import, so the new sale 3 was not
                // kept either.
                Assert.Single(access.GetData("SELECT No FROM Sales").Tables[0].Rows);

                // The same object imports again once the refused row is gone.
                Run("Access", "DELETE FROM Sales");
                Assert.True(Import(access));
                // The source now holds sales 1, 2 and 3, and all three are imported.
                Assert.Equal(3, access.GetData("SELECT No FROM Sales").Tables[0].Rows.Count);
            }
        }
    }
}
