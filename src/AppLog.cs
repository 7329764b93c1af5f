using System;
using System.IO;

namespace App.SystemFramework
{
    /// <summary>
    /// Appends errors to App.log in the program's base folder.
    /// </summary>
    public class AppLog
    {
        private static readonly object logLock = new object();

        public static void WriteError(Exception ex)
        {
            lock (logLock)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + ex.ToString() + Environment.NewLine);
            }
        }
    }
}
