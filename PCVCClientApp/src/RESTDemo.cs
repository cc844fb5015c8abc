/*
 * Downloads the content tables and audio clips for one chosen language, stores them through the UI
 * service, and then leaves for the policy search screen. The spinner choice sets lang,
 * CommonVariables.LangID and downloadlangdate, and these decide what is requested. The download
 * button runs ParseAndFillResult and SaveData on a worker thread, then DownloadMp3 fetches the
 * pending clips on a second worker thread, and Downloadstatus records the result. Success and
 * failure pass between these steps only through the fields saveAll, downloadAllFlag and
 * internetStatus, so each run starts by resetting them. getlanguageData must build the spinner
 * before getlangstatus touches it. ReDownloadContent is a separate path that fetches only the
 * language 1 audio list.
 */
using System.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using PCVCClientApp;
using PCVCClientApp.Class;
using Bralerio.AppServices.UIService;
using Bralerio.AppServices.Info;
using Bralerio.AppServices.BridgeFactory;
using Plugin.Clipboard;
using System.Collections;
using System.IO;
using Bralerio.Shared.Common;
namespace PCVCClientApp
{
    /// <summary>
    /// Fragment that downloads reference data and audio clips for one language, saves them through
    /// the UI service, shows progress and appends each step to a log file under the public Download
    /// folder.
    /// </summary>
    public class RESTDemo : Android.App.Fragment
    {
        /// <summary>
        /// The inflated layout. getlanguageData looks the spinner up through this field, so it has
        /// to be assigned before that call.
        /// </summary>
        View view;
        /// <summary>
        /// A field rather than a local. Each attempt in DownloadMp3 overwrites it with the latest
        /// clip response, and ConvertToFile then reads its audiofile entry.
        /// </summary>
        JsonValue json;
        /// <summary>
        /// Set to false when connectivity drops during the audio loop; DownloadMp3 then shows the
        /// retry/logout dialog instead of finishing.
        /// </summary>
        bool internetStatus = true;
        /// <summary>
        /// The on-screen bar, on a 0 to 100 scale. Each run resets it to zero, and
        /// downloadHelper_ProgressChanged sets it from ProgressCount and totalcount.
        /// </summary>
        ProgressBar _progressBar;

        /// <summary>
        /// The modal dialog for the audio phase. It is a field so that the worker thread and the
        /// catch block in DownloadMp3 can dismiss it later. It is separate from _progressBar
        /// despite the name.
        /// </summary>
        ProgressDialog ProgressBar;
        /// <summary>
        /// Service that persists every downloaded table and clip. button_Click and
        /// ReDownloadContent fetch it again from a fresh connection before each run.
        /// </summary>
        Bralerio.AppServices.UIService.IPCVCUIService iuseruiservice;
        /// <summary>
        /// Connection info passed to the bridge factory to obtain iuseruiservice.
        /// </summary>
        Bralerio.AppServices.Info.DBPlatformInfo platformInfo;
        /// <summary>
        /// Label that shows the integer percentage next to the bar.
        /// </summary>
        TextView txtDownloadedPerc;
        /// <summary>
        /// Number of clips written so far in the current audio pass. It is the numerator of the
        /// percentage, and button_Click sets it back to zero.
        /// </summary>
        public int ProgressCount;
        /// <summary>
        /// Number of resume entries DownloadMp3 matched to listed audio pieces. It is the
        /// denominator in downloadHelper_ProgressChanged.
        /// </summary>
        public int totalcount;
        /// <summary>
        /// Set by Downloadstatus when it finishes while the fragment is paused. OnResume clears it
        /// and performs the postponed navigation.
        /// </summary>
        bool flagcheck;
        /// <summary>
        /// False between OnPause and OnResume. Downloadstatus navigates away only while this is
        /// true, so no fragment transaction is committed while the fragment is paused.
        /// </summary>
        bool flagComplete = true;
        /// <summary>
        /// Failure flag of one download. It is set to true when a download starts, and every
        /// endpoint and clip can turn it false. When it is false at the end of DownloadMp3, the
        /// "please re-download" alert is shown.
        /// </summary>
        bool downloadAllFlag = true;
        /// <summary>
        /// Outcome of the last audio list request in ReDownloadContent. Once the retries end, it is
        /// folded into downloadAllFlag.
        /// </summary>
        bool downloadSuccessFlag = true;
        /// <summary>
        /// Language ID as text. It is encrypted into several URLs and compared with "1" to choose
        /// both the caption endpoint and the caption parser.
        /// </summary>
        public string lang = "";
        /// <summary>
        /// Read from Arguments only inside the deferred navigation branch of OnResume.
        /// getlanguageData selects spinner position 1 when it is true.
        /// </summary>
        bool IsPolicySearch;
        TextView langhead;
        ImageView btnReplay, btnPause, btnHome;
        /// <summary>
        /// Parallel to the spinner items. Index i in data is the adapter position of that language
        /// name.
        /// </summary>
        public string[] data = new string[1];
        /// <summary>
        /// Name last taken from the spinner, used as the lookup key into mtable.
        /// </summary>
        string keyvalue = "";
        /// <summary>
        /// Attempt number at which the ReDownloadContent retry loop stopped. It is written to the
        /// log.
        /// </summary>
        int downloadAttemptCnt;
        /// <summary>
        /// Maps language name to language ID. Hashtable.Add throws on a duplicate name, and the
        /// surrounding catch then stops filling both data and mtable.
        /// </summary>
        public Hashtable mtable;
        Spinner spn;
        ArrayAdapter adapter;
        string msg = "";
        /// <summary>
        /// Reset to true by SaveData and DownloadMp3. Any failed save or failed clip write turns it
        /// false, and then Downloadstatus does not record the language as downloaded.
        /// </summary>
        bool saveAll = true;
        int TotalFilesToDownload;
        /// <summary>
        /// Per-table save results written by SaveData. Each one is assigned only when its table was
        /// present in the download result, so a value can be left over from an earlier run.
        /// </summary>
        bool resultcap;
        bool resultLanguage;
        bool resultFeild;
        bool resultProduct;
        bool resultProductsGroup;
        bool resultScreens;
        bool resultScriptScriptMap;
        bool resultScriptprodGrpScrnMap;
        bool resultAudios;
        bool resultScriptMast;
        bool resultScriptScriptData;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        /// <summary>
        /// Builds the screen. It resolves the service, fills and locks the spinner, refreshes the
        /// lock state, picks a current language, and configures the shared header. The order of the
        /// calls matters because of the spinner.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(PCVCClientApp.Resource.Layout.downloadlist, container, false);

            Button download = view.FindViewById<Button>(PCVCClientApp.Resource.Id.downloadfileButton);
            Button getfile = view.FindViewById<Button>(PCVCClientApp.Resource.Id.getfilebutton);
            _progressBar = view.FindViewById<ProgressBar>(PCVCClientApp.Resource.Id.pbar);
            // Both values are needed by the download path. button_Click fetches them again before
            // each run, so these first copies serve only this screen setup.
            platformInfo = CommonFunctions.GetPCLConnection(this.Activity);
            iuseruiservice = PCVCCLientAppBridgeFactory.GetUserManagementUIService(platformInfo);
            // The download button is the only control wired to start a download in this method.
            download.Click += button_Click;

            DownloadListResultInfo result;
            result = new DownloadListResultInfo();

            this.txtDownloadedPerc = view.FindViewById<TextView>(PCVCClientApp.Resource.Id.txtDownloadedPerc);
            // The label starts at zero. downloadHelper_ProgressChanged rewrites it as each clip is
            // written.
            this.txtDownloadedPerc.Text = "0% Downloaded";
            // Must run before getlangstatus and before spn is used below. This call creates the
            // spinner, and both of those use spn.
            getlanguageData();

            // Loads a typeface from an asset font file and applies it to the four labels of this
            // layout.
            Typeface ff = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "pfhandbookprolight.otf");
            view.FindViewById<TextView>(PCVCClientApp.Resource.Id.textView1).Typeface = ff;
            view.FindViewById<TextView>(PCVCClientApp.Resource.Id.txtname).Typeface = ff;
            view.FindViewById<TextView>(PCVCClientApp.Resource.Id.txtleng).Typeface = ff;
            view.FindViewById<TextView>(PCVCClientApp.Resource.Id.txtDownloadedPerc).Typeface = ff;
            // Resets the clip counter so that a recreated view starts the percentage from zero.
            ProgressCount = 0;
            // Runs with the spinner already built, because it enables or disables spn depending on
            // whether language 1 has been downloaded.
            getlangstatus();
            // Reads the stored language list through CommonFunctions. This is used to choose a
            // default language and to rebuild the lookup tables.
            LanguageResultInfo langresinfo = new Bralerio.AppServices.Info.LanguageResultInfo();
            // Recreating mtable drops the entries getlanguageData added. The loop below refills it
            // from the full stored list, and spn_ItemSelected resolves names against that table.
            mtable = new Hashtable();

            CommonFunctions objCommonFunctions = new CommonFunctions();
            langresinfo = objCommonFunctions.GetLanguage(Activity);
            // Picks the first language already downloaded as the current one, but only when no
            // language has been chosen yet (LangID 0).
            foreach (var lang in langresinfo.LaugageList)
            {
                // Once LangID becomes nonzero, this test fails for the rest of the list. The break
                // below also ends the loop at the first downloaded language.
                if (CommonVariables.LangID == 0)
                {
                    if (lang.IsDownloaded)
                    {
                        CommonVariables.LangID = lang.LangID;
                        break;
                    }
                }

            }

            try
            {
                if (langresinfo != null)
                {
                    // This rebuilds data and mtable from the full language list. The spinner
                    // adapter built in getlanguageData still holds the array created there, so it
                    // is not changed by this.
                    data = new string[langresinfo.LaugageList.Count];

                    for (int i = 0; i < langresinfo.LaugageList.Count; i++)
                    {
                        data[i] = langresinfo.LaugageList[i].LangName;
                        mtable.Add(langresinfo.LaugageList[i].LangName, langresinfo.LaugageList[i].LangID);
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
            // Marks the fragment as able to navigate. OnPause clears this flag and OnResume sets
            // it again.
            flagComplete = true;

            // Adds a handler each time the view is created. Unhandled Android exceptions from then
            // on are passed to CrashLogger.
            AndroidEnvironment.UnhandledExceptionRaiser += HandleAndroidException;
            // The spinner stays locked until getlangstatus or a completed download allows a
            // language choice.
            spn.Enabled = false;
            // The header belongs to the activity layout, not this fragment's view, so it is found
            // through Activity. Its buttons are shared with other screens.
            var viewHeader = Activity.FindViewById(PCVCClientApp.Resource.Id.lLayout_ActionBar);
            langhead = (TextView)viewHeader.FindViewById(Resource.Id.txt_header_title);
            langhead.Visibility = ViewStates.Invisible;
            btnReplay = (ImageView)viewHeader.FindViewById(Resource.Id.btnReplay);
            btnPause = (ImageView)viewHeader.FindViewById(Resource.Id.btnPause);
            btnHome = (ImageView)viewHeader.FindViewById(Resource.Id.btnHome);
            btnPause.Visibility = ViewStates.Invisible;
            btnReplay.Visibility = ViewStates.Invisible;
            btnHome.Visibility = ViewStates.Invisible;
            // The handler is added each time the view is created, in the same way as the crash
            // handler above.
            btnHome.Click += btnHome_Click;
            // Header title and action bar visibility are set through CommonVariables, which holds
            // references to the shared header views.
            CommonVariables.txt_header_title.Text = "Download List";
            CommonVariables.llactionbar.Visibility = ViewStates.Visible;
            // The home button is offered only once language 1 has a downloaded record. That record
            // gates leaving this screen.
            DownloadLangDate download1 = CommonFunctions.DownloadLangDate((int)CommonEnum.Language.English, Activity);
            if (download1.IsDownloaded)
            {
                btnHome.Visibility = ViewStates.Visible;
            }
            else
            {
                btnHome.Visibility = ViewStates.Invisible;
            }
            return view;
        }

        /// <summary>
        /// Replaces this fragment with policy search, using a slide animation. The transaction is
        /// begun on the click thread and committed inside RunOnUiThread. Any exception is caught
        /// and only its message is read into a local.
        /// </summary>
        private void btnHome_Click(object sender, EventArgs e)
        {
            try
            {
                var trans = FragmentManager.BeginTransaction();
                Activity.RunOnUiThread(() =>
                {
                    trans.SetCustomAnimations(Resource.Animation.slideInLeft, Resource.Animation.slideOutLeft).Replace(Resource.Id.content_frame, new Fr_PolicySearch()).Commit();
                });
            }
            catch (Exception ex)
            {
                string exception = ex.Message.ToString();
            }
        }
        /// <summary>
        /// Passes the activity, the exception message and the stack trace to CrashLogger. It does
        /// not set e.Handled, so the runtime continues its default handling afterwards.
        /// </summary>
        void HandleAndroidException(object sender, RaiseThrowableEventArgs e)
        {
           CrashLogger.getInstance().init(Activity, e.Exception.Message.ToString(),e.Exception.StackTrace.ToString());
        }
        /// <summary>
        /// Fills the spinner. Until audio has been downloaded, only English with ID 1 is offered,
        /// so the first download is always language 1.
        /// </summary>
        public void getlanguageData()
        {
            // Starts from an empty table, so this call alone defines which names the spinner can
            // resolve until OnCreateView rebuilds mtable.
            mtable = new Hashtable();
            LanguageResultInfo langresinfo = new Bralerio.AppServices.Info.LanguageResultInfo();
            // IsAudioDownloaded chooses between the fixed single-entry list and the stored list.
            // For example, on a fresh install the spinner shows only "English".
            if (!CommonVariables.IsAudioDownloaded)
            {
                List<LanguageInfo> lstlanguage = new List<LanguageInfo>();
                LanguageInfo lanuageinfo = null;
                lanuageinfo = new Bralerio.AppServices.Info.LanguageInfo();
                lanuageinfo.LangID = (int)CommonEnum.Language.English;
                lanuageinfo.LangName = "English";
                lstlanguage.Add(lanuageinfo);
                langresinfo.LaugageList= lstlanguage;
            }
            else
            {
                // Once audio exists, the full stored language list is offered.
                CommonFunctions objCommonFunctions = new CommonFunctions();
                langresinfo = objCommonFunctions.GetLanguage(Activity);
            }

            try
            {

                // The array is sized to the list before it is filled. The adapter below is built
                // on this exact array instance.
                data = new string[langresinfo.LaugageList.Count];
                if (langresinfo != null)
                {

                    for (int i = 0; i < langresinfo.LaugageList.Count; i++)
                    {
                        data[i] = langresinfo.LaugageList[i].LangName;
                        mtable.Add(langresinfo.LaugageList[i].LangName, langresinfo.LaugageList[i].LangID);

                    }
                }

                // Defaults the download language to the first list entry. An empty list throws
                // here, the catch swallows it, and lang keeps its previous value.
                lang = Convert.ToString(langresinfo.LaugageList[0].LangID);
            }
            catch (System.Exception ex)
            {


            }

            // The adapter wraps the data array as it is now. Later reassignments of data do not
            // reach the spinner.
            adapter = new ArrayAdapter(Activity, Resource.Layout.spinneritem_listtext, data);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
            // The spinner is looked up in view, which OnCreateView must have assigned already.
            spn = view.FindViewById<Spinner>(PCVCClientApp.Resource.Id.spndownloadlist);
            spn.Adapter = adapter;
            // Restores the spinner to the language held in CommonVariables.LangID by matching its
            // name against data.
            if (CommonVariables.LangID != 0)
            {
                // Finds the entry whose ID equals LangID and copies its name into Langhead. If no
                // entry matches, Langhead keeps whatever value it had before.
                foreach (LanguageInfo fieldItem in langresinfo.LaugageList.Where(fieldItem => fieldItem.LangID == CommonVariables.LangID))
                {
                    CommonVariables.Langhead = fieldItem.LangName;
                }
                // Compares every name with Langhead. If a name appears twice, the later position
                // wins, because SetSelection is called for each match.
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i].Equals(CommonVariables.Langhead))
                    {
                        spn.SetSelection(i);


                    }
                }
            }

            // The handler is attached after the SetSelection calls above.
            spn.ItemSelected += spn_ItemSelected;
            // Selects adapter position 1, so the list needs at least two languages here.
            if (IsPolicySearch)
            {
                spn.SetSelection(1);
            }

        }
        /// <summary>
        /// Turns the selected name back into an ID through mtable and makes it the download
        /// language. A name missing from mtable makes the unboxing cast throw, which is swallowed.
        /// </summary>
        private void spn_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Any failure, including a missing key, leaves lang and LangID as they were.
            try
            {
                // The selected item's text is the language name shown in the spinner.
                keyvalue = spn.SelectedItem.ToString();
                CommonVariables.Langhead = keyvalue;
                // mtable holds boxed int IDs. The cast unboxes the value for the chosen name.
                int id = (int)mtable[keyvalue];
                lang = id.ToString();
                CommonVariables.LangID = id;
                // Refreshes downloadlangdate and the spinner lock for the newly chosen language,
                // so the next download asks for changes since that language's own last download.
                getlangstatus();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Sets downloadlangdate, the lastdate sent to the server. It stays empty when the chosen
        /// language has no download, which ParseAndFillResult treats as a full download. If
        /// language 1 itself is not downloaded, the language is forced to 1 and the spinner is
        /// locked.
        /// </summary>
        public void getlangstatus()
        {
            // Cleared first, so every path that sets no date leaves it empty, and
            // ParseAndFillResult then sends the baseline date.
            CommonVariables.downloadlangdate = "";
            DownloadLangDate langdownload = null;


            // Language 1 is always looked up first, because its download state decides whether any
            // other language may be chosen.
            langdownload = CommonFunctions.DownloadLangDate((int)CommonEnum.Language.English, Activity);

            // When no record comes back, nothing changes here. The spinner keeps its state and the
            // date stays empty.
            if (langdownload != null)
            {
                if (!langdownload.IsDownloaded)
                {
                    // Locks the spinner and forces language 1, because nothing else can be
                    // downloaded until language 1 has been.
                    spn.Enabled = false;
                    CommonVariables.LangID = (int)CommonEnum.Language.English;
                }
                else if (CommonVariables.LangID == (int)CommonEnum.Language.English)
                {
                    spn.Enabled = true;
                    // This format, MM/dd/yyyy HH:mm:ss, is the one ParseAndFillResult encrypts and
                    // sends as lastdate.
                    CommonVariables.downloadlangdate = langdownload.LastDownloadDate.ToString("MM/dd/yyyy HH:mm:ss");
                }
                else
                {
                    spn.Enabled = true;
                    // For any other language, its own record supplies the date. A language that
                    // was never downloaded keeps the empty date and gets a full download.
                    langdownload = CommonFunctions.DownloadLangDate(CommonVariables.LangID, Activity);
                    if (langdownload != null)
                    {
                        if (langdownload.IsDownloaded)
                        {
                            CommonVariables.downloadlangdate = langdownload.LastDownloadDate.ToString("MM/dd/yyyy HH:mm:ss");
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Same navigation as btnHome_Click, except that the transaction is committed directly on
        /// the calling thread rather than posted to the UI thread.
        /// </summary>
        private void getFileButton_Click(object sender, EventArgs e)
        {
            var trans = FragmentManager.BeginTransaction();

            trans.SetCustomAnimations(Resource.Animation.slideInLeft, Resource.Animation.slideOutLeft).Replace(Resource.Id.content_frame, new Fr_PolicySearch()).Commit();
        }
        /// <summary>
        /// Runs on a worker thread. It calls nine endpoints in a fixed order, trying each one up to
        /// 10 times, then maps each JSON array to model lists. A list stays null when its endpoint
        /// returned nothing or an empty array.
        /// </summary>
        public DownloadListResultInfo ParseAndFillResult()
        {
            // Every list property stays null unless its array below is present and non-empty.
            DownloadListResultInfo DowlloadInfo = new Bralerio.AppServices.Info.DownloadListResultInfo();
            JsonArray languageArray = null;
            JsonArray fieldsArray = null;
            JsonArray catption = null;
            JsonArray audioslist = null;
            JsonArray screens = null;
            JsonArray productGroup = null;
            JsonArray productMast = null;
            JsonArray scriptMast = null;
            JsonArray scriptDeta = null;
            JsonArray scriptMap = null;
            JsonArray prodGrpScrnMapMast = null;
            string url = string.Empty;
            string url2 = string.Empty;
            string url3 = string.Empty;
            string url4 = string.Empty;
            string url6 = string.Empty;
            string url7 = string.Empty;
            string url8 = string.Empty;
            string url9 = string.Empty;
            string url10 = string.Empty;
            // A single task variable is reused by every retry loop. It is disposed and cleared
            // after each successful wait.
            Task<JsonValue> jsonTask = null;
            JsonValue json1 = null;
            JsonValue json2 = null;
            JsonValue json3 = null;
            JsonValue json4 = null;
            JsonValue json6 = null;
            JsonValue json7 = null;
            JsonValue json8 = null;
            JsonValue json9 = null;
            JsonValue json10 = null;
            // Shared by all nine loops. Each loop sets it on every attempt, so after a loop it
            // holds that endpoint's outcome.
            bool result = true;
            // Dates are sent with slashes. For example, 03-07-2020 becomes 03/07/2020.
            if (CommonVariables.downloadDate != null && CommonVariables.downloadDate != "")
            {
                if (CommonVariables.downloadDate.Contains("-"))
                {
                    CommonVariables.downloadDate = CommonVariables.downloadDate.Replace("-", "/");
                }
            }
            // The language date goes through the same dash-to-slash change before it is encrypted.
            if (CommonVariables.downloadlangdate != null && CommonVariables.downloadlangdate != "")
            {
                if (CommonVariables.downloadlangdate.Contains("-"))
                {
                    CommonVariables.downloadlangdate = CommonVariables.downloadlangdate.Replace("-", "/");
                }
            }
            // With no previous download for this language, a baseline of 01/01/2000 00:00:00 is
            // sent, so the server returns everything changed since then.
            if (CommonVariables.downloadlangdate == "")
            {
                DateTime dt = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                CommonVariables.downloadlangdate = dt.ToString("MM/dd/yyyy HH:mm:ss");
            }
            
            // One cipher object encrypts the date here and the language ID in three of the URLs
            // below.
            Encry enc = new Encry();
            string dtEncr = null;
            // After the baseline step, the date is null only if it was null on entry. In that case
            // dtEncr is null, and string concatenation leaves nothing after lastdate=.
            if (CommonVariables.downloadlangdate != null)
            {
                // The date is encrypted and then URL-encoded, because the cipher text may contain
                // characters that are not allowed in a query string.
                dtEncr = Java.Net.URLEncoder.Encode(enc.Encrypt(CommonVariables.downloadlangdate), "utf-8");
            }
            else
                dtEncr = CommonVariables.downloadlangdate;
            try
            {
                // The log lives in the public Download folder. Any failure to write it is
                // swallowed, so logging never stops a download.
                string exPath1 = Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt";
                File.AppendAllText(exPath1, "Download Start for language = " + lang + " on " + DateTime.Now + System.Environment.NewLine);
            }
            catch { }
            try
            {
                // The query reads "?&lastdate=", with an empty first parameter. The encrypted date
                // is the only value this endpoint receives.
                url = CommonFunctions.GetBASEURL()+"/downloadlang?" + "&lastdate=" + dtEncr;
                // Holds the attempt number on which the last request stopped; it is written to the
                // log for each method.
                int k = 0;
                // A request counts as successful on the first attempt that does not throw. The
                // loop then breaks, so at most 10 calls are made per endpoint.
                for (int attempt = 1; attempt <= 10; attempt++)
                {
                    try
                    {
                        k = attempt;
                         // Wait with Timeout.Infinite blocks the worker thread until the request
                         // ends. A faulted task throws AggregateException from Wait, and the catch
                         // below turns that into a failed attempt.
                         jsonTask = CommonFunctions.PostJsonAsync(url);
                        if (jsonTask.Wait(Timeout.Infinite))
                        {
                            json1 = jsonTask.Result;
                            jsonTask.Dispose();
                            jsonTask = null;
                        }
                        // Success here means only that no exception occurred. A null response
                        // still counts, and the parsing step then skips that table.
                        result = true;
                        break;
                    }
                    catch
                    {
                        // After the tenth failed attempt, the loop ends with result false and
                        // json1 still null.
                        result = false;
                        continue;
                    }
                }
                // Once any endpoint has failed, later successes do not clear downloadAllFlag.
                if (downloadAllFlag)
                    downloadAllFlag = result;
                // Each endpoint writes one log line with its name, its outcome and the attempt
                // number on which its loop stopped.
                try
                {
                    File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt", "Method:downloadlang Flag: " + result.ToString() + " Attempts: " + k.ToString() + System.Environment.NewLine);
                }
                catch { }
                // Fields use the same request, retry, flag and log pattern as the language
                // endpoint above.
                url2 = CommonFunctions.GetBASEURL()+"/downloadfield?" + "&lastdate=" + dtEncr;
                for (int attempt = 1; attempt <= 10; attempt++)
                {
                    try
                    {
                        k = attempt;
                        jsonTask = CommonFunctions.PostJsonAsync(url2);
                        if (jsonTask.Wait(Timeout.Infinite))
                        {
                            json2 = jsonTask.Result;
                            jsonTask.Dispose();
                            jsonTask = null;
                        }
                        result = true;
                        break;
                    }
                    catch
                    {
                        result = false;
                        continue;
                    }
                }
                if (downloadAllFlag)
                    downloadAllFlag = result;
                try
                {
                    File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt", "Method:downloadfield Flag: " + result.ToString() + " Attempts: " + k.ToString() + System.Environment.NewLine);
                }
                catch { }
                // Language 1 reads the base caption table. Other languages read the per-language
                // caption mapping, whose JSON key and fields differ. See the branch on the same
                // test when parsing.
                if (lang == "1")
                {
                    // Base captions need only the date, because this table has a single language.
                    url3 = CommonFunctions.GetBASEURL()+"/downloadcaptionmast?" + "&lastdate=" + dtEncr;


                }
                else
                {
                    // The per-language caption table also receives the encrypted language ID,
                    // encoded for the query string.
                    url3 = CommonFunctions.GetBASEURL()+"/downloadcaptionlangmast?langid=" + Java.Net.URLEncoder.Encode(enc.Encrypt(lang), "utf-8") + "&lastdate=" + dtEncr;

                }
                // Same ten-try loop. The response goes to json3, which is parsed by one of two
                // branches depending on lang.
                for (int attempt = 1; attempt <= 10; attempt++)
                {
                    try
                    {
                        k = attempt;
                        jsonTask = CommonFunctions.PostJsonAsync(url3);
                        if (jsonTask.Wait(Timeout.Infinite))
                        {
                            json3 = jsonTask.Result;
                            jsonTask.Dispose();
                            jsonTask = null;
                        }
                        result = true;
                        break;
                    }
                    catch
                    {
                        result = false;
                        continue;
                    }
                }
                if (downloadAllFlag)
                    downloadAllFlag = result;
                try
                {
                    // The logged name follows the same lang test that chose the URL.
                    File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt", "Method: " + (lang == "1" ? "downloadcaptionmast" : "downloadcaptionlangmast") + " Flag: " + result.ToString() + " Attempts: " + k.ToString() + System.Environment.NewLine);
                }
                catch { }
                // Audio, script master and non-base captions take the language ID, encrypted and
                // encoded like the date. The other tables are fetched regardless of language.
                url4 = CommonFunctions.GetBASEURL()+"/downloadaudiolist?langid=" + Java.Net.URLEncoder.Encode(enc.Encrypt(lang), "utf-8") +"&lastdate=" + dtEncr;
                // Requests the audio metadata list. The clip contents are fetched one by one later
                // in DownloadMp3.
                for (int attempt = 1; attempt <= 10; attempt++)
                {
                    try
                    {
                        k = attempt;
                        jsonTask = CommonFunctions.PostJsonAsync(url4);
                        if (jsonTask.Wait(Timeout.Infinite))
                        {
                            json4 = jsonTask.Result;
                            jsonTask.Dispose();
                            jsonTask = null;
                        }
                        result = true;
                        break;
                    }
                    catch
                    {
                        result = false;
                        continue;
                    }
                }
                if (downloadAllFlag)
                    downloadAllFlag = result;
                try
                {
                    File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt", "Method:downloadaudiolist Flag: " + result.ToString() + " Attempts: " + k.ToString() + System.Environment.NewLine);
                }
                catch { }
                // Screens use the date only, like fields and languages.
                url6 = CommonFunctions.GetBASEURL()+"/downloadscreens?" + "&lastdate=" + dtEncr;
                for (int attempt = 1; attempt <= 10; attempt++)
                {
                    try
                    {
                        k = attempt;
                        jsonTask = CommonFunctions.PostJsonAsync(url6);
                        if (jsonTask.Wait(Timeout.Infinite))
                        {
                            json6 = jsonTask.Result;
                            jsonTask.Dispose();
                            jsonTask = null;
                        }
                        result = true;
                        break;
                    }
                    catch
                    {
                        result = false;
                        continue;
                    }
                }
                if (downloadAllFlag)
                    downloadAllFlag = result;
                try
                {
                    File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt", "Method:downloadscreens Flag: " + result.ToString() + " Attempts: " + k.ToString() + System.Environment.NewLine);
                }
                catch { }
                // Product groups are fetched with the date only.
                url7 = CommonFunctions.GetBASEURL()+"/downloadproductgroups?" + "&lastdate=" + dtEncr;
                for (int attempt = 1; attempt <= 10; attempt++)
                {
                    try
                    {
                        k = attempt;
                        jsonTask = CommonFunctions.PostJsonAsync(url7);
                        if (jsonTask.Wait(Timeout.Infinite))
                        {
                            json7 = jsonTask.Result;
                            jsonTask.Dispose();
                            jsonTask = null;
                        }
                        result = true;
                        break;
                    }
                    catch
                    {
                        result = false;
                        continue;
                    }
                }
                if (downloadAllFlag)
                    downloadAllFlag = result;
                try
                {
                    File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt", "Method:downloadproductgroups Flag: " + result.ToString() + " Attempts: " + k.ToString() + System.Environment.NewLine);
                }
                catch { }
                // Products are fetched with the date only. Each product later refers to a group by
                // productgroupid.
                url8 = CommonFunctions.GetBASEURL()+"/downloadproducts?"  + "&lastdate=" + dtEncr;
                for (int attempt = 1; attempt <= 10; attempt++)
                {
                    try
                    {
                        k = attempt;
                        jsonTask = CommonFunctions.PostJsonAsync(url8);
                        if (jsonTask.Wait(Timeout.Infinite))
                        {
                            json8 = jsonTask.Result;
                            jsonTask.Dispose();
                            jsonTask = null;
                        }
                        result = true;
                        break;
                    }
                    catch
                    {
                        result = false;
                        continue;
                    }
                }
                if (downloadAllFlag)
                    downloadAllFlag = result;
                try
                {
                    File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt", "Method:downloadproducts Flag: " + result.ToString() + " Attempts: " + k.ToString() + System.Environment.NewLine);
                }
                catch { }
                // One response carries three arrays: script master, script detail and script map.
                // All three come from json9 below.
                url9 = CommonFunctions.GetBASEURL()+"/downloadscriptmast?langid=" + Java.Net.URLEncoder.Encode(enc.Encrypt(lang), "utf-8") + "&lastdate=" + dtEncr;
                for (int attempt = 1; attempt <= 10; attempt++)
                {
                    try
                    {
                        k = attempt;
                        jsonTask = CommonFunctions.PostJsonAsync(url9);
                        if (jsonTask.Wait(Timeout.Infinite))
                        {
                            json9 = jsonTask.Result;
                            jsonTask.Dispose();
                            jsonTask = null;
                        }
                        result = true;
                        break;
                    }
                    catch
                    {
                        result = false;
                        continue;
                    }
                }
                if (downloadAllFlag)
                    downloadAllFlag = result;
                try
                {
                    File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt", "Method:downloadscriptmast Flag: " + result.ToString() + " Attempts: " + k.ToString() + System.Environment.NewLine);
                }
                catch { }
                // The last request is the product group to screen map, which uses the date only.
                url10 = CommonFunctions.GetBASEURL()+"/downloadprodgrpscrnmapmast?" + "&lastdate=" + dtEncr;
                for (int attempt = 1; attempt <= 10; attempt++)
                {
                    try
                    {
                        k = attempt;
                        jsonTask = CommonFunctions.PostJsonAsync(url10);
                        if (jsonTask.Wait(Timeout.Infinite))
                        {
                            json10 = jsonTask.Result;
                            jsonTask.Dispose();
                            jsonTask = null;
                        }
                        result = true;
                        break;
                    }
                    catch
                    {
                        result = false;
                        continue;
                    }
                }
                if (downloadAllFlag)
                    downloadAllFlag = result;
                try
                {
                    File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt", "Method:downloadprodgrpscrnmapmast Flag: " + result.ToString() + " Attempts: " + k.ToString() + System.Environment.NewLine);
                }
                catch { }

            }
            catch (Exception ex)
            {
                // Any exception outside the per-request try blocks ends the request sequence.
                // Whatever JSON was fetched before that point is still parsed below.
                Activity.RunOnUiThread(() =>
                {
                    // The alert is posted to the UI thread because this method runs on a worker
                    // thread. Execution then continues into parsing.
                    CommonFunctions.ShowAlert(this.Activity, "Download", ex.Message);
                });

            }


            // Each cast assumes the key is present and holds an array. A missing key or a
            // different shape throws here on the worker thread.
            if (json4 != null)
            {
                // The audio list is parsed first, but each table is independent, so the order of
                // these casts does not affect the result.
                audioslist = (JsonArray)json4["audios"];
            }
            if (json1 != null)
            {
                // Languages come from the first endpoint's "languages" key.
                languageArray = (JsonArray)json1["languages"];
            }
            if (json2 != null)
            {
                // Fields come from the "fields" key.
                fieldsArray = (JsonArray)json2["fields"];
            }
            if (json3 != null)
            {
                // The key name depends on which caption endpoint was called. Language 1 uses
                // "captions", and other languages use "captLangMapInfoList".
                if (lang == "1")
                    catption = (JsonArray)json3["captions"];
                else
                    catption = (JsonArray)json3["captLangMapInfoList"];
            }
            if (json6 != null)
            {
                // Screens come from "screenMastList".
                screens = (JsonArray)json6["screenMastList"];
            }
            if (json7 != null)
            {
                // Product groups come from "productGroupMastList".
                productGroup = (JsonArray)json7["productGroupMastList"];
            }
            if (json8 != null)
            {
                // Products come from "productMastList".
                productMast = (JsonArray)json8["productMastList"];
            }

            if (json9 != null)
            {
                // All three script arrays are read from the same response. A missing one of these
                // keys stops the parsing of all later tables.
                scriptMast = (JsonArray)json9["scriptMastInfoList"];
                scriptDeta = (JsonArray)json9["scriptDetaInfoList"];
                scriptMap = (JsonArray)json9["scriptMapInfoList"];
            }

            if (json10 != null)
            {
                // The screen map comes from "prodGrpScrnMapMastList".
                prodGrpScrnMapMast = (JsonArray)json10["prodGrpScrnMapMastList"];
            }

            if (audioslist != null && audioslist.Count > 0)
            {
                List<AudioDownloadInfo> audiolist = new List<AudioDownloadInfo>();
                AudioDownloadInfo audio_value = null;

                foreach (JsonValue audioValue in audioslist)
                {
                    audio_value = new AudioDownloadInfo();
                    // Each JSON object maps one to one onto an AudioDownloadInfo. audiofilename
                    // later supplies the name of the file written by ConvertToFile.
                    audio_value.AudioPiecID = (int)audioValue["audiopieceid"];
                    audio_value.WritScript = (string)audioValue["writtenscript"];
                    audio_value.AudioType = (string)audioValue["audiotype"];
                    audio_value.LangID = (int)audioValue["languageid"];
                    audio_value.AudioFile = (string)audioValue["audiofilename"];
                    audio_value.ModiBy = (int)audioValue["modiby"];
                    audio_value.ModiOn = (string)audioValue["modion"];
                    
                    audiolist.Add(audio_value);

                    // The same list instance is reassigned on every pass, so after the loop the
                    // property holds every item.
                    DowlloadInfo.Audios = audiolist;
                }
            }

            if (languageArray != null && languageArray.Count > 0)
            {
                List<LanguageInfo> lstlanguage = new List<LanguageInfo>();
                LanguageInfo lanuage_value = null;

                foreach (JsonValue lanuage in languageArray)
                {
                    lanuage_value = new LanguageInfo();
                    lanuage_value.LangID = (int)lanuage["languageid"];
                    lanuage_value.LangName = (string)lanuage["languagename"];
                    // LangFont receives the literal text "null", not a null reference.
                    lanuage_value.LangFont = "null";
                    // ToString gives the JSON text of the value instead of casting it, so this
                    // line does not depend on the JSON type used for livestatus.
                    lanuage_value.LiveStat = lanuage["livestatus"].ToString();
                    lstlanguage.Add(lanuage_value);

                    DowlloadInfo.Language = lstlanguage;
                }
            }


            if (fieldsArray != null && fieldsArray.Count > 0)
            {
                List<FieldMaster> lstfeild = new List<FieldMaster>();
                FieldMaster fieldInfo = null;

                foreach (JsonValue fields in fieldsArray)
                {
                    fieldInfo = new FieldMaster();
                    // Each field carries its sample data and audio play mode, together with its
                    // modion value.
                    fieldInfo.FieldID = (int)fields["fieldid"];
                    fieldInfo.FieldName = (string)fields["fieldname"];
                    fieldInfo.SampData = (string)fields["sampledata"];

                    fieldInfo.PlayAudiMode = (string)fields["audioplaymode"];
                    fieldInfo.Modion = (string)fields["modion"];
                    lstfeild.Add(fieldInfo);

                    DowlloadInfo.Feild = lstfeild;
                }
            }

            if (catption != null && catption.Count > 0)
            {
                List<CaptionMaster> lstCap = new List<CaptionMaster>();
                CaptionMaster captionInfo = null;
                // Base captions and per-language captions have different fields, so they are
                // parsed separately.
                if (lang == "1")
                {
                    foreach (JsonValue captions in catption)
                    {
                        captionInfo = new CaptionMaster();
                        captionInfo.CaptID = (int)captions["captionid"];
                        captionInfo.CaptText = (string)captions["captiontext"];
                        captionInfo.FieldEmb = (bool)captions["fieldembedded"];
                        captionInfo.Modion = (string)captions["modion"];
                        lstCap.Add(captionInfo);
                    }
                    // Base captions carry no language field, so only the first entry is tagged
                    // with language 1. The Count > 0 guard above ensures that entry exists.
                    lstCap[0].langid = (int)CommonEnum.Language.English;
                }
                else
                {
                    foreach (JsonValue captions in catption)
                    {
                        captionInfo = new CaptionMaster();
                        // A per-language caption keeps both its mapping ID and the base caption ID
                        // it translates, together with its own language ID.
                        captionInfo.CaptLangID = (int)captions["captlangmapid"];
                        captionInfo.CaptText = (string)captions["captiontext"];

                        captionInfo.Modion = (string)captions["modion"];
                        captionInfo.Modiby = (int)captions["modiby"];
                        captionInfo.langid = (int)captions["languageid"];
                        captionInfo.CaptID = (int)captions["captionid"];

                        lstCap.Add(captionInfo);
                    }
                }

                // Unlike most tables, the list is assigned once, after the branch.
                DowlloadInfo.Caption = lstCap;
            }

            if (screens != null && screens.Count > 0)
            {
                List<ScreenDownload> lstscreens = new List<ScreenDownload>();
                ScreenDownload screeninfo = null;

                foreach (JsonValue screen in screens)
                {
                    screeninfo = new ScreenDownload();
                    // Each screen keeps its image file name and the tabmob value from the server.
                    screeninfo.ScreID = (int)screen["screenmastid"];
                    screeninfo.ScreName = (string)screen["screenname"];
                    screeninfo.ScreDesc = (string)screen["screendesc"];
                    screeninfo.ScreImagFileName = (string)screen["screenimagefilename"];
                    screeninfo.TabMob = (string)screen["tabmob"];
                    screeninfo.Modion = (string)screen["modion"];
                    lstscreens.Add(screeninfo);

                    DowlloadInfo.Screens = lstscreens;
                }
            }

            if (productGroup != null && productGroup.Count > 0)
            {
                List<productGroup> lstproductgrp = new List<productGroup>();
                productGroup productgrpinfo = null;

                foreach (JsonValue productgrp in productGroup)
                {
                    productgrpinfo = new productGroup();
                    // Only the ID and the name of each product group are kept.
                    productgrpinfo.ProdGrouID = (int)productgrp["productgroupid"];
                     productgrpinfo.ProdGrouName =  (string)productgrp["productgroupname"];
                   
                    lstproductgrp.Add(productgrpinfo);

                    DowlloadInfo.ProductsGroup = lstproductgrp;
                }
            }

            if (productMast != null && productMast.Count > 0)
            {
                List<product> lstproduct = new List<product>();
                product productinfo = null;

                foreach (JsonValue products in productMast)
                {
                    productinfo = new product();
                    productinfo.ProdID = (int)products["productid"];
                    productinfo.ProdName = (string)products["productname"];
                    // productgroupid links each product to a row of the product group table.
                    productinfo.ProdGroupID = (int)products["productgroupid"];
                    productinfo.Modion = (string)products["modion"];
                    lstproduct.Add(productinfo);

                    DowlloadInfo.Product = lstproduct;
                }
            }

            if (scriptMast != null && scriptMast.Count > 0)
            {
                List<ScriptMastDowload> lstscript = new List<ScriptMastDowload>();
                ScriptMastDowload scriptinfo = null;

                foreach (JsonValue script in scriptMast)
                {
                    scriptinfo = new ScriptMastDowload();
                    // A script master row carries its language ID and device type, so scripts are
                    // kept per language.
                    scriptinfo.ScriptID = (int)script["scriptmastid"];
                    scriptinfo.LangID = (int)script["langid"];
                    scriptinfo.Title = (string)script["title"];
                    scriptinfo.DeviType = (string)script["devicetype"];
                    
                    lstscript.Add(scriptinfo);
                }
                DowlloadInfo.ScriptMast = lstscript;
            }

            if (scriptDeta != null && scriptDeta.Count > 0)
            {
                List<ScriptDetaDownload> lstscriptdeta = new List<ScriptDetaDownload>();
                ScriptDetaDownload scriptdetainfo = null;

                foreach (JsonValue scriptdeta in scriptDeta)
                {
                    scriptdetainfo = new ScriptDetaDownload();
                   
                    // A detail row ties a script to a field and an audio piece, at a given
                    // sequenceno, with a dependancyid.
                    scriptdetainfo.ScreenScriptDetailID = (int)scriptdeta["scriptmastdetaid"];
                    scriptdetainfo.ScriptID = (int)scriptdeta["scriptmastid"];
                    scriptdetainfo.Type = (string)scriptdeta["type"];
                    scriptdetainfo.SequenceNo = (int)scriptdeta["sequenceno"];
                    scriptdetainfo.FieldID = (int)scriptdeta["fieldid"];
                    scriptdetainfo.AudioPieceID = (int)scriptdeta["audiopieceid"];
                    scriptdetainfo.dependancyid = (int)scriptdeta["dependancyid"];

                    lstscriptdeta.Add(scriptdetainfo);

                }
               
                DowlloadInfo.ScriptData = lstscriptdeta;
            }

            if (scriptMap != null && scriptMap.Count > 0)
            {
                List<scriptMapDownload> lstscriptmap = new List<scriptMapDownload>();
                scriptMapDownload scriptmapinfo = null;

                foreach (JsonValue scriptmap in scriptMap)
                {
                    scriptmapinfo = new scriptMapDownload();
                    // A map row links a script to a channel, a product group and a screen.
                    scriptmapinfo.ScriID = (int)scriptmap["scriptmastid"];
                    scriptmapinfo.ChannelID = (int)scriptmap["channelid"];
                    scriptmapinfo.ProductGroupID = (int)scriptmap["productgroupid"];
                    scriptmapinfo.ScreenID = (int)scriptmap["screenmastid"];
                    scriptmapinfo.ScriptMapID = (int)scriptmap["scriptmapid"];
                    scriptmapinfo.ModiOn = (string)scriptmap["modion"];
                    scriptmapinfo.Modiby = (int)scriptmap["modiby"];

                    lstscriptmap.Add(scriptmapinfo);

                }
                DowlloadInfo.ScriptMap = lstscriptmap;

            }

            if (prodGrpScrnMapMast != null && prodGrpScrnMapMast.Count > 0)
            {
                List<prodGrpScrnMapMast> lstprodscrnmap = new List<prodGrpScrnMapMast>();
                prodGrpScrnMapMast prodscrnmapinfo = null;

                foreach (JsonValue prodscrnmap in prodGrpScrnMapMast)
                {
                    prodscrnmapinfo = new prodGrpScrnMapMast();
                    // The group ID comes from the key productgroupmastid here, not productgroupid.
                    prodscrnmapinfo.ProdGrpScrnMapID = (int)prodscrnmap["prodgrpscrnmapid"];
                    prodscrnmapinfo.ProdGrouID = (int)prodscrnmap["productgroupmastid"];
                    prodscrnmapinfo.ScreID = (int)prodscrnmap["screenmastid"];
                    prodscrnmapinfo.SequNo = (int)prodscrnmap["sequenceno"];
                    prodscrnmapinfo.TabMob = (string)prodscrnmap["tabmob"];

                    lstprodscrnmap.Add(prodscrnmapinfo);

                }
                DowlloadInfo.prodGrpScrnMap = lstprodscrnmap;

            }
            // Tables that failed or came back empty stay null, and SaveData decides whether that
            // counts as a failure.
            return DowlloadInfo;
        }
        /// <summary>
        /// Starts a download. It refuses while headphones are connected, while offline, or on a
        /// connection marked "Poor". Fetching and saving run on a background thread. Audio files
        /// are fetched only if every table saved successfully; otherwise Downloadstatus reports the
        /// failure.
        /// </summary>
        private void button_Click(object sender, EventArgs e)
        {
            // Captured by the thread delegate below. It is assigned there and then handed to
            // SaveData and DownloadMp3.
            DownloadListResultInfo downlloadlist;
            ProgressDialog progress;
            // The headphones check runs first, so no network check is made while headphones are
            // connected.
            if (CommonVariables.headphones)
            {
                CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PIVC process");
                return;
            }
            // msg must be cleared first, because Downloadstatus shows any non-empty msg at the end
            // of the run.
            msg = "";
            try
            {
                if (!CommonFunctions.isNetworkConnected(Activity))
                {
                    msg = "Please check the internet connection on your device";
                    CommonFunctions.ShowAlert(Activity, "Download", msg);
                    return;
                }
                // The connection quality and speed come from CommonVariables. Only the exact text
                // "Poor" blocks the download.
                if (CommonVariables.connectionQuality == "Poor")
                {
                    msg = "Unstable network detected, please check the internet connection on your device. " + "Speed in kb" + CommonVariables.internetSpeed.ToString();
                    CommonFunctions.ShowAlert(Activity, "InstaVerify", msg);
                    return;
                }
                ProgressCount = 0;
                // Reset for each run, so a failure in an earlier run does not trigger the
                // re-download alert again.
                downloadAllFlag = true;
                _progressBar.Progress = ProgressCount;
                // The connection and service are fetched again, so each run works with fresh
                // instances.
                platformInfo = CommonFunctions.GetPCLConnection(Activity);
                iuseruiservice = PCVCCLientAppBridgeFactory.GetUserManagementUIService(platformInfo);

                downlloadlist = new DownloadListResultInfo();

                // The last argument makes the dialog indeterminate. The percentage appears only in
                // the label during the audio phase.
                progress = ProgressDialog.Show(this.Activity, "", "Download is in progress it may take few minutes depending on network...", true);
                new Thread(new ThreadStart(delegate
                {
                    // The request loops block this worker thread, not the UI thread.
                    downlloadlist = ParseAndFillResult();

                    // SaveData must finish before saveAll is read below, and it also sets
                    // AudioResumeInfo on the list.
                    SaveData(downlloadlist);
                    Activity.RunOnUiThread(() =>
                    {
                        // This dismissal is posted; the audio phase then shows its own dialog.
                        progress.Dismiss();
                    });
                    if (saveAll)
                    {
                        Activity.RunOnUiThread(() =>
                         {
                             // Posted to the UI thread so the progress dialog can be shown;
                             // DownloadMp3 then starts its own worker thread for the downloads.
                             DownloadMp3(downlloadlist);
                         });
                    }
                    else
                    {
                        // Reached when any save failed. Downloadstatus then shows the failure
                        // message instead of navigating.
                        Downloadstatus();
                    }
                })).Start();
            }
            catch (Exception)
            {
                // Only exceptions thrown before the thread starts land here. Exceptions on the
                // worker thread are not caught by this block.
                internetStatus = false;
            }

        }
        /// <summary>
        /// Downloads each audio clip that the saved audio master reports as needing a download,
        /// writes it to a file and marks it downloaded. Network loss stops the loop and offers
        /// Close (log off to the login screen) or Try Again.
        /// </summary>
        public void DownloadMp3(DownloadListResultInfo list)
        {
            try
            {
                // This discards the SaveData outcome. From here on, saveAll reflects only the clip
                // writes.
                saveAll = true;

                // Reset so that a Try Again run does not stop at once on the previous loss of
                // connection.
                internetStatus = true;
                // The dismissals later in this method are also posted to the UI thread, so they
                // run after this Show in queue order.
                Activity.RunOnUiThread(() =>
                {
                    this.ProgressBar = ProgressDialog.Show(this.Activity, "", "Download is in progress it may take few minutes depending on network...", true);
                });
                new Thread(new ThreadStart(delegate
                {
                    // With no audio list there is nothing to fetch, and the else branch goes
                    // straight to Downloadstatus.
                    if (list.Audios != null)
                    {
                        // Saved again so the resume list reflects the current database. A Try
                        // Again run then fetches only the clips that are still pending.
                        Tuple<bool, List<AudioDownloadResumeInfo>> audioMaster = iuseruiservice.SaveAudioMaster(list.Audios);

                        list.AudioResumeInfo = audioMaster.Item2;
                        // DownloadHelper builds the task for each clip request.
                        DownloadHelper downloadHelper = new DownloadHelper();
                        int count = 0;
                        int downloadattempt = 0;
                        bool result = true;
                        // The denominator for progress is the number of resume entries matching a
                        // listed audio piece. For example, 3 audios each with one resume entry
                        // give 3.
                        foreach (AudioDownloadInfo item in list.Audios)
                        {
                            foreach (AudioDownloadResumeInfo items in list.AudioResumeInfo.Where(items => items.AudioPiecID == item.AudioPiecID))
                            {
                                count = count + 1;
                            }
                        }
                        // Stored in the field so that downloadHelper_ProgressChanged can divide by
                        // it.
                        totalcount = count;

                        foreach (AudioDownloadInfo item in list.Audios)
                        {
                            // Connectivity is checked before each audio piece and again before
                            // each of its resume entries, so a drop is noticed between clips.
                            if (CommonFunctions.isNetworkConnected(Activity))
                            {
                                foreach (AudioDownloadResumeInfo items in list.AudioResumeInfo.Where(items => items.AudioPiecID == item.AudioPiecID))

                                {
                                    if (CommonFunctions.isNetworkConnected(Activity))
                                    {
                                        Encry enc = new Encry();
                                        // The audio piece ID is encrypted and encoded into the
                                        // request, in the same way as the language ID in the table
                                        // requests.
                                        string id1 = item.AudioPiecID.ToString();
                                        string RestUserStatusUrl = CommonFunctions.GetBASEURL() + "/downloadaudio?" + "audioid=" + Java.Net.URLEncoder.Encode(enc.Encrypt(id1), "utf-8");
                                        // An attempt succeeds only when the response has a
                                        // non-blank audiofile. Both exceptions and empty payloads
                                        // are retried, up to 10 tries.
                                        for (int attempt = 1; attempt <= 10; attempt++)
                                        {
                                            try
                                            {
                                                downloadattempt = attempt;
                                                // Result blocks until the request ends. A faulted
                                                // task throws here, and the catch counts that as a
                                                // failed attempt.
                                                json = downloadHelper.CreateDownloadTask(RestUserStatusUrl).Result;
                                                // The audio file entry is cast to string; a blank
                                                // value means the server sent no audio for this
                                                // piece.
                                                if (!string.IsNullOrWhiteSpace((string)json["audiofile"]))
                                                {
                                                    result = true;
                                                    break;
                                                }
                                                result = false;
                                                continue;
                                            }
                                            catch
                                            {
                                                result = false;
                                                continue;
                                            }
                                        }
                                        // As with the tables, one failed clip keeps
                                        // downloadAllFlag false for the rest of the run.
                                        if (downloadAllFlag)
                                            downloadAllFlag = result;
                                        try
                                        {
                                            File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt", "Method:downloadaudio-" + id1 + " Flag: " + result.ToString() + " Attempts: " + downloadattempt.ToString() + System.Environment.NewLine);
                                        }
                                        catch { }
                                        // Only a clip whose response carried audio is written; when
                                        // all 10 attempts failed, json may still hold an earlier
                                        // clip's response.
                                        if (result)
                                        {
                                            // A clip that cannot be written stops the whole audio
                                            // loop and marks the save as incomplete.
                                            if (!ConvertToFile(json["audiofile"], item.AudioFile))
                                            {
                                                saveAll = false;
                                                break;
                                            }

                                            // The count grows only after a successful write, so
                                            // the percentage never counts failed clips.
                                            ProgressCount = ProgressCount + 1;
                                            // The item is flagged before UpdateDownloadAudio
                                            // stores it.
                                            item.IsDownloaded = 1;
                                            // Integer percentage. For example, 2 of 3 clips gives
                                            // 2*100/3 = 66.
                                            int progress = ProgressCount * 100 / count;
                                            // The computed value is passed along, but the handler
                                            // recalculates it from the same fields.
                                            downloadHelper_ProgressChanged(progress);
                                            // Each clip is recorded as downloaded right after its
                                            // file is written, so an interrupted run can resume
                                            // from the next clip.
                                            iuseruiservice.UpdateDownloadAudio(item);
                                        }
                                        else
                                        {
                                            saveAll = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Marks the connection as lost and leaves the inner loop.
                                        // The checks after it then leave the outer loop.
                                        internetStatus = false;
                                        break;
                                    }


                                }
                                // Both stop flags are checked after each audio piece, so the outer
                                // loop exits as soon as the inner loop breaks.
                                if (!internetStatus)
                                    break;
                                if (!saveAll)
                                    break;
                            }
                            else
                            {
                                internetStatus = false;
                                break;
                            }
                        }
                        // Reached after every listed clip was handled or after a write failure.
                        // Downloadstatus then decides from saveAll whether to record the language.
                        if (internetStatus)
                        {
                            Activity.RunOnUiThread(() =>
                            {
                                this.ProgressBar.Dismiss();
                            });

                            // Called on this worker thread. Downloadstatus posts its own UI work.
                            Downloadstatus();
                            
                        }
                        else
                        {

                            // The connection was lost. The dialog is closed, and the user chooses
                            // between logging off and retrying.
                            Activity.RunOnUiThread(() =>
                            {
                                this.ProgressBar.Dismiss();
                            });
                            Activity.RunOnUiThread(() =>
                            {
                                AlertDialog alert = new AlertDialog.Builder(this.Activity).Create();
                                alert.SetTitle("Alert");
                                alert.SetMessage("Please check the internet connection on your device");
                                // Close releases shared objects through DisposeObjects, finishes
                                // the activity and starts LoginActivity. ClearTask and ClearTop
                                // clear the back stack.
                                alert.SetButton("Close", (s, ev) =>
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        alert.Dismiss();
                                        CommonFunctions.DisposeObjects();
                                        this.Activity.Finish();
                                        Intent intent = new Intent(Activity, typeof(LoginActivity));
                                        intent.SetAction(Intent.ActionSend);
                                        intent.AddFlags(ActivityFlags.ClearTask);
                                        intent.AddFlags(ActivityFlags.ClearTop);
                                        StartActivity(intent);
                                    });
                                });
                                // Try Again is handled on the UI thread. It reuses the same list,
                                // and DownloadMp3 resets its flags at the start.
                                alert.SetButton2("Try Again", (s, ev) =>
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        alert.Dismiss();
                                    });
                                    // Runs the whole audio pass again with the same list; the
                                    // resume list is recomputed at its start.
                                    DownloadMp3(list);
                                });
                                alert.Show();
                                // Made non-cancelable, so the user must pick one of the two
                                // buttons.
                                alert.SetCancelable(false);
                            });

                        }
                    }
                    else
                    {
                        // No audio list: the dialog is closed and the outcome is recorded
                        // directly.
                        Activity.RunOnUiThread(() =>
                        {
                            this.ProgressBar.Dismiss();
                        });
                        Downloadstatus();
                    }
                    // Written after both branches, including the branch that only shows the
                    // connection dialog.
                    try
                    {
                        File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt", "Download end on " + DateTime.Now.ToString() + System.Environment.NewLine);
                    }
                    catch { }
                    // Any failed endpoint or clip during this run shows the re-download alert,
                    // whatever Downloadstatus did before it.
                    if (!downloadAllFlag)
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            this.ProgressBar.Dismiss();
                        });
                        Activity.RunOnUiThread(() =>
                        {
                            CommonFunctions.ShowAlert(Activity, "Download", "Download is not completed successfully, please re-download.");
                        });
                    }

                })).Start();
            }
            catch (Exception ex)
            {
                // Only an exception before the thread starts reaches here. The dialog check shows
                // whether a dialog from this or an earlier run exists to close.
                if (ProgressBar != null)
                {
                    saveAll = false;
                    Activity.RunOnUiThread(() =>
                    {
                        ProgressBar.Dismiss();
                    });
                    Downloadstatus();
                }
            }

        }
        /// <summary>
        /// On success, it stores the language as downloaded with the server time when that parses
        /// as dd/MMM/yyyy HH:mm:ss, and device time otherwise. It then moves to policy search if
        /// the fragment is resumed. If the fragment is paused, flagcheck makes OnResume perform the
        /// move instead.
        /// </summary>
        public void Downloadstatus()
        {
            // saveAll carries the result of SaveData or of the clip writes, whichever ran last.
            if (saveAll)
            {
                DownloadLangDate objlangdate = new DownloadLangDate();
                objlangdate.IsDownloaded = true;
                objlangdate.LangID = CommonVariables.LangID;
                // The server time text must match dd/MMM/yyyy HH:mm:ss exactly in the invariant
                // culture. For example, "05/Mar/2020 14:02:09" parses.
                DateTime datetime = DateTime.Now;
                if (!DateTime.TryParseExact(CommonFunctions.getServerDateTime(), "dd/MMM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out datetime))
                {
                    // The fallback turns DateTime.Now into text and back again, which drops
                    // fractions of a second.
                    datetime = Convert.ToDateTime(DateTime.Now.ToString("dd/MMM/yyyy HH:mm:ss"));
                }
                objlangdate.LastDownloadDate = datetime;

                // Stores the language as downloaded, with the chosen time, through the UI service.
                iuseruiservice.UpdateLanguageMaster(objlangdate);
                // Stored with the "&lastdate=" prefix included.
                CommonVariables.downloadDate = "&lastdate=" + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
                // If the fragment is paused now, flagcheck becomes true and OnResume performs the
                // navigation instead.
                flagcheck = !flagComplete;
                if (flagComplete)
                {
                    // The transaction is begun on the calling thread and committed in the posted
                    // action, as in the other navigation paths.
                    var trans = FragmentManager.BeginTransaction();
                    Activity.RunOnUiThread(() =>
                    {
                        trans.SetCustomAnimations( Resource.Animation.slideInLeft, Resource.Animation.slideOutLeft).Replace(Resource.Id.content_frame, new Fr_PolicySearch()).Commit();
                    });
                }



            }
            else
            {
                // Reaches this branch only when a save or a clip write failed; the stored download
                // date is not updated.
                msg = "Content files have not been downloaded; log off, login again and reinitiate the download process";
            }
            // On success msg is normally empty, because button_Click clears it before starting.
            // The alert then appears only with the failure text.
            if (msg != "")
            {
                Activity.RunOnUiThread(() =>
                {
                    CommonFunctions.ShowAlert(this.Activity, "Download", msg);
                });
            }
        }
        public override void OnPause()
        {
            base.OnPause();
            // While this is false, Downloadstatus does not commit any fragment transaction.
            flagComplete = false;
        }
        public override void OnResume()
        {
            base.OnResume();
            // Set again before the flagcheck test, so later downloads can navigate directly.
            flagComplete = true;
            // Completes a navigation that Downloadstatus deferred because the fragment was paused
            // when the download finished.
            if (flagcheck)
            {
                flagcheck = false;
                var trans = FragmentManager.BeginTransaction();
                Activity.RunOnUiThread(() =>
                {
                    trans.SetCustomAnimations(Resource.Animation.slideInLeft, Resource.Animation.slideOutLeft).Replace(Resource.Id.content_frame, new Fr_PolicySearch()).Commit();
                });
                // The arguments are read only after the navigation transaction has been posted.
                if (Arguments != null)
                {
                    IsPolicySearch = Arguments.GetBoolean("IsPolicySearch");
                }
            }
        }
        /// <summary>
        /// Reformats month-first dates into dd/MMM/yyyy HH:mm:ss. For example, 3/7/2020 becomes
        /// 07/Mar/2020 00:00:00. When parsing fails, dateTime is DateTime.MinValue, which gives
        /// 01/Jan/0001 00:00:00.
        /// </summary>
        internal static string GetDate1(string dateToConvert)
        {
            string finalDateTime = String.Empty;
            DateTime dateTime = DateTime.MinValue;
            // TryParseExact tries each pattern in turn, so both padded and unpadded month and day
            // forms are accepted.
            string[] experctedFormats = new string[] { "MM/dd/yyyy HH:mm:ss", "MM/dd/yyyy H:m:s", "MM/dd/yyyy", "M/d/yyyy", "MM/d/yyyy", "M/dd/yyyy" };
            if (DateTime.TryParseExact(dateToConvert, experctedFormats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dateTime))
            {
                // The result uses a three-letter month, the same pattern that Downloadstatus
                // expects from the server time.
                finalDateTime = dateTime.ToString("dd/MMM/yyyy HH:mm:ss"); //set date formatted value
            }
            else
            {
                finalDateTime = dateTime.ToString("dd/MMM/yyyy HH:mm:ss");
            }
            return finalDateTime;
        }

        /// <summary>
        /// The argument is not used. The percentage is recomputed from ProgressCount and
        /// totalcount, so totalcount must be nonzero here. The assignment to _progressBar.Progress
        /// happens on the calling thread; only the label update is posted to the UI thread.
        /// </summary>
        private void downloadHelper_ProgressChanged(int progessPercent)
        {
            // Integer division runs on the worker thread. For example, 5 of 8 gives 500/8 = 62.
            _progressBar.Progress = (ProgressCount * 100) / totalcount;
            Activity.RunOnUiThread(() =>
            {
                // The label is set from the bar's value, so both always show the same number.
                txtDownloadedPerc.Text = Convert.ToString(_progressBar.Progress) + "% Downloaded";
            });

        }
        /// <summary>
        /// Saves each table and clears saveAll on any failed save. A missing table counts as a
        /// failure only when both downloadDate and downloadlangdate are null. Any exception also
        /// clears saveAll.
        /// </summary>
        public void SaveData(DownloadListResultInfo downlloadlist)
        {
            // Reset first, so a failure in an earlier run does not carry over into this save.
            saveAll = true;
            try
            {
                // Each present table is saved and its result is recorded. One failure clears
                // saveAll, but the later tables are still saved.
                if (downlloadlist.Caption != null)
                {
                    resultcap = iuseruiservice.SaveCaptionMaster(downlloadlist.Caption);
                    if (!resultcap)
                        saveAll = false;
                }
                else
                {
                    // In the button flow, getlangstatus and ParseAndFillResult leave
                    // downloadlangdate holding a date, so a missing table does not clear saveAll
                    // there.
                    if ((CommonVariables.downloadDate == null) && (CommonVariables.downloadlangdate == null))
                        saveAll = false;
                }

                if (downlloadlist.Language != null)
                {
                    resultLanguage = iuseruiservice.SaveLanguageMaster(downlloadlist.Language);
                    if (!resultLanguage)
                        saveAll = false;
                }
                else
                {
                    if ((CommonVariables.downloadDate == null) && (CommonVariables.downloadlangdate == null))
                        saveAll = false;
                }
                if (downlloadlist.Feild != null)
                {
                    resultFeild = iuseruiservice.SaveFeildMaster(downlloadlist.Feild);
                    if (!resultFeild)
                        saveAll = false;
                }
                else
                {
                    if ((CommonVariables.downloadDate == null) && (CommonVariables.downloadlangdate == null))
                        saveAll = false;
                }

                if (downlloadlist.Product != null)
                {
                    resultProduct = iuseruiservice.SaveProdMaster(downlloadlist.Product);
                    if (!resultProduct)
                        saveAll = false;
                }
                else
                {
                    if ((CommonVariables.downloadDate == null) && (CommonVariables.downloadlangdate == null))
                        saveAll = false;
                }
                if (downlloadlist.ProductsGroup != null)
                {
                    resultProductsGroup = iuseruiservice.SaveProdGroupMaster(downlloadlist.ProductsGroup);
                    if (!resultProductsGroup)
                        saveAll = false;
                }
                else
                {
                    if ((CommonVariables.downloadDate == null) && (CommonVariables.downloadlangdate == null))
                        saveAll = false;
                }

                if (downlloadlist.Screens != null)
                {
                    resultScreens = iuseruiservice.SaveScreenMaster(downlloadlist.Screens);
                    if (!resultScreens)
                        saveAll = false;
                }
                else
                {
                    if ((CommonVariables.downloadDate == null) && (CommonVariables.downloadlangdate == null))
                        saveAll = false;
                }
                // The audio master save returns both a success flag and the clips still to
                // download.
                if (downlloadlist.Audios != null)
                {
                  
                    // Item2 is the list of clips still to download. It is kept on the result so
                    // DownloadMp3 can use it.
                    Tuple<bool, List<AudioDownloadResumeInfo>> audioMaster = iuseruiservice.SaveAudioMaster(downlloadlist.Audios);
                    // DownloadMp3 saves the audio master again and replaces this list, but both
                    // come from the same service call.
                    downlloadlist.AudioResumeInfo = audioMaster.Item2;
                    if (audioMaster.Item1)
                        resultAudios = true;
                    else
                        resultAudios = false;
                    if (!resultAudios)
                        saveAll = false;


                }
                else
                {
                    if ((CommonVariables.downloadDate == null) && (CommonVariables.downloadlangdate == null))
                        saveAll = false;
                }

                // The three script tables are saved separately, each with its own result flag.
                if (downlloadlist.ScriptMast != null)
                {
                    resultScriptMast = iuseruiservice.SaveScriptMast(downlloadlist.ScriptMast);
                    if (!resultScriptMast)
                        saveAll = false;
                }
                else
                {
                    if ((CommonVariables.downloadDate == null) && (CommonVariables.downloadlangdate == null))
                        saveAll = false;
                }

                if (downlloadlist.ScriptData != null)
                {
                    resultScriptScriptData = iuseruiservice.SavescriptDeata(downlloadlist.ScriptData);
                    if (!resultScriptScriptData)
                        saveAll = false;
                }
                else
                {
                    if ((CommonVariables.downloadDate == null) && (CommonVariables.downloadlangdate == null))
                        saveAll = false;
                }

                if (downlloadlist.ScriptMap != null)
                {
                    resultScriptScriptMap = iuseruiservice.SavescriptMapping(downlloadlist.ScriptMap);
                    if (!resultScriptScriptMap)
                        saveAll = false;
                }
                else
                {
                    if ((CommonVariables.downloadDate == null) && (CommonVariables.downloadlangdate == null))
                        saveAll = false;
                }

                // The screen map is saved last. A failure here still clears saveAll.
                if (downlloadlist.prodGrpScrnMap != null)
                {
                    resultScriptprodGrpScrnMap = iuseruiservice.SaveprodGrpScrnMap(downlloadlist.prodGrpScrnMap);
                    if (!resultScriptprodGrpScrnMap)
                        saveAll = false;
                }
                else
                {
                    if ((CommonVariables.downloadDate == null) && (CommonVariables.downloadlangdate == null))
                        saveAll = false;
                }
            }
            catch (Exception)
            {
                // An exception from any save call ends the remaining saves and marks the whole run
                // as failed.
                saveAll = false;
            }
        }
        /// <summary>
        /// Decodes base64 audio and writes it under FilesDir/Mp3. Only the file-name part of
        /// filePath is kept. Returns false when the value is null or anything throws.
        /// </summary>
        private bool ConvertToFile(JsonValue jsonImageBytes, string filePath)
        {
            // Returns true only after the decoded bytes have been written to the file.
            bool status = false;
            byte[] buffer = null;
            String originalString = String.Empty;

            string extension = String.Empty;
            try
            {
                if (jsonImageBytes != null)
                {
                    // A value that is not valid base64 makes FromBase64String throw
                    // FormatException, which the catch turns into false.
                    buffer = Convert.FromBase64String((string)jsonImageBytes);

                }
                else
                {
                    return false;
                }

                originalString = filePath;
                char[] charSeparators = new char[] { '\\' };
                String[] result = originalString.Split(charSeparators);
                string BackUpDate = result[0];
                string Path = filePath;


                string directory = string.Empty;
                 // Clips go to an Mp3 folder inside the app's private files directory. The folder
                 // is created on first use.
                 directory = Activity.FilesDir + "/Mp3/";
                //Create Directory
                if (!System.IO.Directory.Exists(directory))
                    System.IO.Directory.CreateDirectory(directory);

                // Path.GetFileName uses the platform separator, so on Android a name containing
                // backslashes is kept whole.
                extension = System.IO.Path.GetFileName(Path);

                // The file is named only by the file-name part of filePath, so two items with the
                // same name share one file.
                Java.IO.File file = new Java.IO.File(directory, extension);
                file.SetReadable(true);
                file.SetExecutable(true);
                // FileOutputStream truncates an existing file, so a re-downloaded clip replaces
                // the old one.
                Java.IO.FileOutputStream outStream = new Java.IO.FileOutputStream(file);
                outStream.Write(buffer);
                outStream.Close();
                status = true;

            }
            catch (Exception e)
            {
                status = false;
                string exception = e.Message.ToString();
            }
            return status;
        }
        /// <summary>
        /// Re-fetches the audio list for language 1 since the user's last download date and passes
        /// it to DownloadMp3. It then records the user as downloaded, with the current time, and
        /// moves to policy search.
        /// </summary>
        public void ReDownloadContent()
        {
            // Local message, separate from the msg field that Downloadstatus reads.
            string Msg = "";
            try
            {
                if (!CommonFunctions.isNetworkConnected(Activity))
                {
                    Msg = "Please check the internet connection on your device";
                   
                    CommonFunctions.ShowAlert(Activity, "Download", Msg);
                    return;
                }
                // The bar is reset. ProgressCount is not reset here, so the percentage continues
                // from the value it already had.
                _progressBar.Progress = 0;
                downloadAllFlag = true;
                platformInfo = CommonFunctions.GetPCLConnection(Activity);
                iuseruiservice = PCVCCLientAppBridgeFactory.GetUserManagementUIService(platformInfo);
                DownloadListResultInfo downlloadlist;
                downlloadlist = new DownloadListResultInfo();
                ProgressDialog progress;
                progress = ProgressDialog.Show(this.Activity, "", "Download is in progress it may take few minutes depending on network...", true);
                new Thread(new ThreadStart(delegate
                {
                    JsonArray audioslist1 = null;
                    JsonValue json1 = null;
                    Task<JsonValue> jsonTask = null;
                    // The stored text date is parsed with Convert.ToDateTime and then rebuilt
                    // piece by piece below.
                    DateTime LastDwnloadDt = Convert.ToDateTime(CommonVariables.userManagementResultInfo.LastDownloadDate);

                    // Built without zero padding. For example, month 3, day 7, 9:05:00 gives
                    // "3/7/<year> 9:5:0". The date is sent unencrypted.
                    string LastDwnloadDate = LastDwnloadDt.Month.ToString() + "/" + LastDwnloadDt.Day.ToString() + "/" + LastDwnloadDt.Year.ToString() + " " + LastDwnloadDt.Hour.ToString() + ":" + LastDwnloadDt.Minute.ToString() + ":" + LastDwnloadDt.Second.ToString();
                    // The language is fixed to 1, and usercode is sent as a literal value.
                    string url = CommonFunctions.GetBASEURL() + "/downloadaudiolist?usercode=DEE&langid=1&lastdate=" + LastDwnloadDate;
                    for (int attempt = 1; attempt <= 10; attempt++)
                    {
                        try
                        {
                            // Records the attempt number for the log line below.
                            downloadAttemptCnt = attempt;
                            jsonTask = CommonFunctions.PostJsonAsync(url);
                            if (jsonTask.Wait(Timeout.Infinite))
                            {
                                json1 = jsonTask.Result;
                                jsonTask = null;
                            }
                            // A successful attempt reaches the break after the try block; a failed
                            // one skips it through continue.
                            downloadSuccessFlag = true;
                        }
                        catch
                        {
                            downloadSuccessFlag = false;
                            continue;
                        }
                        // Reached only after an attempt that did not throw; a failed attempt skips
                        // this through continue.
                        break;
                    }
                    // Folded into downloadAllFlag in the same way as the table requests, so
                    // DownloadMp3 can later show the re-download alert.
                    if (downloadAllFlag)
                        downloadAllFlag = downloadSuccessFlag;
                    try
                    {
                        File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt", "Method:downloadlang Flag: " + downloadSuccessFlag.ToString() + " Attempts: " + downloadAttemptCnt.ToString() + System.Environment.NewLine);
                    }
                    catch { }
                    // With no response, only the progress dialog is closed; nothing is saved or
                    // recorded.
                    if (json1 != null)
                    {
                        audioslist1 = (JsonArray)json1["audios"];
                        // An empty or missing audio array skips the save, the clip pass and the
                        // user update.
                        if (audioslist1 != null && audioslist1.Count > 0)
                        {
                            List<AudioDownloadInfo> audiolist = new List<AudioDownloadInfo>();
                            AudioDownloadInfo audio_value = null;

                            foreach (JsonValue audioValue in audioslist1)
                            {
                                audio_value = new AudioDownloadInfo();
                                audio_value.AudioPiecID = (int)audioValue["audiopieceid"];
                                audio_value.WritScript = (string)audioValue["writtenscript"];
                                audio_value.AudioType = (string)audioValue["audiotype"];
                                audio_value.LangID = (int)audioValue["languageid"];
                                audio_value.AudioFile = (string)audioValue["audiofilename"];
                                audio_value.ModiBy = (int)audioValue["modiby"];
                                audio_value.ModiOn = (string)audioValue["modion"];
                                
                                audiolist.Add(audio_value);
                            }

                            downlloadlist.Audios = audiolist;

                            if (downlloadlist.Audios != null)
                            {
                                // Saves the audio master once here. DownloadMp3 saves it again and
                                // builds its resume list from that second call.
                                Tuple<bool, List<AudioDownloadResumeInfo>> audioMaster = iuseruiservice.SaveAudioMaster(downlloadlist.Audios);
                                resultAudios = audioMaster.Item1;
                            }
                            // DownloadMp3 returns as soon as its worker thread starts. The user
                            // record update and navigation below do not wait for the clips to
                            // finish.
                            DownloadMp3(downlloadlist);
                            Activity.RunOnUiThread(() =>
                            {
                                progress.Dismiss();
                            });
                            // The user record is marked downloaded, with the current time in
                            // dd/MMM/yyyy HH:mm:ss, and saved through the service.
                            CommonVariables.userManagementResultInfo.IsDownloaded = true;
                            CommonVariables.userManagementResultInfo.Query = "Update";
                            CommonVariables.userManagementResultInfo.LastDownloadDate = DateTime.Now.ToString("dd/MMM/yyyy HH:mm:ss");
                            CommonVariables.userManagementResultInfo.SaveFlag = "Update";
                            iuseruiservice.SaveUserMaster(CommonVariables.userManagementResultInfo);
                            // Navigates right away, while the clip downloads continue on
                            // DownloadMp3's thread.
                            var trans = FragmentManager.BeginTransaction();
                            Activity.RunOnUiThread(() =>
                            {
                                trans.SetCustomAnimations( Resource.Animation.slideInLeft, Resource.Animation.slideOutLeft).Replace(Resource.Id.content_frame, new Fr_PolicySearch()).Commit();
                            });
                        }

                    }
                    else
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            progress.Dismiss();
                        });
                    }

                })).Start();
            }
            catch (Exception ex)
            {
                // Exceptions thrown before the thread starts are caught here; only their message
                // is read into a local.
                string exceptn = ex.Message.ToString();

            }
        }
    }
}
