/*
 * Launcher activity that rejects rooted devices and systems older than Lollipop. It then runs a
 * fixed chain of runtime permission requests before reading launch extras into static
 * CommonVariables and handing off to LoginActivity. The chain runs camera, record audio, location,
 * storage and, after a fresh storage grant, phone state. Each step moves on when its permission is
 * already held or asks the system; OnRequestPermissionsResult resumes at the next step on a grant
 * or stops with a toast on a denial. LoadPage stores the SSO string, any decrypted iAgent
 * credentials and the OIB extras, then starts a one-second timer whose handler opens LoginActivity
 * and finishes this activity. The file also holds a download progress record and a helper that
 * fetches JSON on a worker task and raises whole-number progress as files complete.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Com.Meldadex.Appinvoke;
using Android.Widget;
using Bralerio.AppServices.Info;
using PCVCClientApp;
using System.Net;
using Bralerio.Shared.Common;
using AndroidX.Core.App;
using AndroidX.Core.Content;

namespace com.garlezo.apivc
{
    [Activity(Label = "RENVIREL InstaVerify", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan,  Exported = true, MainLauncher = true, Name = "com.garlezo.apivc.SSOAuthenticateActivity")]
    public class SSOAuthenticateActivity : AndroidX.AppCompat.App.AppCompatActivity
    {

        /// <summary>
        /// Request codes are distinct so OnRequestPermissionsResult can tell which step of the
        /// chain answered; code 2 serves both storage sets.
        /// </summary>
        private const int REQUEST_STORAGE_PERMISSION = 2;
        private const int REQUEST_LOCATION_PERMISSION = 3;
        private const int REQUEST_CAMERA = 4;
        private const int REQUEST_RECORD_AUDIO_PERMISSION = 5;
        private const int REQUEST_READ_PHONE_STATE = 6;
        /// <summary>
        /// Fine and coarse location are asked for together, but only the first result, fine
        /// location, decides whether the chain continues.
        /// </summary>
        private static String[] PERMISSIONS_LOCATION = {
    Android.Manifest.Permission.AccessFineLocation,
    Android.Manifest.Permission.AccessCoarseLocation
};
        private static String[] PERMISSIONS_CAMARA = {
         Android.Manifest.Permission.Camera

    };

        private static String[] PERMISSIONS_AUDIO = {
         Android.Manifest.Permission.RecordAudio

    };

        private static String[] PERMISSIONS_READ_PHONE_STATE = {
        Android.Manifest.Permission.ReadPhoneState

    };
        private static String[] STORAGE_PERMISSION = {
        Android.Manifest.Permission.WriteExternalStorage,
        Android.Manifest.Permission.ReadExternalStorage
    };

        /// <summary>
        /// Used in place of STORAGE_PERMISSION when CommonFunctions.IsHigherVersion returns true.
        /// </summary>
        private static String[] STORAGE_PERMISSION_33 = {
        Android.Manifest.Permission.ReadMediaImages,
        Android.Manifest.Permission.ReadMediaAudio,
        Android.Manifest.Permission.ReadMediaVideo
    };

        /// <summary>
        /// First step of the chain. If camera is already granted it moves straight to audio;
        /// otherwise the answer arrives in OnRequestPermissionsResult under REQUEST_CAMERA.
        /// </summary>
        private void RequestCameraPermission()
        {
            Log.Info("GoodCheck", "CAMERA permission has not been granted. Requesting permission.");
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.Camera) == Permission.Granted)
            {
                RequestAudioPermission();
            }
            else
            {
                ActivityCompat.RequestPermissions(this, PERMISSIONS_CAMARA, REQUEST_CAMERA);
            }
        }
        /// <summary>
        /// Second step; if audio is already granted, the chain goes on to location.
        /// </summary>
        private void RequestAudioPermission()
        {
            Log.Info("GoodCheck", "CAMERA permission has not been granted. Requesting permission.");
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.RecordAudio) == Permission.Granted)
            {
                RequestLocationPermission();

            }
            else
            {
                ActivityCompat.RequestPermissions(this, PERMISSIONS_AUDIO, REQUEST_RECORD_AUDIO_PERMISSION);
            }
        }
        /// <summary>
        /// Third step. Only fine location is checked, so a device holding just coarse location is
        /// asked again.
        /// </summary>
        private void RequestLocationPermission()
        {
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) == Permission.Granted)
            {
                RequestWrightPermission();
            }
            else
            {
                ActivityCompat.RequestPermissions(this, PERMISSIONS_LOCATION, REQUEST_LOCATION_PERMISSION);
            }
        }
        /// <summary>
        /// Fourth step. Either branch calls LoadPage directly when all of its permissions are
        /// already held, which skips the phone state step. Only a storage grant that arrives
        /// through OnRequestPermissionsResult goes on to RequestReadPhonePermission.
        /// </summary>
        private void RequestWrightPermission()
        {
            Log.Info("GoodCheck", "CAMERA permission has not been granted. Requesting permission.");

            if (CommonFunctions.IsHigherVersion())
            {
                if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadMediaImages) == Permission.Granted && ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadMediaAudio) == Permission.Granted && ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadMediaVideo) == Permission.Granted)
                {

                    LoadPage();
                }
                else
                {
                    ActivityCompat.RequestPermissions(this, STORAGE_PERMISSION_33, REQUEST_STORAGE_PERMISSION);
                }
            }
            else
            {
                if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage) == Permission.Granted && ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage) == Permission.Granted)
                {
                    LoadPage();
                }
                else
                {
                    ActivityCompat.RequestPermissions(this, STORAGE_PERMISSION, REQUEST_STORAGE_PERMISSION);
                }
            }

        }
        /// <summary>
        /// Last step, reached only after a fresh storage grant; held or newly granted, it leads to
        /// LoadPage.
        /// </summary>
        private void RequestReadPhonePermission()
        {
            Log.Info("GoodCheck", "Permission has not been granted. Requesting permission.");
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadPhoneState) == Permission.Granted)
            {
                LoadPage();
            }
            else
            {
                ActivityCompat.RequestPermissions(this, PERMISSIONS_READ_PHONE_STATE, REQUEST_READ_PHONE_STATE);
            }
        }

        /// <summary>
        /// Resumes the chain after each system dialog: a grant calls the next step, and a denial
        /// shows a toast and stops the chain with no retry, leaving the user on this screen. An
        /// empty grantResults array counts as a denial.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            switch (requestCode)
            {
                case REQUEST_STORAGE_PERMISSION:
                    {
                        // Storage counts as granted if either the first or the second permission
                        // in the set was granted; on the newer set, images granted with audio
                        // denied is enough.
                        if ((grantResults.Length > 0 && grantResults[0] == Permission.Granted) || (grantResults.Length > 1 && grantResults[1] == Permission.Granted))
                        {
                            RequestReadPhonePermission();
                        }
                        else
                        {
                            Toast.MakeText(this, "Storage Permission Denied", ToastLength.Long).Show();
                        }
                    }
                    break;
                case REQUEST_LOCATION_PERMISSION:
                    {
                        if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                        {
                            RequestWrightPermission();
                        }
                        else
                        {
                            Toast.MakeText(this, "Location Permission Denied", ToastLength.Long).Show();
                        }
                    }
                    break;
                case REQUEST_RECORD_AUDIO_PERMISSION:
                    {
                        if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                        {
                            RequestLocationPermission();

                        }
                        else
                        {
                            Toast.MakeText(this, "Record Audio Permission Denied", ToastLength.Long).Show();
                        }
                    }
                    break;
                case REQUEST_CAMERA:
                    {
                        if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                        {
                            RequestAudioPermission();
                        }
                        else
                        {
                            Toast.MakeText(this, "Camera Permission Denied", ToastLength.Long).Show();
                        }
                    }
                    break;
                case REQUEST_READ_PHONE_STATE:
                    {
                        if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                        {
                            LoadPage();
                        }
                        else
                        {
                            Toast.MakeText(this, "PhoneStatus Permission Denied", ToastLength.Long).Show();
                        }
                    }
                    break;
            }
        }

          
        /// <summary>
        /// Sets up shared state and the crash hook. It then blocks rooted devices and systems older
        /// than Lollipop with a dialog whose button finishes the activity; any other device starts
        /// the permission chain.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                SetContentView(Resource.Layout.SSO);

                // The shared ScreenMasterEnum list starts empty on each creation.
                CommonVariables.screensDisagreeList = new List<ScreenMasterEnum>();
                // From here on, any unhandled Android exception is passed to
                // HandleAndroidException.
                AndroidEnvironment.UnhandledExceptionRaiser += HandleAndroidException;
                DeviceUtils device = new DeviceUtils();
                Boolean isDeviceRooteds = device.isDeviceRooted(this);
                if (isDeviceRooteds)
                {
                    AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                    alert.SetTitle("Alert");
                    alert.SetMessage("This device is rooted. You can't use this app.");
                    alert.SetPositiveButton("Ok", (s, ev) =>
                    {
                        Finish();
                    });
                    AndroidX.AppCompat.App.AlertDialog dialog = alert.Create();

                    dialog.Show();
                }
                else
                {
                   
                    if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
                    {
                        AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                        alert.SetTitle("")
                              .SetMessage("Minimum android os version 5.0 (Lollipop) is required for RENVIREL Instaverify. application can not be worked on this device.")
                              .SetPositiveButton("Ok", (a, b) =>
                            {
                                Finish();
                            });
                        // The dialog is not cancelable, so the only way out is the button that
                        // finishes the activity.
                        alert.SetCancelable(false);
                        AndroidX.AppCompat.App.AlertDialog dialog = alert.Create();
                        dialog.Show();

                    }
                    else
                    {
                     

                        RequestCameraPermission();

                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions during setup are swallowed; the activity stays open with whatever
                // state was already set.
                e.Message.ToString();
            }

            
        }
        /// <summary>
        /// Hands the unhandled exception's message and stack trace to CrashLogger, with this
        /// activity as context.
        /// </summary>
        void HandleAndroidException(object sender, RaiseThrowableEventArgs e)
        {
            CrashLogger.getInstance().init(this, e.Exception.Message.ToString(), e.Exception.StackTrace.ToString());
        }

        /// <summary>
        /// LoadPage creates and starts this timer; it fires once because its handler stops it
        /// first.
        /// </summary>
        private System.Timers.Timer t;

        /// <summary>
        /// Runs on a thread-pool thread. It stops the timer first so the handler does not repeat
        /// every second, and it sends UI calls through RunOnUiThread.
        /// </summary>
        protected void t_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            t.Stop();
            string versionName = PackageManager.GetPackageInfo(PackageName, 0).VersionName;
            var secondThread = new System.Threading.Thread(() =>
            {
                // Version stays empty, so the test below is false and the else branch runs:
                // LoginActivity is started on the UI thread and this activity is finished.
                string Version = "";

                if (Version != string.Empty || Version != "")
                {
                    RunOnUiThread(() => callevent(Version, versionName));
                }
                else
                {
                    RunOnUiThread(() => StartActivity(typeof(LoginActivity)));
                    Finish();
                }
            });
            secondThread.Start();
            // Runs on the timer thread alongside the worker thread started above, so the database
            // script update can overlap the switch to LoginActivity.
            AppVersionManagement appVersionManagement = new AppVersionManagement(this);
            appVersionManagement.UpdateDBScript();
        }
        /// <summary>
        /// Compares a given version string with the installed versionName using System.Version,
        /// which throws on empty or malformed text. A newer given version shows a non-cancelable
        /// dialog that finishes the activity; otherwise LoginActivity starts and this activity
        /// stays open. Example: "2.1" against "2.0.5" shows the dialog.
        /// </summary>
        public void callevent(string version, string versionName)
        {
            if (new Version(version.Trim()) > new Version(versionName.Trim()))
            {
                AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                alert.SetTitle("")
                     .SetMessage("Hey! Time for an upgrade. We have improved and will keep doing so. Download the newest version from the Playstore and continue selling in an instant. After all - that's what it is for !!")
                     .SetPositiveButton("Ok", (a, b) =>
                 {
                     Finish();
                 });
                alert.SetCancelable(false);
                AndroidX.AppCompat.App.AlertDialog dialog = alert.Create();
                dialog.Show();
            }
            else
            {
                StartActivity(typeof(LoginActivity));
            }

        }
        private void LoadPage()
        {
            // SSO_STR is overwritten only by a non-empty extra, so an absent or empty extra keeps
            // the earlier value.
            string sso = Intent.GetStringExtra("SSO_STR");
            if (sso != null && sso != "")
            {
                CommonVariables.SSO_STR = sso;
            }

            // Removing before adding keeps a single subscription, even though OnCreate already
            // added this handler.
            AndroidEnvironment.UnhandledExceptionRaiser -= HandleAndroidException;
            AndroidEnvironment.UnhandledExceptionRaiser += HandleAndroidException;

            // A failure in any decrypt is swallowed, so isCallFromiAgent may already be true while
            // later fields keep their earlier values.
            try
            {
                //iAgent input
                if (Intent.GetStringExtra("param1") != null)
                {
                    CommonVariables.isCallFromiAgent = true;
                    String Key = "<IAGENT_DECRYPTION_KEY>";
                    CommonVariables.iAUserID = PcvcCrypto.Decrypt(Key, Intent.GetStringExtra("param1"));
                    CommonVariables.iAPassword = PcvcCrypto.Decrypt(Key, Intent.GetStringExtra("param2"));
                    CommonVariables.iAChannel = PcvcCrypto.Decrypt(Key, Intent.GetStringExtra("param3"));
                    CommonVariables.iAApplicationNo = PcvcCrypto.Decrypt(Key, Intent.GetStringExtra("param4"));
                    CommonVariables.iASessionID = PcvcCrypto.Decrypt(Key, Intent.GetStringExtra("param5"));
                    CommonVariables.iASessionID = CommonFunctions.GetSessionID(CommonVariables.iASessionID);
                }
                else
                {
                    CommonVariables.isCallFromiAgent = false;
                }
            }
            catch (Exception)
            {

            }

            // Any one of the four OIB extras being non-empty marks an OIB launch; the SSO_EP extra
            // is stored as SSO_EPD.
            CommonVariables.CallFromOIBApp = false;
            OIBInfo oibInfo = new OIBInfo();
            var SSO_EAT = Intent.GetStringExtra("SSO_EAT");
            var SSO_EUN = Intent.GetStringExtra("SSO_EUN");
            var SSO_EP = Intent.GetStringExtra("SSO_EP");
            var SSO_M = Intent.GetStringExtra("SSO_M");
            if (!string.IsNullOrEmpty(SSO_EAT) || !string.IsNullOrEmpty(SSO_EUN) || !string.IsNullOrEmpty(SSO_EP) || !string.IsNullOrEmpty(SSO_M))
            {
                CommonVariables.CallFromOIBApp = true;
                oibInfo.SSO_EAT = SSO_EAT;
                oibInfo.SSO_EUN = SSO_EUN;
                oibInfo.SSO_EPD = SSO_EP;
                oibInfo.SSO_M = SSO_M;
                CommonVariables.oIBInfo = oibInfo;

            }
            else
            {
                // An empty OIBInfo is still stored, so CommonVariables.oIBInfo is set after every
                // LoadPage call.
                CommonVariables.oIBInfo = oibInfo;
                CommonVariables.CallFromOIBApp = false;
            }

            // Gives a one-second delay before t_Elapsed moves on to LoginActivity.
            t = new System.Timers.Timer();
            t.Interval = 1000;
            t.Elapsed += new System.Timers.ElapsedEventHandler(t_Elapsed);
            t.Start();
            if (CommonFunctions.checkExternal())
            {
                CommonVariables.appVolumeStatus = true;
            }
            else
            {
                CommonVariables.appVolumeStatus = false;
            }
        }

    }
}

namespace Bralerio.Shared.Common
{
/// <summary>
/// Holds one file's download progress; every value except ProgressPercent is set once through the
/// constructor.
/// </summary>
public class DownloadBytesProgress
    {
        public DownloadBytesProgress(string fileName, int bytesReceived, int totalBytes)
        {
            Filename = fileName;
            BytesReceived = bytesReceived;
            TotalBytes = totalBytes;
        }

        public int TotalBytes { get; private set; }
        public int BytesReceived { get; private set; }
        /// <summary>
        /// Returns a fraction from 0 to 1, not a percent: 512 of 2048 bytes gives 0.25. With
        /// TotalBytes 0, float division gives NaN or infinity instead of throwing.
        /// </summary>
        public float PercentComplete
        {
            get { return ((float)BytesReceived) / TotalBytes; }
        }
        public float ProgressPercent { get; set; }
        public string Filename { get; private set; }

        /// <summary>
        /// True only when the two counts are exactly equal.
        /// </summary>
        public bool IsFinished
        {
            get { return BytesReceived == TotalBytes; }
        }
    }

    public class DownloadHelper
    {
        public int TotalFilesToDownload { set; get; }
        /// <summary>
        /// Subscribers receive a whole-number percent computed in client_DownloadDataCompleted.
        /// </summary>
        public delegate void OnProgress(int progessPercent);

        public event OnProgress ProgressChanged;
        /// <summary>
        /// Parses the response body as JSON and disposes the stream; any read or parse failure
        /// yields null.
        /// </summary>
        System.Json.JsonValue ReadStreamFromResponse(WebResponse response)
        {

            try
            {
                using (System.IO.Stream stream = response.GetResponseStream())
                {
                    return System.Json.JsonValue.Load(stream);
                }
            }
            catch (Exception) { return null; }
     
        }

        /// <summary>
        /// Fetches the JSON at url on a worker (RESTDemo: one audio clip); null when it cannot be read.
        /// </summary>
        public System.Threading.Tasks.Task<System.Json.JsonValue> CreateDownloadTask(string url)
        {
            // Errors from creating the request or getting the response are not caught here, so
            // they fault the returned task, while body failures give a null result. The response
            // is disposed once parsed.
            return System.Threading.Tasks.Task.Run(() => { using (WebResponse response = WebRequest.Create(url).GetResponse()) return ReadStreamFromResponse(response); });
        }


        public static readonly string ImageToDownload = "http://eoimages.gsfc.nasa.gov/images/imagerecords/74000/74393/world.topo.200407.3x5400x2700.jpg";
        public static readonly int BufferSize = 4096;

        /// <summary>
        /// Starts at 1 and is raised before each report, so the first completion already counts as
        /// file 2.
        /// </summary>
        public int currentFileCounter = 1;


        /// <summary>
        /// Reports only when a subscriber exists, and the counter is not raised otherwise. Integer
        /// math: with TotalFilesToDownload 4, the first completion reports 2 * 100 / 4 = 50. A
        /// TotalFilesToDownload of 0 throws DivideByZeroException.
        /// </summary>
        public void client_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
           if(ProgressChanged!=null)
            {
                currentFileCounter++;
                ProgressChanged(((currentFileCounter*100)/TotalFilesToDownload));
            }
        }
    }
}
