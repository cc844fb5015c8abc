/*
 * Gathers every downloaded table into one result: languages, fields, audio and resume audio,
 * captions, screens, product groups and products, script masters, details and maps, and
 * product-group screen maps.
 */
using System.Collections.Generic;

namespace Bralerio.AppServices.Info
{
    public class DownloadListResultInfo
    {
        public List<LanguageInfo> Language { get; set; }
        /// <summary>
        /// The property is spelled Feild; every list here is null until assigned.
        /// </summary>
        public List<FieldMaster> Feild { get; set; }
        public List<AudioDownloadResumeInfo> AudioResumeInfo { get; set; }
        public List<CaptionMaster> Caption { get; set; }
        public List<AudioDownloadInfo> Audios { get; set; }
        public List<ScreenDownload> Screens { get; set; }
        public List<productGroup> ProductsGroup { get; set;}

        public List <product> Product {get; set; }
        public List<ScriptMastDowload> ScriptMast { get; set; }
        public List<ScriptDetaDownload> ScriptData { get; set; }
        public List<scriptMapDownload> ScriptMap { get; set; }
        public List<prodGrpScrnMapMast> prodGrpScrnMap { get; set; }
    }
}
