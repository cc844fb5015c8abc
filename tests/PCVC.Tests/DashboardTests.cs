/*
 * Tests the dashboard through AppRun. Dashboard logs in and opens the Dashboard menu, and Get
 * types an application number into the search box and taps download. Completed builds on these: it
 * downloads E100000001, resumes it offline and stores its result through the app's offline upload
 * call, then returns to the dashboard with the network back on. Tests edit the fake server's JSON
 * files under ServerData to cause edge cases, and read state.json and the uploads folder to check
 * the server side.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PCVC.Tests
{
    /// <summary>The dashboard: offline download, list and resume, upload of pending results, re-sync.</summary>
    public class DashboardTests
    {
        /// <summary>
        /// Rows are addressed as "item &lt;list&gt; &lt;index&gt; &lt;view id&gt;", for example
        /// "item incomplete_PCVC_listView_1 0 completestat".
        /// </summary>
        const string List = "incomplete_PCVC_listView_1";

        static AppRun Dashboard()
        {
            var run = new AppRun();
            run.ToSearch();
            // Ok is sent right after the Dashboard menu item, to dismiss the prompt it opens.
            run.Do("tap showpopup", "menu Dashboard", "button Ok");
            return run;
        }

        static string Get(AppRun run, string number) => run.Do("type txt_search " + number, "tap btnDownload");

        /// <summary>Downloads E100000001, resumes it offline and stores its result through the app's offline upload path, back on the dashboard.</summary>
        static AppRun Completed()
        {
            var run = Dashboard();
            Get(run, "E100000001");
            // The network is cut after tapping the row, so the resumed verification and Fetch run
            // offline.
            run.Do("item " + List + " 0 appltxt", "set network 0");
            run.Fetch("E100000001", "9876500001", "1985-8-15");
            // Top is a non-public static property of Phone, hence the NonPublic | Static lookup.
            var top = (Android.App.Activity)typeof(Android.App.Phone).GetProperty("Top", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal("success", Android.App.Phone.Invoke(() =>
            {
                PCVCClientApp.CommonFunctions.propdetail(top);
                // propdetail runs before CallUpload on the phone's Invoke, and Result waits for
                // the upload task there. With the network off, the expected "success" is the
                // locally stored result.
                return PCVCClientApp.CommonFunctions.CallUpload(top, true).Result;
            }).Status);
            // The network comes back only once the dashboard is showing again, so the row actions
            // in the calling tests can reach the server.
            run.Do("tap showpopup", "menu Dashboard", "button Ok", "set network 1");
            return run;
        }

        [Fact]
        public void DownloadForOfflineListsSingleAndCombo()
        {
            using var run = Dashboard();
            // The back end may send the birth dates with a time part.
            foreach (var file in new[] { "proposals.json", "combos.json" })
            {
                string path = Path.Combine(run.ServerData, file);
                // Both birth years used by the proposals get a " 00:00:00" suffix, so the download
                // must accept that form.
                File.WriteAllText(path, File.ReadAllText(path).Replace("/1985\"", "/1985 00:00:00\"").Replace("/1988\"", "/1988 00:00:00\""));
            }
            Get(run, "E100000001");
            var screen = Get(run, "EAS1000001");
            Assert.Contains("fragment DispositionListAct in fl_maincontent", screen);
            // A row reads "[index] number | status | yyyy-mm-dd".
            Assert.Matches(@"\[\d\] EAS1000001 \| Incomplete \| \d{4}-\d\d-\d\d", screen);
            Assert.Matches(@"\[\d\] E100000001 \| Incomplete \| \d{4}-\d\d-\d\d", screen);
            var status = run.ServerFile("state.json")["status"];
            Assert.Equal("downloaded", (string)status["E100000001"]);
            Assert.Equal("downloaded", (string)status["EAS1000001"]);
            screen = run.Do("tap imgHome");
            Assert.Contains("fragment Fr_PolicySearch in fl_maincontent", screen);
            Assert.DoesNotContain("DispositionListAct", screen);
        }

        [Fact]
        public void ResumeRunsTheVerificationOfflineWithTheStoredOtp()
        {
            using var run = Dashboard();
            Get(run, "E100000001");
            // Tapping the row's appltxt opens the policy search with the number filled in, and the
            // rest of the verification runs with the network off.
            var screen = run.Do("item " + List + " 0 appltxt", "set network 0");
            Assert.Contains("fragment Fr_PolicySearch in fl_maincontent", screen);
            Assert.Contains("txtAgentNO EditText \"E100000001\"", screen);
            screen = run.Do("type txtMobileNo 9876500001", "tap calicon", "date 1985-8-15", "tap btnProceed");
            Assert.Contains("I confirm that I am,Ravi Kumar", screen);
            // run.Otp supplies the code for the mobile number, and TM_Communication is the first
            // screen after verification.
            screen = run.Do("check PraopNameConfirmMsg", "tap btnsearch", "type txtotp " + run.Otp("9876500001"), "tap btnOTPCancel");
            Assert.Contains("fragment TM_Communication", screen);
        }

        [Fact]
        public void CompletedRowUploadsFromItsStatusIcon()
        {
            using var run = Completed();
            var screen = run.Do("item " + List + " 0 completestat");
            Assert.Contains("dialog AlertDialog \"Uploaded successfully\"", screen);
            // Exactly one file for E100000001 lands in uploads.
            Assert.Single(Directory.GetFiles(Path.Combine(run.ServerData, "uploads"), "*E100000001.json"));
            screen = run.Do("button ok");
            Assert.Matches(@"\[0\] E100000001 \| Completed \|", screen);
            Assert.Contains("Application already Completed.", Get(run, "E100000001"));
        }

        [Fact]
        public void ReSyncPutsFlaggedRowsBackToUnsynced()
        {
            using var run = Completed();
            // Uploads the completed row first, so that re-sync has a synced row to reset.
            run.Do("item " + List + " 0 completestat", "button ok");
            var screen = run.Do("tap btnDownload_ReSync");
            Assert.Matches(@"\[0\] E100000001 \| Incomplete \|", screen);
            Assert.Contains("Application already Downloaded.", Get(run, "E100000001"));
        }

        [Fact]
        public void RefusalsAndFailuresShowTheirMessages()
        {
            using var run = Completed();
            Assert.Contains("Application already Downloaded.", Get(run, "E100000001"));
            Assert.Contains("Invalid application number", run.Do("button Close", "type txt_search E999999999", "tap btnDownload"));
            string proposals = Path.Combine(run.ServerData, "proposals.json"), users = Path.Combine(run.ServerData, "users.json");
            var rows = JArray.Parse(File.ReadAllText(proposals));
            // Clones the first proposal as E100000006 through E100000009 and then removes that
            // first proposal, E100000001. The completed row therefore points at a number the
            // server no longer knows.
            for (int i = 6; i <= 9; i++) { var p = (JObject)rows[0].DeepClone(); p["appnum"] = "E10000000" + i; rows.Add(p); }
            rows.RemoveAt(0);
            File.WriteAllText(proposals, rows.ToString());
            Assert.Contains("Unknown application number", run.Do("button Close", "item " + List + " 0 completestat"));
            run.Do("button Close");
            foreach (var n in new[] { "E100000002", "E100000003", "E100000004", "E100000005", "EAS1000001", "E100000006", "E100000007", "E100000008", "E100000009" })
                Get(run, n);
            // Counts dump lines that start with whitespace and "[n] ". The ten are E100000001 plus
            // the nine downloaded above, so the eleventh download is refused.
            Assert.Equal(10, System.Text.RegularExpressions.Regex.Matches(run.Do("screen"), @"\n\s+\[\d+\] ").Count);
            Assert.Contains("You can download max. 10 Applications", Get(run, "E100000010"));
            run.Do("button Close");
            // An empty user array and then a non-JSON file give two different messages, and the
            // last check is made with the network off.
            File.WriteAllText(users, "[]");
            Assert.Contains("Invalid user", run.Do("tap btnDownload_ReSync"));
            File.WriteAllText(users, "not json");
            Assert.Contains("Please try again later.", run.Do("button Close", "tap btnDownload_ReSync"));
            Assert.Contains("Please check the internet connection on your device", run.Do("button Close", "set network 0", "tap btnDownload_ReSync"));
        }
    }
}
