/*
 * Codes naming the kind of database a data access class targets.
 */
namespace App.DataAccess
{
    public enum DataSource : int
    {
        SQLDB = 0,
        AccessDB = 1,
        AppDB = 2,
        NoneDB = 10,
    }
}
