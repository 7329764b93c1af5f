using System.Configuration;

namespace App.Common
{
    /// <summary>
    /// Settings of the data layer, read from the host program's appSettings under their own names.
    /// Each can be set, so that the program points them at the databases that it keeps in TDefConn.
    /// </summary>
    public class AppConfig
    {
        private static string updateDBConnectionString = ConfigurationManager.AppSettings["UpdateDBConnectionString"];
        private static string sqlDBConnectionString = ConfigurationManager.AppSettings["SQLDBConnectionString"];
        private static string accessDBConnectionString = ConfigurationManager.AppSettings["AccessDBConnectionString"];
        private static int dbTimeout = ConfigurationManager.AppSettings["DBTimeout"] == null ? 30 : int.Parse(ConfigurationManager.AppSettings["DBTimeout"]);

        /// <summary>
        /// 中间库 (App DB)
        /// </summary>
        public static string UpdateDBConnectionString
        {
            get { return updateDBConnectionString; }
            set { updateDBConnectionString = value; }
        }

        /// <summary>
        /// 交易源 (transaction source)
        /// </summary>
        public static string SQLDBConnectionString
        {
            get { return sqlDBConnectionString; }
            set { sqlDBConnectionString = value; }
        }

        public static string AccessDBConnectionString
        {
            get { return accessDBConnectionString; }
            set { accessDBConnectionString = value; }
        }

        /// <summary>
        /// Command timeout in seconds, 30 when absent.
        /// </summary>
        public static int DBTimeout
        {
            get { return dbTimeout; }
            set { dbTimeout = value; }
        }
    }
}
