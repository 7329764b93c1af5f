using System.Data.OleDb;

namespace App.Data
{
    /// <summary>
    /// A column of the App DB: its name, the name of its parameter, its OLE DB type and length.
    /// </summary>
    public class DBColumns
    {
        public string Name;
        public string pName;
        public OleDbType Type;
        public int Len;

        public DBColumns(string name, OleDbType type, int len)
        {
            Name = name;
            pName = "@" + name;
            Type = type;
            Len = len;
        }
    }

    /// <summary>
    /// The columns that the data layer names in code.
    /// </summary>
    public class Columns
    {
        // TDefRela
        public static readonly DBColumns FSrcColName = new DBColumns("FSrcColName", OleDbType.VarChar, 255);
        public static readonly DBColumns FDstColName = new DBColumns("FDstColName", OleDbType.VarChar, 255);

        // TDefData
        public static readonly DBColumns FDataNo = new DBColumns("FDataNo", OleDbType.VarChar, 50);
        public static readonly DBColumns FDataName = new DBColumns("FDataName", OleDbType.VarChar, 255);
        public static readonly DBColumns FDataCondition = new DBColumns("FDataCondition", OleDbType.LongVarChar, 65536);
    }
}
