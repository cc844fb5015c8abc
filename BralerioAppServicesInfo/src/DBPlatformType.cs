/*
 * Names four database platforms as byte values, one through four.
 */
namespace Bralerio.AppServices.Info
{
    public enum DBPlatformType : byte
    {
        SQLite = 1,
        SQLServer = 2,
        MSAccess = 3,
        Oracle = 4
    }
}
