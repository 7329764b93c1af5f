/*
 * Reads and writes the configuration and settlement tables of the intermediate update database:
 * connection definitions in TDefConn, the tables and columns registered under them in TDefTbl and
 * TDefCol, column relations in TDefRela, system settings in TSysSet and data records in TDefData.
 * The constructor points the inherited connection at the AppDB source. Each method then builds one
 * SQL statement, with text values quoted through SqlStr, and runs it on the inherited connection
 * and cached commands. Writes return a bool and log failures instead of throwing. Reads return a
 * SysData holding one named table, or a scalar as a string, and null on failure. The keys chain
 * downward: TDefConn's FDBID keys TDefTbl, and TDefTbl's FTblID keys TDefCol.
 */
using System;
using App.Common;
using App.Data;
using App.SystemFramework;
using System.Data.SqlClient;

namespace App.DataAccess
{
    #region App 中间库控制类
    /// <summary>
    /// 建立更新数据库连接（数据更新中间库）
    /// </summary>
    public class AppDBs:DataAccessBase
    {
        public AppDBs()
        {
            // The base constructor has already run OpenConn while the source was still NoneDB,
            // which created nothing. Assigning AppDB here runs the setter, which opens a
            // connection from AppConfig.UpdateDBConnectionString. Without this line the adapter
            // and connection stay null, and no method below can reach the database.
            this.CurrentDataSource = DataSource.AppDB;
        }

        /// <summary>
        /// Adds one connection definition. FDBTypeID goes in as a bare number, and the two text
        /// values go in as quoted literals. FDBID is not in the column list, so the row gets
        /// whatever value the table assigns to it; GetFDBID and GetTDefConn read it back by type.
        /// </summary>
        public bool InsertTDefConn(int FDBTypeID, string FDBName, string FConnString)
        {
            try
            {
                System.Data.OleDb.OleDbCommand insertCommand = this.GetInsertCommand();
                insertCommand.CommandType = System.Data.CommandType.Text;
                insertCommand.CommandText = "INSERT INTO TDefConn(FDBTypeID,FDBName,FConnString) VALUES("
                    + FDBTypeID.ToString() + ",'" + SqlStr(FDBName) + "','" + SqlStr(FConnString)
                    + "')";
                // The command is cached on the adapter and shares the instance's single
                // connection. The connection is opened here only if it is not already open, and it
                // is left open afterwards. Later calls on the same instance therefore reuse it
                // until Dispose or a change of data source.
                if(insertCommand.Connection.State != System.Data.ConnectionState.Open)
                    insertCommand.Connection.Open();
                insertCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, whether opening the connection or running the statement, is logged
                // and turned into false, so the caller never sees the exception.
                AppLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Matches on FDBTypeID alone, so every TDefConn row of that type gets the same name and
        /// connection string. When no row matches, nothing changes and the method still returns
        /// true, because the affected row count is not checked.
        /// </summary>
        public bool UpdateTDefConn(int FDBTypeID, string FDBName, string FConnString)
        {
            try
            {
                System.Data.OleDb.OleDbCommand updateCommand = this.GetUpdateCommand();
                updateCommand.CommandType = System.Data.CommandType.Text;
                updateCommand.CommandText = "UPDATE TDefConn SET FDBName='" + SqlStr(FDBName) + "',FConnString='" 
                    + SqlStr(FConnString) + "' WHERE FDBTypeID=" + FDBTypeID.ToString();
                if(updateCommand.Connection.State != System.Data.ConnectionState.Open)
                    updateCommand.Connection.Open();
                updateCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns every connection row of one database type in FDBID order, in a table named
        /// TDefConn. The result is null if the query fails, because GetSysData catches and logs the
        /// error.
        /// </summary>
        public SysData GetTDefConn(int FDBTypeID)
        {
            string strSQL = "SELECT * FROM TDefConn WHERE FDBTypeID=" + FDBTypeID.ToString()+ " ORDER BY FDBID";
            return this.GetSysData(strSQL, "TDefConn");
        }

        /// <summary>
        /// 取得FDBTypeID的FDBID串
        /// </summary>
        /// <param name="FDBTypeID"></param>
        /// <returns></returns>
        public string GetFDBID(int FDBTypeID)
        {
            string strSQL = "SELECT FDBID FROM TDefConn WHERE FDBTypeID=" + FDBTypeID.ToString();
            // ExecuteScalar hands back only the first column of the first row. When several rows
            // share the type, only one FDBID is returned, and with no ORDER BY the database
            // decides which one. The value arrives as a string, or as null when no row matches or
            // the query fails.
            return this.GetExecString(strSQL);
        }

        /// <summary>
        /// 插入表
        /// </summary>
        public bool InsertTDefTbl(int FDBID, string FTblName)
        {
            try
            {
                System.Data.OleDb.OleDbCommand insertCommand = this.GetInsertCommand();
                insertCommand.CommandType = System.Data.CommandType.Text;
                // Registers one table name under the FDBID of its connection row. Nothing here
                // checks for an existing row with the same pair, so a second call adds a second
                // row, and GetTDefTblID then reads only one of them.
                insertCommand.CommandText = "INSERT INTO TDefTbl(FDBID,FTblName) VALUES("
                    + FDBID.ToString() + ",'" + SqlStr(FTblName) + "') ";
                if(insertCommand.Connection.State != System.Data.ConnectionState.Open)
                    insertCommand.Connection.Open();
                insertCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Removes the table row that matches both the FDBID and the name. TDefCol rows keyed by
        /// that table's FTblID are not part of this statement.
        /// </summary>
        public bool DeleteTDefTbl(int FDBID, string FTblName)
        {
            try
            {
                System.Data.OleDb.OleDbCommand deleteCommand = this.GetDeleteCommand();
                deleteCommand.CommandType = System.Data.CommandType.Text;
                deleteCommand.CommandText = "DELETE FROM TDefTbl WHERE FDBID=" + FDBID.ToString()
                    + " AND FTblName='" + SqlStr(FTblName) + "'";
                if(deleteCommand.Connection.State != System.Data.ConnectionState.Open)
                    deleteCommand.Connection.Open();
                deleteCommand.ExecuteNonQuery();

                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Clears every table row of one connection in a single statement and returns true even if
        /// no row matched. TDefCol is not touched here; columns of those tables can be removed one
        /// FTblID at a time through DeleteAllTDefCol.
        /// </summary>
        public bool DeleteAllTDefTbl(int FDBID)
        {
            try
            {
                System.Data.OleDb.OleDbCommand deleteCommand = this.GetDeleteCommand();
                deleteCommand.CommandType = System.Data.CommandType.Text;
                deleteCommand.CommandText = "DELETE FROM TDefTbl WHERE FDBID=" + FDBID.ToString();
                if(deleteCommand.Connection.State != System.Data.ConnectionState.Open)
                    deleteCommand.Connection.Open();
                deleteCommand.ExecuteNonQuery();

                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }


        /// <summary>
        /// 取出表名
        /// </summary>
        /// <returns></returns>
        public SysData GetTDefTbl()
        {
            // Lists the tables of every connection sorted by name, so rows from different FDBIDs
            // that share a name end up next to each other.
            string strSQL = "SELECT * FROM TDefTbl ORDER BY FTblName ";
            return this.GetSysData(strSQL,"TDefTbl");
        }

        /// <summary>
        /// 取出指定FDBID的表名
        /// </summary>
        /// <param name="FDBID"></param>
        /// <returns></returns>
        public SysData GetTDefTbl(int FDBID)
        {
            string strSQL = "SELECT * FROM TDefTbl WHERE FDBID=" + FDBID.ToString() + " ORDER BY FTblName ";
            return this.GetSysData(strSQL,"TDefTbl");
        }

        /// <summary>
        /// Looks up one table by connection and name. When the pair is not registered, the result
        /// is an empty TDefTbl table, so its row count shows whether the table exists.
        /// </summary>
        public SysData GetTDefTbl(int FDBID, string FTblName)
        {
            string strSQL = "SELECT * FROM TDefTbl WHERE FDBID=" + FDBID.ToString()+ " AND FTblName='" + SqlStr(FTblName) + "'" ;
            return this.GetSysData(strSQL,"TDefTbl");
        }

        /// <summary>
        /// 取得FDBID、FTblName组成的FTblID串
        /// </summary>
        /// <param name="FDBID"></param>
        /// <param name="FTblName"></param>
        /// <returns></returns>
        public string GetTDefTblID(int FDBID, string FTblName)
        {
            string strSQL = "SELECT FTblID FROM TDefTbl WHERE FDBID=" + FDBID.ToString() + " AND FTblName='" 
                + SqlStr(FTblName) + "'";
            // The FTblID comes back as a string for the caller to parse. Null stands both for no
            // matching row and for a failed query, because GetExecString returns null in both
            // cases.
            return this.GetExecString(strSQL);
        }

        #region 字段控制操作 GetFieldName——>InsertTDefCol，DeleteTDefCol，GetTDefCol
        public bool InsertTDefCol(int FTblID, string FColName)
        {
            try
            {
                System.Data.OleDb.OleDbCommand insertCommand = this.GetInsertCommand();
                insertCommand.CommandType = System.Data.CommandType.Text;
                // Registers one column under the FTblID of its table, the level below TDefTbl.
                // Like the other inserts, it does not check for an existing row with the same
                // pair.
                insertCommand.CommandText = "INSERT INTO TDefCol(FTblID,FColName) VALUES("
                    + FTblID.ToString() + ",'" + SqlStr(FColName) + "') ";
                if(insertCommand.Connection.State != System.Data.ConnectionState.Open)
                    insertCommand.Connection.Open();
                insertCommand.ExecuteNonQuery();

                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes the column row that matches both the table ID and the name, and leaves the
        /// table's other columns in place.
        /// </summary>
        public bool DeleteTDefCol(int FTblID, string FColName)
        {
            try
            {
                System.Data.OleDb.OleDbCommand deleteCommand = this.GetDeleteCommand();
                deleteCommand.CommandType = System.Data.CommandType.Text;
                deleteCommand.CommandText = "DELETE FROM TDefCol WHERE FTblID=" + FTblID.ToString()+ " AND FColName='"+ SqlStr(FColName)+"'";
                if(deleteCommand.Connection.State != System.Data.ConnectionState.Open)
                    deleteCommand.Connection.Open();
                deleteCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// Clears every column row of one table in a single statement and returns true whether or
        /// not any row existed.
        /// </summary>
        public bool DeleteAllTDefCol(int FTblID)
        {
            try
            {
                System.Data.OleDb.OleDbCommand deleteCommand = this.GetDeleteCommand();
                deleteCommand.CommandType = System.Data.CommandType.Text;
                deleteCommand.CommandText = "DELETE FROM TDefCol WHERE FTblID=" + FTblID.ToString() + "";
                if(deleteCommand.Connection.State != System.Data.ConnectionState.Open)
                    deleteCommand.Connection.Open();
                deleteCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }


        /// <summary>
        /// Returns the columns of one table sorted by name, in a table named TDefCol, or null if
        /// the query fails.
        /// </summary>
        public SysData GetTDefCol(int FTblID)
        {
            string strSQL = "SELECT * FROM TDefCol WHERE FTblID=" + FTblID.ToString()+ " ORDER BY FColName";
            return GetSysData(strSQL, "TDefCol");
        }

        /// <summary>
        /// Returns the rows for one column name in one table. An empty result means the column is
        /// not registered under that FTblID.
        /// </summary>
        public SysData GetTDefCol(int FTblID ,string FColName)
        {
            string strSQL = "SELECT * FROM TDefCol WHERE FTblID=" + FTblID.ToString()+ " AND FColName='" + SqlStr(FColName.ToString())+"' ORDER BY FColName";
            return GetSysData(strSQL, "TDefCol");
        }

        /// <summary>
        /// Filters TDefCol by the FDBID of each column's table in TDefTbl, so rows are returned
        /// grouped by table and then by column name.
        /// </summary>
        public SysData GetTDefColByFDBID(int FDBID)
        {
            // The inner join drops any TDefCol row whose FTblID has no TDefTbl row, so only
            // columns of registered tables are returned.
            string strSQL = "SELECT TDefCol.* FROM TDefCol INNER JOIN TDefTbl ON TDefCol.FTblID = TDefTbl.FTblID WHERE TDefTbl.FDBID="
                + FDBID.ToString() + " ORDER BY TDefCol.FTblID,TDefCol.FColName";
            return GetSysData(strSQL, "TDefCol");
        }

        /// <summary>
        /// 取得FTblID、FColName组成的FColID串
        /// </summary>
        /// <param name="FTblID"></param>
        /// <param name="FColName"></param>
        /// <returns></returns>
        public string GetTDefColFColID(int FTblID,string FColName)
        {
            string strSQL = "SELECT FColID FROM TDefCol WHERE FTblID=" +FTblID.ToString()+" AND FColName='"+SqlStr(FColName)+"'";
            // As with GetTDefTblID, the FColID arrives as a string, or as null when there is no
            // match or the query fails.
            return this.GetExecString(strSQL);
        }
        #endregion

        /// <summary>
        /// Flattens the three definition tables into one row per column, carrying the connection's
        /// FDBTypeID and the table's ID and name alongside it. The inner joins leave out tables
        /// with no columns, and any table or column whose parent row is missing. No ORDER BY is
        /// given, so rows come back in the database's order, under the table name TDefCol.
        /// </summary>
        public SysData GetTableColumns()
        {
            string strSQL = "SELECT TDefConn.FDBTypeID, TDefTbl.FTblID, TDefTbl.FTblName, TDefCol.FColID, TDefCol.FColName "+
                    "FROM (TDefConn INNER JOIN TDefTbl ON TDefConn.FDBID = TDefTbl.FDBID) INNER JOIN TDefCol ON TDefTbl.FTblID = TDefCol.FTblID ";
            return GetSysData(strSQL, "TDefCol");
        }

        #region 表间关系控制操作
        /// <summary>
        /// 新建表间关系
        /// </summary>
        public bool InsertTDefRela(int FSrcDBTypeID, string FSrcTblName,string FSrcColName, int FDstDBTypeID,string FDstTblName, string FDstColName)
        {
            try
            {
                System.Data.OleDb.OleDbCommand insertCommand = this.GetInsertCommand();
                insertCommand.CommandType = System.Data.CommandType.Text;
                // A relation links a source column to a destination column by database type, table
                // name and column name. It does not use the FTblID or FColID keys of TDefTbl and
                // TDefCol. Six values are written: the two type IDs as bare numbers and the four
                // names as quoted literals.
                insertCommand.CommandText = "INSERT INTO TDefRela(FSrcDBTypeID,FSrcTblName,FSrcColName,FDstDBTypeID,FDstTblName,FDstColName) VALUES("
                        + FSrcDBTypeID.ToString() + ",'" + SqlStr(FSrcTblName) + "','" + SqlStr(FSrcColName) + "',"
                        + FDstDBTypeID.ToString() + ",'" + SqlStr(FDstTblName) + "','" + SqlStr(FDstColName)+ "')";
                if(insertCommand.Connection.State != System.Data.ConnectionState.Open)
                    insertCommand.Connection.Open();
                insertCommand.ExecuteNonQuery();

                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// 删表间关系
        /// </summary>
        public bool DeleteTDefRela(string FSrcColName, string FDstColName)
        {
            try
            {
                System.Data.OleDb.OleDbCommand deleteCommand = this.GetDeleteCommand();
                deleteCommand.CommandType = System.Data.CommandType.Text;
                // Only the two column names are compared; table names and database types are
                // ignored. Every relation between columns with those names is therefore removed,
                // whichever tables they belong to.
                deleteCommand.CommandText = "DELETE FROM TDefRela WHERE FSrcColName='" + SqlStr(FSrcColName)+ "' AND FDstColName='" + SqlStr(FDstColName) + "'";
                if(deleteCommand.Connection.State != System.Data.ConnectionState.Open)
                    deleteCommand.Connection.Open();
                deleteCommand.ExecuteNonQuery();

                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// 删表间关系
        /// </summary>
        public bool DeleteAllTDefRela()
        {
            try
            {
                System.Data.OleDb.OleDbCommand deleteCommand = this.GetDeleteCommand();
                deleteCommand.CommandType = System.Data.CommandType.Text;
                // Removes all relations with no filter, and returns true even when the table was
                // already empty.
                deleteCommand.CommandText = "DELETE FROM TDefRela";
                if(deleteCommand.Connection.State != System.Data.ConnectionState.Open)
                    deleteCommand.Connection.Open();
                deleteCommand.ExecuteNonQuery();

                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }


        public SysData GetTDefRelaByFColID(int FDBTypeID, string FTblName, string FColName)
        {
            string strSQL = "";
            // FDBTypeID only chooses which side of the relation to match. A value of 0 treats the
            // given table and column as the source; any other value treats them as the
            // destination. For example, (0, "A", "X") finds rows with FSrcTblName A and
            // FSrcColName X, while (1, "A", "X") finds rows with FDstTblName A and FDstColName X.
            // The argument is never compared with the stored FSrcDBTypeID or FDstDBTypeID.
            if (FDBTypeID == 0)
                strSQL = "SELECT * FROM TDefRela WHERE FSrcTblName='" + SqlStr(FTblName) + "' AND FSrcColName='" + SqlStr(FColName) +"'";
            else
                strSQL = "SELECT * FROM TDefRela WHERE FDstTblName='" + SqlStr(FTblName) + "' AND FDstColName='" + SqlStr(FColName) + "'";
            return GetSysData(strSQL, "TDefRela");
        }

        /// <summary>
        /// 取出全部表间关系
        /// </summary>
        /// <returns></returns>
        public SysData GetTDefRela()
        {
            // Returns every relation row, with no filter and no ordering.
            string strSQL = "SELECT * FROM TDefRela ";

            return GetSysData(strSQL, "TDefRela");
        }

        /// <summary>
        /// 取得表间关系中不重复的源表名与目标表名
        /// </summary>
        /// <returns></returns>
        public SysData GetTDefRelaSrcTblName()
        {
            // DISTINCT over the pair collapses relations that differ only in their columns. Each
            // linked source and destination table pair therefore appears once, sorted by source
            // and then by destination.
            string strSQL = "SELECT Distinct FSrcTblName,FDstTblName FROM TDefRela ORDER BY FSrcTblName,FDstTblName";
            return GetSysData(strSQL, "TDefRela");  
        }

        /// <summary>
        /// 取得FSrcTblName的下一级表FDstTblName
        /// </summary>
        /// <param name="FSrcTblName"></param>
        /// <returns></returns>
        public string GetTDefRelaDstTblName(string FSrcTblName)
        {
            // The WHERE clause fixes FSrcTblName, so the sort is effectively by FDstTblName.
            // GetExecString keeps only the first column of the first row, which is the destination
            // table that sorts first. For example, relations from A to C and from A to B give "B".
            // A source table with no relations gives null.
            string strSQL ="SELECT DISTINCT FDstTblName,FSrcTblName FROM TDefRela WHERE FSrcTblName='"
                        +SqlStr(FSrcTblName)+"' ORDER BY FSrcTblName,FDstTblName";
            return this.GetExecString(strSQL);  
        }

        /// <summary>
        /// 取得更行中间表时使用FDstTblName条件所使用的FColName的列表
        /// </summary>
        /// <param name="FDstTblName"></param>
        /// <returns></returns>
        public SysData GetTDefRelaColumnsByFDstTblName(string FDstTblName)
        {
            // Returns the source and destination column pairs of every relation that ends in the
            // given table, from all source tables, in no set order.
            string strSQL ="SELECT FSrcColName,FDstColName FROM TDefRela WHERE FDstTblName='"
                        +SqlStr(FDstTblName) + "'";
            return GetSysData(strSQL, "TDefRela");  
        }
        #endregion

        #region 系统设置部分

        /// <summary>
        /// 插入系统设置
        /// </summary>
        public bool InsertTSysSet(string FUpdateDate, string FDataTable, string FDataNoCol, string FDataNameCol, string FDataFilter,
            string FAccessBaseDBName, string FAccessBusDBName, string FPosExecFileName, int FIsAuto, string FSvrAddr,
            string  FSQLFile, string FDataRecFilter, string FListTable, string FListColName, string FListColType)
        {
            try
            {
                System.Data.OleDb.OleDbCommand insertCommand = this.GetInsertCommand();
                insertCommand.CommandType = System.Data.CommandType.Text;
                // Fifteen columns are written in the same order as the value list. Every value is
                // a quoted text literal except FIsAuto, which goes in as a bare number.
                // FUpdateDate is passed as text, with no date formatting done here. A null
                // argument becomes an empty literal, because SqlStr passes null through and string
                // concatenation treats null as empty.
                insertCommand.CommandText = "INSERT INTO TSysSet(FUpdateDate,FDataTable,FDataNoCol,FDataNameCol,FDataFilter,FAccessBaseDBName,FAccessBusDBName,"
                      + "FPOSExecFileName,FIsAuto,FSvrAddr,FSQLFile,FDataRecFilter,FListTable,FListColName,FListColType) VALUES('" + SqlStr(FUpdateDate)
                      + "','" + SqlStr(FDataTable) + "','" + SqlStr(FDataNoCol) + "','" + SqlStr(FDataNameCol) + "','" + SqlStr(FDataFilter) + "' ,'" + SqlStr(FAccessBaseDBName) + "','"
                      + SqlStr(FAccessBusDBName) + "','" + SqlStr(FPosExecFileName) + "'," + FIsAuto.ToString() + ",'" + SqlStr(FSvrAddr) + "','" + SqlStr(FSQLFile)
                      + "','" + SqlStr(FDataRecFilter) + "','" + SqlStr(FListTable) + "','" + SqlStr(FListColName) + "','" + SqlStr(FListColType) + "')";
                if(insertCommand.Connection.State != System.Data.ConnectionState.Open)
                    insertCommand.Connection.Open();
                insertCommand.ExecuteNonQuery();

                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// 更改表的数据
        /// </summary>
        public bool UpdateTSysSet(int FSetID, string FUpdateDate, string FDataTable, string FDataNoCol, string FDataNameCol, string FDataFilter, string FAccessBaseDBName,
            string FAccessBusDBName, string FPosExecFileName, int FIsAuto, string FSvrAddr, string FSQLFile, string FDataRecFilter, 
            string FListTable, string FListColName, string FListColType)
        {
            try
            {
                System.Data.OleDb.OleDbCommand updateCommand = this.GetUpdateCommand();
                updateCommand.CommandType = System.Data.CommandType.Text;
                // Rewrites every settings column of the row with this FSetID, so all fifteen
                // values must be supplied even to change one. FPrevDate, FEndDate and FSerialID
                // are not in this statement; they have their own methods below.
                updateCommand.CommandText = "UPDATE TSysSet SET FUpdateDate='" + SqlStr(FUpdateDate)
                     + "',FDataTable='" + SqlStr(FDataTable) + "', FDataNoCol='" + SqlStr(FDataNoCol) + "',FDataNameCol='" + SqlStr(FDataNameCol) + "',FDataFilter='" + SqlStr(FDataFilter)
                    + "',FAccessBaseDBName='" + SqlStr(FAccessBaseDBName) +"',FAccessBusDBName='" + SqlStr(FAccessBusDBName)  + "',FPosExecFileName='" + SqlStr(FPosExecFileName)
                    + "',FIsAuto=" + FIsAuto.ToString() + ", FSvrAddr='" + SqlStr(FSvrAddr) +"', FSQLFile='" + SqlStr(FSQLFile) +"', FDataRecFilter='" + SqlStr(FDataRecFilter)
                    +"', FListTable='" + SqlStr(FListTable) + "',FListColName='" + SqlStr(FListColName) + "',FListColType='" + SqlStr(FListColType)
                    +"' WHERE FSetID=" + FSetID.ToString();
                if(updateCommand.Connection.State != System.Data.ConnectionState.Open)
                    updateCommand.Connection.Open();
                updateCommand.ExecuteNonQuery();

                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }

        public bool UpdateFPrevDate(int FSetID, string FPrevDate, int FSerialID)
        {
            // Sets FPrevDate and FSerialID and blanks FEndDate in one statement, so the row never
            // pairs the new values with an old end date. UpdateFEndDate writes the end date
            // separately.
            string strSQL = "UPDATE TSysSet SET FPrevDate='" + SqlStr(FPrevDate) + "',FSerialID=" + FSerialID.ToString() + ",FEndDate='' WHERE FSetID=" + FSetID.ToString() ;
            // GetExecBool ignores the affected row count, so an FSetID that matches no row still
            // yields true.
            return this.GetExecBool(strSQL);
        }
        public bool UpdateFEndDate(int FSetID, string FEndDate)
        {
            
            // Writes only the end date, leaving FPrevDate and FSerialID as they were last set.
            string strSQL = "UPDATE TSysSet SET FEndDate='" + SqlStr(FEndDate)  + "' WHERE FSetID=" + FSetID.ToString() ;
            return this.GetExecBool(strSQL);
        }
        public bool UpdateFSerialID(int FSetID, int FSerialID)
        {
            // Changes the serial number alone, without blanking FEndDate as UpdateFPrevDate does.
            string strSQL = "UPDATE TSysSet SET FSerialID=" + FSerialID.ToString()  + " WHERE FSetID=" + FSetID.ToString() ;
            return this.GetExecBool(strSQL);
        }

        /// <summary>
        /// Reads TSysSet in full with no filter; the caller picks the row, and its FSetID, from the
        /// result.
        /// </summary>
        public SysData GetTSysSet()
        {
            string strSQL = "SELECT * FROM TSysSet";
            return GetSysData(strSQL, "TSysSet");
        }

        #endregion

        #region 结算数据部分

        /// <summary>
        /// 插入交易记录的数据
        /// </summary>
        /// <param name="data"></param>
        public bool InsertTDefData(SysData data)
        {
            // The return value of BeginTransaction is not checked.
            BeginTransaction();
            try
            {
                // The command is fetched after BeginTransaction, so it is bound to the new
                // transaction. OLE DB refuses to run a command without that transaction on a
                // connection that has one pending.
                System.Data.OleDb.OleDbCommand insertCommand = this.GetInsertCommand();
                insertCommand.CommandType = System.Data.CommandType.Text;

                insertCommand.CommandText = "INSERT INTO TDefData(FDataNo,FDataName,FDataCondition) " +
                    "VALUES(@FDataNo,@FDataName,@FDataCondition) ";
                // OLE DB binds parameters by position, not by name, so they must be added in the
                // same order as the VALUES list, in place of those of an earlier call.
                insertCommand.Parameters.Clear();
                // GetParameter sets each parameter's source column from the Columns definition,
                // which tells the adapter which column of each row supplies the value.
                insertCommand.Parameters.Add(this.GetParameter(Columns.FDataNo));
                insertCommand.Parameters.Add(this.GetParameter(Columns.FDataName));
                insertCommand.Parameters.Add(this.GetParameter(Columns.FDataCondition));

                // Update runs the insert command once for every Added row of the TDefData table in
                // data, filling the three parameters from that row, and skips unchanged rows. All
                // inserts share one transaction, so either they all commit or the catch rolls them
                // all back.
                this.DataAdapter.Update(data, "TDefData");

                this.CommitTransaction();

                return true;
            }
            catch (Exception ex)
            {
                this.RollbackTransaction();
                AppLog.WriteError(ex);
                return false;
            }
        }

        public bool UpdateTDefData(int FDataID, string FDate, int FSerialID)
        {
            BeginTransaction();
            try
            {
                System.Data.OleDb.OleDbCommand updateCommand = this.GetUpdateCommand();
                updateCommand.CommandType = System.Data.CommandType.Text;

                // Stamps one data row, chosen by FDataID, with a date and a serial number.
                updateCommand.CommandText = "UPDATE TDefData SET FDate='" + SqlStr(FDate) + "',FSerialID=" + FSerialID.ToString() + " WHERE FDataID=" + FDataID.ToString();
                if(updateCommand.Connection.State != System.Data.ConnectionState.Open)
                    updateCommand.Connection.Open();
                updateCommand.ExecuteNonQuery();

                // The commit sits inside the try, so if it fails the catch still rolls back, logs
                // the error and returns false.
                this.CommitTransaction();

                return true;           
            }
            catch (Exception ex)
            {
                this.RollbackTransaction();
                AppLog.WriteError(ex);
                return false;
            }
        }

        /// <summary>
        /// 取得收银
        /// </summary>
        /// <param name="FSerialID"></param>
        /// <returns></returns>
        public SysData GetTDefData(int FSerialID)
        {
            // Returns the rows of one serial number in FDataNo order. Passing 0 gives the rows
            // that UpdateFDataFSerialID would still stamp.
            string strSQL = "SELECT * FROM TDefData WHERE FSerialID=" + FSerialID.ToString() + " ORDER BY FDataNo ASC";
            return GetSysData(strSQL, "TDefData");
        }


        public bool UpdateFDataFSerialID(string FDataNo, string FDate, int FSerialID)
        {

            // The FSerialID=0 condition means only rows still at 0 are stamped. A second call with
            // the same FDataNo changes nothing, and a row that already has a serial number keeps
            // it. UpdateTDefData matches by FDataID and has no such limit.
            string strSQL = "UPDATE TDefData SET FDate='" + SqlStr(FDate) + "',FSerialID=" + FSerialID.ToString() + " WHERE FDataNo='"
                             + SqlStr(FDataNo) + "' AND FSerialID=0";
            return this.GetExecBool(strSQL);
        }

        public bool DeleteAllTDefData()
        {
            try
            {
                System.Data.OleDb.OleDbCommand deleteCommand = this.GetDeleteCommand();
                deleteCommand.CommandType = System.Data.CommandType.Text;
                // Empties TDefData completely, with no WHERE clause.
                deleteCommand.CommandText = "DELETE FROM TDefData";
                if(deleteCommand.Connection.State != System.Data.ConnectionState.Open)
                    deleteCommand.Connection.Open();
                deleteCommand.ExecuteNonQuery();

                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }

        public bool DeleteTDefData(string FDataNo)
        {
            try
            {
                System.Data.OleDb.OleDbCommand deleteCommand = this.GetDeleteCommand();
                deleteCommand.CommandType = System.Data.CommandType.Text;
                // Deletes every row with this FDataNo, whatever its serial number.
                deleteCommand.CommandText = "DELETE FROM TDefData WHERE FDataNo='" + SqlStr(FDataNo) + "' ";
                if(deleteCommand.Connection.State != System.Data.ConnectionState.Open)
                    deleteCommand.Connection.Open();
                deleteCommand.ExecuteNonQuery();

                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }
        #endregion

    }
    #endregion
}
