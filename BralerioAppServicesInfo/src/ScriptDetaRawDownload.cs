/*
 * Lists script detail rows, each linking a script id to a type, audio piece, field, sequence
 * number and dependancyid, all ints except Type.
 */
using System;
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
    public class ScriptDetaInfo
    {
        public List<ScriptDetaDownload> ScriptDeata { get; set; }
    }
  public class ScriptDetaDownload
    {
        public int ScreenScriptDetailID { get; set; }
        public int ScriptID { get; set; }
        public string Type { get; set; }
        public int AudioPieceID { get; set; }
        public int FieldID { get; set; }
        public int SequenceNo { get; set; }
        public int dependancyid { get; set; }
    }
}
