/*
 * Defines a disposition update request made of string fields and its result of Code, Message and
 * Status strings.
 */
using System;

namespace Bralerio.AppServices.Info
{    
    public class UpdateDispositionInputInfo
    {
        /// <summary>
        /// Mixes the String alias with string; both name the same type, and every member is null
        /// until set.
        /// </summary>
        public String sessionid { get; set; }
        public String userid { get; set; }
        public String comment { get; set; }
        public String dialednumber { get; set; }
        public string addressverified { get; set; }
        public string alternatecontact { get; set; }
        public string alternateemail { get; set; }
        public string appnum { get; set; }
        public string clientId { get; set; }
        public string presentationgiven { get; set; }
        public string rpc { get; set; }
        public string disposestat { get; set; }
        public string filename { get; set; }          
    }
    public class UpdateDispositionResultInfo
    {      
       /// <summary>
       /// Code is a string, so callers compare it as text.
       /// </summary>
       public string Code { get; set; }     
       public string Message { get; set; }
       public string Status { get; set; }    
    }
}
