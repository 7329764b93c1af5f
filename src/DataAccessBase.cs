/*
 * Holds one OLE DB connection and one data adapter per instance, and gives subclasses helpers that
 * run SQL on them. CurrentDataSource decides which connection string is used. The base constructor
 * runs with NoneDB, so nothing exists until a subclass assigns a source, which rebuilds both
 * objects. The four commands are created on first use, cached on the adapter, share the one
 * connection and are rebound to the current transaction each time they are fetched. Helpers open
 * the connection when needed and leave it open; failures are logged and reported as null or false.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using App.Common;
using App.Data;
using App.SystemFramework;

namespace App.DataAccess
{
    /// <summary>
    /// 基础DataAccess
    /// </summary>
    public class DataAccessBase : IDisposable
    {
        private OleDbDataAdapter oledbDataAdapter;
        private OleDbConnection oledbConnection;
        /// <summary>
        /// Null outside a transaction. Every command getter copies it onto its command, so
        /// statements run inside the transaction only while this field is set.
        /// </summary>
        private OleDbTransaction oledbTransaction;
        //当前的数据源
        private DataSource _dataSrc = DataSource.NoneDB;

        public DataAccessBase()
        {
            OpenConn();
        }

        /// <summary>
        /// 打开连接
        /// </summary>
        public void OpenConn()
        {
            // Each of the three branches builds a new adapter with no commands yet. Any other
            // value, NoneDB included, creates nothing, and the command getters, which read the
            // adapter, then cannot be used.
            if (this.CurrentDataSource == DataSource.AppDB) //中间库
            {
                oledbConnection = new OleDbConnection(AppConfig.UpdateDBConnectionString);
                oledbDataAdapter = new OleDbDataAdapter();
            }
            if (this.CurrentDataSource == DataSource.SQLDB)
            {
                oledbConnection = new OleDbConnection(AppConfig.SQLDBConnectionString);
                oledbDataAdapter = new OleDbDataAdapter();
            }
            if (this.CurrentDataSource == DataSource.AccessDB)
            {
                oledbConnection = new OleDbConnection(AppConfig.AccessDBConnectionString);
                oledbDataAdapter = new OleDbDataAdapter();
            }
        }

        /// <summary>
        /// Fill opens the connection itself when it is closed and closes it again afterwards, but
        /// leaves an already open connection open, as it is after any write helper. Rows land in a
        /// table named TblName inside a new SysData. On failure the error is logged and null is
        /// returned, so callers test for null before reading tables.
        /// </summary>
        public SysData GetSysData(string strSource,string TblName)
        {
            OleDbCommand selectCommand = this.GetSelectCommand();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = strSource;
            SysData comdata = new SysData();
            try
            {
                this.DataAdapter.Fill(comdata, TblName);
                return comdata;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return null;
            }
        }

        /// <summary>
        /// 根据SQL取得DATASET
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public DataSet GetDataSet(string strSource)
        {
            OleDbCommand selectCommand = this.GetSelectCommand();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = strSource;
            DataSet comdata = new DataSet();
            try
            {
                // Fill without a table name puts the rows in a table called Table; a batch that
                // returns several result sets gives Table, Table1 and so on.
                this.DataAdapter.Fill(comdata);
                return comdata;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return null;
            }
        }

        /// <summary>
        /// 根据SQL取得首行首列的字符串
        /// </summary>
        /// <param name="strSource"></param>
        /// <returns></returns>
        public string GetExecString(string strSource)
        {
            OleDbCommand selectCommand = this.GetSelectCommand();
            selectCommand.CommandType = CommandType.Text;
            selectCommand.CommandText = strSource;
            try
            {
                if(selectCommand.Connection.State != ConnectionState.Open)
                    selectCommand.Connection.Open();

                // ExecuteScalar returns the first column of the first row and ignores everything
                // else. A database NULL comes back as DBNull, whose ToString is an empty string.
                // No row at all comes back as null; ToString then throws, and the catch logs it
                // and returns null.
                object obj = selectCommand.ExecuteScalar();
                return obj.ToString();
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return null;
            }
        }

        /// <summary>
        /// 指定SQL的执行结果
        /// </summary>
        /// <param name="strSource">指定SQL</param>
        /// <returns></returns>
        public bool GetExecBool(string strSource)
        {
            try
            {
                // Any non-query statement runs on the cached update command and replaces its
                // CommandText. The affected row count is discarded, so true only means that no
                // exception occurred.
                OleDbCommand updateCommand = this.GetUpdateCommand();
                updateCommand.CommandType = CommandType.Text;
                updateCommand.CommandText = strSource;
                if (updateCommand.Connection.State != ConnectionState.Open)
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

        #region IDisposable Members

        /// <summary>
        /// 释放分配的资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // With disposing false nothing is released. The class declares no finalizer, so this
            // body runs through Dispose() and the CurrentDataSource setter.
            if (!disposing)
                return;

            // Commands are disposed before the adapter that holds them. The field is then set to
            // null, so a repeated Dispose skips this block and OpenConn starts from nothing.
            if (oledbDataAdapter != null)
            {
                if (oledbDataAdapter.SelectCommand != null)
                    oledbDataAdapter.SelectCommand.Dispose();
                if (oledbDataAdapter.InsertCommand != null)
                    oledbDataAdapter.InsertCommand.Dispose();
                if (oledbDataAdapter.UpdateCommand != null)
                    oledbDataAdapter.UpdateCommand.Dispose();
                if (oledbDataAdapter.DeleteCommand != null)
                    oledbDataAdapter.DeleteCommand.Dispose();
                oledbDataAdapter.Dispose();
                oledbDataAdapter = null;
            }

            // Close shuts a connection the helpers left open; closing also ends any transaction
            // still pending on it, without committing it.
            if (oledbConnection != null)
            {
                oledbConnection.Close();
                oledbConnection.Dispose();
                oledbConnection = null;
            }
        }

        #endregion IDisposable Members

        #region 属性

        /// <summary>
        /// 初始化DataAdapter
        /// </summary>
        /// <returns></returns>
        protected OleDbDataAdapter DataAdapter
        {
            get { return this.oledbDataAdapter; }
        }

        /// <summary>
        /// 初始化Connection
        /// </summary>
        protected OleDbConnection DataConnection
        {
            get { return this.oledbConnection; }
        }

        /// <summary>
        /// 设置相应的Transaction
        /// </summary>
        protected OleDbTransaction CurrentTransaction
        {
            get { return this.oledbTransaction; }
        }

        /// <summary>
        /// Read from AppConfig on every access, but applied only when a command is first created,
        /// so cached commands keep the timeout they were built with.
        /// </summary>
        protected int GetTimeOut
        {
            get { return AppConfig.DBTimeout; }
        }

        /// <summary>
        /// 当前的数据源
        /// </summary>
        public DataSource CurrentDataSource
        {
            get { return _dataSrc; }
            // Setting the source always builds a fresh connection and adapter; the previous ones
            // and the commands cached on them are released first.
            set
            {
                _dataSrc = value;
                Dispose(true);
                OpenConn();
            }
        }

        #region 有关于事务的处理 BeginTransaction, Commit, Rollback
        public bool BeginTransaction()  //开始时打开连接
        {
            try
            {
                // A transaction needs an open connection, so it is opened here, and it stays open
                // after commit or rollback. OLE DB allows only one transaction per connection. A
                // second call before commit or rollback therefore fails, is logged and returns
                // false, while the first transaction stays in place.
                if(oledbConnection.State != ConnectionState.Open)
                    oledbConnection.Open();
                oledbTransaction = oledbConnection.BeginTransaction();
                return true;
            }
            catch (Exception ex)
            {
                AppLog.WriteError(ex);
                return false;
            }
        }

        public void CommitTransaction()     //成功则提交
        {
            // There is no try here: a failed commit throws to the caller and the field keeps the
            // old object. The shown callers then call RollbackTransaction, which clears it.
            oledbTransaction.Commit();
            oledbTransaction = null;
        }

        public void RollbackTransaction()   
        {
            // Errors from Rollback, for example on a transaction that has already ended, are
            // swallowed, and the field is cleared either way so a later BeginTransaction can start
            // a new transaction.
            try
            {
                oledbTransaction.Rollback();
                oledbTransaction = null;
            }
            catch
            {
                oledbTransaction = null;
            }  
        }
      
        #endregion

        /// <summary>
        /// SellectCommand的相应操作  select
        /// </summary>
        /// <returns></returns>
        protected OleDbCommand GetSelectCommand()
        {
            // The command is created once and then cached on the adapter. Its connection and
            // timeout are only set on that first call; the current transaction on every call.
            if (this.DataAdapter.SelectCommand == null)
            {
                this.DataAdapter.SelectCommand = new OleDbCommand();
                this.DataAdapter.SelectCommand.Connection = this.DataConnection;
                this.DataAdapter.SelectCommand.CommandTimeout = this.GetTimeOut;
            }
            this.DataAdapter.SelectCommand.Transaction = this.oledbTransaction;
            return this.DataAdapter.SelectCommand;
        }

        /// <summary>
        /// SellectCommand的相应操作
        /// </summary>
        /// <returns></returns>
        protected OleDbCommand GetTSelectCommand()
        {
            if (this.DataAdapter.SelectCommand == null)
            {
                this.DataAdapter.SelectCommand = new OleDbCommand();
                this.DataAdapter.SelectCommand.Connection = this.DataConnection;
                this.DataAdapter.SelectCommand.CommandTimeout = this.GetTimeOut;
            }
            // The transaction is bound on every call, so a cached command follows the current one.
            this.DataAdapter.SelectCommand.Transaction = this.oledbTransaction;
            return this.DataAdapter.SelectCommand;
        }

        /// <summary>
        /// InsertCommand的相应操作  insert
        /// </summary>
        /// <returns></returns>
        protected OleDbCommand GetInsertCommand()
        {
            // Uses the same caching as the select command. Because the command is shared, each
            // caller overwrites its CommandText, and InsertTDefData also replaces its Parameters.
            if (this.DataAdapter.InsertCommand == null)
            {
                this.DataAdapter.InsertCommand = new OleDbCommand();
                this.DataAdapter.InsertCommand.Connection = this.DataConnection;
                this.DataAdapter.InsertCommand.CommandTimeout = this.GetTimeOut;
            }
            this.DataAdapter.InsertCommand.Transaction = this.oledbTransaction;
            return this.DataAdapter.InsertCommand;
        }

        /// <summary>
        /// UpdateCommand的相应操作 update
        /// </summary>
        /// <returns></returns>
        protected OleDbCommand GetUpdateCommand()
        {
            if (this.DataAdapter.UpdateCommand == null)
            {
                this.DataAdapter.UpdateCommand = new OleDbCommand();
                this.DataAdapter.UpdateCommand.Connection = this.DataConnection;
                this.DataAdapter.UpdateCommand.CommandTimeout = this.GetTimeOut;
            }
            this.DataAdapter.UpdateCommand.Transaction = this.oledbTransaction;
            return this.DataAdapter.UpdateCommand;
        }

        /// <summary>
        /// DeleteCommand的相应操作 delete
        /// </summary>
        /// <returns></returns>
        protected OleDbCommand GetDeleteCommand()
        {
            if (this.DataAdapter.DeleteCommand == null)
            {
                this.DataAdapter.DeleteCommand = new OleDbCommand();
                this.DataAdapter.DeleteCommand.Connection = this.DataConnection;
                this.DataAdapter.DeleteCommand.CommandTimeout = this.GetTimeOut;
            }
            this.DataAdapter.DeleteCommand.Transaction = this.oledbTransaction;
            return this.DataAdapter.DeleteCommand;
        }

        #endregion


        public OleDbParameter GetParameter(DBColumns column)
        {
            // pName becomes the parameter name, Type the OLE DB type and Len the size. Name
            // becomes the source column, which DataAdapter.Update uses to take each row's value
            // from the column with that name.
            return new System.Data.OleDb.OleDbParameter(column.pName, column.Type, column.Len, column.Name);
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected string SqlStr(string value)
        {
            // Doubling each single quote keeps a value inside its quoted SQL literal: O'Brien
            // becomes O''Brien. Null passes through and, concatenated into SQL, reads as an empty
            // literal. Numbers never pass through here; callers write them with ToString.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
