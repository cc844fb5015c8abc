/*
 * Tracks per-language download state and a database version record.
 */
using System;

namespace Bralerio.AppServices.Info
{
    public class DownloadLangDate
    {
        public DateTime LastDownloadDate { get; set; }

        public bool IsDownloaded { get; set; }

        public int LangID { get; set; }
        public string Version { get; set; }

        public int ID { get; set; }
    }
    /// <summary>
    /// Same members as DownloadLangDate except LastDownloadDate, which is a string here, so
    /// converting between the two means parsing or formatting that date.
    /// </summary>
    public class DownloadLangDateDub
    {
        public string LastDownloadDate { get; set; }

        public bool IsDownloaded { get; set; }

        public int LangID { get; set; }
        public string Version { get; set; }

        public int ID { get; set; }
    }

    public class DBVersionManagement
    {
        public int ID { get; set; }
        public string Version { get; set; }
    }
}
