/*
 * Describes screens by id, name, description, image file name, TabMob, Modion and Modiby; the
 * wrapper exposes its list under the name AudioScript.
 */
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
  public class ScreenDownloadInfo
    {
        public List<ScreenDownload> AudioScript { get; set; }
    }
  public class ScreenDownload
  {
      public int ScreID { get; set; }
      public string ScreName { get; set; }
      public string  ScreDesc { get; set; }
      public string ScreImagFileName { get; set; }
      public string TabMob { get; set; }
      public string Modion { get; set; }
      public int Modiby { get; set; }

  }
}
