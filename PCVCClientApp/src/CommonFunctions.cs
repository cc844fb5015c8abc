/*
 * Gathers the static helpers the screens share, most of them reading or writing CommonVariables.
 * Local-data calls go through Service, which builds the business service over GetPCLConnection, so
 * the first call creates the database from the schema asset. Every server call goes through
 * Request, a blocking HTTP call that parses a JSON reply, and the wrappers only decide which
 * thread runs it. A verification moves through ScreenSequence, which advances
 * CommonVariables.seqID, while propdetail or ComboPropdetail and the log-detail methods fill one
 * shared upload record. CallUpload then serialises that record, posts it, and keeps it in the
 * OfflineData table when it is not synced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Json;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Widget;
using Bralerio.AppServices.BridgeFactory;
using Bralerio.AppServices.Info;
using Bralerio.AppServices.UIService;
using Newtonsoft.Json;
using PCVCClientApp.Class;

namespace PCVCClientApp
{
    /// <summary>
    /// Helpers shared by the screens: local data, server calls, device checks, dialogs, the
    /// screen sequence of a verification and its upload record.
    /// </summary>
    public class CommonFunctions
    {
        /// <summary>
        /// Name of the database file inside the app's files folder.
        /// </summary>
        const string DBFileName = "PCVC.db3";
        const string SchemaAsset = "PCVC.sql";
        const string FaqAsset = "faq.html";
        /// <summary>
        /// Static, so every caller in the process shares it and two threads cannot both find the
        /// file missing and build it.
        /// </summary>
        static readonly object dbLock = new object();
        /// <summary>Server clock minus device clock, once the server has told its time.</summary>
        static TimeSpan? serverOffset;

        /// <summary>
        /// The class has no instance fields; instances only give access to FillCaption,
        /// FillAudioMaster and the other instance helpers.
        /// </summary>
        public CommonFunctions() { }

        #region local data

        /// <summary>
        /// Builds a new service on each call, so every local-data call runs through
        /// GetPCLConnection and its first-use check.
        /// </summary>
        static IPCVCUIService Service(Context ctx)
        {
            return PCVCCLientAppBridgeFactory.GetUserManagementUIService(GetPCLConnection(ctx));
        }

        /// <summary>
        /// The local database under the app's files folder. On first use it is created from the
        /// schema script in Assets.
        /// </summary>
        public static DBPlatformInfo GetPCLConnection(Context act)
        {
            string path = System.IO.Path.Combine(act.FilesDir.AbsolutePath, DBFileName);
            lock (dbLock)
            {
                // Checked inside the lock, so a thread that waited sees the file another thread
                // just built and skips the build.
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(act.FilesDir.AbsolutePath);
                    string script;
                    using (StreamReader reader = new StreamReader(act.Assets.Open(SchemaAsset)))
                    {
                        script = reader.ReadToEnd();
                    }
                    // The schema is built in a side file and moved into place only when complete,
                    // so an interrupted build never leaves a partial database at the real path.
                    string temp = path + ".new";
                    // Removes a side file left by an earlier interrupted build; File.Delete does
                    // nothing when the file is absent.
                    File.Delete(temp);
                    using (SQLite.SQLiteConnection conn = new SQLite.SQLiteConnection(temp))
                    {
                        // One transaction, so the schema is applied completely or not at all.
                        conn.RunInTransaction(() =>
                        {
                            // Statements are split on every ';', so the script must not use ';'
                            // inside a statement; blank pieces, such as the one after the last
                            // ';', are skipped.
                            foreach (string statement in script.Split(';').Where(s => s.Trim() != ""))
                            {
                                conn.Execute(statement);
                            }
                        });
                    }
                    File.Move(temp, path);
                }
            }
            // A new DBPlatformInfo each time, pointing at the same file.
            return new DBPlatformInfo { PlatformType = DBPlatformType.SQLite, SQLDBPath = path };
        }

        public LanguageResultInfo GetLanguage(Activity act)
        {
            LanguageResultInfo result = Service(act).FillLanguage() ?? new LanguageResultInfo();
            if (result.LaugageList == null)
            {
                result.LaugageList = new List<LanguageInfo>();
            }
            return result;
        }

        public FieldMasterInfo FillField(Activity act)
        {
            // The language comes from CommonVariables.LangID, not from a parameter, so it must be
            // set before this call.
            return Service(act).FillField(new FieldMasterInputInfo { langID = CommonVariables.LangID });
        }

        /// <summary>
        /// Loads the captions of the language into CommonVariables.CaptionMasterResultInfo and
        /// returns the captions without text, each followed by a comma ("" when none is missing).
        /// </summary>
        public string FillCaption(int langId, Activity act)
        {
            // The loaded captions replace the global ones before the check, so the screens use
            // them even when some are missing.
            CommonVariables.CaptionMasterResultInfo = Service(act).FillCaption(new CaptionMasterInputInfo { langID = langId });
            StringBuilder missing = new StringBuilder();
            // Every public string property counts as a caption; with empty properties lblA and
            // lblB the result is "lblA,lblB," with a trailing comma.
            foreach (var property in typeof(CaptionMasterResultInfo).GetProperties().Where(p => p.PropertyType == typeof(string)))
            {
                if (string.IsNullOrEmpty((string)property.GetValue(CommonVariables.CaptionMasterResultInfo)))
                {
                    missing.Append(property.Name).Append(',');
                }
            }
            return missing.ToString();
        }

        /// <summary>
        /// Returns the narration files of the language that are not in FilesDir/Mp3, each
        /// followed by a comma ("" when none is missing).
        /// </summary>
        public string FillAudioMaster(Activity act, AudioMasterInputInfo input)
        {
            AudioMasterResulInfo result = Service(act).FillAudioMaster(input);
            StringBuilder missing = new StringBuilder();
            foreach (AudioMaster audio in result?.AudioMasterList ?? new List<AudioMaster>())
            {
                // Entries with no file name are skipped; the rest are looked up in the Mp3 folder
                // under FilesDir, the same folder langChange plays from.
                if (!string.IsNullOrEmpty(audio.AudioFile) && !File.Exists(act.FilesDir + "/Mp3/" + audio.AudioFile))
                {
                    missing.Append(audio.AudioFile).Append(',');
                }
            }
            return missing.ToString();
        }

        /// <summary>The download state of a language; never null.</summary>
        public static Bralerio.AppServices.Info.DownloadLangDate DownloadLangDate(int langId, Context act)
        {
            // A null status becomes a not-downloaded one, so callers can read IsDownloaded without
            // a null check.
            Bralerio.AppServices.Info.DownloadLangDate result = Service(act).GetLangDownloadStatus(langId)
                ?? new Bralerio.AppServices.Info.DownloadLangDate { IsDownloaded = false };
            result.LangID = langId;
            return result;
        }

        public static void getlangstatus(int langId, Context act)
        {
            Bralerio.AppServices.Info.DownloadLangDate langdownload = DownloadLangDate(langId, act);
            // Holds the last download time as month-first text, or "" when the language was never
            // downloaded.
            CommonVariables.downloadlangdate = langdownload.IsDownloaded
                ? langdownload.LastDownloadDate.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) : "";
        }

        /// <summary>The narration file names of a screen in script order.</summary>
        public static ArrayList GetScriptSequence(Context act, AudioScriptInputInfo input)
        {
            AudioScriptResultInfo result = Service(act).GetScriptSequence(input);
            // OrderBy is stable, so entries with the same SequNo keep the service's order; only
            // bare file names come back and callers add the folder.
            return new ArrayList((result?.AudioScript ?? new List<AudioScript>())
                .Where(x => !string.IsNullOrEmpty(x.AudioFile)).OrderBy(x => x.SequNo).Select(x => x.AudioFile).ToList());
        }

        public static bool SaveDisposition(Context act, List<OfflineDispositionListInfo> rows)
        {
            return Service(act).SaveDispositon(rows);
        }

        #endregion

        #region server

        public static string GetBASEURL()
        {
            // A non-empty CommonVariables.BASEURL overrides the address in the app resources.
            string url = string.IsNullOrEmpty(CommonVariables.BASEURL)
                ? Application.Context.GetString(Resource.String.BaseUrl) : CommonVariables.BASEURL;
            // All trailing slashes are removed, so appending "/sendotp" and the like never gives a
            // double slash.
            return url.TrimEnd('/');
        }

        /// <summary>Sends the request and reads the JSON reply; any failure throws.</summary>
        static JsonValue Request(string url, string method, string body)
        {
            // Blocks the calling thread until the reply is read; callers that must not block wrap
            // it in a Task.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new System.Uri(url));
            request.Method = method;
            request.ContentType = "application/json";
            // Only POST sends a body; a null body goes out as zero bytes.
            if (method == "POST")
            {
                byte[] data = Encoding.UTF8.GetBytes(body ?? "");
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            // A non-success HTTP status makes GetResponse throw a WebException, so callers see
            // failures as exceptions, never as a JSON value.
            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            {
                return JsonValue.Load(stream);
            }
        }

        /// <summary>
        /// This and the next two wrappers make the same blocking GET on the caller's thread.
        /// </summary>
        public static JsonValue FetchDownloadListAsync(string url)
        {
            return Request(url, "GET", null);
        }

        public static JsonValue FetchUpdateDispositionList(string url)
        {
            return Request(url, "GET", null);
        }

        public static JsonValue Fetchasync(string url)
        {
            return Request(url, "GET", null);
        }

        /// <summary>
        /// Runs the blocking GET on the thread pool; failures surface when the task is awaited.
        /// </summary>
        public static Task<JsonValue> GETAsync(string url)
        {
            return Task.Run(() => Request(url, "GET", null));
        }

        /// <summary>The returned task is already completed: the callers read it only then.</summary>
        public static Task<JsonValue> PostJsonAsync(string url)
        {
            // The request runs on the caller's thread before the task exists, so failures throw
            // from this call itself, not from awaiting the task.
            return Task.FromResult(Request(url, "POST", ""));
        }

        /// <summary>Posts the JSON text as the request body.</summary>
        public static Task<JsonValue> POST(string url, string data)
        {
            // Runs on the thread pool; CallUpload relies on failures surfacing at its await.
            return Task.Run(() => Request(url, "POST", data));
        }

        static string EncryptForUrl(string value)
        {
            // A null value is sent as the encryption of an empty string; URL encoding comes after
            // encryption so the server receives the encrypted text unchanged.
            return Java.Net.URLEncoder.Encode(new Encry().Encrypt(value ?? ""), "utf-8");
        }

        /// <summary>Asks the server to send the OTP to the proposer and counts the trigger.</summary>
        public static void GetOTP(Activity act)
        {
            try
            {
                // ISCombo chooses which proposal supplies the number, mobile and mail, and each
                // value is encrypted on its own.
                string url = GetBASEURL() + "/sendotp?userid=" + EncryptForUrl(CommonVariables.OTPUserCode)
                    + (CommonVariables.ISCombo
                        ? "&appnum=" + EncryptForUrl(CommonVariables.PraposalDetailResultInfoComboPlan.comboid)
                          + "&mobno=" + EncryptForUrl(CommonVariables.PraposalDetailResultInfoComboPlan.mobileno)
                          + "&mailid=" + EncryptForUrl(CommonVariables.PraposalDetailResultInfoComboPlan.emailid)
                        : "&appnum=" + EncryptForUrl(CommonVariables.praposalDetailResultInfo.ApplicationNumber)
                          + "&mobno=" + EncryptForUrl(CommonVariables.praposalDetailResultInfo.Mobileno)
                          + "&mailid=" + EncryptForUrl(CommonVariables.praposalDetailResultInfo.EmailID));
                JsonValue json = Request(url, "GET", null);
                // The server reports failure through status and message; it is only logged, and
                // the caller gets no result.
                if ((string)json["status"] != "true")
                {
                    Android.Util.Log.Error("GetOTP", (string)json["message"]);
                }
                else if (CommonVariables.UploadResult != null)
                {
                    // The count is kept as text; a null count counts as 0, so null becomes "1" and
                    // "2" becomes "3".
                    CommonVariables.UploadResult.otptrigcount = Convert.ToString(Convert.ToInt32(CommonVariables.UploadResult.otptrigcount) + 1);
                    // Only counted when an upload record already exists; this method does not
                    // create one.
                    CommonVariables.UploadResult.otpsentdttm = DeviceTime();
                }
            }
            catch (Exception ex)
            {
                // Network and parse errors alike are only logged.
                Android.Util.Log.Error("GetOTP", ex.Message);
            }
        }

        /// <summary>
        /// The server's time as dd/MMM/yyyy HH:mm:ss. The server is asked once; later calls add
        /// its offset to the device clock, and without an answer the device time is given.
        /// </summary>
        public static string getServerDateTime()
        {
            // The server is asked only while no offset is known and the device is online; a failed
            // attempt leaves the offset null, so the next call asks again.
            if (serverOffset == null && isNetworkConnected(Application.Context))
            {
                try
                {
                    JsonValue json = Request(GetBASEURL() + "/getserverdatetime", "GET", null);
                    // The offset is server time minus device time: a server at 10:05:00 and a
                    // device at 10:00:00 give +5 minutes, so a later device time of 11:00:00
                    // reports 11:05:00.
                    serverOffset = DateTime.ParseExact((string)json["datetime"], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) - DateTime.Now;
                }
                catch (Exception ex)
                {
                    Android.Util.Log.Error("getServerDateTime", ex.Message);
                }
            }
            // Day-first with a three-letter English month, unlike DeviceTime's month-first form;
            // the upload record stores both.
            return (DateTime.Now + (serverOffset ?? TimeSpan.Zero)).ToString("dd/MMM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>Ends the session on the server (in the background) and on the device.</summary>
        public static void LogOut(Activity act)
        {
            // The address is built before the session is cleared so it still carries the old
            // session; the session id is only URL-encoded, the user code also encrypted.
            string url = GetBASEURL() + "/logout?usercode=" + EncryptForUrl(CommonVariables.LoginID) + "&sessionid="
                + Java.Net.URLEncoder.Encode(CommonVariables.iASessionID ?? CommonVariables.userManagementResultInfo?.Session ?? "", "utf-8");
            // The device session ends at once, whatever the server answers.
            CommonVariables.iASessionID = null;
            CommonVariables.SSO_STR = null;
            // Not awaited: the caller goes on while the request runs, and a failure is only
            // logged.
            Task.Run(() =>
            {
                try
                {
                    Request(url, "GET", null);
                }
                catch (Exception ex)
                {
                    Android.Util.Log.Error("LogOut", ex.Message);
                }
            });
        }

        #endregion

        #region device

        public static bool Checkgps(Context act)
        {
            LocationManager manager = (LocationManager)act.GetSystemService(Context.LocationService);
            // Reports whether the GPS provider is switched on, not whether a position is
            // available.
            return manager.IsProviderEnabled(LocationManager.GpsProvider);
        }

        public static bool isNetworkConnected(Context act)
        {
            ConnectivityManager manager = (ConnectivityManager)act.GetSystemService(Context.ConnectivityService);
            // ActiveNetworkInfo is null when no network is active, which counts as not connected.
            NetworkInfo info = manager.ActiveNetworkInfo;
            return info != null && info.IsConnected;
        }

        /// <summary>True for screens of 7 inches or more.</summary>
        public static bool IsTabletDevice(Context act)
        {
            Android.Util.DisplayMetrics metrics = act.Resources.DisplayMetrics;
            // Density is the scale against 160 dpi, so this gives the diagonal in inches: 1200 by
            // 1920 pixels at density 1.5 is about 2264 / 240, roughly 9.4 inches, a tablet.
            double inches = Math.Sqrt(Math.Pow(metrics.WidthPixels, 2) + Math.Pow(metrics.HeightPixels, 2)) / (160 * metrics.Density);
            return inches >= 7;
        }

        public static bool IsFrontcamera()
        {
            Camera.CameraInfo info = new Camera.CameraInfo();
            // Stops at the first front-facing camera; a device with no cameras gives false.
            for (int i = 0; i < Camera.NumberOfCameras; i++)
            {
                Camera.GetCameraInfo(i, info);
                if (info.Facing == CameraFacing.Front)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The login screen's spelling of IsFrontcamera.</summary>
        public static bool Isfrontcamera() => IsFrontcamera();

        /// <summary>Android 13 or later, where media permissions replace the storage ones.</summary>
        public static bool IsHigherVersion()
        {
            return Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu;
        }

        /// <summary>True when the sound goes to an external (wired headset) output.</summary>
        public static bool checkExternal()
        {
            Android.Media.AudioManager manager = (Android.Media.AudioManager)Application.Context.GetSystemService(Context.AudioService);
            return manager.WiredHeadsetOn;
        }

        public static bool IsEAppInstalled(string packageName, Context context)
        {
            try
            {
                // Only a missing package is caught; any other exception reaches the caller.
                context.PackageManager.GetPackageInfo(packageName, Android.Content.PM.PackageInfoFlags.Activities);
                return true;
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException)
            {
                return false;
            }
        }

        /// <summary>The address of CommonVariables.Geocordinate ("lat,long"), or "" when unknown.</summary>
        public static string GeoAddress()
        {
            try
            {
                // Expects "lat,long" with '.' decimals; a null value, a missing part or an
                // unparsable number ends in the catch and gives "".
                string[] parts = CommonVariables.Geocordinate.Split(',');
                IList<Address> addresses = new Geocoder(Application.Context).GetFromLocation(
                    double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture), 1);
                if (addresses.Count > 0)
                {
                    Address found = addresses[0];
                    // Joins all address lines of the first match; with no lines the range is empty
                    // and the result is "".
                    return string.Join(", ", Enumerable.Range(0, found.MaxAddressLineIndex + 1).Select(i => found.GetAddressLine(i)));
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("GeoAddress", ex.Message);
            }
            return "";
        }

        /// <summary>The iAgent session parameter without surrounding blanks.</summary>
        public static string GetSessionID(string iAgentSessionParam)
        {
            return (iAgentSessionParam ?? "").Trim();
        }

        public static string SecretKey()
        {
            return Application.Context.GetString(Resource.String.SecretKey);
        }

        #endregion

        #region screens and dialogs

        /// <summary>
        /// Shows the screen at position seqID (counted from 0) of the screen sequence, ordered by
        /// SequNo, and moves seqID on to the next one. The first screen (the language confirmation)
        /// sets seqID to 1, the OTP dialog to 2, so seqID is always the position of the next screen.
        /// The OTP screen is a dialog.
        /// </summary>
        public static void ScreenSequence(Activity act)
        {
            // Sorted on every call, so the position counts in SequNo order whatever order the
            // service returned.
            List<ScreenSequencInfo> sequence = CommonVariables.screenSequencResultInfo.sequencList.OrderBy(x => x.SequNo).ToList();
            if (CommonVariables.seqID < 0)
            {
                CommonVariables.seqID = 0;
            }
            // At or past the end nothing changes, so the screen on display stays; with three
            // screens and seqID 3 the call returns at once.
            if (CommonVariables.seqID >= sequence.Count)
            {
                return;
            }
            // The enum name must match a Fragment class in this namespace, because the fragment is
            // created from that name below.
            ScreenMasterEnum screen = (ScreenMasterEnum)sequence[CommonVariables.seqID].ScreID;
            // Advanced before showing, so a screen that calls ScreenSequence when done gets the
            // next screen.
            CommonVariables.seqID++;
            if (screen == ScreenMasterEnum.TM_OTPScreen)
            {
                // The OTP dialog opens over the current screen instead of replacing it.
                new DialogFrragmentOtp().Show(act.FragmentManager, "DialogFrragmentOtp");
                return;
            }
            Android.App.Fragment fragment = (Android.App.Fragment)Activator.CreateInstance(Type.GetType(typeof(CommonFunctions).Namespace + "." + screen));
            // The fragment's tag is the enum name.
            act.FragmentManager.BeginTransaction().Replace(Resource.Id.fl_maincontent, fragment, screen.ToString()).Commit();
        }

        public static void ShowAlert(Activity act, string title, string message)
        {
            // Posted to the UI thread, so background code may call it.
            act.RunOnUiThread(() =>
            {
                Android.App.AlertDialog alertDlg = new Android.App.AlertDialog.Builder(act).Create();
                alertDlg.SetTitle(title);
                alertDlg.SetMessage(message);
                // Close only dismisses the dialog.
                alertDlg.SetButton("Close", (s, ev) => { return; });
                alertDlg.Show();
            });
        }

        /// <summary>
        /// Leaves the verification: back to the calling app when started by one, otherwise to
        /// the policy search.
        /// </summary>
        public static void ShowLandingPage(Activity act, string mode)
        {
            act.RunOnUiThread(() =>
            {
                // The calling app's screen comes back when this activity finishes.
                if (CommonVariables.isCallFromiAgent || CommonVariables.CallFromOIBApp)
                {
                    act.Finish();
                }
                else
                {
                    // The verification's screens sit in several containers: all of them go.
                    Android.App.FragmentTransaction tx = act.FragmentManager.BeginTransaction();
                    // Every fragment the manager holds is removed, in whatever container it sits.
                    foreach (Android.App.Fragment fragment in act.FragmentManager.Fragments)
                    {
                        tx.Remove(fragment);
                    }
                    tx.Replace(Resource.Id.fl_maincontent, new Fr_PolicySearch(), "Fr_PolicySearch").Commit();
                }
            });
        }

        /// <summary>Clears what belongs to the verification in progress.</summary>
        public static void DisposeObjects()
        {
            // The player is released before the reference is dropped so its native resources are
            // freed.
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Release();
                CommonVariables._player = null;
            }
            // The single proposal becomes an empty object while the combo plan becomes null;
            // ISCombo, reset below, tells readers which one to use.
            CommonVariables.praposalDetailResultInfo = new PraposalDetailResultInfo();
            CommonVariables.PraposalDetailResultInfoComboPlan = null;
            CommonVariables.UploadResult = null;
            CommonVariables.screenSequencResultInfo = null;
            CommonVariables.screensDisagreeList = new List<ScreenMasterEnum>();
            CommonVariables.bitmapPicture = null;
            CommonVariables.ProfilePic = null;
            CommonVariables.bytearray = null;
            CommonVariables.photo = null;
            CommonVariables.clientPhotoOne = null;
            CommonVariables.clientPhotoTwo = null;
            CommonVariables.tracks = new ArrayList();
            CommonVariables.flagPlayPause = 0;
            CommonVariables.OTP = null;
            CommonVariables.ISCombo = false;
            CommonVariables.IsOffline = false;
            CommonVariables.ApplictionNo = null;
            CommonVariables.comboappno = null;
            // seqID restarts at 1, so the next ScreenSequence call shows position 1, the screen
            // after the first.
            CommonVariables.seqID = 1;
            CommonVariables.ScreenID = 1;
            CommonVariables.starttimeserver = null;
            CommonVariables.starttimedevice = null;
            CommonVariables.writscriptotp = null;
            CommonVariables.writscriptvid = null;
            CommonVariables.IncompleteAppno = null;
            CommonVariables.IncompleteAgentDetail = null;
            CommonVariables.IncompletePolicyHolder = null;
        }

        /// <summary>Copies an asset to the Download folder and returns the copy's path.</summary>
        static string CopyAsset(Context act, string name)
        {
            // The public Download folder on external storage; CreateDirectory does nothing when it
            // exists.
            string folder = Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads;
            Directory.CreateDirectory(folder);
            string path = System.IO.Path.Combine(folder, name);
            using (Stream input = act.Assets.Open(name))
            using (FileStream output = File.Create(path))
            {
                input.CopyTo(output);
            }
            return path;
        }

        /// <summary>Saves the FAQ document to the Download folder.</summary>
        public static void copypdf(Activity act)
        {
            ShowAlert(act, "Download", "FAQ saved to " + CopyAsset(act, FaqAsset));
        }

        /// <summary>Opens the FAQ document in a viewer.</summary>
        public static void OpenFAQ(Activity act)
        {
            // The viewer opens a copy in the Download folder, made fresh on each call.
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.FromFile(new Java.IO.File(CopyAsset(act, FaqAsset))));
            try
            {
                act.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                ShowAlert(act, "FAQ", "No application found to open the FAQ");
            }
        }

        /// <summary>
        /// Switches the narration between English and Hindi when the other language is
        /// downloaded, and reloads its captions and audio master.
        /// </summary>
        static bool SwitchLanguage(Activity act)
        {
            // While headphones are flagged, the language cannot change.
            if (CommonVariables.headphones)
            {
                ShowAlert(act, "", "Headphones are not allowed during the PIVC process");
                return false;
            }
            // Toggles between the two: Hindi becomes English and any other id, e.g. 1, becomes
            // Hindi (2).
            int toLang = CommonVariables.LangID == (int)CommonEnum.Language.Hindi ? (int)CommonEnum.Language.English : (int)CommonEnum.Language.Hindi;
            // Checked before LangID changes, so a refusal leaves the current language in place.
            if (!DownloadLangDate(toLang, act).IsDownloaded)
            {
                ShowAlert(act, "Change Language", "Content Not Downloaded For Selected Language. Please download it from the Download menu.");
                return false;
            }
            CommonVariables.LangID = toLang;
            CommonVariables.Langhead = toLang == (int)CommonEnum.Language.English ? "English" : "Hindi";
            CommonFunctions cf = new CommonFunctions();
            // Captions and audio master are reloaded for the new language; the lists of missing
            // items they return are ignored here.
            cf.FillCaption(CommonVariables.LangID, act);
            cf.FillAudioMaster(act, new AudioMasterInputInfo { langId = CommonVariables.LangID });
            return true;
        }

        /// <summary>
        /// Switches the language and plays the screen's narration in it from the track the
        /// screen was at (mCompleted) on a new player. True when playback restarted.
        /// </summary>
        public static bool langChange(Activity act, int mCompleted, ArrayList tracks, ImageView btnPause, Button btndisagree, Button btnagreee, LinearLayout langChange = null)
        {
            if (!SwitchLanguage(act))
            {
                return false;
            }
            // Built after LangID changed, so the narration of the current screen is looked up in
            // the new language.
            AudioScriptInputInfo input = new AudioScriptInputInfo
            {
                ChannelID = CommonVariables.userManagementResultInfo.ChanID,
                ScreenID = CommonVariables.ScreenID,
                LangID = CommonVariables.LangID,
                ProductID = CommonVariables.ISCombo ? CommonVariables.PraposalDetailResultInfoComboPlan.comboprodid : CommonVariables.praposalDetailResultInfo.ProductID
            };
            // Replaces the track list with full paths under the Mp3 folder.
            CommonVariables.tracks = new ArrayList();
            foreach (object track in GetScriptSequence(act, input))
            {
                CommonVariables.tracks.Add(act.FilesDir + "/Mp3/" + track);
            }
            // The old player stops even when the new language has no tracks, in which case
            // playback ends and false is returned.
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Release();
                CommonVariables._player = null;
            }
            if (CommonVariables.tracks.Count == 0)
            {
                return false;
            }
            // Resumes at the same track index when the new list has it, otherwise from the start:
            // at index 3 with only two tracks in the new language it starts at 0.
            int start = mCompleted < CommonVariables.tracks.Count ? mCompleted : 0;
            CommonVariables._player = new Android.Media.MediaPlayer();
            CommonVariables._player.SetDataSource(act, Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[start]))));
            // The stream type must be chosen before Prepare; when appVolumeStatus is false the
            // alarm stream is used.
            if (!CommonVariables.appVolumeStatus)
            {
                CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
            }
            // Prepare blocks until the file is ready.
            CommonVariables._player.Prepare();
            CommonVariables._player.Start();
            CommonVariables.audiopause = "";
            CommonVariables.flagPlayPause = 1;
            btnPause.SetImageResource(Resource.Drawable.pause);
            // Agree, disagree and the language control stay disabled while the narration plays.
            btndisagree.Enabled = false;
            btnagreee.Enabled = false;
            if (langChange != null)
            {
                langChange.Enabled = false;
            }
            return true;
        }

        /// <summary>Switches the language and shows the current screen again in it.</summary>
        public static bool langChangeOnMobileScreen(Activity act)
        {
            if (!SwitchLanguage(act))
            {
                return false;
            }
            // ScreenSequence left seqID one past the screen on display, so one step back shows it
            // again: seqID 3 becomes 2, position 2 is shown and seqID is 3 again.
            CommonVariables.seqID -= 1;
            ScreenSequence(act);
            return true;
        }

        #endregion

        #region verification record

        static string DeviceTime()
        {
            // Month-first device time with invariant digits, the form used in the upload record's
            // device-time fields.
            return DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        static UploadResultInfo Record()
        {
            // Created on first use, so the detail methods may run in any order and all write into
            // the same record.
            if (CommonVariables.UploadResult == null)
            {
                CommonVariables.UploadResult = new UploadResultInfo();
            }
            return CommonVariables.UploadResult;
        }

        /// <summary>Copies the single proposal into the upload record.</summary>
        public static void propdetail(Activity act)
        {
            PraposalDetailResultInfo p = CommonVariables.praposalDetailResultInfo;
            UploadResultInfo u = Record();
            u.applnumb = p.ApplicationNumber;
            u.propname = p.ProposerName;
            u.mobino = p.Mobileno;
            u.emailid = p.EmailID;
            u.dob = p.DOB;
            u.sumassured = p.SumAssured;
            u.policyterm = p.PolicyTerm;
            u.premiumfrequency = p.Frequency;
            u.premiumamount = p.PremiumAmt;
            u.premiumpayterm = p.PremiumPayTerm;
            u.planname = p.PlanName;
            // The second address is used only when the first is null; an empty string is kept.
            u.address = p.address ?? p.CommuAddr;
            u.city = p.city;
            u.state = p.State;
            u.pincode = p.pincode;
            u.nomineename = p.nomineename;
            u.insuredname = p.InsuredName;
            u.ownerdob = p.ownerdob;
            u.insureddob = p.insureddob;
            u.alternatenumber = p.alternatenumber;
            // Same null-only fallback as the address above.
            u.purpsofinsure = p.purpsofinsure ?? p.PurposeOfInsurance;
            u.agencode = p.AgentCode;
            u.agenname = p.AgentName;
            u.chanlid = Convert.ToString(p.ChanID);
            u.lang = CommonVariables.Langhead;
        }

        /// <summary>Copies the combo proposal into the upload record; plan values are joined with ",".</summary>
        public static void ComboPropdetail(Activity act)
        {
            PraposalDetailResultInfoComboPlan c = CommonVariables.PraposalDetailResultInfoComboPlan;
            // A null plan list counts as empty; the first plan supplies the per-person fields, or
            // an empty plan when there is none.
            List<Appldetail> plans = c.appldetails ?? new List<Appldetail>();
            Appldetail first = plans.FirstOrDefault() ?? new Appldetail();
            UploadResultInfo u = Record();
            u.applnumb = c.comboid;
            u.propname = c.proposername;
            u.mobino = c.mobileno;
            u.emailid = c.emailid;
            u.dob = first.ownerdob;
            // Each plan-level field joins the plans in list order: plans with 500000 and 250000
            // give "500000,250000".
            u.sumassured = string.Join(",", plans.Select(a => a.sumassured));
            u.policyterm = string.Join(",", plans.Select(a => a.policyterm));
            u.premiumfrequency = string.Join(",", plans.Select(a => a.frequency));
            u.premiumamount = string.Join(",", plans.Select(a => a.premiumamt));
            u.premiumpayterm = string.Join(",", plans.Select(a => a.premiumpayterm));
            u.planname = string.Join(",", plans.Select(a => a.planname));
            u.address = c.address ?? c.commuaddr;
            u.city = c.city;
            u.state = c.state;
            u.pincode = c.pincode;
            u.nomineename = first.nomineename;
            u.insuredname = first.lifeinsured;
            u.ownerdob = first.ownerdob;
            u.insureddob = first.insureddob;
            u.alternatenumber = c.alternatenumber;
            u.purpsofinsure = first.purpsofinsure;
            u.agencode = c.agentcode;
            u.agenname = c.agentname;
            // The combo's channel id is copied as text directly, unlike propdetail's conversion.
            u.chanlid = c.chanelid;
            u.lang = CommonVariables.Langhead;
        }

        public static void Prop1PCVCLogDetail(Activity act)
        {
            UploadResultInfo u = Record();
            u.propimg1dttmdev = DeviceTime();
            u.propimg1dttmser = getServerDateTime();
            u.propimg1geocord = CommonVariables.Geocordinate;
            u.propimg1geotagaddr = CommonVariables.address;
        }

        public static void Prop2PCVCLogDetail(Activity act)
        {
            UploadResultInfo u = Record();
            u.propimg2dttmdev = DeviceTime();
            u.propimg2dttmser = getServerDateTime();
            u.propimg2geocord = CommonVariables.Geocordinate;
            u.propimg2geotagaddr = CommonVariables.address;
        }

        public static void AgentPCVCLogDetail(Activity act)
        {
            UploadResultInfo u = Record();
            u.agenimgdttmdev = DeviceTime();
            u.agenimgdttmser = getServerDateTime();
            u.agenimggeocord = CommonVariables.Geocordinate;
            u.agenimggeotagaddr = CommonVariables.address;
        }

        public static void OTPPCVCLogDetail(Activity act)
        {
            UploadResultInfo u = Record();
            u.otpentdttm = DeviceTime();
            // The OTP number recorded is the mobile number of whichever proposal ISCombo selects.
            u.mobiotp = CommonVariables.ISCombo ? CommonVariables.PraposalDetailResultInfoComboPlan.mobileno : CommonVariables.praposalDetailResultInfo.Mobileno;
        }

        /// <summary>
        /// Completes the upload record and sends it. Offline, or when the upload fails, the
        /// record is kept in its OfflineData row (complete, not synced) for the dashboard to sync.
        /// </summary>
        public static async Task<UpdateDispositionResultInfo> CallUpload(Activity act, bool isOffline)
        {
            UploadResultInfo u = Record();
            bool combo = CommonVariables.ISCombo;
            // An application number copied in earlier is kept; only an empty one is filled from
            // the proposal.
            if (string.IsNullOrEmpty(u.applnumb))
            {
                u.applnumb = combo ? CommonVariables.PraposalDetailResultInfoComboPlan.comboid : CommonVariables.praposalDetailResultInfo.ApplicationNumber;
            }
            u.starttimedev = CommonVariables.starttimedevice;
            u.starttimesev = CommonVariables.starttimeserver;
            u.endtimedev = DeviceTime();
            u.endtimesev = getServerDateTime();
            u.writscriptotp = CommonVariables.writscriptotp;
            u.writscriptvid = CommonVariables.writscriptvid;
            // "T" for screens of 7 inches or more, "M" otherwise.
            u.devicetype = IsTabletDevice(act) ? "T" : "M";
            u.sessionid = CommonVariables.iASessionID ?? CommonVariables.userManagementResultInfo?.Session;
            u.lang = CommonVariables.Langhead;
            // A combo sends the whole combo plan wrapped with the record, a single proposal sends
            // only the record; the same text is stored in the offline row.
            string data = combo
                ? JsonConvert.SerializeObject(new ComboUploadResultInfo { comboPlan = CommonVariables.PraposalDetailResultInfoComboPlan, uploadResultInfo = u })
                : JsonConvert.SerializeObject(u);
            // This default is what an offline call returns, so offline counts as success here.
            UpdateDispositionResultInfo result = new UpdateDispositionResultInfo
            {
                Status = "success",
                Message = "Saved on the device; upload it from the dashboard when online."
            };
            bool synced = false;
            if (!isOffline)
            {
                JsonValue json = null;
                // Up to ten attempts with no pause; the first reply of any status stops the
                // retries.
                for (int i = 1; i <= 10 && json == null; i++)
                {
                    try
                    {
                        // The record travels in the body; the address ends with an empty query
                        // parameter.
                        json = await POST(GetBASEURL() + (combo ? "/uploaddocumentcombo?ImageObjectCombo=" : "/uploaddocument?ImageObject="), data);
                    }
                    catch (Exception ex)
                    {
                        Android.Util.Log.Error("CallUpload", ex.Message);
                    }
                }
                if (json != null)
                {
                    result.Status = (string)json["status"];
                    result.Message = (string)json["message"];
                    // Only a server status of "success" marks the row as synced.
                    synced = result.Status == "success";
                }
                else
                {
                    result.Status = "failed";
                    result.Message = "Upload failed; the verification is saved on the device, upload it from the dashboard.";
                }
            }
            if (result.Status == "success")
            {
                // Also set after an offline save, since the default status is success.
                CommonVariables.Pcvcstat = "C";
            }
            // The stored rows are keyed by the trimmed, upper-cased application number.
            string appno = u.applnumb.Trim().ToUpper();
            OfflineDispositionListInfo row = Service(act).GetOfflineData(appno);
            // A row is written when the upload did not sync, to keep it for later, or when one
            // already exists, so its sync state is brought up to date; a synced upload with no row
            // stores nothing.
            if (!synced || row != null)
            {
                if (row == null)
                {
                    row = new OfflineDispositionListInfo
                    {
                        ApplNumb = appno,
                        UserCode = CommonVariables.userManagementResultInfo.UserCode,
                        IsDownloaded = "Y",
                        Downloadedon = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    };
                }
                row.DispositionData = data;
                row.Combo = combo ? "1" : "0";
                row.LANG = CommonVariables.Langhead;
                row.IsComplete = "Y";
                row.Completedon = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                row.IsSync = synced ? "Y" : "N";
                // Set even when IsSync is "N", so it records the time of this attempt.
                row.Syncedon = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The result of the save is not checked.
                SaveDisposition(act, new List<OfflineDispositionListInfo> { row });
            }
            return result;
        }

        /// <summary>Stores a usage log entry (action by its number) in the local database.</summary>
        public static void UploadUsageLog(Activity act, PCVCLogEnum action, string remarks = "")
        {
            try
            {
                UsageLogInfo log = new UsageLogInfo
                {
                    usercode = CommonVariables.userManagementResultInfo?.UserCode,
                    applnumb = CommonVariables.ISCombo ? CommonVariables.PraposalDetailResultInfoComboPlan?.comboid : CommonVariables.praposalDetailResultInfo?.ApplicationNumber ?? CommonVariables.ApplictionNo,
                    action = Convert.ToString((int)action),
                    lang = Convert.ToString(CommonVariables.LangID),
                    remarks = remarks,
                    divicemodel = Build.Model,
                    osversion = Build.VERSION.Release,
                    appversion = act.PackageManager.GetPackageInfo(act.PackageName, 0).VersionName
                };
                // Any failure, including one while building the entry, is only logged, so logging
                // never interrupts a screen.
                Service(act).SaveUsageLogInfo(log);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("UploadUsageLog", ex.Message);
            }
        }

        #endregion
    }
}
