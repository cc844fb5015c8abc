/*
 * Empty abstract base that ties derived info types to IBaseInfo.
 */
namespace Bralerio.AppServices.Info
{
    public abstract class BaseInfo : IBaseInfo
    {
    }
}
