/*
 * Tests the proposal search screen from login to the OTP dialog. It covers fetching single and
 * combo proposals online, searching a proposal stored on the phone, and the refusals along the
 * way. Searching logs in and reaches the search screen. Fetch fills in the application number,
 * mobile and birth date and proceeds, and Start ticks the name confirmation and taps btnsearch.
 * Between steps the tests read or change the phone's SQLite file and the server's data files, so
 * the app's next checks run against those changed rows.
 */
using System.IO;
using System.Linq;
using Android;
using Newtonsoft.Json.Linq;
using SQLite;
using Xunit;

namespace PCVC.Tests
{
    /// <summary>Jobs 7 and 9 up to the first screen: search and fetch a proposal, then Start.</summary>
    public class SearchTests
    {
        /// <summary>
        /// Returns the AppRun without disposing it. Each caller takes ownership through its own
        /// using.
        /// </summary>
        static AppRun Searching(string user = "agent1", string password = "pass1")
        {
            var run = new AppRun();
            run.ToSearch(user, password);
            return run;
        }

        /// <summary>
        /// The phone's database file. Sql and the tests each open it afresh rather than sharing one
        /// connection.
        /// </summary>
        static string PhoneDb => Path.Combine(DeviceState.DataDir, "files", "PCVC.db3");

        /// <summary>
        /// Opens a connection for the one statement and closes it at once, so no connection stays
        /// open while the app goes on.
        /// </summary>
        static void Sql(string sql, params object[] args)
        {
            using var db = new SQLiteConnection(PhoneDb);
            db.Execute(sql, args);
        }

        /// <summary>
        /// Ticks the name confirmation first, because Start without it is refused, as
        /// RefusalsOfSearchAndStart shows.
        /// </summary>
        static string Start(AppRun run) => run.Do("check PraopNameConfirmMsg", "tap btnsearch");

        [Fact]
        public void SingleProposalOnlineIsSavedAndOpensTheOtpScreen()
        {
            using var run = Searching();
            var screen = run.Fetch("E100000001", "9876500001", "1985-8-15");
            Assert.Contains("txtappno TextView \"Ravi Kumar\"", screen);
            Assert.Contains("PraopNameConfirmMsgtxt TextView \"I confirm that I am,Ravi Kumar\"", screen);
            Assert.DoesNotContain("PraopNameConfirmMsg CheckBox [ ] \"\" disabled", screen);
            using (var db = new SQLiteConnection(PhoneDb))
            {
                Assert.Equal("9876500001", db.ExecuteScalar<string>("select Mobileno from PropData where ApplicationNumber=?", "E100000001"));
                // A proposal fetched online is stored with IsDownloaded set to N.
                Assert.Equal("N", db.ExecuteScalar<string>("select IsDownloaded from OfflineData where ApplNumb=?", "E100000001"));
            }
            screen = Start(run);
            Assert.Contains("-- dialog AlertDialog \"OTP.\" (DialogFrragmentOtp)", screen);
            Assert.Contains("OTP has been sent to 9876500001", screen);
            // The OTP read back for the mobile must be exactly six digits.
            Assert.Matches("^[0-9]{6}$", run.Otp("9876500001"));
        }

        [Fact]
        public void ComboOnlineIsSavedWithItsPlansAndStarts()
        {
            using var run = Searching();
            var screen = run.Fetch("EAS1000001", "9876500006", "1988-3-25");
            Assert.Contains("txtappno TextView \"Meena Rao\"", screen);
            using (var db = new SQLiteConnection(PhoneDb))
            {
                // A combo is stored with its plan numbers in appldetails, and both plan numbers
                // must appear there.
                string plans = db.ExecuteScalar<string>("select appldetails from ComboPropData where comboid=?", "EAS1000001");
                Assert.Contains("E200000001", plans);
                Assert.Contains("E200000002", plans);
            }
            screen = Start(run);
            Assert.Contains("OTP has been sent to 9876500006", screen);
            Assert.NotNull(run.Otp("9876500006"));
        }

        [Fact]
        public void StoredProposalIsCheckedLocallyAndStartsOffline()
        {
            using var run = Searching();
            // Downloading E100000004 from the Dashboard lists it on the phone. Its OTP code is
            // kept to compare with the one shown after the offline start.
            var screen = run.Do("tap showpopup", "menu Dashboard", "button Ok", "type txt_search E100000004", "tap btnDownload", "wait 1");
            Assert.Contains("E100000004 |", screen);
            string refno = run.Otp("9876500004");
            run.Do("tap showpopup", "menu Logout", "button Yes", "wait 2");
            // After logout and a new login, the app opens the search fragment directly instead of
            // the download screen.
            Assert.Contains("fragment Fr_PolicySearch in fl_maincontent", run.Login());

            // The stored mobile is checked first and the birth date next, so a wrong mobile fails
            // before the date is looked at.
            Assert.Contains("Please enter valid mobile number.", run.Fetch("E100000004", "9876500001", "1960-1-5"));
            Assert.Contains("Please select valid date of birth.", run.Do("button Close", "type txtMobileNo 9876500004", "tap calicon", "date 1960-1-6", "tap btnProceed"));
            run.Do("button Close", "tap calicon", "date 1960-1-5");
            // IsComplete Y with IsSync Y gives "already Completed". With IsSync N, and then with
            // the row under another UserCode, the search gives "already Downloaded".
            Sql("update OfflineData set IsComplete='Y', IsSync='Y' where ApplNumb='E100000004'");
            Assert.Contains("Application already Completed.", run.Do("tap btnProceed"));
            Sql("update OfflineData set IsSync='N' where ApplNumb='E100000004'");
            Assert.Contains("Application already Downloaded.", run.Do("button Close", "tap btnProceed"));
            Sql("update OfflineData set IsComplete='N', UserCode='002651' where ApplNumb='E100000004'");
            Assert.Contains("Application already Downloaded.", run.Do("button Close", "tap btnProceed"));
            Sql("update OfflineData set UserCode='AGENT1' where ApplNumb='E100000004'");

            // With UserCode set to AGENT1, the logged-in user in upper case, Proceed opens the
            // stored proposal.
            screen = run.Do("button Close", "tap btnProceed");
            Assert.Contains("txtappno TextView \"Lakshmi Iyer\"", screen);
            screen = Start(run);
            Assert.Contains("OTP has been sent to 9876500004", screen);
            // The offline start shows the same OTP code that the download produced.
            Assert.Equal(refno, run.Otp("9876500004"));
        }

        [Fact]
        public void StoredComboWithoutPlansIsRefusedWithoutACrash()
        {
            using var run = Searching();
            // Emptying the first combo's plan list on the server before the download makes the
            // later search refuse that combo with a message, without a crash and without a
            // progress dialog left open.
            string combos = Path.Combine(run.ServerData, "combos.json");
            var rows = JArray.Parse(File.ReadAllText(combos));
            rows[0]["appldetails"] = new JArray();
            File.WriteAllText(combos, rows.ToString());
            run.Do("tap showpopup", "menu Dashboard", "button Ok", "type txt_search EAS1000001", "tap btnDownload", "tap imgHome");
            var screen = run.Fetch("EAS1000001", "9876500006", "1988-3-25");
            Assert.DoesNotContain("crash:", screen);
            Assert.Contains("Unable to process your request. Please try again", screen);
            Assert.DoesNotContain("-- dialog ProgressDialog", screen);
        }

        [Fact]
        public void StartWalksToTheFirstScreenOfTheProduct()
        {
            using var run = Searching("agent002651", "pass2651");
            Assert.Contains("txtappno TextView \"Anita Sharma\"", run.Fetch("E100000002", "9876500002", "1990-3-2"));
            var screen = Start(run);
            Assert.Contains("fragment DialogFrragmentOtp", screen);
            Assert.Contains("OTP has been sent to 9876500002", screen);
            Assert.NotNull(run.Otp("9876500002"));
        }

        [Fact]
        public void RefusalsOfSearchAndStart()
        {
            using var run = Searching();
            // An empty form raises one alert per field, three in all, which is why three Close
            // presses follow.
            var screen = run.Do("tap btnProceed");
            Assert.Contains("Please enter Application number.", screen);
            Assert.Contains("Please enter mobile number.", screen);
            Assert.Contains("Please select date of birth.", screen);
            run.Do("button Close", "button Close", "button Close");
            // An 11-character application number and a 5-digit mobile fail their length checks,
            // and the empty birth date again makes three alerts.
            screen = run.Do("type txtAgentNO X1234567890", "type txtMobileNo 98765", "tap btnProceed");
            Assert.Contains("Please enter valid 10 character Application number.", screen);
            Assert.Contains("Please enter valid 10 digit mobile number.", screen);
            run.Do("button Close", "button Close", "button Close");
            Assert.Contains("Invalid application number", run.Fetch("E100000099", "9876500001", "1985-8-15"));
            Assert.Contains("Mobile number or date of birth does not match our records", run.Do("button Close", "type txtAgentNO E100000001", "type txtMobileNo 9876500002", "tap btnProceed"));
            // With the number and mobile corrected, Proceed uses the birth date from the earlier
            // Fetch and finds the proposal, but Start without the checkbox is refused.
            screen = run.Do("button Close", "type txtMobileNo 9876500001", "tap btnProceed", "tap btnsearch");
            Assert.Contains("Please tick the checkbox for confirmation", screen);

            Assert.Contains("Headphones are not allowed during the PCVC process", run.Do("button Close", "check PraopNameConfirmMsg", "set headset 1", "tap btnsearch"));
            // GPS off from the shade pauses and resumes the screen: the app's alert shows and Start does not go on
            Assert.Contains("Please enable GPS / Location services on your device", run.Do("button Close", "set headset 0", "set gps 0"));
            run.Do("button Close");
            // Once that alert is closed, Start does nothing and shows no dialog at all.
            Assert.DoesNotContain("-- dialog", run.Do("tap btnsearch"));
            run.Do("set gps 1");
            Assert.Contains("Please check the internet connection on your device", run.Do("set network 0", "tap btnsearch"));
            run.Do("button Close", "set network 1");

            // Moving one MP3 file away makes Start report missing language components and open the
            // download fragment. The file is moved back afterwards.
            string mp3 = Directory.GetFiles(Path.Combine(DeviceState.DataDir, "files", "Mp3")).First();
            File.Move(mp3, mp3 + ".away");
            screen = run.Do("tap btnsearch");
            Assert.Contains("Some of the language component missing, please re-download.", screen);
            Assert.Contains("fragment RESTDemo in RestDemoframeLayout", screen);
            File.Move(mp3 + ".away", mp3);

            string languages = Path.Combine(run.ServerData, "languages.json");
            // Moving the date in the server's languages file forward makes the server's components
            // newer than the stored ones, so Start asks for a new download instead of opening the
            // OTP dialog.
            File.WriteAllText(languages, File.ReadAllText(languages).Replace("01/15/2024", "01/15/2099"));
            screen = run.Do("button Close", "tap btnsearch");
            Assert.Contains("New language components are available on server. kindly download the latest language data.", screen);
            Assert.DoesNotContain("fragment DialogFrragmentOtp", screen);
            // the error log was posted (without waiting for its answer) when the audio was missing
            Assert.Contains(Path.GetFileName(mp3), File.ReadAllText(Path.Combine(run.ServerData, "state.json")));
        }
    }
}
