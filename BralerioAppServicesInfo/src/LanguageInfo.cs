/*
 * Lists languages with id, name, font, LiveStat and modion, plus LastDownloadDate and
 * IsDownloaded.
 */
using System;
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
 public class LanguageResultInfo
    {
        public List<LanguageInfo> LaugageList { get; set; }
    }

 public class LanguageInfo
 {
     public Int32 LangID { get; set; }
     public String LangName { get; set; }
     public String LangFont { get; set; }
     public String LiveStat { get; set; }
     public String modion { get; set; }
     /// <summary>
     /// As a DateTime this reads DateTime.MinValue when never set, not null.
     /// </summary>
     public DateTime LastDownloadDate { get; set; }

     public bool IsDownloaded { get; set; }
 }
}
