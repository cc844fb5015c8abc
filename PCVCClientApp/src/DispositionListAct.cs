/*
 * Shows a dashboard of applications downloaded for offline verification, and lets the user fetch
 * one by number, reset server-listed ones for upload, or upload a finished one. OnCreateView
 * rebuilds the shared CommonVariables.incompleteList through FillIncompleteList and binds it,
 * newest download first, to the ListView. Downloads run on a worker thread: after local checks and
 * a cap of ten pending rows, getPraposal picks the single or combo endpoint from the typed prefix,
 * saves the details and records an offline row. Helpers report failures through the shared msg
 * field, which the caller shows and then clears. Each successful download, resync or upload ends
 * by swapping in a fresh instance of this fragment, which reloads the list.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Net;
using Bralerio.AppServices.BridgeFactory;
using Bralerio.AppServices.Info;
using Bralerio.AppServices.UIService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Json;
using System.Linq;
using System.Threading;
using static Android.Views.View;
using static Android.Widget.AdapterView;
using static Java.IO.File;
using AndroidApp = Android.App.Application;
using DialogInterface = Android.Content.IDialogInterface;

namespace PCVCClientApp
{
    /// <summary>
    /// Fragment placed in Resource.Id.fl_maincontent. Its state is split between instance fields
    /// (views, msg, adapter) and static CommonVariables members that other screens also read, such
    /// as incompleteList, comboappno, LoginID and userManagementResultInfo.
    /// </summary>
    public class DispositionListAct : Android.App.Fragment
    {
        /// <summary>
        /// Plain shape with status, message and a list of application numbers, the same three keys
        /// the reSync reply is read for in BtnResync_Click; the parsing below reads System.Json
        /// values directly rather than through this type.
        /// </summary>
        public class RootObject
        {
            public string status { get; set; }
            public string message { get; set; }
            public List<string> applNo { get; set; }
        }
        /// <summary>
        /// Parameterless constructor; after a download, resync or upload this fragment is recreated
        /// this way with an empty Bundle as Arguments, and the new instance runs OnCreateView and
        /// so reloads the list from storage.
        /// </summary>
        public DispositionListAct()
        {
        }
        /// <summary>
        /// List of downloaded applications; it gets its adapter only when
        /// CommonVariables.incompleteList has at least one entry after FillIncompleteList.
        /// </summary>
        ListView IncompletePCVC_lv;
        ImageButton btnDownload;
        /// <summary>
        /// Replay, pause and home come from the activity's bottom_tab layout, not from this
        /// fragment's inflated view, so they outlive this fragment instance.
        /// </summary>
        ImageView btnReplay;
        ImageView btnPause;
        ImageView btnHome;
        /// <summary>
        /// Declared as ImageView but assigned an ImageButton, which derives from ImageView, so the
        /// assignment and the Click hookup both work.
        /// </summary>
        ImageView btnResync;

        /// <summary>
        /// Root of the inflated fr_policyissuancedash layout; every lookup of this fragment's own
        /// controls goes through it.
        /// </summary>
        View view;
        /// <summary>
        /// Error text passed from the worker-thread helpers to the UI callbacks. GetPraposalResult,
        /// GetComboPraposalResult and getPraposal set it; BtnDownload_Click shows it and resets it
        /// to "" so the next attempt starts clean. An empty value means no helper gave a reason,
        /// and the caller then shows a generic prompt instead.
        /// </summary>
        string msg = "";
        /// <summary>
        /// Search box for the application or combo number; every reader takes its text through
        /// ToUpper, and most also Trim it.
        /// </summary>
        EditText txtSearch;
        public IncompletePSCAdapter adapter;
        /// <summary>
        /// Order matters here: bottom_tab must already exist in the hosting activity's layout
        /// because the home, replay and pause views are taken from it, and FillIncompleteList must
        /// run before the incompleteList count check because it replaces that shared list.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Each time the dashboard is built, the shared offline flag is cleared and the shared
            // action bar is made visible.
            CommonVariables.IsOffline = false;
            CommonVariables.llactionbar.Visibility = ViewStates.Visible;
            view = inflater.Inflate(Resource.Layout.fr_policyissuancedash, container, false);
            txtSearch = view.FindViewById<EditText>(Resource.Id.txt_search);
            // InputFilterAllCaps turns typed letters to upper case as they are entered; the code
            // below still applies ToUpper whenever it reads the text.
            txtSearch.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterAllCaps() });
            btnDownload = view.FindViewById<ImageButton>(Resource.Id.btnDownload);
            btnResync = view.FindViewById<ImageButton>(Resource.Id.btnDownload_ReSync);
            // bottom_tab is looked up on the Activity, not on view, because it belongs to the
            // activity layout; the casts below need it to be present.
            View include_layout = Activity.FindViewById(Resource.Id.bottom_tab);

            btnHome = (ImageView)include_layout.FindViewById(Resource.Id.imgHome);
            btnReplay = (ImageView)include_layout.FindViewById(Resource.Id.imgReplay);
            btnPause = (ImageView)include_layout.FindViewById(Resource.Id.imgPause);
            // Pause and replay are not used on this screen, so they are hidden while it is shown.
            btnPause.Visibility = ViewStates.Invisible;
            btnReplay.Visibility = ViewStates.Invisible;

            // Home is shown and wired only when the English language download reports
            // IsDownloaded; otherwise it is hidden and gets no Click handler.
            if (CommonFunctions.DownloadLangDate((int)CommonEnum.Language.English, Activity).IsDownloaded)
            {
                btnHome.Visibility = ViewStates.Visible;
                btnHome.Click += btnHome_Click;
            }
            else
            {
                btnHome.Visibility = ViewStates.Invisible;
            }
            btnDownload.Click += BtnDownload_Click;
            btnResync.Click += BtnResync_Click;
            IncompletePCVC_lv = view.FindViewById<ListView>(Resource.Id.incomplete_PCVC_listView_1);
            // Rebuilds CommonVariables.incompleteList from local storage for the logged-in user;
            // the count check below reads the list this call creates.
            FillIncompleteList();

            txtSearch.SetTextSize(Android.Util.ComplexUnitType.Dip, 20f);
            // The typeface is loaded from the app's assets and applied in bold to the search box
            // only.
            Typeface font = Typeface.CreateFromAsset(AndroidApp.Context.Assets, "pfhandbookprolight.otf");
            txtSearch.SetTypeface(font, TypefaceStyle.Bold);
            // With an empty list no adapter is set, so the newly inflated ListView stays empty.
            if (CommonVariables.incompleteList.Count > 0)
            {
                // OnCreateView already runs on the UI thread, where RunOnUiThread executes the
                // action at once, so the adapter is in place before the view is returned.
                Activity.RunOnUiThread(() =>
                {
                    // Sorted by Downloadedon as text, descending. SaveOfflineData writes that
                    // field as "yyyy-MM-dd HH:mm:ss", zero-padded with the largest unit first, so
                    // for such values text order matches time order and the newest download comes
                    // first.
                    adapter = new IncompletePSCAdapter(CommonVariables.incompleteList.OrderByDescending(x => x.Downloadedon).ToList(), this.Activity);
                    IncompletePCVC_lv.Adapter = adapter;
                });
            }

            CommonVariables.txt_header_title.Text = "Dashboard";

            return view;
        }

        /// <summary>
        /// Asks the server which of the user's applications should be sent again; each returned
        /// number that has a local record is set back to IsSync "N" and saved, and the fragment
        /// then reloads. All work after the dialog is shown runs on a new thread, and every path in
        /// that thread dismisses the dialog.
        /// </summary>
        private void BtnResync_Click(object sender, EventArgs e)
        {
            // These locals are captured by the thread's delegate; json stays null unless one
            // GETAsync attempt completes without throwing.
            DBPlatformInfo platformInfo = null;
            IPCVCUIService _iUserUIService = null;
            bool downloadAllFlag = true;
            int downloadAttemptCnt = 0;
            bool downloadSuccessFlag = true;
            // The indeterminate dialog is shown on the UI thread before the worker starts, and the
            // worker's closures keep the reference so they can dismiss it later.
            Android.App.ProgressDialog progress = Android.App.ProgressDialog.Show(this.Activity, "",
              "please wait...", true);
            System.Json.JsonValue json = null;
            try
            {
                // Network work runs on a separate thread; every UI change from here must go
                // through RunOnUiThread. The async delegate returns at its first await, so the
                // outer catch only sees exceptions raised before that point; the delegate's own
                // catch takes the rest.
                new Thread(new ThreadStart(async delegate
                {
                  try
                  {
                    // The connectivity check runs on the worker thread; without a connection
                    // nothing is requested and the user is told to check the internet connection.
                    if (CommonFunctions.isNetworkConnected(this.Activity))
                    {
                        platformInfo = CommonFunctions.GetPCLConnection(this.Activity);
                        _iUserUIService = PCVCCLientAppBridgeFactory.GetUserManagementUIService(platformInfo);
                        string inputParam = string.Empty;

                        // Request URL is the base URL plus "/reSync?" followed by the single
                        // usercode query parameter built below.
                        String cmsurl = (CommonFunctions.GetBASEURL()) + "/reSync?";

                        PCVCClientApp.Class.Encry ecy = new PCVCClientApp.Class.Encry();
                        String version = Activity.PackageManager.GetPackageInfo(Activity.PackageName, 0).VersionName;
                        // LoginID goes through Encrypt and then URLEncoder.Encode with UTF-8, so
                        // any reserved characters in the encrypted text are escaped inside the
                        // query string.
                        inputParam = "usercode=" + Java.Net.URLEncoder.Encode(ecy.Encrypt(CommonVariables.LoginID), "utf-8");


                        cmsurl = cmsurl + inputParam;
                        // Up to ten GETAsync attempts, one after another with no delay, stopping
                        // at the first that does not throw. Two failures followed by a success
                        // leave downloadAttemptCnt 3 and downloadSuccessFlag true; ten failures
                        // leave 10, false and json null.
                        for (int i = 1; i <= 10; i++)
                        {
                            try
                            {
                                downloadAttemptCnt = i;
                                json = await CommonFunctions.GETAsync(cmsurl);
                                downloadSuccessFlag = true;
                                break;
                            }
                            catch
                            {
                                downloadSuccessFlag = false;
                                continue;
                            }
                        }
                        // downloadAllFlag starts true and is set only here, so it ends up equal to
                        // downloadSuccessFlag.
                        if (downloadAllFlag)
                        {
                            downloadAllFlag = downloadSuccessFlag;
                        }

                        try
                        {
                            // Appends one line per call to Insta_Log.txt in the Downloads folder
                            // of external storage; any failure to write it is swallowed so logging
                            // never changes the outcome of the request.
                            System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory
                                + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads
                                + Java.IO.File.Separator + "Insta_Log.txt",
                                "Method:reSync Flag: " + downloadSuccessFlag.ToString() + " Attempts: " + downloadAttemptCnt.ToString() + System.Environment.NewLine);
                        }
                        catch
                        {
                        }

                        // json is null only when all ten attempts threw; that case shows "Please
                        // try again later." instead of a server message.
                        if (json != null)
                        {
                            // The status is decrypted and lower-cased before the compare, so
                            // "Success" and "SUCCESS" both count as success.
                            if (ecy.Decrypt((string)json["status"]).ToLower() == "success")
                            {
                                // Each applNo element is decrypted to an application number and
                                // looked up in local storage; numbers with no local record are
                                // skipped without any message.
                                foreach (JsonValue value in json["applNo"])
                                {
                                    JsonValue appl = ecy.Decrypt(value);
                                    var offlineinfo = _iUserUIService.GetOfflineData(appl);

                                    if (offlineinfo != null)
                                    {
                                        // Setting IsSync back to "N" returns the row to the
                                        // pending state, so BtnDownload_Click counts it again
                                        // toward the cap of ten. SaveDisposition is called once
                                        // per row, each time with a one-item list.
                                        offlineinfo.IsSync = "N";
                                        List<OfflineDispositionListInfo> offlinelst = new List<OfflineDispositionListInfo>();
                                        offlinelst.Add(offlineinfo);
                                        CommonFunctions.SaveDisposition(this.Activity, offlinelst);
                                    }
                                }
                                // After every number is processed the dialog is closed and a new
                                // DispositionListAct replaces the main content, which reloads the
                                // list with the changed sync flags.
                                Activity.RunOnUiThread(() =>
                                {
                                    if (progress != null) { progress.Dismiss(); }
                                    var transaction2 = Activity.FragmentManager.BeginTransaction();
                                    DispositionListAct detailFrag = new DispositionListAct { Arguments = new Bundle() };
                                    transaction2.Replace(Resource.Id.fl_maincontent, detailFrag);
                                    transaction2.Commit();
                                });
                            }
                            else
                            {
                                // On any status other than success the decrypted server message
                                // goes into the shared msg field and is shown in the alert.
                                msg = new PCVCClientApp.Class.Encry().Decrypt((string)json["message"]);


                                Activity.RunOnUiThread(() =>
                                {
                                    if (progress != null) { progress.Dismiss(); }
                                    CommonFunctions.ShowAlert(Activity, "Dashboard", msg);
                                });
                            }
                        }
                        else
                        {
                            Activity.RunOnUiThread(() =>
                            {
                                if (progress != null) { progress.Dismiss(); }
                                CommonFunctions.ShowAlert(Activity, "Dashboard", "Please try again later.");

                            });
                        }
                    }
                    else
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            if (progress != null) { progress.Dismiss(); }
                            CommonFunctions.ShowAlert(Activity, "Dashboard", "Please check the internet connection on your device");
                        });
                    }
                  }
                  catch (Exception ex)
                  {
                    // Catches anything thrown inside the delegate, including the continuations
                    // after await and a missing "status" or "applNo" key, and shows a generic
                    // failure after dismissing the dialog.
                    Activity.RunOnUiThread(() =>
                    {
                        if (progress != null) { progress.Dismiss(); }
                        CommonFunctions.ShowAlert(Activity, "Dashboard", "Unable to process your request. Please try again");
                    });
                  }
                })).Start();
            }
            catch (Exception ex)
            {
                Activity.RunOnUiThread(() =>
                {
                    if (progress != null) { progress.Dismiss(); }
                    CommonFunctions.ShowAlert(Activity, "Dashboard", "Unable to process your request. Please try again");
                });
            }
        }
        /// <summary>
        /// Replaces the main content with Fr_PolicySearch, using the up_to_down and down_to_up
        /// animations.
        /// </summary>
        void btnHome_Click(object sender, EventArgs e)
        {
            try
            {
                var transaction = this.FragmentManager.BeginTransaction();
                // The transaction is begun on the click's thread and committed inside
                // RunOnUiThread, which runs at once when already on the UI thread; the catch drops
                // any exception, so a failed transaction leaves the dashboard in place.
                Activity.RunOnUiThread(() =>
                {
                    transaction.SetCustomAnimations(Resource.Animation.up_to_down, Resource.Animation.down_to_up)
                   .Replace(Resource.Id.fl_maincontent, new Fr_PolicySearch()).Commit();
                });
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
        }

        /// <summary>
        /// Fetches a new application for offline work. The checks run in this order: an existing
        /// local record for the typed number, then the cap on pending rows, then the network
        /// download through getPraposal.
        /// </summary>
        void BtnDownload_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog is created on the UI thread before the worker starts; each branch of
                // the worker dismisses it through RunOnUiThread.
                Android.App.ProgressDialog progress = Android.App.ProgressDialog.Show(this.Activity, "",
                                         "please wait...", true);
                // Everything below, including getPraposal and its blocking network calls, runs on
                // this new thread, so each UI change is posted back with RunOnUiThread.
                new Thread(new ThreadStart(delegate
                {
                    DBPlatformInfo platformInfo = CommonFunctions.GetPCLConnection(this.Activity);
                    List<OfflineDispositionListInfo> lst = new List<OfflineDispositionListInfo>();
                    IPCVCUIService _iUserUIService = PCVCCLientAppBridgeFactory.GetUserManagementUIService(platformInfo);
                    // Full local list of offline rows, used only for the pending count below.
                    lst = _iUserUIService.GeOfflineDataListData();
                    // The lookup key is the uppercased, trimmed text, the same key SaveOfflineData
                    // stores for single applications; combo rows are stored under the server's
                    // comboid, which may differ from the typed text.
                    var item = _iUserUIService.GetOfflineData(txtSearch.Text.ToUpper().Trim());
                    if (item == null)
                    {
                        // Counts rows that are downloaded and not yet synced, whatever their
                        // IsComplete value. With 9 such rows a download goes ahead; with 10 the
                        // limit message is shown and nothing is fetched.
                        if (lst.Where(x => x.IsDownloaded == "Y" && x.IsSync == "N").ToList().Count < 10)
                        {
                            // On success the dashboard is rebuilt so the new row appears; on
                            // failure getPraposal has already put its reason, if any, in msg.
                            if (getPraposal())
                            {
                                Activity.RunOnUiThread(() =>
                                {
                                    if (progress != null) { progress.Dismiss(); }
                                    var transaction2 = Activity.FragmentManager.BeginTransaction();
                                    DispositionListAct detailFrag = new DispositionListAct { Arguments = new Bundle() };
                                    transaction2.Replace(Resource.Id.fl_maincontent, detailFrag);
                                    transaction2.Commit();
                                });
                            }
                            else
                            {
                                Activity.RunOnUiThread(() =>
                                {
                                    if (progress != null) { progress.Dismiss(); }
                                    // An empty msg means no helper gave a reason, so the generic
                                    // hint about valid inputs is shown instead.
                                    if (msg != "")
                                        CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                                    else
                                    {
                                        msg = "Enter valid Appn No / Mobile No / Insured DOB";
                                        CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                                    }     
                                    // The button is re-enabled and msg is cleared, so the next
                                    // attempt starts without stale error text.
                                    btnDownload.Enabled = true;
                                    msg = "";
                                });
                            }
                        }
                        else
                        {
                            Activity.RunOnUiThread(() =>
                            {
                                if (progress != null) { progress.Dismiss(); }
                                CommonFunctions.ShowAlert(Activity, "Dashboard", "You can download max. 10 Applications for Insta Verification.");
                            });
                        }
                    }
                    else
                    {
                        // For an existing local record, only a row that is downloaded, complete
                        // and synced counts as completed; any other mix of flags, for example
                        // IsComplete "Y" with IsSync "N", is reported as already downloaded.
                        if (item.IsDownloaded == "Y" && item.IsComplete == "Y" && item.IsSync == "Y")
                        {
                            Activity.RunOnUiThread(() =>
                            {
                                if (progress != null) { progress.Dismiss(); }
                                CommonFunctions.ShowAlert(Activity, "Dashboard", "Application already Completed.");
                            });
                        }
                        else
                        {
                            Activity.RunOnUiThread(() =>
                            {
                                if (progress != null) { progress.Dismiss(); }
                                CommonFunctions.ShowAlert(Activity, "Dashboard", "Application already Downloaded.");
                            });
                        }
                    }
                })).Start();

            }
            catch (Exception ex)
            {
                // Covers only showing the dialog and starting the thread; exceptions thrown inside
                // the worker do not come back here.
                Activity.RunOnUiThread(() =>
                {
                    CommonFunctions.ShowAlert(Activity, "Dashboard", "Download failed please try again later.");
                });
            }
        }
        /// <summary>
        /// Decides whether the typed text is a single application or a combo, fetches through the
        /// matching helper, and writes the local offline row when the fetch succeeds. It returns
        /// the helper's result; failure reasons are left in msg for the caller, and the button and
        /// focus are restored on the UI thread.
        /// </summary>
        public bool getPraposal()
        {
            bool returnValue = false;
            try
            {
                bool isCombo = false;
                if (txtSearch.Text.ToUpper().StartsWith("EAS") || txtSearch.Text.ToUpper().StartsWith("EMS") || txtSearch.Text.ToUpper().StartsWith("EAC") || txtSearch.Text.ToUpper().StartsWith("EMC"))
                {
                    isCombo = true;
                }
                else if ((txtSearch.Text.ToUpper().StartsWith("W") || txtSearch.Text.ToUpper().StartsWith("A") || txtSearch.Text.ToUpper().StartsWith("B") || txtSearch.Text.ToUpper().StartsWith("E") || txtSearch.Text.ToUpper().StartsWith("I")) && txtSearch.Text.ToUpper().Length > 10)
                {
                    isCombo = true;
                }
                else
                {
                    isCombo = false;
                }

                if (isCombo == false)
                {
                    // Single path: the fetched details are saved by GetPraposalResult itself; the
                    // offline row is written next.
                    returnValue = GetPraposalResult();
                    if (returnValue)
                    {
                        // Single rows are stored with Combo "0" and keyed by the typed, trimmed,
                        // uppercased number, the key BtnDownload_Click looks up.
                        SaveOfflineData("0",txtSearch.Text.ToUpper().Trim());
                    }
                    else
                    {
                        // msg is still empty only when the helper got no reply after all ten
                        // attempts, so a "no response" text is set here.
                        if (msg == "")
                        {
                            msg = "No response received from server, Please try again";
                            Activity.RunOnUiThread(() =>
                            {
                                btnDownload.Enabled = true;
                            });
                        }

                        // Focus goes back to the search box and the button is re-enabled, so the
                        // user can correct the number and retry.
                        Activity.RunOnUiThread(() =>
                        {
                            txtSearch.RequestFocus();
                        });
                        Activity.RunOnUiThread(() =>
                        {
                            btnDownload.Enabled = true;
                        });
                        return returnValue;
                    }
                }
                else
                {
                    // Combo path: GetComboPraposalResult also fills CommonVariables.comboappno
                    // with the comboid from the reply.
                    returnValue = GetComboPraposalResult();
                    if (returnValue)
                    {
                        // Combo rows are stored with Combo "1" under the server's comboid, not the
                        // typed text; comboappno is then cleared so a later download cannot reuse
                        // it.
                        SaveOfflineData("1", CommonVariables.comboappno.Trim().ToUpper());
                        CommonVariables.comboappno = string.Empty;
                    }
                    else
                    {
                        if (msg == "")
                        {
                            msg = "No response received from server, Please try again";
                            Activity.RunOnUiThread(() =>
                            {
                                btnDownload.Enabled = true;
                            });
                        }
                        Activity.RunOnUiThread(() =>
                        {
                            txtSearch.RequestFocus();
                        });
                        Activity.RunOnUiThread(() =>
                        {
                            btnDownload.Enabled = true;
                        });
                        return returnValue;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the prefix checks or in SaveOfflineData lands here, sets a
                // generic msg and returns false, or returns true when the helper had already
                // succeeded.
                msg = "Unable to process your request. Please try again";
                Activity.RunOnUiThread(() =>
                {
                    btnDownload.Enabled = true;
                });
                return returnValue;
            }
            return returnValue;
        }
        /// <summary>
        /// Builds and saves one new offline row: downloaded "Y", synced "N", complete "N", empty
        /// DispositionData, language English, and ISCombo stored as Combo. All three timestamps get
        /// the current local time in "yyyy-MM-dd HH:mm:ss", so Completedon holds the download time
        /// even though the row is not complete. Returns SaveDisposition's result.
        /// </summary>
        private bool SaveOfflineData(string ISCombo,string ApplNumb)
        {
            List<OfflineDispositionListInfo> sync_data = new List<OfflineDispositionListInfo>();
            OfflineDispositionListInfo objdata = new OfflineDispositionListInfo();
            // Uses the logged-in user's code; FillIncompleteList shows only rows whose UserCode
            // matches it, so it must be set before any download.
            objdata.UserCode = CommonVariables.userManagementResultInfo.UserCode;
            objdata.ApplNumb = ApplNumb;
            objdata.IsSync = "N";
            objdata.Syncedon = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            objdata.IsComplete = "N";
            objdata.Completedon = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            objdata.DispositionData = "";
            objdata.IsDownloaded = "Y";
            objdata.Downloadedon = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            objdata.LANG = "English";
            objdata.Combo = ISCombo;
            sync_data.Add(objdata);
            return CommonFunctions.SaveDisposition(this.Activity, sync_data);
        }
        /// <summary>
        /// Downloads one single application's details, decrypts each field into
        /// PraposalDetailResultInfo and stores it with SavePropDataMaster, whose result becomes the
        /// return value. It returns false with msg set when there is no network, the server rejects
        /// the request or any step throws; when all ten fetch attempts fail it returns false and
        /// leaves msg unchanged.
        /// </summary>
        public bool GetPraposalResult()
        {
            try
            {
                UserManagementInputInfo userManagementInputInfo = new UserManagementInputInfo();
                UserManagementResultInfo userManagementResultInfo = new UserManagementResultInfo();
                PraposalDetailResultInfo PraposalDetailInfoList = new PraposalDetailResultInfo();
                IPCVCUIService PCVCUIService = null;
                System.Json.JsonValue json = null;
                int downloadAttemptCnt = 0;
                bool downloadSuccessFlag = true;
                bool downloadAllFlag = true;
                // ApplicationNumber is taken from the search box before any network check; it is
                // used again later to build PolicyHolder.
                PraposalDetailInfoList.ApplicationNumber = txtSearch.Text.ToUpper().Trim();
                if (CommonFunctions.isNetworkConnected(this.Activity))
                {
                    PCVCUIService = PCVCCLientAppBridgeFactory.GetUserManagementUIService(CommonFunctions.GetPCLConnection(this.Activity));
                    string inputParam = string.Empty;
                    String cmsurl = (CommonFunctions.GetBASEURL()) + "/getApplDetailsD2COffline?";



                    PCVCClientApp.Class.Encry ecy = new PCVCClientApp.Class.Encry();
                    String version = Activity.PackageManager.GetPackageInfo(Activity.PackageName, 0).VersionName;
                    // Query carries appnum plus agentcode and LoginID, both filled from
                    // CommonVariables.LoginID; each value goes through Encrypt and URL encoding.
                    inputParam = "appnum=" + Java.Net.URLEncoder.Encode(ecy.Encrypt(txtSearch.Text.ToUpper().Trim()), "utf-8") + "&agentcode=" + Java.Net.URLEncoder.Encode(ecy.Encrypt(CommonVariables.LoginID), "utf-8") +
                                 "&LoginID=" + Java.Net.URLEncoder.Encode(ecy.Encrypt(CommonVariables.LoginID));

                    cmsurl = cmsurl + inputParam;
                    // Same ten-attempt pattern as the resync, but FetchUpdateDispositionList is
                    // called synchronously, so this worker thread waits through every attempt.
                    for (int i = 1; i <= 10; i++)
                    {
                        try
                        {
                            downloadAttemptCnt = i;
                            json = CommonFunctions.FetchUpdateDispositionList(cmsurl);
                            downloadSuccessFlag = true;
                            break;
                        }
                        catch
                        {
                            downloadSuccessFlag = false;
                            continue;
                        }
                    }
                    if (downloadAllFlag)
                    {
                        downloadAllFlag = downloadSuccessFlag;
                    }
                    try
                    {
                        // The log line is tagged "Method:downloadlang"; as elsewhere, a failed
                        // write is ignored.
                        System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory
                            + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads
                            + Java.IO.File.Separator + "Insta_Log.txt",
                            "Method:downloadlang Flag: " + downloadSuccessFlag.ToString() + " Attempts: " + downloadAttemptCnt.ToString()
                            + System.Environment.NewLine);
                    }
                    catch
                    {
                    }


                    if (json != null)
                    {
                        // As in the resync, the decrypted status is lower-cased before the compare
                        // with "success".
                        if (ecy.Decrypt((string)json["status"]).ToLower() == "success")
                        {
                            // The same "ownername" value fills both OwnerName and ProposerName.
                            PraposalDetailInfoList.OwnerName = new PCVCClientApp.Class.Encry().Decrypt((string)json["ownername"]);
                            PraposalDetailInfoList.ProposerName = new PCVCClientApp.Class.Encry().Decrypt((string)json["ownername"]);
                            PraposalDetailInfoList.EmailID = new PCVCClientApp.Class.Encry().Decrypt((string)json["emailid"]);
                            PraposalDetailInfoList.Mobileno = new PCVCClientApp.Class.Encry().Decrypt((string)json["mobileno"]);
                            // Income and occupation are optional in the response, so their keys
                            // are looked up before they are read; every other field read here is
                            // required, and a missing one makes the cast or decrypt throw, ending
                            // in the outer catch with no data saved.
                            if (((JsonObject)json).ContainsKey("custannuincome") && json["custannuincome"] != null)
                            {
                                PraposalDetailInfoList.proposerIncome = new PCVCClientApp.Class.Encry().Decrypt((string)json["custannuincome"]);
                            }
                            if (((JsonObject)json).ContainsKey("prop_occupation") && json["prop_occupation"] != null)
                            {
                                PraposalDetailInfoList.occupation = new PCVCClientApp.Class.Encry().Decrypt((string)json["prop_occupation"]);
                            }
                            PraposalDetailInfoList.PlanName = new PCVCClientApp.Class.Encry().Decrypt((string)json["planname"]);
                            PraposalDetailInfoList.PlanType = new PCVCClientApp.Class.Encry().Decrypt((string)json["plantype"]);
                            PraposalDetailInfoList.PremiumAmt = new PCVCClientApp.Class.Encry().Decrypt((string)json["premiumamt"]);
                            PraposalDetailInfoList.Frequency = new PCVCClientApp.Class.Encry().Decrypt((string)json["frequency"]);
                            PraposalDetailInfoList.PolicyTerm = new PCVCClientApp.Class.Encry().Decrypt((string)json["policyterm"]);
                            PraposalDetailInfoList.PremiumPayTerm = new PCVCClientApp.Class.Encry().Decrypt((string)json["premiumpayterm"]);
                            PraposalDetailInfoList.SumAssured = new PCVCClientApp.Class.Encry().Decrypt((string)json["sumassured"]);
                            PraposalDetailInfoList.Maturity4 = new PCVCClientApp.Class.Encry().Decrypt((string)json["maturity4"]);
                            PraposalDetailInfoList.Maturity8 = new PCVCClientApp.Class.Encry().Decrypt((string)json["maturity8"]);
                            PraposalDetailInfoList.MaturityULIP = new PCVCClientApp.Class.Encry().Decrypt((string)json["maturityulip"]);
                            PraposalDetailInfoList.DeathBenifit = new PCVCClientApp.Class.Encry().Decrypt((string)json["deathbenifit"]);
                            PraposalDetailInfoList.isjointli = new PCVCClientApp.Class.Encry().Decrypt((string)json["isjointli"]);

                            // The decrypted insured date of birth is cut at the first space before
                            // the date parts are read.
                            string insdob = new PCVCClientApp.Class.Encry().Decrypt((string)json["insureddob"]).Split(' ')[0];
                            //"25/03/1990 00:00:00": the time part is dropped before the split
                            DateTime result1 = new DateTime(Int32.Parse(insdob.Split('/')[2]), Int32.Parse(insdob.Split('/')[1]), Int32.Parse(insdob.Split('/')[0]));
                            // The parts are read as day/month/year and rewritten as year-month-day
                            // without zero padding: "25/03/1990" becomes a DateTime of 25 March
                            // 1990 and then "1990-3-25". A day or month out of range makes the
                            // DateTime constructor throw, which ends in the outer catch.
                            string InsuredDOB1 = result1.Year.ToString() + "-" + result1.Month.ToString() + "-" + result1.Day.ToString();
                            PraposalDetailInfoList.insureddob = InsuredDOB1.Trim();
                            // Split() with no arguments splits on any whitespace, which gives the
                            // same first part as the space split above.
                            string ownerdob = new PCVCClientApp.Class.Encry().Decrypt((string)json["ownerdob"]).Split()[0];
                            DateTime resultownerdob = new DateTime(Int32.Parse(ownerdob.Split('/')[2]), Int32.Parse(ownerdob.Split('/')[1]), Int32.Parse(ownerdob.Split('/')[0]));
                            string ownerDOB1 = resultownerdob.Year.ToString() + "-" + resultownerdob.Month.ToString() + "-" + resultownerdob.Day.ToString();
                            PraposalDetailInfoList.ownerdob = ownerDOB1.Trim();
                            PraposalDetailInfoList.AnnuityOpt = new PCVCClientApp.Class.Encry().Decrypt((string)json["annuityopt"]);
                            PraposalDetailInfoList.AnnuityAmt = new PCVCClientApp.Class.Encry().Decrypt((string)json["annuityamt"]);
                            PraposalDetailInfoList.BrokerName = new PCVCClientApp.Class.Encry().Decrypt((string)json["brokername"]);
                            PraposalDetailInfoList.BankName = new PCVCClientApp.Class.Encry().Decrypt((string)json["bankname"]);
                            // ProductID and, below, ChanID are converted with Convert.ToInt32;
                            // text that is not a number throws FormatException and ends in the
                            // outer catch with nothing saved.
                            PraposalDetailInfoList.ProductID = Convert.ToInt32(new PCVCClientApp.Class.Encry().Decrypt((string)json["productid"]));
                            PraposalDetailInfoList.FrequencyMode = new PCVCClientApp.Class.Encry().Decrypt((string)json["frequencymode"]);
                            PraposalDetailInfoList.SingleFrequency = new PCVCClientApp.Class.Encry().Decrypt((string)json["singleFrequency"]);
                            PraposalDetailInfoList.AllowUsageLogs = new PCVCClientApp.Class.Encry().Decrypt((string)json["allowusagelogs"]);
                            PraposalDetailInfoList.AgentCode = new PCVCClientApp.Class.Encry().Decrypt((string)json["agentcode"]);
                            PraposalDetailInfoList.AgentName = new PCVCClientApp.Class.Encry().Decrypt((string)json["agentname"]);
                            PraposalDetailInfoList.ChanID = Convert.ToInt32(new PCVCClientApp.Class.Encry().Decrypt((string)json["chanelid"]));
                            PraposalDetailInfoList.address = new PCVCClientApp.Class.Encry().Decrypt((string)json["address"]);
                            PraposalDetailInfoList.city = new PCVCClientApp.Class.Encry().Decrypt((string)json["city"]);
                            PraposalDetailInfoList.alternatenumber = new PCVCClientApp.Class.Encry().Decrypt((string)json["alternatenumber"]);
                            PraposalDetailInfoList.pincode = new PCVCClientApp.Class.Encry().Decrypt((string)json["pincode"]);
                            PraposalDetailInfoList.State = new PCVCClientApp.Class.Encry().Decrypt((string)json["state"]);
                            PraposalDetailInfoList.nomineename = new PCVCClientApp.Class.Encry().Decrypt((string)json["nomineename"]);
                            PraposalDetailInfoList.purpsofinsure = new PCVCClientApp.Class.Encry().Decrypt((string)json["purpsofinsure"]);
                            PraposalDetailInfoList.mode = new PCVCClientApp.Class.Encry().Decrypt((string)json["mode"]);

                            PraposalDetailInfoList.InsuredName = new PCVCClientApp.Class.Encry().Decrypt((string)json["insuredname"]);
                            // IsCompl 0 stores the details as not yet completed.
                            PraposalDetailInfoList.IsCompl = 0;

                            // refno sits under a nested generalInfo object in the reply rather
                            // than at the top level.
                            PraposalDetailInfoList.refno = new PCVCClientApp.Class.Encry().Decrypt((string)json["generalInfo"]["refno"]);
                            // AgentDetail keeps the typed number, and PolicyHolder joins owner
                            // name and number with a dash, so owner "X" and number "A123" give
                            // "X-A123".
                            PraposalDetailInfoList.AgentDetail = txtSearch.Text.ToUpper().Trim();
                            PraposalDetailInfoList.PolicyHolder = (PraposalDetailInfoList.OwnerName + "-" + PraposalDetailInfoList.ApplicationNumber);
                            return PCVCUIService.SavePropDataMaster(PraposalDetailInfoList);
                        }
                        else
                        {
                            try
                            {
                                // On a rejected request refno is read without decrypting. If
                                // generalInfo is missing the indexer throws and the catch sets a
                                // generic msg, which the next line overwrites with the server
                                // message.
                                if (json["generalInfo"] != null)
                                {
                                    PraposalDetailInfoList.refno = (string)json["generalInfo"]["refno"];
                                }
                            }
                            catch (Exception ex)
                            {
                                msg = "Unable to process your request. Please try again";
                                Activity.RunOnUiThread(() =>
                                {
                                    btnDownload.Enabled = true;
                                });
                            }
                            // A reply without a "message" key makes this line throw, so the outer
                            // catch's generic text is what the user sees.
                            msg = new PCVCClientApp.Class.Encry().Decrypt((string)json["message"]);
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Without a connection nothing is requested and msg carries the reason back to
                    // BtnDownload_Click.
                    msg = "Please check the internet connection on your device";
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = "Unable to process your request. Please try again";
                Activity.RunOnUiThread(() =>
                {
                    btnDownload.Enabled = true;
                });
                return false;
            }
        }
        /// <summary>
        /// Downloads a combo's details: a header from comboDetails and one Appldetail for each
        /// element of its appldetails array, all decrypted. The list is also serialized to JSON,
        /// and both are stored with SaveComboPropData, whose result is returned. Failures set msg
        /// the same way as in GetPraposalResult.
        /// </summary>
        public bool GetComboPraposalResult()
        {
            try
            {
                UserManagementInputInfo userManagementInputInfo = new UserManagementInputInfo();
                UserManagementResultInfo userManagementResultInfo = new UserManagementResultInfo();
                PraposalDetailResultInfoComboPlan comboPraposalDetailInfoList = new PraposalDetailResultInfoComboPlan();
                IPCVCUIService PCVCUIService = null;
                System.Json.JsonValue json = null;
                bool downloadAllFlag = true;
                int downloadAttemptCnt = 0;
                bool downloadSuccessFlag = true;
                if (CommonFunctions.isNetworkConnected(this.Activity))
                {
                    PCVCUIService = PCVCCLientAppBridgeFactory.GetUserManagementUIService(CommonFunctions.GetPCLConnection(this.Activity));

                    string inputParam = string.Empty;
                    String cmsurl = (CommonFunctions.GetBASEURL()) + "/getcombodetails?";

                    PCVCClientApp.Class.Encry ecy = new PCVCClientApp.Class.Encry();
                    String version = Activity.PackageManager.GetPackageInfo(Activity.PackageName, 0).VersionName;
                    // mobile and birthdate are sent empty; comboid, agentcode, LoginID and
                    // isoffline ("1") each go through Encrypt and URL encoding.
                    inputParam = "comboid=" + Java.Net.URLEncoder.Encode(ecy.Encrypt(txtSearch.Text.ToUpper().Trim()), "utf-8") + "&mobile=" + "&birthdate=" + "&agentcode=" + Java.Net.URLEncoder.Encode(ecy.Encrypt(CommonVariables.LoginID), "utf-8") +
                             "&LoginID=" + Java.Net.URLEncoder.Encode(ecy.Encrypt(CommonVariables.LoginID)) + "&isoffline=" + Java.Net.URLEncoder.Encode(ecy.Encrypt("1"));
                    cmsurl = cmsurl + inputParam;
                    for (int i = 1; i <= 10; i++)
                    {
                        try
                        {
                            downloadAttemptCnt = i;
                            json = CommonFunctions.FetchUpdateDispositionList(cmsurl);
                            downloadSuccessFlag = true;
                            break;
                        }
                        catch
                        {
                            downloadSuccessFlag = false;
                            continue;
                        }
                    }
                    if (downloadAllFlag)
                    {
                        downloadAllFlag = downloadSuccessFlag;
                    }
                    try
                    {
                        System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory
                            + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads
                            + Java.IO.File.Separator + "Insta_Log.txt",
                            "Method:getcombodetails Flag: " + downloadSuccessFlag.ToString() + " Attempts: " + downloadAttemptCnt.ToString()
                            + System.Environment.NewLine);
                    }
                    catch
                    {
                    }

                    if (json != null)
                    {
                        if (ecy.Decrypt((string)json["status"]).ToLower() == "success")
                        {
                            // The comboid from the reply is stored both in the object and in
                            // CommonVariables.comboappno, which getPraposal reads afterwards as
                            // the local key; it is set before the other fields, so a later
                            // exception leaves it filled even though the method returns false.
                            CommonVariables.comboappno = comboPraposalDetailInfoList.comboid = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["comboid"]);
                            comboPraposalDetailInfoList.comboname = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["comboname"]);
                            comboPraposalDetailInfoList.combotype = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["combotype"]);
                            comboPraposalDetailInfoList.comboprodid = Convert.ToInt32(new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["comboprodid"]));
                            comboPraposalDetailInfoList.city = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["city"]);
                            comboPraposalDetailInfoList.state = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["state"]);
                            comboPraposalDetailInfoList.pincode = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["pincode"]);
                            comboPraposalDetailInfoList.address = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["address"]);
                            comboPraposalDetailInfoList.emailid = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["emailid"]);
                            comboPraposalDetailInfoList.mobileno = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["mobileno"]);
                            // Unlike the single path, income and occupation are read without a key
                            // check, so a reply lacking either one throws and ends in the outer
                            // catch.
                            comboPraposalDetailInfoList.proposerIncome = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["custannuincome"]);
                            comboPraposalDetailInfoList.occupation = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["prop_occupation"]);
                            comboPraposalDetailInfoList.proposername = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["proposername"]);
                            comboPraposalDetailInfoList.allowusagelogs = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["allowusagelogs"]);                            
                            comboPraposalDetailInfoList.agentcode = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["agentcode"]);
                            comboPraposalDetailInfoList.agentname = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["agentname"]);
                            // chanelid stays a string here, while the single path converts its
                            // channel id to an int.
                            comboPraposalDetailInfoList.chanelid = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["chanelid"]);
                            comboPraposalDetailInfoList.alternatenumber = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["alternatenumber"]);
                            comboPraposalDetailInfoList.mode = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["mode"]);
                            comboPraposalDetailInfoList.commuaddr = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["commuaddr"]);
                            comboPraposalDetailInfoList.brokername = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["brokername"]);
                            comboPraposalDetailInfoList.bankname = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["bankname"]);
                            comboPraposalDetailInfoList.version = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["version"]);
                            comboPraposalDetailInfoList.apptype = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["apptype"]);
                            comboPraposalDetailInfoList.ridername = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["ridername"]);
                            comboPraposalDetailInfoList.isCompl = 0;

                            comboPraposalDetailInfoList.isjointli = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["isjointli"]);

                            // In combo replies refno sits under comboDetails.generalInfo, one
                            // level deeper than in single replies.
                            comboPraposalDetailInfoList.refno = new PCVCClientApp.Class.Encry().Decrypt((string)json["comboDetails"]["generalInfo"]["refno"]);
                            JsonValue jsonArray = json["comboDetails"]["appldetails"];
                            comboPraposalDetailInfoList.appldetails = new List<Bralerio.AppServices.Info.Appldetail>();

                            // Each plan entry is decrypted field by field; an empty appldetails
                            // array gives an empty list, which is still serialized and saved.
                            foreach (JsonValue value in jsonArray)
                            {
                                Appldetail applDetailInfo = new Appldetail();
                                applDetailInfo.planname = new PCVCClientApp.Class.Encry().Decrypt((string)value["planname"]);
                                applDetailInfo.plantype = new PCVCClientApp.Class.Encry().Decrypt((string)value["plantype"]);
                                applDetailInfo.premiumamt = new PCVCClientApp.Class.Encry().Decrypt((string)value["premiumamt"]);
                                applDetailInfo.frequency = new PCVCClientApp.Class.Encry().Decrypt((string)value["frequency"]);
                                applDetailInfo.policyterm = new PCVCClientApp.Class.Encry().Decrypt((string)value["policyterm"]);
                                applDetailInfo.premiumpayterm = new PCVCClientApp.Class.Encry().Decrypt((string)value["premiumpayterm"]);
                                applDetailInfo.sumassured = new PCVCClientApp.Class.Encry().Decrypt((string)value["sumassured"]);
                                applDetailInfo.maturity4 = new PCVCClientApp.Class.Encry().Decrypt((string)value["maturity4"]);
                                applDetailInfo.maturity8 = new PCVCClientApp.Class.Encry().Decrypt((string)value["maturity8"]);
                                applDetailInfo.maturityulip = new PCVCClientApp.Class.Encry().Decrypt((string)value["maturityulip"]);
                                applDetailInfo.deathbenifit = new PCVCClientApp.Class.Encry().Decrypt((string)value["deathbenifit"]);
                                applDetailInfo.annuityopt = new PCVCClientApp.Class.Encry().Decrypt((string)value["annuityopt"]);
                                applDetailInfo.annuityamt = new PCVCClientApp.Class.Encry().Decrypt((string)value["annuityamt"]);
                                applDetailInfo.annuityfreq = new PCVCClientApp.Class.Encry().Decrypt((string)value["annuityfreq"]);
                                applDetailInfo.frequencymode = new PCVCClientApp.Class.Encry().Decrypt((string)value["frequencymode"]);
                                applDetailInfo.singlefrequency = new PCVCClientApp.Class.Encry().Decrypt((string)value["singlefrequency"]);
                                applDetailInfo.applicationNumber = new PCVCClientApp.Class.Encry().Decrypt((string)value["appnum"]);
                                applDetailInfo.policyowner = new PCVCClientApp.Class.Encry().Decrypt((string)value["policyowner"]);
                                applDetailInfo.lifeinsured = new PCVCClientApp.Class.Encry().Decrypt((string)value["lifeinsured"]);

                                // Same date handling as the single path: "25/03/1990 00:00:00"
                                // becomes "1990-3-25", and a bad date throws into the outer catch.
                                string insdob = new PCVCClientApp.Class.Encry().Decrypt((string)value["insureddob"]).Split()[0];
                                DateTime result1 = new DateTime(Int32.Parse(insdob.Split('/')[2]), Int32.Parse(insdob.Split('/')[1]), Int32.Parse(insdob.Split('/')[0]));
                                string InsuredDOB1 = result1.Year.ToString() + "-" + result1.Month.ToString() + "-" + result1.Day.ToString();
                                applDetailInfo.insureddob = InsuredDOB1.Trim();
                                string ownerdob = new PCVCClientApp.Class.Encry().Decrypt((string)value["ownerdob"]).Split()[0];
                                DateTime resultownerdob = new DateTime(Int32.Parse(ownerdob.Split('/')[2]), Int32.Parse(ownerdob.Split('/')[1]), Int32.Parse(ownerdob.Split('/')[0]));
                                string ownerDOB1 = resultownerdob.Year.ToString() + "-" + resultownerdob.Month.ToString() + "-" + resultownerdob.Day.ToString();
                                applDetailInfo.ownerdob = ownerDOB1.Trim();
                                applDetailInfo.nomineename = new PCVCClientApp.Class.Encry().Decrypt((string)value["nomineename"]);
                                applDetailInfo.nomineeowner = new PCVCClientApp.Class.Encry().Decrypt((string)value["nomineeowner"]);
                                applDetailInfo.purpsofinsure = new PCVCClientApp.Class.Encry().Decrypt((string)value["purpsofinsure"]);

                                comboPraposalDetailInfoList.appldetails.Add(applDetailInfo);
                            }
                            // Json.NET serializes the plan list so it can be stored as text
                            // together with the combo header.
                            String itemJson = JsonConvert.SerializeObject(comboPraposalDetailInfoList.appldetails);
                            return PCVCUIService.SaveComboPropData(comboPraposalDetailInfoList, itemJson);
                        }
                        else
                        {
                            try
                            {
                                // Same rejection handling as GetPraposalResult: a missing
                                // generalInfo only sets a generic msg, which the server message
                                // then replaces.
                                if (json["generalInfo"] != null)
                                {
                                    comboPraposalDetailInfoList.refno = (string)json["generalInfo"]["refno"];
                                }
                            }
                            catch (Exception ex)
                            {
                                msg = "Unable to process your request. Please try again";
                                Activity.RunOnUiThread(() =>
                                {
                                    btnDownload.Enabled = true;
                                });
                            }
                            msg = new PCVCClientApp.Class.Encry().Decrypt((string)json["message"]);
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    msg = "Please check the internet connection on your device";
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = "Unable to process your request. Please try again";
                Activity.RunOnUiThread(() =>
                {
                    btnDownload.Enabled = true;
                });
                return false;
            }
        }
        /// <summary>
        /// Replaces CommonVariables.incompleteList with a new list of the logged-in user's
        /// downloaded rows, newest Downloadedon first, and turns null fields into defaults. Java
        /// exceptions are caught by the inner catch and all others by the outer one, so a failure
        /// leaves the list empty or partly filled.
        /// </summary>
        public void FillIncompleteList()
        {
            try
            {
                IncompletePCVCOutPutInfo incompletePCVC_lstInfo = new IncompletePCVCOutPutInfo();
                // The shared list is replaced before the read, so after a failure screens see an
                // empty or partial list, not the previous one.
                CommonVariables.incompleteList = new List<IncompletePSCAdapterList>();
                IncompletePSCAdapterList incompleteListModel = null;
                try
                {
                    // Reads every stored row through the UI service; a null IncompletePCVCList
                    // would throw here and end in the outer catch.
                    incompletePCVC_lstInfo = PCVCCLientAppBridgeFactory.GetUserManagementUIService(CommonFunctions.GetPCLConnection(this.Activity)).FillIncompleteList();
                    if (incompletePCVC_lstInfo.IncompletePCVCList.Count > 0)
                    {
                        // Keeps only rows whose UserCode equals the logged-in user's and whose
                        // IsDownloaded is "Y"; the same Downloadedon text ordering as in
                        // OnCreateView applies.
                        foreach (IncompleteListInfo dataInfo in incompletePCVC_lstInfo.IncompletePCVCList.Where(x => x.UserCode == CommonVariables.userManagementResultInfo.UserCode && x.IsDownloaded == "Y").OrderByDescending(x => x.Downloadedon).ToList())
                        {
                            incompleteListModel = new IncompletePSCAdapterList();
                            // Null fields are copied as "" so the adapter and later string
                            // compares never meet null, except IsDownloaded, which defaults to
                            // "1", and IsComplete, which defaults to "N".
                            if (dataInfo.UserCode != null)
                            {
                                incompleteListModel.UserCode = dataInfo.UserCode;
                            }
                            else
                            {
                                incompleteListModel.UserCode = "";
                            }
                            if (dataInfo.ApplNumb != null)
                            {
                                incompleteListModel.ApplNumb = dataInfo.ApplNumb;
                            }
                            else
                            {
                                incompleteListModel.ApplNumb = "";
                            }
                            if (dataInfo.IsSync != null)
                            {
                                incompleteListModel.IsSync = dataInfo.IsSync;
                            }
                            else
                            {
                                incompleteListModel.IsSync = "";
                            }
                            if (dataInfo.Syncedon != null)
                            {
                                incompleteListModel.Syncedon = dataInfo.Syncedon;
                            }
                            else
                            {
                                incompleteListModel.Syncedon = "";
                            }
                            if (dataInfo.DispositionData != null)
                            {
                                incompleteListModel.DispositionData = dataInfo.DispositionData;
                            }
                            else
                            {
                                incompleteListModel.DispositionData = "";
                            }
                            if (dataInfo.LANG != null)                            
                            {
                            incompleteListModel.LANG = dataInfo.LANG;
                            }
                            else
                            {
                                incompleteListModel.LANG = "";
                            }
                            if (dataInfo.Combo != null)
                            {
                                incompleteListModel.Combo = dataInfo.Combo;
                            }
                            else
                            {
                                incompleteListModel.Combo = "";
                            }
                            if (dataInfo.IsDownloaded != null)
                            {
                                incompleteListModel.IsDownloaded = dataInfo.IsDownloaded;
                            }
                            else
                            {
                                incompleteListModel.IsDownloaded = "1";
                            }
                            if (dataInfo.Downloadedon != null)
                            {
                                incompleteListModel.Downloadedon = dataInfo.Downloadedon;
                            }
                            else
                            {
                                incompleteListModel.Downloadedon = "";
                            }
                            if (dataInfo.IsComplete != null)
                            {
                                incompleteListModel.IsComplete = dataInfo.IsComplete;
                            }
                            else
                            {
                                // A null IsComplete is shown as "N", so such a row counts as not
                                // complete.
                                incompleteListModel.IsComplete = "N";
                            }
                            if (dataInfo.Completedon != null)
                            {
                                incompleteListModel.Completedon = dataInfo.Completedon;
                            }
                            else
                            {
                                incompleteListModel.Completedon = "";
                            }
                            CommonVariables.incompleteList.Add(incompleteListModel);
                        }
                    }
                }
                catch (Java.Lang.Exception jex)
                {
                    jex.Message.ToString();
                }
            }
            catch (Exception e3)
            {
            }
        }

        /// <summary>
        /// Maps a language name to a code string by exact, case-sensitive match. Spelling and case
        /// pick different codes: "Gujrati" gives "4" and "GUJARATI" gives "3". Any other value,
        /// such as "hindi" in lower case or null, falls through to "1", the same as English.
        /// </summary>
        public string checkLang(string LANG)
        {
            string Lang = "";
            if (LANG == "English")
            {
                Lang = "1";
            }
            else if (LANG == "Hindi")
            {
                Lang = "2";
            }
            else if (LANG == "Gujrati")
            {
                Lang = "4";
            }
            else if (LANG == "Malayalam")
            {
                Lang = "5";
            }
            else if (LANG == "Kannada")
            {
                Lang = "6";
            }
            else if (LANG == "Tamil")
            {
                Lang = "7";
            }
            else if (LANG == "Telugu")
            {
                Lang = "8";
            }
            else if (LANG == "Bengali")
            {
                Lang = "9";
            }
            else if (LANG == "GUJARATI")
            {
                Lang = "3";
            }
            else
            {
                Lang = "1";
            }
            return Lang;
        }

        /// <summary>
        /// Uploads the stored disposition for one application number and, when the server accepts
        /// it, saves the row as synced. It is async void, so callers cannot await it; the code up
        /// to the first await runs on the caller's thread, and ProgressDialog.Show is called
        /// directly, so it has to start on the UI thread.
        /// </summary>
        public async void SyncData(Android.App.Activity ctx, string appno)
        {
            Android.App.Activity act = ctx;
            // The dialog belongs to ctx, and every outcome below dismisses it before showing its
            // alert.
            Android.App.ProgressDialog progress = Android.App.ProgressDialog.Show(act, "",
                                    "Updating Disposition it may take few minutes depending on network...", true);
            System.Json.JsonValue json = null;
            try
            {
                if (CommonFunctions.isNetworkConnected(ctx))
                {
                    // Records that an upload started before any data is read or sent.
                    CommonFunctions.UploadUsageLog(ctx, PCVCLogEnum.D2CIAA_UploadInsta_Started, "");
                    String message = "";
                    bool downloadAllFlag = true;
                    int downloadAttemptCnt = 0;
                    bool downloadSuccessFlag = true;
                    // Needs incompleteList to be filled by FillIncompleteList; an appno not in it
                    // gives null here, and item.Combo then throws into the catch at the end.
                    var item = CommonVariables.incompleteList.Where(p => p.ApplNumb == appno).FirstOrDefault();
                    // Combo "1" rows hold ComboUploadResultInfo JSON in DispositionData; any other
                    // value is read as a single UploadResultInfo.
                    if (item.Combo == "1")
                    {
                        ComboUploadResultInfo combo = JsonConvert.DeserializeObject<ComboUploadResultInfo>(item.DispositionData);
                        // Before sending, devicetype is set to "T" and endtimedev to the time from
                        // getServerDateTime, with dashes changed to slashes, so "yyyy-MM-dd"
                        // becomes "yyyy/MM/dd".
                        combo.uploadResultInfo.devicetype = "T"; // For D2C Tablet
                        combo.uploadResultInfo.endtimedev = CommonFunctions.getServerDateTime();
                        if (combo.uploadResultInfo.endtimedev.Contains("-"))
                        {
                            combo.uploadResultInfo.endtimedev = combo.uploadResultInfo.endtimedev.Replace("-", "/");
                        }
                        // The payload is serialized again so both the POST body and the row saved
                        // after success carry the new devicetype and end time.
                        item.DispositionData = JsonConvert.SerializeObject(combo);
                        for (int i = 1; i <= 10; i++)
                        {
                            try
                            {
                                downloadAttemptCnt = i;
                                // Same ten-attempt pattern as the downloads, posting
                                // DispositionData as the body to the combo upload endpoint.
                                json = await CommonFunctions.POST(CommonFunctions.GetBASEURL() + "/uploaddocumentcombo?ImageObjectCombo=", item.DispositionData);
                                downloadSuccessFlag = true;
                                break;
                            }
                            catch
                            {
                                downloadSuccessFlag = false;
                                continue;
                            }
                        }
                        if (downloadAllFlag)
                        {
                            downloadAllFlag = downloadSuccessFlag;
                        }
                        try
                        {
                            System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory
                                + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads
                                + Java.IO.File.Separator + "Insta_Log.txt",
                                "Method:uploaddocument Flag: " + downloadSuccessFlag.ToString() + " Attempts: " + downloadAttemptCnt.ToString()
                                + System.Environment.NewLine);
                        }
                        catch
                        {
                        }
                        
                    }
                    else
                    {
                        // Single path, matching the combo one: adjust devicetype and end time,
                        // serialize again, then post up to ten times to the single upload
                        // endpoint.
                        UploadResultInfo single = JsonConvert.DeserializeObject<UploadResultInfo>(item.DispositionData);
                        single.devicetype = "T"; // For D2C Tablet
                        single.endtimedev = CommonFunctions.getServerDateTime();
                        if (single.endtimedev.Contains("-"))
                        {
                            single.endtimedev = single.endtimedev.Replace("-", "/");
                        }
                        item.DispositionData = JsonConvert.SerializeObject(single);
                        for (int i = 1; i <= 10; i++)
                        {
                            try
                            {
                                downloadAttemptCnt = i;
                                json = await CommonFunctions.POST(CommonFunctions.GetBASEURL() + "/uploaddocument?ImageObject=", item.DispositionData);
                                downloadSuccessFlag = true;
                                break;
                            }
                            catch
                            {
                                downloadSuccessFlag = false;
                                continue;
                            }
                        }
                        if (downloadAllFlag)
                        {
                            downloadAllFlag = downloadSuccessFlag;
                        }
                        try
                        {
                            System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory
                                + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads
                                + Java.IO.File.Separator + "Insta_Log.txt",
                                "Method:uploaddocument Flag: " + downloadSuccessFlag.ToString() + " Attempts: " + downloadAttemptCnt.ToString()
                                + System.Environment.NewLine);
                        }
                        catch
                        {
                        }

                    }

                    // json is null only when all ten POST attempts threw; the user then gets a
                    // generic failure and the row stays unsynced.
                    if (json != null)
                    {
                        // Here status and message are read as plain strings, without Decrypt, and
                        // status must equal "success" exactly, with no lower-casing.
                        string status = (string)json["status"];
                        message = (string)json["message"];
                        if (status == "success")
                        {
                            // The new row copies every field of the list item but sets IsSync "Y"
                            // and Syncedon to now, and saves the updated DispositionData.
                            List<OfflineDispositionListInfo> sync_data = new List<OfflineDispositionListInfo>();
                            OfflineDispositionListInfo objdata = new OfflineDispositionListInfo();
                            objdata.ApplNumb = item.ApplNumb;
                            objdata.UserCode = item.UserCode;
                            objdata.IsSync = "Y";
                            objdata.Syncedon = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            objdata.DispositionData = item.DispositionData;
                            objdata.LANG = item.LANG;
                            objdata.Combo = item.Combo;
                            objdata.IsDownloaded = item.IsDownloaded;
                            objdata.Downloadedon = item.Downloadedon;
                            objdata.IsComplete = item.IsComplete;
                            objdata.Completedon = item.Completedon;
                            sync_data.Add(objdata);
                            // If the local save fails the upload has still gone through, but the
                            // user sees a save failure and the list is not reloaded.
                            if (CommonFunctions.SaveDisposition(act, sync_data))
                            {
                                act.RunOnUiThread(() =>
                                {
                                    if (progress != null) { progress.Dismiss(); }
                                    Android.App.AlertDialog alert = new Android.App.AlertDialog.Builder(act).Create();
                                    alert.SetTitle("Uploaded successfully");
                                    // The success dialog shows the server message read above.
                                    alert.SetMessage(message);
                                    // The list reloads only when "ok" is tapped;
                                    // SetCancelable(false) means the dialog cannot be closed any
                                    // other way.
                                    alert.SetButton("ok", (s, ev) =>
                                    {
                                        var transaction2 = act.FragmentManager.BeginTransaction();
                                        DispositionListAct detailFrag = new DispositionListAct { Arguments = new Bundle() };
                                        transaction2.Replace(Resource.Id.fl_maincontent, detailFrag);
                                        transaction2.Commit();
                                    });
                                    alert.SetCancelable(false);
                                    alert.Show();
                                });
                            }
                            else
                            {
                                act.RunOnUiThread(() =>
                                {
                                    if (progress != null) { progress.Dismiss(); }
                                    CommonFunctions.ShowAlert(act, "Disposition fail", "failed to save Please check again later.");
                                });
                            }
                        }
                        else
                        {
                            act.RunOnUiThread(() =>
                            {
                                if (progress != null) { progress.Dismiss(); }
                                // A non-success reply shows the server's message when it has one,
                                // otherwise a generic retry text.
                                if (message != "")
                                {
                                    CommonFunctions.ShowAlert(act, "Disposition fail", message);
                                }
                                else
                                {
                                    CommonFunctions.ShowAlert(act, "Disposition fail", "Please check again later.");
                                }
                            });
                        }
                    }
                    else
                    {
                        act.RunOnUiThread(() =>
                        {
                            if (progress != null) { progress.Dismiss(); }
                            CommonFunctions.ShowAlert(act, "Disposition fail", "Please check again later.");
                        });
                    }
                }
                else
                {
                    act.RunOnUiThread(() =>
                    {
                        if (progress != null) { progress.Dismiss(); }
                        CommonFunctions.ShowAlert(act, "Dashboard", "No active connection available");
                    });
                }
            }

            catch (Exception e)
            {
                // The catch dismisses and alerts directly, not through RunOnUiThread, and appends
                // the exception's Message to the fixed text with no separator.
                if (progress != null) { progress.Dismiss(); }
                CommonFunctions.ShowAlert(act, "Disposition fail", "Please check again later."+ e.Message.ToString() );
            }
        }
    }
}
