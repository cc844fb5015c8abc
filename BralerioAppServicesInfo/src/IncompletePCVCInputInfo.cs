/*
 * Defines an empty PCVC request, an output holding IncompletePCVCList, and a row type whose flags
 * and times are all strings.
 */
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
 /// <summary>
 /// Has no members, so every instance carries nothing.
 /// </summary>
 public class IncompletePCVCInputInfo    
    {         
    }
  public class IncompletePCVCOutPutInfo
    {
      public List<IncompleteListInfo> IncompletePCVCList { get; set; }      
     
    }
  /// <summary>
  /// Same member names and types as OfflineDispositionListInfo, though the two classes are not
  /// related by type.
  /// </summary>
  public class IncompleteListInfo
  {
      public string ApplNumb { get; set; }
      public string UserCode { get; set; }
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
}
