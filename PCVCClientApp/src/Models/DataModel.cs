/*
 * A plain string holder; the Desc view writes its encrdata, key and iv into page script.
 */
namespace PCVCClientApp.Models
{
    public class DataModel
    {
        public string data { get; set; }

        public string encrdata { get; set; }

        public string decrdata { get; set; }

        public string key { get; set; }

        public string iv { get; set; }
    }
}
