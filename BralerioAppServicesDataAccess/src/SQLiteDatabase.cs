using System.Collections.Generic;
using System.Linq;
using Bralerio.AppServices.Info;
using SQLite;

namespace Bralerio.AppServices.DataAccess
{
    /// <summary>
    /// Writes rows for the data layer. Table and column names come from the data layer's own code;
    /// every value is bound as a parameter. A statement that fails returns false.
    /// </summary>
    public class SQLiteDatabase
    {
        DBPlatformInfo dbPlatform;

        public SQLiteDatabase(DBPlatformInfo dbPlatform)
        {
            this.dbPlatform = dbPlatform;
        }

        public bool Insert(string tableName, Dictionary<string, string> data)
        {
            return Run("insert into " + tableName + "(" + string.Join(",", data.Keys) + ") values(" + string.Join(",", data.Keys.Select(k => "?")) + ")", data.Values.ToArray()) > 0;
        }

        /// <summary>
        /// Updates the rows whose keyColumn equals keyValue; false when none matched.
        /// </summary>
        public bool Update(string tableName, Dictionary<string, string> data, string keyColumn, string keyValue)
        {
            return Run("update " + tableName + " set " + string.Join(",", data.Keys.Select(k => k + "=?")) + " where " + keyColumn + "=?", data.Values.Concat(new[] { keyValue }).ToArray()) > 0;
        }

        /// <summary>
        /// Runs one statement as given; true when it ran, whether or not it changed rows.
        /// </summary>
        public bool Deletescript(string sql)
        {
            return Run(sql) >= 0;
        }

        private int Run(string sql, params object[] args)
        {
            try
            {
                using (CommonDAL objCommonDal = new CommonDAL(dbPlatform))
                {
                    return objCommonDal.GetSQLiteConnection().Execute(sql, args);
                }
            }
            catch (SQLiteException)
            {
                return -1;
            }
        }
    }
}
