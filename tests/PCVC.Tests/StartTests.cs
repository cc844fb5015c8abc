/*
 * Covers the launch up to the login screen. The tests check the permission prompts in order, and
 * the stops for a rooted device, a low SDK or a denied permission. They also check creating and
 * upgrading the local SQLite database, launch parameters from the SSO page, iAgent and OIB, and
 * the crash report on an unhandled exception. Each test drives its own AppRun, sets device
 * conditions with Do commands before Start, and reads some results from CommonVariables or the
 * phone's database file.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Android;
using Android.App;
using PCVCClientApp;
using SQLite;
using Xunit;

namespace PCVC.Tests
{
    public class StartTests
    {
        [Fact]
        public void LaunchAsksEachPermissionThenOpensLogin()
        {
            using var run = new AppRun();
            // Start shows the first prompt, and each grant moves to the next one. After five
            // grants the login screen opens.
            Assert.Contains("permission prompt: android.permission.CAMERA", run.Start());
            Assert.Contains("RECORD_AUDIO", run.Do("grant"));
            Assert.Contains("ACCESS_FINE_LOCATION", run.Do("grant"));
            Assert.Contains("READ_EXTERNAL_STORAGE", run.Do("grant"));
            Assert.Contains("READ_PHONE_STATE", run.Do("grant"));
            var screen = run.Do("grant", "wait 2");
            Assert.Contains("== LoginActivity", screen);
            Assert.Contains("btnLogin Button \"Login\"", screen);
        }

        [Fact]
        public void LaunchChecksStopOnRootSdkAndDenial()
        {
            using var run = new AppRun();
            // Device settings can be changed before the app starts. The rooted check then stops
            // the launch with an alert whose Ok closes the app.
            Assert.Contains("(the app is not started)", run.Do("set rooted 1"));
            var screen = run.Start();
            Assert.Contains("\"This device is rooted. You can't use this app.\"", screen);
            Assert.Contains("(the app has no activity open)", run.Do("button Ok"));

            run.Do("set rooted 0", "set sdk 20");
            // At SDK 20 the launch stops with the minimum-version alert.
            Assert.Contains("Minimum android os version 5.0", run.Start());
            Assert.Contains("(the app has no activity open)", run.Do("button Ok"));

            run.Do("set sdk 33");
            run.Start();
            run.Do("grant", "grant", "grant");
            // On SDK 33 the fourth prompt, after three grants, asks for the media permissions in
            // place of external storage.
            Assert.Contains("READ_MEDIA_IMAGES, android.permission.READ_MEDIA_AUDIO", run.Do("screen"));

            run.Do("set sdk 30");
            run.Start();
            // Denying the second prompt, record audio, shows a toast and leaves the app on
            // SSOAuthenticateActivity, and no prompt follows.
            screen = run.Do("grant", "deny");
            Assert.Contains("toast: \"Record Audio Permission Denied\"", screen);
            Assert.Contains("== SSOAuthenticateActivity", screen);
            Assert.DoesNotContain("permission prompt", run.Do("wait 1.5"));
        }

        [Fact]
        public void StartCreatesThenUpgradesTheLocalDatabase()
        {
            using var run = new AppRun();
            run.ToLogin();
            // Single makes the test fail unless exactly one PCVC.db3 exists anywhere under the
            // data folder.
            string db = Directory.GetFiles(DeviceState.DataDir, "PCVC.db3", SearchOption.AllDirectories).Single();
            using (var conn = new SQLiteConnection(db))
            {
                // A fresh start creates 19 tables and stores version 1.0.0.
                Assert.Equal(19, conn.ExecuteScalar<int>("select count(*) from sqlite_master where type='table'"));
                Assert.Equal("1.0.0", conn.ExecuteScalar<string>("select Version from DBManagement where ID = 1"));
                // A stored version with a two-digit part: compared part by part it is older than 1.0.0.
                conn.Execute("update DBManagement set Version = ?", "0.9.10");
                // Row 39 is removed so the upgrade can be seen restoring it.
                conn.Execute("delete from DisagreeMaster where id = ?", 39);
            }
            Assert.Contains("== LoginActivity", run.ToLogin());
            using (var conn = new SQLiteConnection(db))
            {
                // group_concat over every row giving just 1.0.0 shows the upgrade updated the
                // single version row rather than adding one.
                Assert.Equal("1.0.0", conn.ExecuteScalar<string>("select group_concat(Version) from DBManagement"));
                Assert.Equal(1, conn.ExecuteScalar<int>("select count(*) from DisagreeMaster where id = ?", 39));
                // After the upgrade no language is marked as downloaded.
                Assert.Equal(0, conn.ExecuteScalar<int>("select count(*) from LangMast where IsDownloaded = 1"));
            }
        }

        [Fact]
        public void LaunchParametersReachTheLoginScreen()
        {
            using (var run = new AppRun("SSO_STR=U2FsdGVkX1+sso"))
            {
                var screen = run.ToLogin();
                // An SSO_STR argument makes the login screen load the home page in a WebView. The
                // page's getdata call, given user, password and SSO, then runs the app's login
                // checks.
                Assert.Matches("wv_main WebView page=\\d+ chars js=home", screen);
                // The page's login runs on this login screen: with headphones plugged in it says so.
                run.Do("set headset 1");
                Assert.DoesNotContain("! ", run.Do("js home.getdata agent1|pass1|SSO"));
                Assert.Contains("\"Headphones are not allowed during the PIVC process\"", run.Until("-- dialog"));
            }

            // The session ID is passed with spaces around it and is expected back trimmed, as
            // S123.
            string[] values = { "agent1", "pass1", "AGENCY", "E100000001", " S123 " };
            // Each value becomes paramN, with N counted from 1, encrypted by IAgentEncrypt.
            using (var run = new AppRun(values.Select((v, i) => "param" + (i + 1) + "=" + IAgentEncrypt(v)).ToArray()))
            {
                Assert.Contains("== LoginActivity", run.ToLogin());
                Assert.True(CommonVariables.isCallFromiAgent);
                Assert.Equal(new[] { "agent1", "pass1", "AGENCY", "E100000001", "S123" },
                    new[] { CommonVariables.iAUserID, CommonVariables.iAPassword, CommonVariables.iAChannel, CommonVariables.iAApplicationNo, CommonVariables.iASessionID });
                // The search screen searches the number passed in at once: the server finds it and asks for the customer's details.
                run.Login();
                run.Download();
                var search = run.Until("-- dialog");
                Assert.Contains("txtAgentNO EditText \"E100000001\"", search);
                Assert.Contains("Mobile number or date of birth does not match our records", search);
                // With the customer's details Proceed finds it, and the launch search's refusal is not shown again.
                search = run.Do("button Close", "type txtMobileNo 9876500001", "tap calicon", "date 1985-8-15", "tap btnProceed");
                Assert.Contains("txtappno TextView \"Ravi Kumar\"", search);
                Assert.DoesNotContain("does not match our records", search);
            }

            var des = new PCVCClientApp.Class.Encry();
            var oib = new[] { "SSO_EUN=" + des.Encrypt3DES("agent1", "<RENVIREL_KEY>"), "SSO_EP=" + des.Encrypt3DES("pass1", "<RENVIREL_KEY>"),
                "SSO_EAT=" + des.Encrypt3DES("token", "<RENVIREL_KEY>"), "SSO_M=OIB" };
            using (var run = new AppRun(oib))
            {
                run.Phone.Do("set network 0");
                var screen = run.ToLogin();
                Assert.True(CommonVariables.CallFromOIBApp);
                Assert.Contains("== LoginActivity", screen);
                Assert.DoesNotContain("txt_app ", screen);
                Assert.Contains("started: Intent { act=android.intent.action.VIEW dat=https://play.google.com/store/apps/details?id=<PARENT_APP_PACKAGE>", screen);
            }
        }

        [Fact]
        public void UnhandledExceptionMailsTheCrashReport()
        {
            using var run = new AppRun();
            run.ToLogin();
            // An exception thrown on the UI thread reaches the app's crash handling. That shows
            // the crash and starts a SEND intent of type message/rfc822 with the report, whose
            // Cause section holds the exception message.
            Phone.Post(() => throw new InvalidOperationException("boom on the UI thread"));
            var screen = run.Do("screen");
            Assert.Contains("crash: System.InvalidOperationException: boom on the UI thread", screen);
            Assert.Contains("started: Intent { act=android.intent.action.SEND typ=message/rfc822 android.intent.extra.EMAIL=[crash.reports@mail.example]", screen);
            Assert.Contains("Cause:\n------- \nboom on the UI thread****  End of Report ***", screen);
        }

        /// <summary>The iAgent app's encryption of a launch parameter with the key the app decrypts with (Base64 AES-CBC, key = IV).</summary>
        static string IAgentEncrypt(string text)
        {
            var key = new byte[16];
            var given = Encoding.UTF8.GetBytes("<IAGENT_DECRYPTION_KEY>");
            // Copies at most 16 bytes of the key string. If the string is shorter, the remaining
            // key bytes stay zero.
            Array.Copy(given, key, Math.Min(16, given.Length));
            using var aes = Aes.Create();
            aes.Key = key;
            // The key array is also the IV, so the same text always encrypts to the same Base64.
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), key, PaddingMode.PKCS7));
        }
    }
}
