using System;
using System.Collections.Generic;
using Bralerio.AppServices.Info;
using SQLite;

namespace Bralerio.AppServices.DataAccess
{
    /// <summary>
    /// Opens the local database file named by DBPlatformInfo.SQLDBPath. Every call hands out a new
    /// open connection; Dispose closes the ones this object opened, so it may follow or precede the
    /// caller's own Close and may be called twice.
    /// </summary>
    public class CommonDAL : IDisposable
    {
        DBPlatformInfo dbPlatform;
        List<SQLiteConnection> connections = new List<SQLiteConnection>();

        public CommonDAL(DBPlatformInfo dbPlatform)
        {
            this.dbPlatform = dbPlatform;
        }

        /// <summary>
        /// Dates are stored as text (storeDateTimeAsTicks false), as the data layer writes them.
        /// </summary>
        public SQLiteConnection GetSQLiteConnection()
        {
            SQLiteConnection conn = new SQLiteConnection(dbPlatform.SQLDBPath, false);
            connections.Add(conn);
            return conn;
        }

        public void Dispose()
        {
            foreach (SQLiteConnection conn in connections)
            {
                conn.Close();
            }
            connections.Clear();
        }

        /// <summary>
        /// Reads a month-first server date and gives it back in the form the data layer stores.
        /// </summary>
        public static string GetDate(string dateToConvert)
        {
            return PCVCDAL.GetDate1(dateToConvert);
        }
    }
}
