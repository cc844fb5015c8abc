namespace Bralerio.AppServices.Info
{
    /// <summary>
    /// Marker for info objects; BaseInfo implements it.
    /// </summary>
    public interface IBaseInfo
    {
    }
}
