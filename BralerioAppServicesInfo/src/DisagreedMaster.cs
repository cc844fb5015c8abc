/*
 * Lists disagree entries, each with an int ID and string DESCRIPTION, CATEGORY, DISPOSITION and
 * SCALE; SCALE is text, not a number.
 */
namespace Bralerio.AppServices.Info
{
    public class DisagreeMasterResult
    {
        public System.Collections.Generic.List<DisagreeMasterInfo> DisagreeMasterResultInfo { get; set; }
    }
    public class DisagreeMasterInfo
    {
        public int ID { get; set; }
        public string DESCRIPTION { get; set; }
        public string CATEGORY { get; set; }
        public string DISPOSITION { get; set; }
        public string SCALE { get; set; }
    }
}
