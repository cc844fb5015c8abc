/*
 * Holds caption rows: a wrapper list, and each row's id, text, FieldEmb flag, modification fields
 * and two separate language ids, langid and CaptLangID.
 */
using System;
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
    public class CaptionMasterInfo
    {
        public List<CaptionMaster> CaptionMasterList { get; set; }
    }
    public class CaptionMaster
    {
        public int CaptID { get; set; }
        public string CaptText { get; set; }
        public Boolean FieldEmb { get; set; }
        public string Modion { get; set; }
        public int Modiby { get; set; }
        public int langid { get; set; }
        public int CaptLangID { get; set; }

    }
}
