/*
 * Carries script and audio string arrays with user id, device model, OS version and language for
 * an error log.
 */
namespace Bralerio.AppServices.Info
{
  public class ErrorLogListInfo
    {
       public string[] script { get; set; }
       public string[] audio { get; set; }

       public string userid { get; set; }
       public string devicemodel { get; set; }
       public string osversion { get; set; }
       public string lang { get; set; }
    }
}
