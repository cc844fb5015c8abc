/*
 * Bundles a platform type, a SQLite.Net platform and a database path as public fields.
 */
using SQLite.Net.Interop;

namespace Bralerio.AppServices.Info
{
    public class DBPlatformInfo : BaseInfo
    {
        public DBPlatformType PlatformType;
        public ISQLitePlatform SQLitePlatform;
        public string SQLDBPath;
    }
}
