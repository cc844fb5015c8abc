/*
 * Walks each product group's narrated screens after verification by sending AppRun commands and
 * matching lines in the screen text they return. Until polls every 0.2 s up to 75 times, and Agree
 * uses it to wait for the enabled button line, the one ending in a newline rather than "
 * disabled". The static constructor sets MediaPlayer.ClipDuration to 900 once for the class; one
 * test raises it and puts 900 back in a finally. Several tests delete or rename clips in the
 * phone's Mp3 folder after verification has started and check that screens still unlock and replay
 * without a crash, and UsageLogs counts rows the app logged in the phone's database.
 */
using System;
using System.IO;
using System.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SQLite;
using Xunit;

namespace PCVC.Tests
{
    /// <summary>The narrated verification flow: each product group's screens after Start, the OTP step and the narration controls.</summary>
    public class FlowTests
    {
        /// <summary>
        /// Used after a pause, and with ClipDuration raised to 2000, to show that Agree is still
        /// disabled once this wait has passed.
        /// </summary>
        const string Clip = "wait 1.1";

        /// <summary>Waits (up to 15 s) until the screen shows the text, e.g. a narration has ended.</summary>
        static string Until(AppRun run, string text)
        {
            string screen = "";
            // The screen starts empty so at least one wait always runs; 75 waits of 0.2 give the
            // 15 s.
            for (int i = 0; i < 75 && !screen.Contains(text); i++) screen = run.Do("wait 0.2");
            // The failure message carries the last screen so a miss shows what was there.
            Assert.True(screen.Contains(text), text + " not in:\n" + screen);
            return screen;
        }

        /// <summary>Taps an Agree button once the narration has enabled it.</summary>
        static string Agree(AppRun run, string id)
        {
            // Needs the newline right after "Agree", which the disabled form lacks, so the tap
            // only comes once the button is enabled.
            Until(run, id + " Button \"Agree\"\n");
            return run.Do("tap " + id);
        }

        /// <summary>
        /// Runs once before the first test of the class; NarrationPausesPlaysReplaysAndGuardsAgree
        /// raises it for a while and sets 900 back.
        /// </summary>
        static FlowTests() => Android.Media.MediaPlayer.ClipDuration = 900;

        /// <summary>Logs in, downloads English, fetches the proposal, starts and opens the OTP dialog.</summary>
        static AppRun Started(string no, string mobile, string dob, string user = "agent1", string password = "pass1")
        {
            // The caller owns the run and disposes it; the tests do so through using.
            var run = new AppRun();
            run.ToSearch(user, password);
            run.StartVerification(no, mobile, dob);
            return run;
        }

        /// <summary>Through the OTP dialog with the OTP the server sent: the first narrated screen.</summary>
        static AppRun Verified(out string screen, string no, string mobile, string dob, string user = "agent1", string password = "pass1")
        {
            var run = new AppRun();
            run.ToSearch(user, password);
            screen = run.Verify(no, mobile, dob);
            return run;
        }

        /// <summary>On the photo step: the camera sees a face, the photo is taken and kept.</summary>
        static string Photo(AppRun run)
        {
            // face.png is written into the parent of the server data folder, the same parent as
            // the phone folder.
            string picture = Path.Combine(run.ServerData, "..", "face.png");
            // A light 200×150 image with a dark block over x 70–129 and y 30–119, a 60×90 area.
            using (var image = new Image<Rgba32>(200, 150, new Rgba32(240, 240, 240)))
            {
                for (int x = 70; x < 130; x++)
                    for (int y = 30; y < 120; y++) image[x, y] = new Rgba32(48, 48, 48);
                image.SaveAsPng(picture);
            }
            // Fails at once if the camera preview is not the current screen.
            Assert.Contains("fragment ImageCameraPreview", run.Do("screen"));
            return run.Do("set camera-picture " + picture, "tap btnCapture", "button YES");
        }

        /// <summary>
        /// Opens the phone's PCVC.db3 and counts UsageLogInfo rows with the given action; callers
        /// pass the enum value as its number string.
        /// </summary>
        static int UsageLogs(AppRun run, string action) =>
            new SQLiteConnection(Path.Combine(run.ServerData, "..", "phone", "files", "PCVC.db3"))
                .ExecuteScalar<int>("select count(*) from UsageLogInfo where action = ?", action);

        static void Shows(string screen, string fragment, params string[] lines)
        {
            // The fragment line, always in fl_maincontent, is checked first and then each given
            // line; every failure message carries the full screen.
            foreach (var line in lines.Prepend("fragment " + fragment + " in fl_maincontent")) Assert.True(screen.Contains(line), line + " not in:\n" + screen);
        }

        /// <summary>The disclaimer needs its tick; then Agree goes on to the video step.</summary>
        static void Disclaimer(AppRun run, string screen)
        {
            // Agree is first tapped without the tick and must give an alert containing Please;
            // after Close and the tick, Agree moves on to CameraPreview.
            Shows(screen, "Disclaimer", "btnagreee Button \"Agree\" disabled", "showpopup ImageView disabled", "tv_content_disclaimer TextView \"Declaration (English)");
            Assert.Contains("Please", Agree(run, "btnagreee"));
            Shows(run.Do("button Close", "check checBoxdisclaration", "tap btnagreee"), "CameraPreview");
        }

        [Fact]
        public void TermWalksContactsPolicyDetailsAndDisclaimer()
        {
            using var run = Verified(out var s, "E100000001", "9876500001", "1985-8-15");
            // Term opens on TM_Communication with Agree disabled until its narration ends.
            Shows(s, "TM_Communication", "btn_agree Button \"Agree\" disabled", "tv_email TextView \"E-mail\"", "txt_email TextView \"ravi@example.com\"", "txt_mobno TextView \"9876500001\"");
            Agree(run, "btn_agree");
            s = Photo(run);
            // The photo leads to the first policy screen, which then moves on to M_PDTwoForTermPSP
            // without a tap.
            Shows(s, "M_PolicyDetailOne", "txtPoliname_Type TextView \"Plan name,Plan type\"", "txtpoliname TextView \"Secure Term Plan", "txtpreamt TextView \"Rs. 12000, Yearly\"");
            Shows(Until(run, "fragment M_PDTwoForTermPSP"), "M_PDTwoForTermPSP", "tx_SumAssured TextView \"Sum assured\"", "txSumAssured TextView \"Rs. 5000000\"", "btnagree Button \"Agree\" disabled");
            Disclaimer(run, Agree(run, "btnagree"));
            // Exactly one OTPValidate row is logged for the whole walk.
            Assert.True(UsageLogs(run, ((int)Bralerio.AppServices.Info.PCVCLogEnum.OTPValidate).ToString()) == 1);
        }

        [Fact]
        public void UlipNeedsTheDeclarationTickOnTheContactScreen()
        {
            using var run = Verified(out var s, "E100000002", "9876500002", "1990-3-2", "agent002651", "pass2651");
            // On ULIP the contact screen's Agree without the tick gives the alert and stays on
            // TM_Communication.
            s = Agree(run, "btn_agree");
            Assert.Contains("Please tick the checkbox for confirmation", s);
            Shows(s, "TM_Communication", "txt_Occupation TextView \"Salaried\"", "txt_address TextView \"12 MG Road\"", "tv_proposerIncome TextView \"Proposer income\"");
            // Closing the alert, ticking and agreeing again goes on to the photo step.
            run.Do("button Close", "check checkBoxdisclaration", "tap btn_agree");
            Shows(Photo(run), "M_PolicyDetailOne", "txtpoliname TextView \"Wealth ULIP Plan");
            Shows(Until(run, "fragment M_PDTwoForULIP"), "M_PDTwoForULIP", "sumassuredrewHeading TextView \"Sum assured\"", "txtsumassuredrew TextView \"Rs 500000\"");
            // ULIP's second policy screen uses dbtnagree, not btnagree, for its Agree.
            Disclaimer(run, Agree(run, "dbtnagree"));
        }

        [Fact]
        public void HealthSinglePremiumWalk()
        {
            using var run = Verified(out var s, "E100000003", "9876500003", "1975-11-20");
            Agree(run, "btn_agree");
            // A single premium shows Single as the frequency beside the amount.
            Shows(Photo(run), "M_PolicyDetailOne", "txtpreamt TextView \"Rs. 40000, Single\"");
            Shows(Until(run, "fragment M_PDTwo_HealthSinglePremiumPSP"), "M_PDTwo_HealthSinglePremiumPSP", "sumAss TextView \"Rs. 1000000\"");
            Disclaimer(run, Agree(run, "dbtnagree"));
        }

        [Fact]
        public void ImmediateAnnuityWalk()
        {
            using var run = Verified(out var s, "E100000004", "9876500004", "1960-1-5");
            Agree(run, "btn_agree");
            // Immediate annuity has its own first policy screen in place of M_PolicyDetailOne.
            Shows(Photo(run), "M_PDOne_ImmediateAnnuity", "txtAppNo TextView \"E100000004\"", "txtpreAmt TextView \"Rs. 1000000, Single\"");
            Shows(Until(run, "fragment M_PDTwo_ImmediateAnnuity"), "M_PDTwo_ImmediateAnnuity", "txtBeniOpt TextView \"Annuity option\"", "txtBeniOptVal TextView \"Life annuity\"", "txtBeniAmtVal TextView \"Rs. 60000\"");
            Disclaimer(run, Agree(run, "btnagreee"));
        }

        [Fact]
        public void GeneralWalkShowsPolicySummaryAndSecondPhoto()
        {
            using var run = Verified(out var s, "E100000005", "9876500005", "1980-10-10", "agent002651", "pass2651");
            // The General group opens on TM_CommunicationOne and moves on to TM_Communication
            // without a tap once Until sees it.
            Shows(s, "TM_CommunicationOne", "tvPolicyOwner TextView \"Policy owner\"", "txtPolicyOwner TextView \"Suresh Patel\"", "txtLifeIndsured TextView \"Kiran Patel\"");
            Shows(Until(run, "fragment TM_Communication in"), "TM_Communication", "txt_alternate TextView \"9876500015\"");
            // The tick is set before Agree so no alert comes up.
            run.Do("check checkBoxdisclaration");
            Agree(run, "btn_agree");
            Shows(Photo(run), "M_PolicyDetailOne");
            Until(run, "fragment M_PolicyDetailTwo");
            // btncurve_three is the Agree on M_PolicyDetailTwo and leads to Fr_PolicySum.
            s = Agree(run, "btncurve_three");
            Shows(s, "Fr_PolicySum");
            Agree(run, "btnagreee");
            // Fr_PolicySum's Agree opens a second photo step, and that photo leads to the
            // disclaimer.
            Disclaimer(run, Photo(run));
        }

        [Fact]
        public void ComboWalkShowsBothPlans()
        {
            using var run = Verified(out var s, "EAS1000001", "9876500006", "1988-3-25");
            // The combo screen lists both application numbers and plan names before the contact
            // screen.
            Shows(s, "TM_ComboCommunicationOne", "txtcomboname TextView \"Combo Protection Plan\"", "txtappnum1 TextView \"E200000001\"", "txtappnum2 TextView \"E200000002\"", "txtplanname2 TextView \"Savings Plan\"");
            Shows(Until(run, "fragment TM_Communication in"), "TM_Communication", "txt_mobno TextView \"9876500006\"");
            Agree(run, "btn_agree");
            // For a combo the photo leads straight to Fr_ComboPolicySum, then a second photo and
            // the disclaimer.
            Shows(Photo(run), "Fr_ComboPolicySum");
            Agree(run, "btnagreee");
            Disclaimer(run, Photo(run));
        }

        /// <summary>
        /// Path of a clip on the phone, in the Mp3 folder under the phone folder beside the server
        /// data.
        /// </summary>
        static string Mp3(AppRun run, string clip) => Path.Combine(run.ServerData, "..", "phone", "files", "Mp3", clip);

        [Fact]
        public void TermSecondPolicyScreenUnlocksWhenItsClipIsMissing()
        {
            using var run = Verified(out var s, "E100000001", "9876500001", "1985-8-15");
            // The clip is deleted after verification has started; the second policy screen's Agree
            // must still become enabled.
            File.Delete(Mp3(run, "en_s09.mp3"));
            Agree(run, "btn_agree");
            Photo(run);
            Until(run, "fragment M_PDTwoForTermPSP");
            Shows(Until(run, "btnagree Button \"Agree\"\n"), "M_PDTwoForTermPSP");
        }

        [Fact]
        public void UlipSecondPolicyScreenUnlocksWhenItsClipIsMissing()
        {
            using var run = Verified(out var s, "E100000002", "9876500002", "1990-3-2", "agent002651", "pass2651");
            // The ULIP walk needs the tick on the contact screen, so Close, check and Agree are
            // repeated here.
            File.Delete(Mp3(run, "en_s16.mp3"));
            Agree(run, "btn_agree");
            run.Do("button Close", "check checkBoxdisclaration", "tap btn_agree");
            Photo(run);
            Until(run, "fragment M_PDTwoForULIP");
            Shows(Until(run, "dbtnagree Button \"Agree\"\n"), "M_PDTwoForULIP");
        }

        /// <summary>A missing clip first ends the policy screen's narration, then the second clip of the next screen, then its first one.</summary>
        [Fact]
        public void HealthWalkGoesOnWhenAClipIsMissing()
        {
            using var run = Verified(out var s, "E100000003", "9876500003", "1975-11-20");
            // The clip is moved aside rather than deleted so it can be put back before the replay
            // below.
            File.Move(Mp3(run, "en_s03.mp3"), Mp3(run, "en_s03.bak"));
            Agree(run, "btn_agree");
            Shows(Photo(run), "M_PolicyDetailOne");
            // The first policy screen's Agree is tapped once enabled despite the missing clip; the
            // next screen starts with dbtnagree disabled.
            Shows(Agree(run, "btnAgree"), "M_PDTwo_HealthSinglePremiumPSP", "dbtnagree Button \"Agree\" disabled");
            Until(run, "dbtnagree Button \"Agree\"\n");
            File.Move(Mp3(run, "en_s03.bak"), Mp3(run, "en_s03.mp3"));
            // With en_s03 back and en_s11 gone, the replay restarts on M_PolicyDetailOne with
            // Agree disabled, and the next screen unlocks again.
            File.Delete(Mp3(run, "en_s11.mp3"));
            Shows(run.Do("tap replayBtn"), "M_PolicyDetailOne", "btnAgree Button \"Agree\" disabled");
            Shows(Until(run, "fragment M_PDTwo_HealthSinglePremiumPSP"), "M_PDTwo_HealthSinglePremiumPSP", "dbtnagree Button \"Agree\"\n");
        }

        [Fact]
        public void ImmediateAnnuityGoesOnAndReplaysWhenItsClipsAreMissing()
        {
            using var run = Verified(out var s, "E100000004", "9876500004", "1960-1-5");
            File.Delete(Mp3(run, "en_s13.mp3"));
            File.Delete(Mp3(run, "en_s14.mp3"));
            Agree(run, "btn_agree");
            Shows(Photo(run), "M_PDOne_ImmediateAnnuity", "btnagree Button \"Agree\"\n");
            // Replay with both clips missing must not crash and leaves Agree enabled.
            s = run.Do("tap btnReplay");
            Assert.DoesNotContain("crash:", s);
            Shows(s, "M_PDOne_ImmediateAnnuity", "btnagree Button \"Agree\"\n");
            // The next screen opens with its Agree already enabled.
            Shows(run.Do("tap btnagree"), "M_PDTwo_ImmediateAnnuity", "btnagreee Button \"Agree\"\n");
        }

        [Fact]
        public void GeneralFirstScreenUnlocksWhenItsClipIsMissing()
        {
            using var run = new AppRun();
            run.ToSearch("agent002651", "pass2651");
            // StartVerification stops at the OTP dialog, so the clip can be deleted before the
            // first narrated screen plays.
            run.StartVerification("E100000005", "9876500005", "1980-10-10");
            File.Delete(Mp3(run, "en_s03.mp3"));
            // Typing the OTP and tapping btnOTPCancel submits it, as the OTP test below shows.
            Shows(run.Do("type txtotp " + run.Otp("9876500005"), "tap btnOTPCancel"), "TM_CommunicationOne", "btnagree Button \"Agree\"\n");
            Shows(run.Do("tap btnagree"), "TM_Communication");
        }

        [Fact]
        public void ComboSummaryGoesOnAndReplaysWhenItsClipIsMissing()
        {
            using var run = Verified(out var s, "EAS1000001", "9876500006", "1988-3-25");
            File.Delete(Mp3(run, "en_s14.mp3"));
            Until(run, "fragment TM_Communication in");
            Agree(run, "btn_agree");
            Shows(Photo(run), "Fr_ComboPolicySum", "btnagreee Button \"Agree\"\n");
            s = run.Do("tap btnReplay");
            Assert.DoesNotContain("crash:", s);
            Shows(s, "Fr_ComboPolicySum", "btnagreee Button \"Agree\"\n");
        }

        /// <summary>The Term walk to the contact screen, whose narration (the script of screen 4) is set to the given clips; the listed clips are deleted on the phone once the verification has started.</summary>
        static AppRun ContactsWithClips(out string screen, int[] clips, params string[] deleted)
        {
            var run = new AppRun();
            string scripts = Path.Combine(run.ServerData, "scripts.json");
            // Swaps screen 4's steps for channel 1 from [104] to the given list, e.g. { 104, 111 }
            // gives [104,111]; the edit comes before ToSearch so the changed script is the one
            // downloaded, and Replace needs that exact text or the script stays [104].
            File.WriteAllText(scripts, File.ReadAllText(scripts).Replace("\"screenmastid\":4,\"channelid\":1,\"steps\":[104]", "\"screenmastid\":4,\"channelid\":1,\"steps\":[" + string.Join(",", clips) + "]"));
            run.ToSearch();
            run.StartVerification("E100000001", "9876500001", "1985-8-15");
            // Deleted after the download has put the clips there and before the OTP opens the
            // contact screen.
            foreach (var clip in deleted) File.Delete(Mp3(run, clip));
            screen = run.Do("type txtotp " + run.Otp("9876500001"), "tap btnOTPCancel");
            return run;
        }

        [Fact]
        public void ContactScreenUnlocksWhenItsClipIsMissing()
        {
            using var run = ContactsWithClips(out var s, new[] { 104 }, "en_s04.mp3");
            s = Until(run, "btn_agree Button \"Agree\"\n");
            Shows(s, "TM_Communication");
            // Once the narration is over, the menu icon is enabled as well as Agree.
            Assert.DoesNotContain("showpopup ImageView disabled", s);
            // Replay with the clip still missing keeps both enabled.
            s = run.Do("tap btn_replay");
            Assert.Contains("btn_agree Button \"Agree\"\n", s);
            Assert.DoesNotContain("showpopup ImageView disabled", s);
        }

        [Fact]
        public void ContactScreenUnlocksWhenALaterClipIsMissing()
        {
            using var run = ContactsWithClips(out var s, new[] { 104, 111 }, "en_s11.mp3");
            // With only the second clip missing, Agree starts disabled and becomes enabled later.
            Shows(s, "TM_Communication", "btn_agree Button \"Agree\" disabled");
            Until(run, "btn_agree Button \"Agree\"\n");
        }

        [Fact]
        public void OtpRejectsWrongRegeneratesCancelsAndAccepts()
        {
            using var run = Started("E100000001", "9876500001", "1985-8-15");
            var s = run.Do("screen");
            Assert.Contains("OTPMsg TextView \"OTP has been sent to 9876500001\"", s);
            // A wrong OTP is refused with an alert.
            Assert.Contains("Invalid OTP has been entered", run.Do("type txtotp 000000", "tap btnOTPCancel"));
            string first = run.Otp("9876500001");
            // Regenerating sends a new OTP, different from the first, and the first one no longer
            // works.
            Assert.Contains("OTP has been sent", run.Do("button Close", "tap btnregenerate", "wait 0.5"));
            Assert.NotEqual(first, run.Otp("9876500001"));
            s = run.Do("button Close", "type txtotp " + first, "tap btnOTPCancel");
            Assert.Contains("Invalid OTP", s);
            // Cancel closes the OTP dialog and returns to search; Start opens it again, and the
            // current OTP is accepted.
            s = run.Do("button Close", "tap btnCancel");
            Assert.DoesNotContain("DialogFrragmentOtp", s);
            Assert.Contains("fragment Fr_PolicySearch", s);
            Assert.Contains("OTPMsg", run.Do("tap btnsearch"));
            Shows(run.Do("type txtotp " + run.Otp("9876500001"), "tap btnOTPCancel"), "TM_Communication");
        }

        [Fact]
        public void NarrationPausesPlaysReplaysAndGuardsAgree()
        {
            using var run = Verified(out var s, "E100000003", "9876500003", "1975-11-20");
            Agree(run, "btn_agree");
            Photo(run);
            Until(run, "fragment M_PDTwo_HealthSinglePremiumPSP");
            // Pausing shows the play image and keeps Agree disabled, even after the Clip wait.
            s = run.Do("tap pausebtn");
            Shows(s, "M_PDTwo_HealthSinglePremiumPSP", "pausebtn ImageView image=playCopy", "dbtnagree Button \"Agree\" disabled");
            Assert.Contains("dbtnagree Button \"Agree\" disabled", run.Do(Clip));
            // A longer ClipDuration while resuming, so Agree is still disabled after one Clip
            // wait; the finally puts the class value 900 back even if an assert fails.
            Android.Media.MediaPlayer.ClipDuration = 2000;
            try
            {
                Assert.Contains("pausebtn ImageView image=pauseCopy", run.Do("tap pausebtn"));
                Assert.Contains("dbtnagree Button \"Agree\" disabled", run.Do(Clip));
                Until(run, "dbtnagree Button \"Agree\"\n");
            }
            finally { Android.Media.MediaPlayer.ClipDuration = 900; }
            // A plugged headset blocks the replay with an alert.
            Assert.Contains("Headphones are not allowed", run.Do("set headset 1", "tap replayBtn"));
            // Replay goes back to the first policy screen, which moves on to the second one again.
            Shows(run.Do("button Close", "set headset 0", "tap replayBtn"), "M_PolicyDetailOne");
            Until(run, "fragment M_PDTwo_HealthSinglePremiumPSP");
            Until(run, "dbtnagree Button \"Agree\"\n");
            // With GPS off, Agree stays on the same screen with an alert; with GPS back on, it
            // goes on to the disclaimer.
            Shows(run.Do("set gps 0", "tap dbtnagree"), "M_PDTwo_HealthSinglePremiumPSP", "Please enable GPS / Location services on your device");
            Shows(run.Do("set gps 1", "tap dbtnagree"), "Disclaimer");
            // Exactly one row with the Agree action is expected for the whole walk.
            Assert.Equal(1, UsageLogs(run, ((int)Bralerio.AppServices.Info.PCVCLogEnum.Agree).ToString()));
        }
    }
}
