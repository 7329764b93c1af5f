using System.Data;

namespace App.Data
{
    /// <summary>
    /// The DataSet that DataAccessBase.GetSysData fills.
    /// </summary>
    public class SysData : DataSet
    {
    }
}
