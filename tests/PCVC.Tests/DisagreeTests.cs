/*
 * Drives the app through AppRun text commands to a Disagree on a narrated screen and checks the
 * disagreement record that results. On line the record lands as a single JSON file under the
 * server's uploads folder and state.json marks the policy disputed; off line it stays in the
 * phone's OfflineData table and no uploads folder appears. Disagree polls the screen until an
 * enabled Disagree button shows and taps it by the id the regex captured, and AssertRecord
 * compares seven record fields as one array so a mismatch shows them all at once. The constructor
 * changes MediaPlayer.ClipDuration for each test and Dispose puts back the value saved before it
 * ran.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SQLite;
using Xunit;

namespace PCVC.Tests
{
    /// <summary>Job 12: a Disagree leads to TM_DisagreeScr, whose record is uploaded (or kept offline).</summary>
    public class DisagreeTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the value from before
        /// the constructor changed it; xUnit makes a new instance per test, so each test saves and
        /// restores its own copy.
        /// </summary>
        readonly int clip = Android.Media.MediaPlayer.ClipDuration;

        public DisagreeTests() => Android.Media.MediaPlayer.ClipDuration = 100;

        public void Dispose()
        {
            Android.Media.MediaPlayer.ClipDuration = clip;
        }

        /// <summary>Waits for the narration to end and taps the enabled Disagree button of the screen.</summary>
        static string Disagree(AppRun run)
        {
            // Up to 30 polls of one wait each; if the button never appears, the exception fails
            // the test instead of tapping nothing.
            for (int i = 0; i < 30; i++)
            {
                // The pattern needs exactly two leading spaces, a one-word id and the Disagree
                // text ending the line; a disabled button line has a word after the quote, so it
                // does not match and the loop keeps waiting.
                var button = Regex.Match(run.Do("wait 1"), "^  (\\w+) Button \"Disagree\"$", RegexOptions.Multiline);
                // Groups[1] is the captured id, so the tap goes to whatever id the screen gave the
                // button.
                if (button.Success) return run.Do("tap " + button.Groups[1].Value);
            }
            throw new Exception("no Disagree button was enabled");
        }

        /// <summary>
        /// Single throws unless the uploads folder holds exactly one file, so no upload or a second
        /// one fails the test; a missing folder makes GetFiles throw.
        /// </summary>
        static JObject Upload(AppRun run) =>
            JObject.Parse(File.ReadAllText(Directory.GetFiles(Path.Combine(run.ServerData, "uploads")).Single()));

        /// <summary>
        /// Yields null when state.json has no status object or no entry for the number.
        /// </summary>
        static string Status(AppRun run, string no) =>
            (string)run.ServerFile("state.json")["status"]?[no];

        static void AssertRecord(JObject record, string disposition, string reason, string category, string description, string scale, string comment)
        {
            // The keys are listed in the same order as the expected values, so the third expected
            // value is compared with dispositionfailedresion and the fifth with discription;
            // dispstat must be "0" in every record checked here.
            Assert.Equal(new[] { disposition, "0", reason, category, description, scale, comment },
                new[] { "disposition", "dispstat", "dispositionfailedresion", "category", "discription", "scale", "cmnt" }.Select(k => (string)record[k]));
        }

        [Fact]
        public void DisagreeOnTheCommunicationScreenUploadsADisputedRecord()
        {
            using var run = new AppRun();
            run.ToSearch();
            run.Verify("E100000001", "9876500001", "1985-8-15");
            var screen = Disagree(run);
            Assert.Contains("fragment TM_DisagreeScr", screen);
            Assert.Contains("items: --Select-- | Agent related | Customer related | Policy related", screen);
            // Each list is filled from the choice above it: the disposition decides the categories
            // offered.
            Assert.Contains("items: --Select-- | Complaint | Query", run.Do("pick ddldispos Customer related"));
            // Agent 000111 gets the general list, without row 39.
            Assert.Contains("items: --Select-- | Customer did not apply for this policy | Customer details are wrong\n", run.Do("pick ddlcat Complaint"));
            // Picking a description fills the scale text view, here with Major.
            Assert.Contains("txt_disagreeMultiline TextView \"Major\"", run.Do("pick ddldesc Customer details are wrong"));
            // Upload leaves the disagreement fragment and returns to the search screen in
            // fl_maincontent.
            screen = run.Do("type txt_pcvc_shortfall wrong address", "tap btnupload", "wait 1");
            Assert.Contains("fragment Fr_PolicySearch in fl_maincontent", screen);
            Assert.DoesNotContain("TM_DisagreeScr", screen);
            // TM_Communication sets ScreenID 4, which the disagreement screen files under the policy detail.
            AssertRecord(Upload(run), "Verify Policy Detail", "Customer related", "Complaint", "Customer details are wrong", "Major", "wrong address");
            // Upload reads the file again; applnumb must carry the number used at verification.
            Assert.Equal("E100000001", (string)Upload(run)["applnumb"]);
            Assert.Equal("disputed", Status(run, "E100000001"));
        }

        [Fact]
        public void OnAPolicyScreenTheListsCascadeAndEachMissingChoiceIsAsked()
        {
            using var run = new AppRun();
            // The picture is written into the parent of the server data folder, not inside it.
            string face = Path.Combine(Path.GetDirectoryName(run.ServerData), "face.png");
            using (var picture = new Image<Rgb24>(32, 32))
            {
                // A diagonal on a 32x32 image: green runs 0, 8, … 248 along x, which stays in byte
                // range since 31 × 8 = 248.
                for (int x = 0; x < 32; x++) picture[x, x] = new Rgb24(200, (byte)(x * 8), 10);
                picture.SaveAsPng(face);
            }
            run.ToSearch("agent002651", "pass2651");
            run.Verify("E100000002", "9876500002", "1990-3-2");
            // Polls up to 30 times for the enabled Agree line (the disabled form ends in
            // "disabled", not a newline); the loop has no failure of its own, so a missing button
            // fails the next steps.
            for (int i = 0; i < 30 && !run.Do("wait 1").Contains("btn_agree Button \"Agree\"\n"); i++) { }
            // Ticks the declaration, agrees, then takes the photo and confirms it, which leads on
            // to a policy screen.
            run.Do("check checkBoxdisclaration", "tap btn_agree", "set camera-picture " + face, "tap btnCapture", "button YES");
            // The pattern wants an M_P or T_P fragment line followed, after any number of lines,
            // by the disagreement fragment.
            Assert.Matches("fragment (M|T)_P\\w+ in \\w+\n(.*\n)*fragment TM_DisagreeScr", Disagree(run));
            // Each missing choice is asked in turn, disposition, category, then description; each
            // alert is closed with Ok before the next pick.
            Assert.Contains("Please select  Disposition option.", run.Do("tap btnupload"));
            Assert.Contains("Please select  Category  option.", run.Do("button Ok", "pick ddldispos Customer related", "tap btnupload"));
            var screen = run.Do("button Ok", "pick ddlcat Complaint");
            // Agent 002651 gets the TORRELIA list, row 39 included.
            Assert.Contains("items: --Select-- | Customer did not apply for this policy | Customer details are wrong | Disagree to share personal Information", screen);
            Assert.Contains("Please select  Description  option.", run.Do("tap btnupload"));
            Assert.Contains("txt_disagreeMultiline TextView \"Critical\"", run.Do("button Ok", "pick ddldesc Disagree to share personal Information"));
            // Another disposition drops the description and its scale.
            screen = run.Do("pick ddldispos Agent related");
            Assert.Contains("ddldesc Spinner selected=-1 null", screen);
            Assert.Contains("txt_disagreeMultiline TextView \"\"", screen);
            Assert.Contains("Agent did not explain the policy", run.Do("pick ddlcat Complaint"));
            screen = run.Do("pick ddldesc Agent did not explain the policy", "tap btnupload", "wait 1");
            Assert.Contains("fragment Fr_PolicySearch in fl_maincontent", screen);
            // The comment field is empty because nothing was typed into txt_pcvc_shortfall in this
            // test.
            AssertRecord(Upload(run), "Verify Policy Detail", "Agent related", "Complaint", "Agent did not explain the policy", "Major", "");
            Assert.Equal("disputed", Status(run, "E100000002"));
        }

        [Fact]
        public void OfflineTheRecordIsKeptCompleteAndNotSynced()
        {
            using var run = new AppRun();
            run.ToSearch();
            // The proposal is downloaded from the dashboard while the network is still on, so it
            // can be verified later without one.
            run.Do("tap showpopup", "menu Dashboard", "button Ok", "type txt_search E100000001", "tap btnDownload", "wait 1");
            // Network off, then logout and login again, so the whole verification below runs off
            // line.
            run.Do("set network 0", "tap showpopup", "menu Logout", "button Yes", "wait 1");
            run.Login();
            run.Verify("E100000001", "9876500001", "1985-8-15");
            Disagree(run);
            run.Do("pick ddldispos Policy related", "pick ddlcat Query", "pick ddldesc Customer wants to know the benefits");
            Assert.Contains("fragment Fr_PolicySearch in fl_maincontent", run.Do("tap btnupload", "wait 1"));
            // Not even the uploads folder was created on the server.
            Assert.False(Directory.Exists(Path.Combine(run.ServerData, "uploads")));
            // The phone database is searched for below the phone folder beside the server data;
            // Single needs exactly one PCVC.db3 there.
            string db = Directory.GetFiles(Path.Combine(Path.GetDirectoryName(run.ServerData), "phone"), "PCVC.db3", SearchOption.AllDirectories).Single();
            using var conn = new SQLiteConnection(db);
            var row = conn.Query<OfflineRow>("select IsComplete, IsSync, DispositionData from OfflineData where ApplNumb = ?", "E100000001").Single();
            // IsComplete Y with IsSync N: the record is finished but has not been sent.
            Assert.Equal(("Y", "N"), (row.IsComplete, row.IsSync));
            AssertRecord(JObject.Parse(row.DispositionData), "Verify Policy Detail", "Policy related", "Query", "Customer wants to know the benefits", "Minor", "");
        }

        /// <summary>
        /// Row type for the query above: SQLite fills these properties from the selected columns by
        /// name.
        /// </summary>
        public class OfflineRow
        {
            public string IsComplete { get; set; }
            public string IsSync { get; set; }
            public string DispositionData { get; set; }
        }
    }
}
