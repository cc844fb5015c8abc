/*
 * Drives the app through its login screen with AppRun. The tests cover online and offline login,
 * the device checks that refuse a login, launches by the OIB and iAgent parent apps, logout and
 * session expiry, and the update prompt. Each test creates its own AppRun in a using block,
 * reaches the login screen with ToLogin, then sends commands with Do or Login and asserts on the
 * screen dump each call returns. Some steps read or set CommonVariables and FragmentManager
 * statics directly, so those values carry from one step to the next within a test.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Android;
using PCVCClientApp;
using Xunit;

namespace PCVC.Tests
{
    public class LoginTests
    {
        [Fact]
        public void OnlineLoginOpensTheDownloadScreenFirst()
        {
            using var run = new AppRun();
            run.ToLogin();
            var screen = run.Login();
            Assert.Contains("== FragmentManager", screen);
            Assert.Contains("fragment RESTDemo", screen);
        }

        [Fact]
        public void OfflineLoginChecksTheStoredUser()
        {
            using var run = new AppRun();
            run.ToLogin();
            // The first login is online and stores the user, so the offline login that follows,
            // with the network off, has a stored user to check against.
            run.Login();
            run.ToLogin();
            run.Do("set network 0");
            var screen = run.Login("agent1", "wrong");
            Assert.Contains("== LoginActivity", screen);
            Assert.Contains("\"invalid user name or password for offline login.\"", screen);
            // After the error is closed, retyping the right password logs in offline and goes
            // straight to the FragmentManager screen.
            screen = run.Do("button Close", "type txt_user_name agent1", "type inputPassword pass1", "tap btnLogin");
            Assert.Contains("== FragmentManager", screen);
        }

        [Fact]
        public void LoginErrorsShowTheirMessage()
        {
            using var run = new AppRun();
            run.ToLogin();
            Assert.Contains("\"Invalid username or password\"", run.Login("agent1", "wrong"));
            Assert.Contains("\"Please enter the correct username and password\"", run.Do("button Close", "tap btnLogin"));
            // Each refusal is closed with button Close and its device setting restored before the
            // next one is changed, so each login fails on one check only.
            run.Do("button Close", "set headset 1");
            Assert.Contains("\"Headphones are not allowed during the PIVC process\"", run.Login());
            run.Do("button Close", "set headset 0", "set camera 0");
            Assert.Contains("\"Front camera not detected on your device; please use a device with a working front camera\"", run.Login());
            run.Do("button Close", "set camera 1", "set network 0");
            Assert.Contains("\"please connect to the internet and login again.\"", run.Login());
            run.Do("button Close", "set network 1", "set gps 0");
            var screen = run.Login();
            Assert.Contains("\"Please enable GPS / Location services on your device\"", screen);
            Assert.Contains("buttons: [Settings] [Close]", screen);
            Assert.Contains("started: Intent { act=android.settings.LOCATION_SOURCE_SETTINGS", run.Do("button Settings"));
            run.Do("set gps 1");
            Assert.Contains("== FragmentManager", run.Login());
        }

        [Fact]
        public void OibAndIAgentLaunchesLogIn()
        {
            using (var oib = Oib("pass1"))
            {
                // The log file is read from sdcard/Download below, so that folder must exist
                // before the launch.
                Directory.CreateDirectory(Path.Combine(DeviceState.DataDir, "sdcard/Download"));
                Assert.Contains("== FragmentManager", oib.ToLogin());
                Assert.Contains("Method: validateUserDesEncry Flag: True", File.ReadAllText(Path.Combine(DeviceState.DataDir, "sdcard/Download/Insta_Log.txt")));
                // The access token passed as SSO_EAT is found decrypted in oIBInfo.
                Assert.Equal("token1", CommonVariables.oIBInfo.SSO_EAT);
            }
            using (var oib = Oib("wrong"))
            {
                // With a wrong password the OIB launch stays on LoginActivity. It shows the login
                // error and has no txt_ver in its dump.
                var screen = oib.ToLogin();
                Assert.StartsWith("== LoginActivity", screen);
                Assert.DoesNotContain("txt_ver", screen);
                Assert.Contains("\"Invalid username or password\"", screen);
            }
            // All five iAgent launch parameters are encrypted by IAgent. The login below then
            // passes "any" as the password, and the test checks the OTP user code that is stored.
            using var ia = new AppRun("param1=" + IAgent("agent1"), "param2=" + IAgent("pass1"), "param3=" + IAgent("Agency"), "param4=" + IAgent("E100000001"), "param5=" + IAgent("sess1"));
            ia.ToLogin();
            Assert.Contains("== FragmentManager", ia.Login("agent1", "any"));
            Assert.Equal("000111", CommonVariables.OTPUserCode);
        }

        [Fact]
        public void LogoutAndSessionTimeoutReturnToLogin()
        {
            using var run = new AppRun();
            run.ToLogin();
            run.Login();
            // An application number is set here so the test can see logout reset it to null.
            CommonVariables.ApplictionNo = "E100000001";
            var screen = run.Do("tap showpopup", "menu Logout");
            Assert.Contains("-- dialog AlertDialog \"Log Out\"", screen);
            Assert.Contains("\"Are you sure you want to exit ?\"", screen);
            screen = run.Do("button Yes");
            Assert.StartsWith("== LoginActivity", screen);
            Assert.Null(CommonVariables.ApplictionNo);

            run.Login();
            // A touch within the session keeps it alive. Moving pauseTime back 31 minutes makes
            // the next touch expire the session.
            Assert.DoesNotContain("Sesson Timeout", run.Do("touch"));
            FragmentManager.pauseTime = DateTime.Now.AddMinutes(-31).ToString();
            screen = run.Do("touch");
            Assert.Contains("\"Sesson Timeout\"", screen);
            Assert.Contains("\"Your current session has been expired.\"", screen);
            Assert.StartsWith("== LoginActivity", run.Do("button Ok"));

            // Back on the login screen asks for confirmation before exiting, and Yes leaves no
            // activity open.
            screen = run.Do("back");
            Assert.Contains("-- dialog AlertDialog \"Login\"", screen);
            Assert.Contains("\"Are you sure you want to exit ?\"", screen);
            Assert.Contains("(the app has no activity open)", run.Do("button Yes"));
        }

        [Fact]
        public void SessionCountdownExpiresAndCloseReturnsToLogin()
        {
            using var run = new AppRun();
            run.ToLogin();
            run.Login();
            // The 30-minute countdown (a real 1 s timer) is put near its end so the test does not wait for it.
            var top = (FragmentManager)typeof(Android.App.Phone).GetProperty("Top", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            top._countSeconds = 2;
            var screen = run.Until("Session Expired");
            // The expiry alert is not cancelable, so only its Close button leaves it. The next
            // steps check that Close returns to login without a crash.
            Assert.Contains("-- dialog AlertDialog \"Alert\" not cancelable\n  \"Session Expired, Please log in again.\"", screen);
            screen = run.Do("button Close");
            Assert.DoesNotContain("crash:", screen);
            Assert.StartsWith("== LoginActivity", screen);
        }

        [Fact]
        public void NewerServerVersionPromptsAnUpdate()
        {
            using var run = new AppRun();
            string config = Path.Combine(run.ServerData, "appconfig.json");
            File.WriteAllText(config, File.ReadAllText(config).Replace("\"minversion\":\"1.0.0\"", "\"minversion\":\"1.0.1\""));
            run.ToLogin();
            var screen = run.Login();
            Assert.StartsWith("== Update", screen);
            Assert.Contains("started: Intent { act=android.intent.action.VIEW dat=market://details?id=", run.Do("tap btnUpdate"));

            // With version at 1.0.1 but minversion back at 1.0.0, the login stays on LoginActivity
            // and shows the upgrade message. Its Ok leaves no activity open.
            File.WriteAllText(config, "[{\"version\":\"1.0.1\",\"minversion\":\"1.0.0\",\"updatemessage\":\"\"}]");
            run.ToLogin();
            screen = run.Login();
            Assert.StartsWith("== LoginActivity", screen);
            Assert.Contains("Hey! Time for an upgrade.", screen);
            Assert.Contains("(the app has no activity open)", run.Do("button Ok"));
        }

        // A launch by the OIB parent app: user name, password and access token in 3DES with the app's key.
        static AppRun Oib(string password)
        {
            var des = new PCVCClientApp.Class.Encry();
            // All three values are 3DES-encrypted with the same key string and passed as SSO_EUN,
            // SSO_EP and SSO_EAT launch arguments.
            return new AppRun("SSO_EUN=" + des.Encrypt3DES("agent1", "<RENVIREL_KEY>"), "SSO_EP=" + des.Encrypt3DES(password, "<RENVIREL_KEY>"),
                "SSO_EAT=" + des.Encrypt3DES("token1", "<RENVIREL_KEY>"));
        }

        // The launch parameters as the iAgent app sends them: AES with the key the app decrypts them with.
        static string IAgent(string text)
        {
            var key = new byte[16];
            // The first 16 UTF-8 bytes of the key string become the AES key. This overload needs
            // at least 16 bytes of input.
            Encoding.UTF8.GetBytes("<IAGENT_DECRYPTION_KEY>", 0, 16, key, 0);
            using var aes = Aes.Create();
            aes.Key = key;
            // The key array doubles as the IV, and the output is Base64 of PKCS7-padded CBC
            // ciphertext. For example, the 6-byte "agent1" pads to one 16-byte block, which is 24
            // Base64 characters.
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), key, PaddingMode.PKCS7));
        }
    }
}
