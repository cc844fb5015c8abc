/*
 * Maps a script id to a product group, screen and channel, with ModiOn stored as a string and
 * Modiby as an int.
 */
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
  public class  scriptMapInfo
    {
        public List<scriptMapDownload> scriptMap { get; set; }
    }
  public class scriptMapDownload
  {
      public int ScriptMapID { get; set; }
      public int ScriID { get; set; }
      public int ProductGroupID { get; set; }
      public int ScreenID { get; set; }
      public int ChannelID { get; set; }
      public string ModiOn { get; set; }
      public int Modiby { get; set; }
  }
}
