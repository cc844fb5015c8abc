/*
 * Requests a screen sequence by plan name, mobile type and product id, and returns pairs of screen
 * id and sequence number.
 */
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
  public class ScreenSequencInputInfo
    {
      public string  PlanName { get; set; }
      public string MobileType { get; set; }
      public int ProdID { get; set; }
    }
  public class ScreenSequencResultInfo
  {
      public List<ScreenSequencInfo> sequencList { get; set; }
  }
  public class ScreenSequencInfo
  {
      public int ScreID { get; set; }
      public int SequNo { get; set; }
  }
}
