/*
 * Reads schema and data from the transaction source database over the base class's SQLDB
 * connection. It can list that database's tables and views, run an empty query that exposes one
 * table's columns, and run any SQL the caller writes.
 */
using System.Data;
using App.Common;
using App.Data;
using App.SystemFramework;
using System.Data.SqlClient;

namespace App.DataAccess
{
    /// <summary>
    /// 建立交易源数据库连接
    /// </summary>
    public class SQLDBs : DataAccessBase
    {
        public SQLDBs()
        {
            this.CurrentDataSource = DataSource.SQLDB;
        }

        /// <summary>
        /// 读取交易源中的表名
        /// </summary>
        /// <returns></returns>
        public SysData GetDataTable()
        {
            // In sysobjects, xtype U marks user tables and V marks views. The constant FChecked
            // value 0 and the empty FCheckedName are added to every row.
            string strSQL = "SELECT name AS FTblName,0 AS FChecked,'' AS FCheckedName FROM sysobjects WHERE xtype='U' OR xtype='V' ORDER BY name ASC";
            return GetSysData(strSQL, "TSysObjects");
        }

        /// <summary>
        /// 读取交易源表数据库
        /// </summary>
        /// <returns></returns>
        public DataSet GetDataColumns(string FTblName)
        {
            // The condition 1=2 is never true, so no rows come back, but the filled table still
            // carries every column of the named table.
            string strSQL = "SELECT * FROM "+FTblName+" WHERE 1=2";
            return GetDataSet(strSQL);
        }


        /// <summary>
        /// 根据SQL 获取数据集
        /// </summary>
        /// <param name="strSource">SQL</param>
        /// <returns></returns>
        public DataSet GetData(string strSource)
        {
            return this.GetDataSet(strSource);
        }

    }
}
