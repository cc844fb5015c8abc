/*
 * Drives the app through its capture flow by sending AppRun text commands and asserting on the
 * screen dumps it returns. Small helpers build on each other: Start logs in and verifies a
 * proposal, ToVideo takes the customer photo, Record films and continues, and ToAgentCapture
 * passes the thank-you screen. Each helper leaves the phone where the next one picks up. Picture
 * writes PNGs whose dark squares the face check counts, and Countdown cuts a screen's running
 * timer by reflection. Results are read from CommonVariables.UploadResult, the server's state.json
 * and uploads folder, or the phone's SQLite file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android;
using Android.App;
using PCVCClientApp;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace PCVC.Tests
{
    /// <summary>Customer photos and video, thank-you, agent photo and the final upload.</summary>
    public class CaptureTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the duration in effect
        /// before the override. xUnit builds a new instance for every test, so each test runs with
        /// 100 and Dispose writes the saved value back afterwards.
        /// </summary>
        readonly int clip = Android.Media.MediaPlayer.ClipDuration;

        public CaptureTests() { Android.Media.MediaPlayer.ClipDuration = 100; }

        public void Dispose()
        {
            Android.Media.MediaPlayer.ClipDuration = clip;
        }

        /// <summary>A 100x100 white picture with dark squares (x, y, size): each square the detector sees as a face.</summary>
        static string Picture(params (int x, int y, int size)[] faces)
        {
            // A new Guid per call gives every picture its own temp file, so pictures made in
            // different tests never overwrite each other.
            string path = Path.Combine(Path.GetTempPath(), "pcvc-pic-" + Guid.NewGuid().ToString("N") + ".png");
            using var image = new Image<Rgb24>(100, 100, new Rgb24(255, 255, 255));
            // Each square must fit inside the 100x100 canvas, because the indexer is not clipped.
            // With no arguments the picture stays all white and has no face. For the square (20,
            // 20, 65), pixels 20 through 84 are painted on both axes.
            foreach (var f in faces)
                for (int x = f.x; x < f.x + f.size; x++)
                    for (int y = f.y; y < f.y + f.size; y++) image[x, y] = new Rgb24(40, 40, 40);
            image.SaveAsPng(path);
            return path;
        }

        /// <summary>
        /// Built once for the whole class: a single 65-pixel square that every test uses as the
        /// face that passes.
        /// </summary>
        static readonly string Face = Picture((20, 20, 65));

        /// <summary>Agrees (ticking declarations) through the narrated screens until the fragment shows.</summary>
        static string Until(AppRun run, string fragment)
        {
            // Up to 40 rounds of "wait 0.2". The fragment check comes before any action, so a tick
            // or tap made in one round only shows up in the next round's dump. The trailing space
            // in the marker keeps a fragment name from matching a longer name that starts with it.
            for (int i = 0; i < 40; i++)
            {
                var s = run.Do("wait 0.2");
                if (s.Contains("fragment " + fragment + " ")) return s;
                // Ticks every checkbox still shown as unticked "[ ]" whose id starts with "ch" and
                // ends with "disclaration". Ticked boxes no longer match, so they are never
                // toggled back.
                foreach (Match box in Regex.Matches(s, @"^\s*(ch\w*disclaration) CheckBox \[ \]", RegexOptions.Multiline)) run.Do("check " + box.Groups[1].Value);
                // Matches only a button whose whole label is "Agree" at the end of its line,
                // allowing a carriage return before the line end.
                var agree = Regex.Match(s, @"^\s*(\w+) Button ""Agree""\r?$", RegexOptions.Multiline);
                if (agree.Success) run.Do("tap " + agree.Groups[1].Value);
            }
            // After 40 rounds the exception carries the current screen, so a stuck flow shows
            // where it stopped.
            throw new Exception("never reached " + fragment + ":\n" + run.Do("screen"));
        }

        /// <summary>Logs in, fetches and starts a proposal and enters its OTP.</summary>
        static void Start(AppRun run, string appNo = "E100000001", string mobile = "9876500001", string dob = "1985-8-15", string user = "agent1", string password = "pass1")
        {
            // The defaults are the details of proposal E100000001, which most tests use.
            run.ToSearch(user, password);
            run.Verify(appNo, mobile, dob);
        }

        /// <summary>
        /// The picture file has to be set before the tap, because that file is what the capture
        /// returns. The result is what run.Do returns for both commands.
        /// </summary>
        static string Capture(AppRun run, string picture) => run.Do("set camera-picture " + picture, "tap btnCapture");

        /// <summary>Sets a screen's countdown (a real 1 s timer) so the test does not wait for it.</summary>
        static void Countdown(string fragment, int seconds) => Phone.Invoke(() =>
        {
            // Static and instance flags are both given, so the lookups below find Phone.Top,
            // FragmentManager.Fragments and the screen's field whatever kind of member each one
            // is.
            const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            var top = (Activity)typeof(Phone).GetProperty("Top", any).GetValue(null);
            var added = (IEnumerable<Fragment>)typeof(Android.App.FragmentManager).GetProperty("Fragments", any).GetValue(top.FragmentManager);
            // Last picks the most recently added fragment of that class if it was added more than
            // once. It throws if no fragment of that class is present.
            var screen = added.Last(f => f.GetType().Name == fragment);
            screen.GetType().GetField("_countSeconds", any).SetValue(screen, seconds);
            // Phone.Invoke takes a function with a result, so the lambda returns a dummy 0.
            return 0;
        });

        /// <summary>From the start to the video screen of the term proposal, the customer photo taken.</summary>
        static string ToVideo(AppRun run)
        {
            // Ends on the CameraPreview fragment once the first customer photo is accepted with
            // YES. It returns that screen, where the video's Continue button is still disabled.
            Start(run);
            Until(run, "ImageCameraPreview");
            Capture(run, Face);
            run.Do("button YES");
            return Until(run, "CameraPreview");
        }

        /// <summary>Records with a face for the seconds the phone's clock is put ahead, then presses Continue.</summary>
        static string Record(AppRun run, string picture, int seconds)
        {
            // The chosen picture is the face seen during recording, so a blank picture gives a
            // faceless video.
            run.Do("set camera-picture " + picture, "tap surface_camera");
            Countdown("CameraPreview", 60);
            // The newline right after "YES" means the button must be shown without a trailing "
            // disabled" marker.
            var s = run.Until("btn_Continue_Camera Button \"YES\"\n");
            Assert.Contains("btn_Continue_Camera Button \"YES\"\n", s);
            // Moving the phone clock forward sets the recorded length. For example, +31 gives
            // videoMillisec of at least 31000 in the video test, while +0 triggers the recapture
            // message.
            return run.Do("set clock +" + seconds, "tap btn_Continue_Camera", "wait 0.5");
        }

        /// <summary>
        /// Leaves the phone on Fa_AgentCapture with its countdown running, after a 31-second video
        /// and the thank-you screen.
        /// </summary>
        static string ToAgentCapture(AppRun run)
        {
            ToVideo(run);
            Record(run, Face, 31);
            run.Do("button Next");
            // Fa_AgentCapture's timeout starts from the thank-you countdown, which is set at its first tick.
            run.Until("coundownLbl TextView \"29");
            return run.Do("tap btncontinue");
        }

        [Fact]
        public void CustomerPhotosPassTheFaceCheckAndAreKept()
        {
            using var run = new AppRun();
            Start(run, "E100000005", "9876500005", "1980-10-10", "agent002651", "pass2651");
            Until(run, "ImageCameraPreview");
            var s = Capture(run, Face);
            Assert.Contains("-- dialog AlertDialog \"Capture image.\" (DialogCamaraPreview)", s);
            Assert.Contains("imgCameraPreview ImageView image=bitmap 400x400", s);
            Assert.Contains("fragment ImageCameraPreview in mainFragment", run.Do("button NO"));
            Capture(run, Face);
            run.Do("button YES");
            // The record reference is taken after the first photo. The later asserts on propimge3
            // and the propimg2 fields read from this same object, so they pass only if the app
            // fills in the object it already holds.
            var record = CommonVariables.UploadResult;
            Assert.StartsWith("iVBOR", record.propimge1);
            Assert.Equal("19.076,72.8777", record.propimg1geocord);
            Assert.NotEmpty(record.propimg1dttmdev);
            // The second photo screen is reached with Fr_PolicySum still listed in fl_maincontent.
            s = Until(run, "ImageCameraPreview");
            Assert.Contains("fragment Fr_PolicySum in fl_maincontent", s);
            Capture(run, Face);
            run.Do("button YES");
            Assert.Contains("fragment Disclaimer", run.Do("wait 0.3"));
            Assert.StartsWith("iVBOR", record.propimge3);
            Assert.NotEmpty(record.propimg2dttmdev);
            Assert.NotEmpty(record.propimg2geotagaddr);
        }

        [Fact]
        public void FaceCheckRetakes()
        {
            using var run = new AppRun();
            Start(run);
            Until(run, "ImageCameraPreview");
            var s = Capture(run, Picture());
            Assert.Contains("-- dialog AlertDialog \"Face not detected\"", s);
            run.Do("button Close");
            s = Capture(run, Picture((5, 5, 30), (60, 60, 30)));
            Assert.Contains("\"More than a single face detected in the photo\"", s);
            run.Do("button Close");
            // A single 25-pixel square raises no dialog and leaves the capture button showing. By
            // contrast, Face opens the preview dialog, as the last line checks.
            s = Capture(run, Picture((40, 40, 25)));
            Assert.DoesNotContain("-- dialog", s);
            Assert.Contains("btnCapture Button", s);
            // A picture that cannot be decoded (a cut-off JPEG) is told and can be taken again.
            string cut = Path.Combine(Path.GetTempPath(), "pcvc-cut-" + Guid.NewGuid().ToString("N") + ".jpg");
            File.WriteAllBytes(cut, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 0x10, 0x4A, 0x46, 0x49, 0x46, 0 });
            Assert.Contains("-- dialog AlertDialog \"Photo not taken\"", Capture(run, cut));
            run.Do("button Close");
            Assert.Contains("DialogCamaraPreview", Capture(run, Face));
        }

        [Fact]
        public void VideoIsRecordedReplayedAndKept()
        {
            using var run = new AppRun();
            var s = ToVideo(run);
            Assert.Contains("btn_Continue_Camera Button \"YES\" disabled", s);
            Assert.Contains("tv_samp TextView \"90\"", s);
            s = Record(run, Face, 31);
            Assert.Contains("-- dialog AlertDialog \"Capture Video\"", s);
            s = run.Do("button Replay");
            Assert.Contains("btn_Continue_Camera Button \"YES\" disabled", s);
            s = run.Do("set clock +40", "wait 0.3");
            Assert.Contains("btn_Continue_Camera Button \"YES\"\n", s);
            run.Do("tap btn_Continue_Camera");
            s = run.Do("button Next");
            Assert.Contains("fragment TM_Thankyou in relativeLayoutcontainer", s);
            Assert.True(CommonVariables.UploadResult.videoMillisec >= 31000);
            Assert.NotEmpty(CommonVariables.UploadResult.propimge2);
            // Leaving the thank-you screen by Logout ends its countdown: no tick runs on the closed screen.
            run.Do("wait 1.2", "tap showpopup", "menu Logout");
            s = run.Do("button Yes", "wait 1.5");
            Assert.Contains("== LoginActivity", s);
            Assert.DoesNotContain("OnTimedEvent", s);
        }

        [Fact]
        public void LeavingByTheMenuEndsTheThankYouAndAgentPhotoCountdowns()
        {
            // The screen's countdown is nearly out when the Dashboard is chosen; the screen goes, and no disagreement follows.
            static string ToDashboard(AppRun run, string screen)
            {
                Countdown(screen, 2);
                run.Do("tap showpopup", "menu Dashboard");
                // The 2.5 s wait runs past the 2 s countdown set above, so a timer left running
                // would have fired and shown the disagreement screen.
                var s = run.Do("button Ok", "wait 2.5");
                Assert.DoesNotContain(screen, s);
                Assert.DoesNotContain("TM_DisagreeScr", s);
                return s;
            }
            using (var run = new AppRun())
            {
                ToVideo(run);
                Record(run, Face, 31);
                run.Do("button Next");
                run.Until("btncontinue Button \"Continue\"\n");
                Assert.Contains("fragment DispositionListAct in fl_maincontent", ToDashboard(run, "TM_Thankyou"));
            }
            using (var run = new AppRun())
            {
                ToAgentCapture(run);
                Assert.DoesNotContain("OnTimedEvent", ToDashboard(run, "Fa_AgentCapture"));
                // Leaving the agent-photo screen this way writes no upload for the proposal.
                Assert.False(File.Exists(Path.Combine(run.ServerData, "uploads", "0001_E100000001.json")));
            }
        }

        [Fact]
        public void DisclaimerAndThankYouUnlockWhenTheirClipIsMissing()
        {
            using var run = new AppRun();
            Start(run);
            var mp3 = Path.Combine(run.ServerData, "..", "phone", "files", "Mp3");
            File.Delete(Path.Combine(mp3, "en_s06.mp3"));
            File.Delete(Path.Combine(mp3, "en_s08.mp3"));
            Until(run, "ImageCameraPreview");
            Capture(run, Face);
            run.Do("button YES");
            Until(run, "CameraPreview");
            Record(run, Face, 31);
            var s = run.Do("button Next", "wait 0.3");
            Assert.Contains("btncontinue Button \"Continue\"\n", s);
            Assert.Contains("fragment Fa_AgentCapture", run.Do("tap btncontinue"));
        }

        [Fact]
        public void ThankYouAgentPhotoAndUpload()
        {
            using var run = new AppRun();
            ToVideo(run);
            Record(run, Face, 31);
            var s = run.Do("button Next", "wait 1.2");
            Assert.Contains("txtThankYou TextView \"Thank you\"", s);
            // After 1.2 s the label reads 290 to 299 seconds, followed by " Sec".
            Assert.Matches("coundownLbl TextView \"29\\d Sec\"", s);
            s = run.Do("tap btncontinue");
            Assert.Contains("fragment Fa_AgentCapture in content_frame", s);
            Assert.Contains("agentname TextView \"Agent One\"", s);
            Assert.Contains("examagentname TextView \"AGENT1\"", s);
            Assert.Contains("\"Please tick the checkbox for confirmation\"", run.Do("tap btn_ACapture_Layout"));
            s = run.Do("button Close", "check txtPCVCConfirmMsg", "tap btn_ACapture_Layout");
            Assert.Contains("tvPhoto TextView \"Photo of Agent One\"", s);
            // Both answer buttons stay disabled until an agent photo has been taken from
            // imgCameraPreview.
            Assert.Contains("[NO](disabled) [YES](disabled)", s);
            run.Do("tap imgCameraPreview");
            Capture(run, Face);
            s = run.Do("button YES", "wait 0.5");
            Assert.Contains("fragment ExitPCVC", s);
            Assert.Contains("\"Successfully completed\"", s);
            Assert.Equal("completed", (string)run.ServerFile("state.json")["status"]["E100000001"]);
            var upload = run.ServerFile("uploads", "0001_E100000001.json");
            Assert.Equal("1", (string)upload["dispstat"]);
            // The field name is the assert message, so a failure names the empty field.
            foreach (var field in new[] { "propimge1", "propimge2", "agenimge", "agenimgdttmdev", "agenimggeocord", "propimg1geotagaddr" })
                Assert.False(string.IsNullOrEmpty((string)upload[field]), field);
            Assert.Contains("fragment Fr_PolicySearch in fl_maincontent", run.Do("button Exit"));
        }

        [Fact]
        public void ComboCompletedAndUploaded()
        {
            using var run = new AppRun();
            Start(run, "EAS1000001", "9876500006", "1988-3-25");
            Until(run, "ImageCameraPreview");
            Capture(run, Face);
            run.Do("button YES");
            var s = Until(run, "ImageCameraPreview");
            Assert.Contains("fragment Fr_ComboPolicySum", s);
            Capture(run, Face);
            run.Do("button YES");
            Until(run, "CameraPreview");
            Record(run, Face, 31);
            run.Do("button Next");
            run.Until("btncontinue Button \"Continue\"\n");
            run.Do("tap btncontinue", "check txtPCVCConfirmMsg", "tap btn_ACapture_Layout", "tap imgCameraPreview");
            Capture(run, Face);
            s = run.Do("button YES", "wait 0.5");
            Assert.Contains("fragment ExitPCVC", s);
            Assert.Contains("\"Successfully completed\"", s);
            Assert.Equal("completed", (string)run.ServerFile("state.json")["status"]["EAS1000001"]);
            var upload = run.ServerFile("uploads", "0001_EAS1000001.json");
            Assert.Equal("EAS1000001", (string)upload["comboPlan"]["comboid"]);
            foreach (var field in new[] { "propimge1", "propimge2", "propimge3", "agenimge" })
                Assert.False(string.IsNullOrEmpty((string)upload["uploadResultInfo"][field]), field);
            Assert.Equal("1", (string)upload["uploadResultInfo"]["dispstat"]);
            Assert.Contains("fragment Fr_PolicySearch in fl_maincontent", run.Do("button Exit"));
        }

        [Fact]
        public void WithoutNetworkTheCompletionIsKeptForSync()
        {
            using var run = new AppRun();
            ToAgentCapture(run);
            run.Do("set network 0", "check txtPCVCConfirmMsg", "tap btn_ACapture_Layout", "tap imgCameraPreview");
            Capture(run, Face);
            var s = run.Do("button YES", "wait 0.5");
            Assert.Contains("\"Successfully completed\"", s);
            Assert.False(File.Exists(Path.Combine(run.ServerData, "uploads", "0001_E100000001.json")));
            using (var db = new SQLite.SQLiteConnection(Path.Combine(DeviceState.DataDir, "files", "PCVC.db3")))
                Assert.Equal("YN1", db.ExecuteScalar<string>("select IsComplete || IsSync || (instr(DispositionData, '\"dispstat\":\"1\"') > 0) from OfflineData where ApplNumb = ?", "E100000001"));
            Assert.Contains("fragment Fr_PolicySearch in fl_maincontent", run.Do("button Exit"));
        }

        [Fact]
        public void ShortOrFacelessVideosAndTimeouts()
        {
            using (var run = new AppRun())
            {
                ToVideo(run);
                var s = Record(run, Picture(), 31);
                Assert.Contains("\"Face not detected in video please reshoot again\"", s);
                run.Do("button Close");
                // s still holds the screen from before Close, where the counter shows 90.
                Assert.Contains("tv_samp TextView \"90\"", s);
                s = Record(run, Face, 0);
                Assert.Contains("\"Please recaptured the video.\"", s);
                Assert.Contains("btn_Continue_Camera Button \"YES\" disabled", s);
                run.Do("button Close");
                Record(run, Face, 31);
                run.Do("button Next");
                Countdown("TM_Thankyou", 1);
                Assert.Contains("fragment TM_DisagreeScr", run.Do("wait 1.5"));
            }
            using (var run = new AppRun())
            {
                ToAgentCapture(run);
                Countdown("Fa_AgentCapture", 1);
                var s = run.Do("wait 2");
                Assert.Contains("fragment TM_DisagreeScr in content_frame", s);
                var upload = run.ServerFile("uploads", "0001_E100000001.json");
                // A timeout uploads dispstat "0", with the screen it ran out on given as the
                // disposition.
                Assert.Equal("0", (string)upload["dispstat"]);
                Assert.Equal("Agent Capture Screen", (string)upload["disposition"]);
            }
        }
    }
}
