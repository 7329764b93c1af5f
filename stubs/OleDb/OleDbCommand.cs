// Stand-in for the Windows OLE DB providers (Jet/ACE for Access, SQLOLEDB for SQL Server): commands,
// parameters and the data adapter, run by Microsoft.Data.Sqlite on the SQLite file that stands for
// the database.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        VarChar = 200,
        LongVarChar = 201,
    }

    public class OleDbCommand : SqliteCommand
    {
        private OleDbTransaction transaction;

        /// <summary>
        /// As with OLE DB, a committed or rolled-back transaction counts as none.
        /// </summary>
        public new OleDbTransaction Transaction
        {
            get
            {
                if (transaction != null && transaction.Completed)
                    transaction = null;
                return transaction;
            }
            set { transaction = value; }
        }

        /// <summary>
        /// Every Execute call comes here. A command without the transaction that its connection
        /// has pending fails, as with OLE DB.
        /// </summary>
        public override SqliteDataReader ExecuteReader(CommandBehavior behavior)
        {
            base.Transaction = Transaction == null ? null : Transaction.Inner;
            return base.ExecuteReader(behavior);
        }
    }

    public class OleDbParameter : SqliteParameter
    {
        // Every OleDbType that the data layer uses is a text type.
        public OleDbParameter(string name, OleDbType dataType, int size, string srcColumn)
            : base(name, SqliteType.Text, size, srcColumn)
        {
        }
    }

    public class OleDbDataAdapter : DbDataAdapter
    {
        public new OleDbCommand SelectCommand
        {
            get { return (OleDbCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }

        public new OleDbCommand InsertCommand
        {
            get { return (OleDbCommand)base.InsertCommand; }
            set { base.InsertCommand = value; }
        }

        public new OleDbCommand UpdateCommand
        {
            get { return (OleDbCommand)base.UpdateCommand; }
            set { base.UpdateCommand = value; }
        }

        public new OleDbCommand DeleteCommand
        {
            get { return (OleDbCommand)base.DeleteCommand; }
            set { base.DeleteCommand = value; }
        }
    }
}
