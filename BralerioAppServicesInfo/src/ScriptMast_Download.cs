/*
 * Lists script masters: an int id and language id with string Title and DeviType.
 */
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
 public class ScriptMastInfo
    {
     public List<ScriptMastDowload> ScriptMast { get; set; }
    }
 public class ScriptMastDowload
     {
    public int ScriptID { get; set; }
    public int LangID { get; set; }
    public string Title { get; set; }
   public string DeviType { get; set; }
    }
}
