/*
 * Seeds three databases and then imports rows between two of them. The App DB is built from
 * AppDB.sql when its MSysObjects catalog lists no tables. The source and Access databases each get
 * a sample table when their catalogs are empty. On a fresh App DB, Define records the connections,
 * the chosen source columns and the relations. The relations for destination table Sales then give
 * both the source query's column list and the mapping that InsertData uses. The exit code is 0
 * only when InsertData returns true.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using App.Common;
using App.DataAccess;

namespace Example
{
    /// <summary>
    /// Plays the host program: makes the databases when they are missing, then defines a source
    /// table, its relations to a destination table, and imports the source rows into it.
    /// </summary>
    class Program
    {
        static int Main()
        {
            bool newAppDB;
            using (AppDBs app = new AppDBs())
            {
                // Zero rows of Type=1 means the App DB has no tables yet. The flag outlives this
                // block so that Define runs only after this first setup.
                newAppDB = app.GetSysData("SELECT Name FROM MSysObjects WHERE Type=1", "MSysObjects").Tables[0].Rows.Count == 0;
                if (newAppDB)
                    app.GetExecBool(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "AppDB.sql")));
            }
            using (SQLDBs source = new SQLDBs())
            {
                // GetDataTable lists the source's tables and views. An empty list means the source
                // is new, so the table, its view and three rows are created.
                if (source.GetDataTable().Tables[0].Rows.Count == 0)
                {
                    Run(AppConfig.SQLDBConnectionString, "CREATE TABLE TSale (Id INTEGER, Amt TEXT, Clerk TEXT); CREATE VIEW VSale AS SELECT Id, Amt FROM TSale");
                    // Run binds values by position as @p0, @p1 and so on, so each triple must stay
                    // in the column order Id, Amt, Clerk.
                    Run(AppConfig.SQLDBConnectionString, "INSERT INTO TSale VALUES (@p0, @p1, @p2), (@p3, @p4, @p5), (@p6, @p7, @p8)",
                        1, "9.50", "Ann", 2, "3.25", "Bob", 3, "12.00", "Ann");
                }
            }
            using (AccessDBs access = new AccessDBs())
                if (access.GetDataTable().Tables[0].Rows.Count == 0)
                    Run(AppConfig.AccessDBConnectionString, "CREATE TABLE Sales (No TEXT, Total TEXT)");

            // Define comes after both sample databases exist because it prints the source's
            // catalog and the columns of TSale before recording anything.
            if (newAppDB)
                Define();

            DataTable relations, rows;
            using (AppDBs app = new AppDBs())
                relations = app.GetTDefRelaColumnsByFDstTblName("Sales").Tables["TDefRela"];
            // Joins each relation's FSrcColName with commas. With the two relations from Define
            // this gives "Id,Amt", so only mapped columns are read.
            string columns = "";
            foreach (DataRow relation in relations.Rows)
                columns += (columns.Length == 0 ? "" : ",") + relation["FSrcColName"];
            using (SQLDBs source = new SQLDBs())
                rows = source.GetData("SELECT " + columns + " FROM TSale").Tables[0];
            // The rows are marked Added so that their RowState marks every one of them as new for
            // the insert.
            foreach (DataRow row in rows.Rows)
                row.SetAdded();
            bool imported;
            using (AccessDBs access = new AccessDBs())
                imported = access.InsertData("Sales", rows, relations);
            Console.WriteLine("InsertData: " + imported);

            using (AppDBs app = new AppDBs())
            {
                Print("GetTableColumns", app.GetTableColumns().Tables[0]);
                Print("GetTDefRela", app.GetTDefRela().Tables[0]);
            }
            using (AccessDBs access = new AccessDBs())
                Print("Sales in the Access database", access.GetData("SELECT * FROM Sales").Tables[0]);
            return imported ? 0 : 1;
        }

        /// <summary>
        /// Records the two connections, the chosen source table and its columns, and the relations.
        /// </summary>
        static void Define()
        {
            using (SQLDBs source = new SQLDBs())
            {
                Print("Source tables and views", source.GetDataTable().Tables[0]);
                Print("Columns of TSale", source.GetDataColumns("TSale").Tables[0]);
            }
            using (AppDBs app = new AppDBs())
            {
                app.InsertTDefConn(0, "Source", AppConfig.SQLDBConnectionString);
                app.InsertTDefConn(1, "Access", AppConfig.AccessDBConnectionString);
                // Looks up the connection by the type id 0 given to InsertTDefConn just above. The
                // id comes back as text and is parsed for the table calls.
                int srcDB = int.Parse(app.GetFDBID(0));
                app.InsertTDefTbl(srcDB, "TSale");
                int tblID = int.Parse(app.GetTDefTblID(srcDB, "TSale"));
                app.InsertTDefCol(tblID, "Id");
                app.InsertTDefCol(tblID, "Amt");
                // The arguments are source type, table and column, then destination type, table
                // and column. The two relations map Id to No and Amt to Total.
                app.InsertTDefRela(0, "TSale", "Id", 1, "Sales", "No");
                app.InsertTDefRela(0, "TSale", "Amt", 1, "Sales", "Total");
            }
        }

        /// <summary>
        /// Runs SQL with its values as parameters, as the host program does on its own databases.
        /// </summary>
        static void Run(string connectionString, string sql, params object[] values)
        {
            // Each call opens its own connection and disposes it. The parameters are named @p0,
            // @p1 and so on by index, so the SQL must use those names in the same order as the
            // values.
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            using (OleDbCommand command = new OleDbCommand())
            {
                connection.Open();
                command.Connection = connection;
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Prints the title, a header of column names, and then each row's values, all joined by "
        /// | " and indented two spaces.
        /// </summary>
        static void Print(string title, DataTable table)
        {
            Console.WriteLine(title + ":");
            string[] names = new string[table.Columns.Count];
            for (int i = 0; i < names.Length; i++)
                names[i] = table.Columns[i].ColumnName;
            Console.WriteLine("  " + string.Join(" | ", names));
            foreach (DataRow row in table.Rows)
                Console.WriteLine("  " + string.Join(" | ", row.ItemArray));
        }
    }
}
