/*
 * Holds an offline disposition list whose rows keep sync, download and completion flags and their
 * times as strings, and an OIBInfo of four SSO-prefixed strings.
 */
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
 public class OfflineDispositionInfo    
  {
      public List<OfflineDispositionListInfo> OfflineDisposition { get; set; }      
         
  }

  public class OfflineDispositionListInfo
  {
      public string ApplNumb { get; set; }
      public string UserCode { get; set; }
      /// <summary>
      /// IsSync, IsDownloaded and IsComplete are strings, not bools, so readers compare text
      /// values.
      /// </summary>
      public string IsSync { get; set; }
      public string Syncedon { get; set; }
      public string DispositionData { get; set; }
      public string LANG { get; set; }
      public string Combo { get; set; }
      public string IsDownloaded { get; set; }
      public string Downloadedon { get; set; }
      public string IsComplete { get; set; }
      public string Completedon { get; set; }
  }

  public class OIBInfo
  {
      public string SSO_EAT { get; set;}
      public string SSO_EUN { get; set;}
      public string SSO_EPD { get; set;}
      public string SSO_M { get; set;}

     

  }
}
