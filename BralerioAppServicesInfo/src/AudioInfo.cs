/*
 * Carries audio data as plain property bags: a download list, a narrower resume list, a
 * per-language master request and result, and a script request keyed by language, channel, screen
 * and product whose result lists script pieces. No member holds logic; ints read 0 and strings and
 * lists null until a caller sets them.
 */
using System;
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
    /// <summary>
    /// Wraps the list only, and AudioDownloadList stays null until assigned, so readers must check
    /// it before iterating.
    /// </summary>
    public class audioList
    {
        public List<AudioDownloadInfo> AudioDownloadList { get; set; }
    }
    public class AudioDownloadInfo
    {
        public int AudioPiecID { get; set; }
        public int LangID { get; set; }
        public string AudioType { get; set; }
        public string WritScript { get; set; }
        public string AudioFile { get; set; }
        public string ModiOn { get; set; }
        public int ModiBy { get; set; }
        public int IsDownloaded { get; set; }
    }
    public class AudioResumeInfo
    {
        public List<AudioDownloadResumeInfo> AudioDownloadResumeInfo { get; set; }
    }
    /// <summary>
    /// Keeps four of AudioDownloadInfo's members under the same names and types, dropping the
    /// language, type, script and ModiBy members.
    /// </summary>
    public class AudioDownloadResumeInfo
    {
        public int AudioPiecID { get; set; }
        public string AudioFile { get; set; }
        public string ModiOn { get; set; }
        public int IsDownloaded { get; set; }
    }

    public class AudioMasterInputInfo
    {
        public int langId { get; set; }
    }
    public class AudioMasterResulInfo
    {
        public List<AudioMaster> AudioMasterList { get; set; }       
    }
    public class AudioMaster
    {
        public string WritScript { get; set; }
        public string AudioFile { get; set; }
    }
    public class AudioScriptInputInfo
    {
        public int LangID { get; set; }

        public int ChannelID { get; set; }

        public int ScreenID { get; set; }

        public int ProductID { get; set; }
    }
    public class AudioScriptResultInfo
    {
        public List<AudioScript> AudioScript { get; set; }
    }
    public class AudioScript
    {
        public int AudioPiecID { get; set; }
        public int FieldID { get; set; }
        public int SequNo { get; set; }
        public string Type { get; set; }
        public string AudioFile { get; set; }
        public string WritScript { get; set; }
        /// <summary>
        /// ProdID and ScriptID are strings here while the request's ProductID and ScriID are ints,
        /// so comparing across them needs a conversion.
        /// </summary>
        public string ProdID { get; set; }
        public string ScriptID { get; set; }
        public int ScriID { get; set; }
    }
}
