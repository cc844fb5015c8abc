using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Device;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PCVC.Tests
{
    /// <summary>
    /// One run of the app for a test: a fresh copy of the server stub's data served on the port of the
    /// app's BaseUrl setting, a fresh phone data folder, and the Device driver that starts the app.
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        public readonly Driver Phone;
        public readonly string ServerData;
        readonly WebApplication server;

        public AppRun(params string[] extras)
        {
            RestoreStatics();
            string baseUrl = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources/values/settings.xml")).Root
                .Elements("string").First(e => (string)e.Attribute("name") == "BaseUrl").Value;
            string root = Path.Combine(Path.GetTempPath(), "pcvc-test-" + Guid.NewGuid().ToString("N"));
            ServerData = Path.Combine(root, "server");
            CopyDir(Path.Combine(AppContext.BaseDirectory, "ServerData"), ServerData);
            server = PCVCServer.ServerHost.StartAsync(baseUrl, ServerData).GetAwaiter().GetResult();
            Phone = new Driver(Path.Combine(root, "phone"), extras.Select(e => e.Split('=', 2)).ToDictionary(p => p[0], p => p[1]));
        }

        public string Start() => Phone.Start();

        public string Do(params string[] commands)
        {
            string screen = null;
            foreach (var c in commands) screen = Phone.Do(c);
            return screen;
        }

        /// <summary>The screen once it shows text (the app's worker threads may still be busy), or the last one after 10 s.</summary>
        public string Until(string text)
        {
            string screen = Phone.Screen();
            for (int i = 0; i < 20 && !screen.Contains(text); i++) screen = Phone.Do("wait 0.5");
            return screen;
        }

        /// <summary>Grants the five permissions the launcher asks for and waits for the login screen.</summary>
        public string ToLogin()
        {
            Start();
            return Do("grant", "grant", "grant", "grant", "grant", "wait 2");
        }

        public string Login(string user = "agent1", string password = "pass1") =>
            Do("type txt_user_name " + user, "type inputPassword " + password, "tap btnLogin");

        /// <summary>From a logged-in download screen: downloads the language shown and lands on the search screen.</summary>
        public string Download() => Do("tap downloadfileButton", "wait 1");

        /// <summary>From the start: logs in and downloads, to the search screen.</summary>
        public string ToSearch(string user = "agent1", string password = "pass1")
        {
            ToLogin();
            Login(user, password);
            return Download();
        }

        /// <summary>On the search screen: fetches a proposal by number, mobile and date of birth (Y-M-D).</summary>
        public string Fetch(string appNo, string mobile, string dob) =>
            Do("type txtAgentNO " + appNo, "type txtMobileNo " + mobile, "tap calicon", "date " + dob, "tap btnProceed");

        /// <summary>On the search screen: fetches a proposal, starts it once its name shows and waits until the server has sent the OTP (the fetch and the OTP run on worker threads).</summary>
        public string StartVerification(string appNo, string mobile, string dob)
        {
            Fetch(appNo, mobile, dob);
            Until("PraopNameConfirmMsg CheckBox [ ] \"\"\n");
            Do("check PraopNameConfirmMsg", "tap btnsearch");
            string state = Path.Combine(ServerData, "state.json");
            for (int i = 0; i < 300 && !(File.Exists(state) && File.ReadAllText(state).Contains(mobile)); i++) Do("wait 0.1");
            return Phone.Screen();
        }

        /// <summary>StartVerification, then the OTP the server sent: the first narrated screen.</summary>
        public string Verify(string appNo, string mobile, string dob)
        {
            StartVerification(appNo, mobile, dob);
            return Do("type txtotp " + Otp(mobile), "tap btnOTPCancel");
        }

        /// <summary>A JSON file that the server stub keeps in its data folder: ServerFile("state.json"), ServerFile("uploads", NAME).</summary>
        public Newtonsoft.Json.Linq.JObject ServerFile(params string[] path) =>
            Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(ServerData, Path.Combine(path))));

        /// <summary>The OTP the server stub last sent to a mobile number (it prints the SMS and keeps it).</summary>
        public string Otp(string mobile) => (string)ServerFile("state.json")["otps"][mobile]["otp"];

        // Each run is a new start of the app on a phone as it came: the static state that an earlier run in
        // this test process left in the app and in the device settings is put back to what it was at first.
        static List<(FieldInfo Field, object Value)> statics;

        static void RestoreStatics()
        {
            if (statics == null)
            {
                statics = typeof(PCVCClientApp.CommonVariables).Assembly.GetTypes().Append(typeof(Android.DeviceState))
                    .Where(t => !t.ContainsGenericParameters)
                    .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => !f.IsLiteral && !f.IsInitOnly)
                    .Select(f => (f, f.GetValue(null))).ToList();
                return;
            }
            foreach (var (field, value) in statics) field.SetValue(null, value);
        }

        static void CopyDir(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (var d in Directory.GetDirectories(from)) CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
        }

        public void Dispose()
        {
            try { Phone.Do("quit"); } catch { }
            server.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
