/*
 * Carries one user's details as auto-properties: two ints, a bool, a string array and the rest
 * strings. Unset strings and AgentList are null, the ints are zero and IsDownloaded is false.
 */
namespace Bralerio.AppServices.Info
{
    public class UserManagementResultInfo
    {
        public int UserID { get; set; }

        public string UserCode { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string UserCont { get; set; }

        public string Email { get; set; }

        public string UserDesig { get; set; }

        public string UserStat { get; set; }

        public string UserType { get; set; }

        public int ChanID { get; set; }

        /// <summary>
        /// A string, so no date format is enforced, and comparing two values compares text rather
        /// than dates.
        /// </summary>
        public string LastDownloadDate { get; set; }

        public bool IsDownloaded { get; set; }

        public string Query { get; set; }

        public string Session { get; set; }

        public string SaveFlag { get; set; }

        public string[] AgentList { get; set; }
        
        public string ChannelType { get; set; }

}
}
