/*
 * Reads the table list and column layouts of an Access database and copies rows into a destination
 * table by column mapping. GetDataTable lists tables from MSysObjects. GetDataColumns returns an
 * empty result set that carries only the column schema. InsertData builds a parameterised INSERT
 * from a mapping table of source and destination column names, then runs the adapter update inside
 * a transaction. QuoteName brackets every table and column name placed into SQL.
 */
using System;
using System.Data;
using System.Data.OleDb;

using App.Data;
using App.Common;
using App.SystemFramework;

namespace App.DataAccess
{
    public class AccessDBs : DataAccessBase
    {
        public AccessDBs(){ CurrentDataSource = App.DataAccess.DataSource.AccessDB; }

        //获得所有表
        public SysData GetDataTable()
        {
            // FChecked and FCheckedName are constant columns added to each listed table row.
            string strSource = "SELECT name AS FTblName,0 AS FChecked, '' AS FCheckedName FROM MSysObjects WHERE Type=1 AND Flags=0 ORDER BY Name";
            return GetSysData(strSource, "TSysObjects");
        }

        //表中所有
        public DataSet GetDataColumns(string FTblName)
        {
            // WHERE 1=2 matches no rows, so only the column schema comes back.
            string strSource = "SELECT * FROM " + QuoteName(FTblName) + " WHERE 1=2";
            return this.GetDataSet(strSource);
        }

        public bool InsertData(string FDstTblName, DataTable table, DataTable relaTable)
        {
            string strSource = "INSERT INTO " + QuoteName(FDstTblName) + "(";
            foreach (DataRow row in relaTable.Rows) strSource += QuoteName(row[Columns.FDstColName.Name].ToString()) + ",";
            // Drops the trailing comma; with an empty mapping table it cuts the opening
            // parenthesis instead.
            strSource = strSource.Substring(0, strSource.Length - 1) + ") ";
            strSource += " VALUES(";
            // Placeholders are named by position, as any destination name may hold a space.
            foreach (DataRow row in relaTable.Rows) strSource += "@P" + relaTable.Rows.IndexOf(row) + ",";
            strSource = strSource.Substring(0, strSource.Length - 1);
            strSource += ") ";

            this.BeginTransaction();
            try
            {
                OleDbCommand dbCommand = this.GetInsertCommand();
                dbCommand.CommandType = CommandType.Text;
                dbCommand.CommandText = strSource;
                string colname;
                dbCommand.Parameters.Clear();
                foreach (DataRow row in relaTable.Rows)
                {
                    colname = row[Columns.FSrcColName.Name].ToString();
                    // Each parameter takes the row's source column for the mapped destination
                    // column, as text up to 65536 characters.
                    dbCommand.Parameters.Add(new OleDbParameter("@P" + relaTable.Rows.IndexOf(row), OleDbType.LongVarChar, 65536, colname));
                }
                // The update runs inside the transaction begun above; on any exception it is
                // rolled back, the error is logged and false is returned.
                this.DataAdapter.Update(table);
                this.CommitTransaction();
                return true;
            }
            catch (Exception e)
            {
                this.RollbackTransaction();
                AppLog.WriteError(e);
                return false;
            }
        }

        public DataSet GetData(string strSource) { return this.GetDataSet(strSource); }

        private static string QuoteName(string name)
        {
            if (name == null) name = "";
            // An already bracketed name passes unchanged; otherwise closing brackets are doubled,
            // so a]b becomes [a]]b], and null becomes [].
            if (name.StartsWith("[") && name.EndsWith("]") && name.Length > 1) return name;
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}
