using System;
using System.IO;
using SQLite;

namespace PCVC.Tests
{
    /// <summary>
    /// Builds a fresh database file from the app's schema script (PCVC.sql, copied beside the tests).
    /// </summary>
    public static class TestDb
    {
        public static string Create()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pcvc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "PCVC.db");
            using (SQLiteConnection conn = new SQLiteConnection(path))
            {
                foreach (string statement in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PCVC.sql")).Split(';'))
                {
                    if (statement.Trim() != "") conn.Execute(statement);
                }
            }
            return path;
        }
    }
}
