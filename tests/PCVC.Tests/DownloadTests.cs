/*
 * Checks the content download: language captions, master tables and mp3 clips reach the phone's
 * files folder under DeviceState.DataDir, and a later download brings only what changed. Db opens
 * the phone's PCVC.db3 for one scalar query per call, and Mp3 counts clips by language prefix,
 * giving 0 before the Mp3 folder exists. The tests edit the server's data files between steps; one
 * swaps two clips for named pipes fed by a background thread that turns the network off
 * mid-transfer, so the download's alerts, retries and final state after a failure can be checked.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Android;
using SQLite;
using Xunit;

namespace PCVC.Tests
{
    public class DownloadTests
    {
        static string Files => Path.Combine(DeviceState.DataDir, "files");

        /// <summary>
        /// A new connection per call, disposed at once; args bind the ? placeholders in order, and
        /// ExecuteScalar returns the first column of the first row.
        /// </summary>
        static T Db<T>(string sql, params object[] args)
        {
            using var conn = new SQLiteConnection(Path.Combine(Files, "PCVC.db3"));
            return conn.ExecuteScalar<T>(sql, args);
        }

        /// <summary>
        /// Counts files named prefix*.mp3, e.g. en_ for English and hi_ for Hindi; returns 0 when
        /// the folder is not there yet instead of letting GetFiles throw.
        /// </summary>
        static int Mp3(string prefix) => Directory.Exists(Path.Combine(Files, "Mp3")) ? Directory.GetFiles(Path.Combine(Files, "Mp3"), prefix + "*.mp3").Length : 0;

        // Logs out through the menu and in again: the host starts afresh on the search screen.
        static string Relogin(AppRun run)
        {
            run.Do("tap showpopup", "menu Logout", "button Yes");
            return run.Login();
        }

        [Fact]
        public void DownloadsALanguageAndThenOnlyWhatChanged()
        {
            using var run = new AppRun();
            run.ToLogin();
            var screen = run.Login();
            // Before any download only English is listed and the spinner is disabled.
            Assert.Contains("spndownloadlist Spinner selected=0 \"English\" disabled", screen);
            Assert.DoesNotContain("Hindi", screen);
            screen = run.Download();
            Assert.Contains("txtDownloadedPerc TextView \"100% Downloaded\"", screen);
            Assert.Contains("fragment Fr_PolicySearch in content_frame", screen);
            Assert.Equal(1, Db<int>("select IsDownloaded from LangMast where LangID = 1"));
            foreach (var table in new[] { "FieldMaster", "ScreMast", "ProdGrouMast", "ProdMast", "ScriptMast", "ScriptDeta", "ScriptMapping", "ProdGrouScreMappMast" })
                Assert.True(Db<int>("select count(*) from " + table) > 0, table);
            // 98 captions, and 14 English clips both marked downloaded in AudioPiceMast and
            // present as files.
            Assert.Equal(98, Db<int>("select count(*) from CaptMast"));
            Assert.Equal(14, Db<int>("select count(*) from AudioPiceMast where LangID = 1 and IsDownloaded = 1"));
            Assert.Equal(14, Mp3("en_"));

            // The server changes caption 2 (newer date) and caption 3 (old date): only caption 2 comes down.
            string captions = Path.Combine(run.ServerData, "captions.json");
            // Replace changes nothing when the exact text is not found, so a change in the layout
            // of captions.json would leave the data as it was and the caption asserts below would
            // fail.
            File.WriteAllText(captions, File.ReadAllText(captions)
                .Replace("\"captionid\":2,\"languageid\":1,\"captiontext\":\"Pre-issuance verification of your application\",\"fieldembedded\":false,\"modion\":\"01/15/2024 10:00:00\"",
                         "\"captionid\":2,\"languageid\":1,\"captiontext\":\"Changed two\",\"fieldembedded\":false,\"modion\":\"12/31/2099 10:00:00\"")
                .Replace("\"Language of your choice\"", "\"Changed three\""));
            screen = Relogin(run);
            Assert.Contains("fragment Fr_PolicySearch in fl_maincontent", screen);
            screen = run.Do("tap showpopup", "menu Download");
            // The menu download asks for confirmation first.
            Assert.Contains("\"Are you sure to download contents?\"", screen);
            screen = run.Do("button Ok");
            // Once English is on the phone, Hindi is offered as well, with English still selected.
            Assert.Contains("spndownloadlist Spinner selected=0 \"English\"\n    items: English | Hindi", screen);
            screen = run.Download();
            Assert.Contains("fragment Fr_PolicySearch in content_frame", screen);
            // Only the caption whose modion is newer is taken; caption 3 keeps its old text though
            // the server's text changed.
            Assert.Equal("Changed two", Db<string>("select CaptText from CaptMast where CaptID = 2"));
            Assert.Equal("Language of your choice", Db<string>("select CaptText from CaptMast where CaptID = 3"));

            // Hindi afterwards: its captions and audio are added.
            Relogin(run);
            run.Do("tap showpopup", "menu Download", "button Ok", "pick spndownloadlist Hindi");
            screen = run.Download();
            Assert.Contains("fragment Fr_PolicySearch in content_frame", screen);
            Assert.Equal(1, Db<int>("select IsDownloaded from LangMast where LangID = 2"));
            // Hindi captions go into CaptLangMapp, 98 rows matching the 98 in CaptMast.
            Assert.Equal(98, Db<int>("select count(*) from CaptLangMapp where LangID = 2"));
            Assert.Equal(14, Db<int>("select count(*) from AudioPiceMast where LangID = 2 and IsDownloaded = 1"));
            Assert.Equal(14, Mp3("hi_"));
        }

        [Fact]
        public void SwitchesTheLanguageOrOffersItsDownload()
        {
            using var run = new AppRun();
            run.ToSearch();
            Relogin(run);
            // Hindi is not on the phone yet, so picking it asks whether to download.
            var screen = run.Do("pick spinner1 Hindi");
            Assert.Contains("\"Content Not Downloaded For Selected Language. Do you want to download\"", screen);
            screen = run.Do("button No");
            // No puts the spinner back on English.
            Assert.Contains("spinner1 Spinner selected=0 \"English\"", screen);
            run.Do("pick spinner1 Hindi");
            screen = run.Do("button Yes");
            // Yes opens the download screen with Hindi already selected.
            Assert.Contains("fragment RESTDemo in RestDemoframeLayout", screen);
            Assert.Contains("spndownloadlist Spinner selected=1 \"Hindi\"", screen);
            run.Download();
            Assert.Equal(14, Mp3("hi_"));

            // Hindi is on the phone now: choosing it switches the captions at once, and back.
            Relogin(run);
            screen = run.Do("pick spinner1 Hindi");
            // With Hindi downloaded, picking it switches at once without a dialog, and the Start
            // button shows the Hindi caption.
            Assert.DoesNotContain("-- dialog", screen);
            Assert.Contains("btnsearch Button \"शुरू करें\"", screen);
            run.Fetch("E100000001", "9876500001", "1985-8-15");
            // The OTP dialog also uses the selected language.
            screen = run.Do("check PraopNameConfirmMsg", "tap btnsearch");
            Assert.Contains("txtOTPConfirmation TextView \"कृपया ओटीपी दर्ज करें\"", screen);
            screen = run.Do("tap btnCancel", "pick spinner1 English");
            Assert.Contains("btnsearch Button \"Start\"", screen);
        }

        [Fact]
        public void DownloadErrorsAndTheHomeIcon()
        {
            using var run = new AppRun();
            run.ToLogin();
            run.Login();
            // A plugged headset blocks the download before anything is fetched; the network check
            // comes after it.
            var screen = run.Do("set headset 1", "tap downloadfileButton");
            Assert.Contains("\"Headphones are not allowed during the PIVC process\"", screen);
            screen = run.Do("button Close", "set headset 0", "set network 0", "tap downloadfileButton");
            Assert.Contains("-- dialog AlertDialog \"Download\"\n  \"Please check the internet connection on your device\"", screen);
            run.Do("button Close", "set network 1");

            // Two clips are served through pipes; the network drops while each is being fetched.
            var cuts = new[] { "en_s03.mp3", "en_s05.mp3" }.Select(f => Path.Combine(run.ServerData, "audio", f)).Select(p =>
            {
                // Each clip's bytes are kept, the file is deleted and a FIFO of the same name is
                // made, so the server's read of that clip blocks until the thread below writes it;
                // WaitForExit makes sure the pipe exists before the download starts.
                var bytes = File.ReadAllBytes(p);
                File.Delete(p);
                Process.Start("mkfifo", p).WaitForExit();
                return (p, bytes);
            }).ToList();
            new Thread(() =>
            {
                // Opening a FIFO for writing blocks until a reader opens it, so the network is
                // switched off only when the server has begun reading that clip, and the clips are
                // cut in order.
                foreach (var (p, bytes) in cuts)
                {
                    using (var pipe = new FileStream(p, FileMode.Open, FileAccess.Write))
                    {
                        DeviceState.NetworkOn = false;
                        pipe.Write(bytes);
                    }
                    // The pipe is swapped back for a normal file so a later download reads the
                    // clip without a writer.
                    File.Delete(p);
                    File.WriteAllBytes(p, bytes);
                }
            }) { IsBackground = true }.Start();
            // The finally turns the network back on even when an assert fails, since the thread
            // may have left it off.
            try
            {
                screen = run.Do("tap downloadfileButton");
                // The first cut ends in a not-cancelable alert offering Try Again; two English
                // clips are on the phone by then.
                Assert.Contains("-- dialog AlertDialog \"Alert\" not cancelable\n  \"Please check the internet connection on your device\"\n  buttons: [Close] [Try Again]", screen);
                Assert.Equal(2, Mp3("en_"));
                // Try Again resumes with the network on until the second pipe cuts it again; 4
                // clips are on the phone then and no language is marked downloaded.
                screen = run.Do("set network 1", "button Try Again");
                Assert.Contains("\"Please check the internet connection on your device\"", screen);
                Assert.Equal(4, Mp3("en_"));
                Assert.Equal(0, Db<int>("select count(*) from LangMast where IsDownloaded = 1"));
                screen = run.Do("button Close");
                // Close after the failure goes back to LoginActivity.
                Assert.Contains("== LoginActivity", screen);
            }
            finally { DeviceState.NetworkOn = true; }

            // The server fails to serve one clip (its file there is a link to nothing): that clip is not
            // written from an earlier clip's answer and the download stops; once the server serves it again,
            // a second download on the same screen completes without the failure alert.
            run.Login();
            string clip = Path.Combine(run.ServerData, "audio", "en_s08.mp3");
            var audio = File.ReadAllBytes(clip);
            File.Delete(clip);
            // A symbolic link to a file that does not exist makes the server fail when it reads
            // this clip.
            File.CreateSymbolicLink(clip, "missing.mp3");
            screen = run.Download();
            // The failed clip must not be written on the phone under that name at all.
            Assert.False(File.Exists(Path.Combine(Files, "Mp3", "en_s08.mp3")));
            Assert.Contains("\"Content files have not been downloaded; log off, login again and reinitiate the download process\"", screen);
            run.Do("button Close", "button Close");
            // Delete removes the link itself, then the real bytes are written back.
            File.Delete(clip);
            File.WriteAllBytes(clip, audio);
            // A second download on the same screen gets all 14 clips and shows no dialog.
            screen = run.Download();
            Assert.Contains("fragment Fr_PolicySearch in content_frame", screen);
            Assert.DoesNotContain("-- dialog", screen);
            Assert.Equal(14, Mp3("en_"));

            // The download screen from the menu and the host's home icon back.
            Relogin(run);
            screen = run.Do("tap showpopup", "menu Download", "button Ok", "tap btnHome");
            // Home puts RESTDemo back in fl_maincontent with the search fragment in its
            // content_frame.
            Assert.Contains("fragment RESTDemo in fl_maincontent\nfragment Fr_PolicySearch in content_frame", screen);
        }
    }
}
