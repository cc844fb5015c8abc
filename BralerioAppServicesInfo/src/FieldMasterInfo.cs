/*
 * Defines field master rows with their list wrapper and per-language request, plus chkparam, a
 * list of CheckParams each pairing an int Parmcount with a Modion string.
 */
using System;
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
    public class FieldMasterInputInfo
    {
        public int langID { get; set; }
    }
    public class FieldMaster
    {
        public Int32 FieldID { get; set; }
        public string FieldName { get; set; }
        public string SampData { get; set; }
        public string PlayAudiMode { get; set; }
        public string Modion { get; set; }
        public int Modiby { get; set; }
        /// <summary>
        /// Query is stored as plain text; nothing in this class runs or checks it.
        /// </summary>
        public string Query { get; set; }


    }
    public class FieldMasterInfo
    {
        public List<FieldMaster> FieldMasterlist { get; set; }
    }
    public class chkparam
    {
        public List<CheckParams> list { get; set; }
    }
    public class CheckParams
    {
        public int Parmcount { get; set; }
        public string Modion { get; set; }
    }
}
