// Stands in for SQLite.Net-PCL's SQLite.Net.Interop.ISQLitePlatform (package not served here).
// DBPlatformInfo only declares a field of this type; nothing calls a member of it.
namespace SQLite.Net.Interop
{
    public interface ISQLitePlatform
    {
    }
}
