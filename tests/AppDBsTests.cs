/*
 * Checks AppDBs's definition tables: connections, chosen tables, chosen columns, the joined table
 * and column listing, relations, system settings and settlement records. Each test writes through
 * one AppDBs and reads back through a second, so each assertion sees what a fresh connection finds
 * stored. Every result is read from the DataTable of the expected name inside the returned
 * SysData.
 */
using System.Data;
using App.Data;
using Xunit;

namespace App.DataAccess.Tests
{
    /// <summary>
    /// Jobs 1 to 7: the App DB's definitions, each through a new AppDBs as the program makes them.
    /// </summary>
    public class AppDBsTests : TempDatabases
    {
        /// <summary>
        /// Tables[table] returns null for a name that is not in the set, so a wrong table name
        /// fails here with a NullReferenceException rather than an assertion.
        /// </summary>
        private static DataRowCollection Rows(SysData data, string table)
        {
            return data.Tables[table].Rows;
        }

        [Fact]
        public void KeepsConnectionDefinitions()
        {
            using (AppDBs app = new AppDBs())
            {
                Assert.True(app.InsertTDefConn(0, "Sales", "Data Source=a"));
                Assert.True(app.InsertTDefConn(1, "Shop", "Data Source=b"));
                // The update is keyed by the type id 1. It replaces both the name and the
                // connection string of that row, while type 0 keeps "Sales".
                Assert.True(app.UpdateTDefConn(1, "Shop 2", "Data Source=c"));
            }
            using (AppDBs app = new AppDBs())
            {
                DataRow row = Rows(app.GetTDefConn(1), "TDefConn")[0];
                Assert.Equal("Shop 2", row["FDBName"]);
                Assert.Equal("Data Source=c", row["FConnString"]);
                Assert.Equal("Sales", Rows(app.GetTDefConn(0), "TDefConn")[0]["FDBName"]);
                // GetFDBID returns the FDBID as text, so the expected value is the row's FDBID
                // through ToString. An unknown type, 2 here, gives null rather than an error.
                Assert.Equal(row["FDBID"].ToString(), app.GetFDBID(1));
                Assert.Null(app.GetFDBID(2));
            }
        }

        [Fact]
        public void ChoosesTablesOfAConnection()
        {
            using (AppDBs app = new AppDBs())
            {
                Assert.True(app.InsertTDefTbl(2, "Sales"));
                Assert.True(app.InsertTDefTbl(1, "TSale"));
                Assert.True(app.InsertTDefTbl(1, "TItem"));
                Assert.True(app.InsertTDefTbl(1, "TShop"));
                // Deleting by database 1 and name removes only TShop. That leaves three rows:
                // Sales under database 2, and TItem and TSale under database 1.
                Assert.True(app.DeleteTDefTbl(1, "TShop"));
            }
            using (AppDBs app = new AppDBs())
            {
                Assert.Equal(3, Rows(app.GetTDefTbl(), "TDefTbl").Count);
                DataRowCollection chosen = Rows(app.GetTDefTbl(1), "TDefTbl");
                // TItem comes first although TSale was inserted first, so GetTDefTbl(1) returns
                // its tables sorted by name.
                Assert.Equal(new object[] { "TItem", "TSale" }, new[] { chosen[0]["FTblName"], chosen[1]["FTblName"] });
                Assert.Equal(chosen[1]["FTblID"].ToString(), app.GetTDefTblID(1, "TSale"));
                Assert.Single(Rows(app.GetTDefTbl(1, "TItem"), "TDefTbl"));
                Assert.Null(app.GetTDefTblID(1, "TShop"));

                // Only the tables of database 1 are removed, so the Sales row under database 2 is
                // the single one left.
                Assert.True(app.DeleteAllTDefTbl(1));
                Assert.Equal("Sales", Rows(app.GetTDefTbl(), "TDefTbl")[0]["FTblName"]);
                Assert.Single(Rows(app.GetTDefTbl(), "TDefTbl"));
            }
        }

        [Fact]
        public void ChoosesColumnsOfATable()
        {
            int sale, item;
            using (AppDBs app = new AppDBs())
            {
                app.InsertTDefTbl(1, "TSale");
                app.InsertTDefTbl(2, "TItem");
                // The table ids come back as text and are parsed because the column calls take an
                // int.
                sale = int.Parse(app.GetTDefTblID(1, "TSale"));
                item = int.Parse(app.GetTDefTblID(2, "TItem"));
                // A name that holds a single quote checks that it is stored, filtered on and
                // looked up by id unchanged.
                Assert.True(app.InsertTDefCol(sale, "O'Brien"));
                Assert.True(app.InsertTDefCol(sale, "Amount"));
                Assert.True(app.InsertTDefCol(sale, "Note"));
                Assert.True(app.InsertTDefCol(item, "Code"));
                Assert.True(app.DeleteTDefCol(sale, "Note"));
            }
            using (AppDBs app = new AppDBs())
            {
                DataRowCollection columns = Rows(app.GetTDefCol(sale), "TDefCol");
                // Amount comes before the quoted name, so the columns are sorted by name, and the
                // deleted Note is absent.
                Assert.Equal(new object[] { "Amount", "O'Brien" }, new[] { columns[0]["FColName"], columns[1]["FColName"] });
                DataRow found = Rows(app.GetTDefCol(sale, "O'Brien"), "TDefCol")[0];
                Assert.Equal(found["FColID"].ToString(), app.GetTDefColFColID(sale, "O'Brien"));
                // Lookup by database id goes through the tables. Database 1 gives the two columns
                // left on TSale, and database 2 gives the one Code column on TItem.
                Assert.Equal(2, Rows(app.GetTDefColByFDBID(1), "TDefCol").Count);
                Assert.Equal("Code", Rows(app.GetTDefColByFDBID(2), "TDefCol")[0]["FColName"]);

                // Clears the columns of this one table id, so TItem keeps its column.
                Assert.True(app.DeleteAllTDefCol(sale));
                Assert.Empty(Rows(app.GetTDefCol(sale), "TDefCol"));
                Assert.Single(Rows(app.GetTDefCol(item), "TDefCol"));
            }
        }

        [Fact]
        public void ListsChosenTablesWithTheirColumns()
        {
            using (AppDBs app = new AppDBs())
            {
                app.InsertTDefConn(0, "Sales", "Data Source=a");
                int db = int.Parse(app.GetFDBID(0));
                app.InsertTDefTbl(db, "TSale");
                app.InsertTDefTbl(db, "TEmpty");
                int sale = int.Parse(app.GetTDefTblID(db, "TSale"));
                app.InsertTDefCol(sale, "Id");
                app.InsertTDefCol(sale, "Amount");
            }
            using (AppDBs app = new AppDBs())
            {
                // The rows come back in a table named TDefCol, one row per chosen column with its
                // table name. TEmpty has no chosen columns, so it does not appear.
                DataRowCollection rows = Rows(app.GetTableColumns(), "TDefCol");
                Assert.Equal(2, rows.Count);
                foreach (DataRow row in rows)
                {
                    Assert.Equal("TSale", row["FTblName"]);
                    // FDBTypeID is the type id given to InsertTDefConn, and it reads back as a
                    // long 0.
                    Assert.Equal(0L, row["FDBTypeID"]);
                }
            }
        }

        [Fact]
        public void KeepsRelationsBetweenColumns()
        {
            using (AppDBs app = new AppDBs())
            {
                Assert.True(app.InsertTDefRela(0, "TSale", "Id", 1, "Sales", "No"));
                Assert.True(app.InsertTDefRela(0, "TSale", "Amt", 1, "Sales", "Total"));
                Assert.True(app.InsertTDefRela(0, "TItem", "No", 1, "Items", "Id"));
            }
            using (AppDBs app = new AppDBs())
            {
                Assert.Equal(3, Rows(app.GetTDefRela(), "TDefRela").Count);
                // 0 searches the source side, any other type the destination side.
                Assert.Equal("Sales", Rows(app.GetTDefRelaByFColID(0, "TSale", "Id"), "TDefRela")[0]["FDstTblName"]);
                // The same column name, Id, finds the TItem relation when searched on the
                // destination side with table Items.
                Assert.Equal("TItem", Rows(app.GetTDefRelaByFColID(1, "Items", "Id"), "TDefRela")[0]["FSrcTblName"]);
                // A table looked up on the wrong side finds nothing: Items only exists as a
                // destination, and TSale only as a source.
                Assert.Empty(Rows(app.GetTDefRelaByFColID(0, "Items", "Id"), "TDefRela"));
                Assert.Empty(Rows(app.GetTDefRelaByFColID(1, "TSale", "Id"), "TDefRela"));

                // The pairs come back sorted by source table, TItem before TSale, although TSale's
                // relations were inserted first.
                DataRowCollection pairs = Rows(app.GetTDefRelaSrcTblName(), "TDefRela");
                Assert.Equal(new object[] { "TItem", "Items", "TSale", "Sales" },
                    new[] { pairs[0]["FSrcTblName"], pairs[0]["FDstTblName"], pairs[1]["FSrcTblName"], pairs[1]["FDstTblName"] });
                // Maps a source table to its destination table name, and gives null for a source
                // that has no relation.
                Assert.Equal("Sales", app.GetTDefRelaDstTblName("TSale"));
                Assert.Null(app.GetTDefRelaDstTblName("TNone"));
                Assert.Equal(2, Rows(app.GetTDefRelaColumnsByFDstTblName("Sales"), "TDefRela").Count);

                // The delete is keyed by the source and destination column names only. It removes
                // the Id to No relation and leaves Total as the single mapped column of Sales.
                Assert.True(app.DeleteTDefRela("Id", "No"));
                Assert.Equal("Total", Rows(app.GetTDefRelaColumnsByFDstTblName("Sales"), "TDefRela")[0]["FDstColName"]);
                Assert.Single(Rows(app.GetTDefRelaColumnsByFDstTblName("Sales"), "TDefRela"));
                Assert.True(app.DeleteAllTDefRela());
                Assert.Empty(Rows(app.GetTDefRela(), "TDefRela"));
            }
        }

        [Fact]
        public void KeepsSystemSettings()
        {
            int first, second;
            using (AppDBs app = new AppDBs())
            {
                // From the update and the read-back below, the first argument is FUpdateDate and
                // the second FDataTable. The fifth is FDataFilter, the ninth FIsAuto and the last
                // FListColType.
                Assert.True(app.InsertTSysSet("2026-12-01", "TSale", "Id", "Name", "", "Base.mdb", "Bus.mdb", "pos.exe", 1, "server", "a.sql", "", "TList", "Col", "int"));
                Assert.True(app.InsertTSysSet("2026-12-02", "TItem", "No", "Title", "", "Base2.mdb", "Bus2.mdb", "pos2.exe", 0, "server2", "b.sql", "", "TList2", "Col2", "char"));
                DataRowCollection rows = Rows(app.GetTSysSet(), "TSysSet");
                // The ids read back as long and are narrowed to int because the update calls take
                // int.
                first = (int)(long)rows[0]["FSetID"];
                second = (int)(long)rows[1]["FSetID"];
                // The full update comes first. The narrower updates that follow then change single
                // fields of the same rows.
                Assert.True(app.UpdateTSysSet(first, "2026-12-03", "TSale2", "Id2", "Name2", "x>1", "B.mdb", "C.mdb", "p.exe", 0, "srv", "c.sql", "y>2", "L", "C", "T"));
                Assert.True(app.UpdateFEndDate(first, "2026-12-05"));
                Assert.True(app.UpdateFPrevDate(first, "2026-12-04", 3));
                Assert.True(app.UpdateFEndDate(second, "2026-12-06"));
                Assert.True(app.UpdateFSerialID(second, 8));
            }
            using (AppDBs app = new AppDBs())
            {
                DataRowCollection rows = Rows(app.GetTSysSet(), "TSysSet");
                // FEndDate reads empty although UpdateFEndDate set it just before, so
                // UpdateFPrevDate also clears the end date. The second row's end date, followed
                // only by UpdateFSerialID, is kept.
                Assert.Equal(new object[] { "2026-12-03", "TSale2", "x>1", 0L, "T", "2026-12-04", 3L, "" },
                    new[] { rows[0]["FUpdateDate"], rows[0]["FDataTable"], rows[0]["FDataFilter"], rows[0]["FIsAuto"], rows[0]["FListColType"], rows[0]["FPrevDate"], rows[0]["FSerialID"], rows[0]["FEndDate"] });
                Assert.Equal(new object[] { "TItem", "2026-12-06", 8L }, new[] { rows[1]["FDataTable"], rows[1]["FEndDate"], rows[1]["FSerialID"] });
            }
        }

        [Fact]
        public void KeepsSettlementRecords()
        {
            using (AppDBs app = new AppDBs())
            {
                // The returned set gives the TDefData shape for new rows: FDataID, FDataNo,
                // FDataName, FDataCondition in that order, as the read-back confirms.
                SysData data = app.GetTDefData(0);
                // A null id leaves FDataID to be given on insert; the read-back finds it as a
                // long.
                data.Tables["TDefData"].Rows.Add(null, "B2", "Second", "x>2");
                data.Tables["TDefData"].Rows.Add(null, "A1", "First", "x>1");
                Assert.True(app.InsertTDefData(data));
                // A second batch on the same object.
                data = app.GetTDefData(5);
                data.Tables["TDefData"].Rows.Add(null, "C3", "Third", "x>3");
                Assert.True(app.InsertTDefData(data));
            }
            int first;
            using (AppDBs app = new AppDBs())
            {
                DataRowCollection rows = Rows(app.GetTDefData(0), "TDefData");
                // A1 comes before B2 although B2 was added first, so the records are sorted by
                // FDataNo. C3 is listed under serial 0 even though its set came from
                // GetTDefData(5).
                Assert.Equal(new object[] { "A1", "First", "x>1", "B2", "C3" },
                    new[] { rows[0]["FDataNo"], rows[0]["FDataName"], rows[0]["FDataCondition"], rows[1]["FDataNo"], rows[2]["FDataNo"] });
                first = (int)(long)rows[0]["FDataID"];
                // UpdateFDataFSerialID is keyed by FDataNo and moves B2 to serial 6.
                // UpdateTDefData is keyed by FDataID and gives A1 serial 5 together with its date.
                Assert.True(app.UpdateFDataFSerialID("B2", "2026-12-02", 6));
                Assert.True(app.UpdateTDefData(first, "2026-12-01", 5));
            }
            using (AppDBs app = new AppDBs())
            {
                // A1 already has serial 5 and keeps it.
                Assert.True(app.UpdateFDataFSerialID("A1", "2026-12-02", 6));
                // A1 is still under serial 5 with the date from UpdateTDefData, and B2 is the only
                // record under serial 6.
                Assert.Equal("2026-12-01", Rows(app.GetTDefData(5), "TDefData")[0]["FDate"]);
                Assert.Equal("B2", Rows(app.GetTDefData(6), "TDefData")[0]["FDataNo"]);
                Assert.Single(Rows(app.GetTDefData(6), "TDefData"));

                // Deleting C3 by its number leaves serial 0 empty. DeleteAllTDefData then clears
                // the records under every serial.
                Assert.True(app.DeleteTDefData("C3"));
                Assert.Empty(Rows(app.GetTDefData(0), "TDefData"));
                Assert.True(app.DeleteAllTDefData());
                Assert.Empty(Rows(app.GetTDefData(5), "TDefData"));
                Assert.Empty(Rows(app.GetTDefData(6), "TDefData"));
            }
        }
    }
}
