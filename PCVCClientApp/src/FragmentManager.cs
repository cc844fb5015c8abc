/*
 * Hosts the app's main portrait screen. It swaps fragments into one content container, keeps the
 * screen awake, records location fixes and ends the session after thirty minutes. OnCreate builds
 * the header, popup menu, first fragment and a one-second countdown; both the countdown and the
 * touch-based idle check in Logout lead to a login screen or back to the parent app. Lifecycle
 * methods share state with other screens through the static CommonVariables: the media player, its
 * play/pause flag, the menu button and the current coordinates. Location updates start only after
 * OnStart connects the Play Services client and OnConnected runs.
 */
using System;
using System.Threading;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Graphics;
using Android.Locations;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using Bralerio.AppServices.Info;

namespace PCVCClientApp
{
    /// <summary>
    /// Single-task launch with ClearTaskOnLaunch means a relaunch from the launcher returns to this
    /// root activity with anything above it cleared. Orientation is fixed to portrait, and the pan
    /// mode keeps the focused field visible without resizing the layout.
    /// </summary>
    [Activity(Label = "PIVC", Theme = "@style/MyTheme", Exported = false, WindowSoftInputMode = SoftInput.AdjustPan, AllowTaskReparenting = false, AlwaysRetainTaskState = false, ClearTaskOnLaunch = true, LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait)]
    public class FragmentManager : AndroidX.AppCompat.App.AppCompatActivity, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener, Android.Gms.Location.ILocationListener
    {
        /// <summary>
        /// Static, so the timestamp outlives any one instance of this activity. It holds the last
        /// pause, creation or accepted touch as DateTime.Now.ToString() text, which Logout parses
        /// back with Convert.ToDateTime.
        /// </summary>
        public static string pauseTime = string.Empty;
        /// <summary>
        /// Written by Logout on each touch check and compared with pauseTime only after both are
        /// converted back from text.
        /// </summary>
        public static string resumeTime = string.Empty;
        /// <summary>
        /// Raises Elapsed on a thread-pool thread, not the UI thread, which is why ShowDialogLogout
        /// posts its work through RunOnUiThread.
        /// </summary>
        public System.Timers.Timer _timer;
        /// <summary>
        /// Remaining seconds of the session countdown; OnCreate sets it to 1800 and OnTimedEvent
        /// lowers it by one per tick.
        /// </summary>
        public int _countSeconds;
        bool _isGooglePlayServicesInstalled;
        GoogleApiClient apiClient;
        LocationRequest locRequest;
        /// <summary>
        /// Set when the countdown reaches zero, whether or not the dialog could be shown at that
        /// moment.
        /// </summary>
        public bool isTimesUp = false;
        /// <summary>
        /// True between OnPause and the next OnResume; while it is true, reaching zero sets
        /// isTimesUp but does not open the logout dialog.
        /// </summary>
        public bool isBackground = false;
        /// <summary>
        /// Holds "true" or "false" text, chosen when the session-expired dialog is closed.
        /// </summary>
        string flag;
        /// <summary>
        /// Created in OnCreate, released in OnPause, and disposed on the logout paths and in
        /// OnDestroy.
        /// </summary>
        PowerManager.WakeLock wakeLock;
        AudioManager amanager;
        int max_volume;
        /// <summary>
        /// Set in OnCreate; OnTouchEvent declares its own local of the same name instead of using
        /// this field.
        /// </summary>
        InputMethodManager imm;


        /// <summary>
        /// Location updates are requested only once the client reports connected, at high-accuracy
        /// priority with a 1 s interval and a 0.5 s fastest interval.
        /// </summary>
        public void OnConnected(Bundle p0)
        {
            // When the callback arrives before the client counts as connected, nothing is
            // requested and only an info line is logged; no retry is scheduled here.
            if (apiClient.IsConnected)
            {
                locRequest.SetPriority(LocationRequest.PriorityHighAccuracy);
                locRequest.SetFastestInterval(500);
                locRequest.SetInterval(1000);
                Android.Util.Log.Debug("LocationRequest", "Request priority set to status code {0}, interval set to {1} ms",
                                 locRequest.Priority,
                                 locRequest.Interval);

                
                // Passing this registers the activity as the listener, so each fix arrives in
                // OnLocationChanged.
                LocationServices.FusedLocationApi.RequestLocationUpdates(apiClient, locRequest, this);
                return;

            }

            Android.Util.Log.Info("LocationClient", "Please wait for Client to connect");

        }

        /// <summary>
        /// Does nothing on disconnect; OnDestroy tears down the client.
        /// </summary>
        public void OnDisconnected()
        {
        }




        /// <summary>
        /// Connection failures are ignored, so no location updates start and
        /// CommonVariables.Geocordinate keeps its last value.
        /// </summary>
        public void OnConnectionFailed(Android.Gms.Common.ConnectionResult p0)
        {
        }




        /// <summary>
        /// A suspension is ignored here; updates resume only if the client connects again and
        /// OnConnected runs.
        /// </summary>
        public void OnConnectionSuspended(int cause)
        {
        }





        /// <summary>
        /// Builds the whole screen in one pass: wake lock, header views, volume, Play Services
        /// client, popup menu, first fragment, GPS prompt, crash hook and the 30-minute countdown.
        /// Each guarded block swallows its own exceptions so later setup still runs.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {

            // Stamping pauseTime at creation gives Logout a starting point for the idle check even
            // before the first OnPause.
            pauseTime = DateTime.Now.ToString();
            

            base.OnCreate(bundle);
            var pm = (PowerManager)this.GetSystemService(Context.PowerService);
            // A Full wake lock keeps the screen on while this activity is visible. It is acquired
            // again in OnStart and OnResume and released in OnPause. It is not reference-counted,
            // so the one Release in OnPause lets go of every Acquire before it.
            wakeLock = pm.NewWakeLock(WakeLockFlags.Full, "NotificationReceiver");
            wakeLock.SetReferenceCounted(false);
            wakeLock.Acquire();
            // The layout must be set before the FindViewById calls below, or those lookups find
            // nothing.
            SetContentView(Resource.Layout.mainfragment);
          
            Android.App.FragmentTransaction rtx ;  
            try
            {
                // A failure anywhere in this block, such as a missing font asset, is only logged
                // and leaves the later CommonVariables views unassigned.
                imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                Typeface font = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "pfhandbookprolight.otf");

                // Header views go into the static CommonVariables so fragments hosted here can
                // change the title and action bar without a reference to this activity.
                CommonVariables.txt_header_title = (TextView)FindViewById(Resource.Id.header_title);
                CommonVariables.txt_header_title.Typeface = font;

                CommonVariables.llactionbar = (LinearLayout)FindViewById(Resource.Id.actionbar);
               
                    CommonVariables.langhead = (TextView)FindViewById(Resource.Id.lang_text);
               
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Error("Fragment Manager", ex.Message.ToString());
            }
            // When appVolumeStatus is false, the alarm stream is raised to the ring stream's
            // maximum index; flag 0 sets the level without showing the system volume UI. OnResume
            // repeats this without checking the flag.
            if (!CommonVariables.appVolumeStatus)
            {
                amanager = (AudioManager)ApplicationContext.GetSystemService(Context.AudioService);
                max_volume = amanager.GetStreamMaxVolume(Stream.Ring);
                amanager.SetStreamVolume(Android.Media.Stream.Alarm, max_volume, 0);
            }

            // The client and request exist only when this returns true; otherwise apiClient stays
            // null and the Connect call in OnStart throws into its empty catch.
            _isGooglePlayServicesInstalled = IsGooglePlayServicesInstalled();

            if (_isGooglePlayServicesInstalled)
            {
                // The activity serves as context, connection callbacks and failure listener, so
                // OnConnected and OnConnectionFailed run on this instance.
                apiClient = new GoogleApiClient.Builder(this, this, this).AddApi(LocationServices.API).Build();
                locRequest = new LocationRequest();
            }
            else
            {
                Android.Util.Log.Error("OnCreate", "Google Play Services is not installed");
                Toast.MakeText(this, "Google Play Services is not installed", ToastLength.Long).Show();
            }

            try
            {
                CommonVariables.showmenu = FindViewById<ImageView>(Resource.Id.showpopup);
                // The menu is rebuilt on every tap, so it reflects whether English content is
                // downloaded at that moment: one menu resource when it is, another when it is not.
                // Selections go to menu_MenuItemClick, which dispatches on the item title.
                CommonVariables.showmenu.Click += (s, arg) =>
                {
                    PopupMenu menu = new Android.Widget.PopupMenu(this, CommonVariables.showmenu);

                    if (CommonFunctions.DownloadLangDate((int)CommonEnum.Language.English, this).IsDownloaded)
                    {
                        menu.Inflate(Resource.Menu.popupmenu);
                    }
                    else
                    {
                        menu.Inflate(Resource.Menu.popuoMenu_nodownload);
                    }

                    menu.MenuItemClick += menu_MenuItemClick;
                    menu.Show();
                };
            }
            catch (System.Exception)
            {

            }

            // Inside this class the name FragmentManager resolves to the inherited Activity
            // property, not to this class, because members are looked up before type names in the
            // enclosing namespace.
            rtx = FragmentManager.BeginTransaction();
            Bralerio.AppServices.Info.DownloadLangDate langDownload = CommonFunctions.DownloadLangDate((int)CommonEnum.Language.English, this);


            // The downloaded state is also copied to CommonVariables.IsAudioDownloaded for other
            // screens. The first screen is the policy search when content exists and the download
            // screen otherwise.
            if (langDownload.IsDownloaded)
            {

                CommonVariables.IsAudioDownloaded = true;
                rtx.Replace(Resource.Id.fl_maincontent, new Fr_PolicySearch(), "Fr_PolicySearch");
            }
          
            else
            {
                CommonVariables.IsAudioDownloaded = false;
          
                // menu_MenuItemClick later looks up the "RESTDemo" tag to tell that the download
                // screen is showing.
                rtx.Replace(Resource.Id.fl_maincontent, new RESTDemo(), "RESTDemo");
          
            }

     
            rtx.Commit();


            // With location off, the system location settings open on top of this screen; OnResume
            // checks again when the user comes back.
            if (!CommonFunctions.Checkgps(this))
            {
                Intent i = new Intent("android.settings.LOCATION_SOURCE_SETTINGS");
                this.StartActivity(i);

            }

            // Unhandled Java-side exceptions are handed to HandleAndroidException, which forwards
            // them to CrashLogger.
            AndroidEnvironment.UnhandledExceptionRaiser += HandleAndroidException;
            _timer = new System.Timers.Timer();
            _timer.Interval = 1000; // 1000 ==1 second
            // 1800 ticks of 1000 ms each give 30 minutes from creation; nothing in this class
            // resets the count on touches or lifecycle changes.
            _countSeconds = 1800;
            _timer.Elapsed += OnTimedEvent;
            _timer.Enabled = true;
        }

        /// <summary>
        /// Stores the latest fix as "latitude,longitude" text in CommonVariables.Geocordinate; for
        /// example, 12.97 and 77.59 become "12.97,77.59". A null fix, or one with either coordinate
        /// exactly 0, leaves the previous value in place.
        /// </summary>
        public void OnLocationChanged(Android.Locations.Location p0)
        {

            try
            {
                if (p0 != null)
                {
                    if (p0.Latitude != 0 && p0.Longitude != 0)
                    {
                        CommonVariables.Geocordinate = p0.Latitude + "," + p0.Longitude;
                    }

                }
            }
            catch (System.Exception)
            {
            }

        }

        /// <summary>
        /// The countdown starts at 1800 ticks of 1000 ms, which is 30 minutes. It fires the logout
        /// dialog when it reaches exactly zero. OnCreate attaches this handler to Elapsed and
        /// enables the timer.
        /// </summary>
        private void OnTimedEvent(object sender, System.Timers.ElapsedEventArgs e)
        {
            _countSeconds -= 1;

            Android.Util.Log.Error("Logout service call ", _countSeconds.ToString());

            // Only the tick that lands exactly on zero triggers logout, and the timer is stopped
            // there so ticking ends.
            if (_countSeconds == 0)
            {
                _timer.Stop();
                Android.Util.Log.Error("Logout service call ", "Timer stop");

                isTimesUp = true;

                // In the background the dialog is skipped at zero, and isTimesUp is the only
                // record that the time ran out.
                if (!isBackground)
                {
                    Android.Util.Log.Error("Logout service call ", "ShowDialogLogout()");
                    ShowDialogLogout();
                }
            }
        }







        /// <summary>
        /// Called from the timer thread. It ends the session at once, then shows a dialog whose
        /// Close button releases shared objects and hands control back to the parent app.
        /// </summary>
        private void ShowDialogLogout()
        {
            Android.Util.Log.Error("Logout service call ", "Logout dialog call");

            try
            {


                // Elapsed runs off the UI thread, so logging out, stopping the player and building
                // the dialog are all posted to the UI thread.
                RunOnUiThread(() =>
                {

                    // The logout call runs before the dialog appears, so the session has already
                    // ended whether or not the user presses Close.
                    CommonFunctions.LogOut(this);
                    // The player is stopped and disposed and the shared reference cleared, so
                    // other screens see no active player.
                    if (CommonVariables._player != null)
                    {
                        CommonVariables._player.Pause();
                        CommonVariables._player.Stop();
                        CommonVariables._player.Dispose();
                        CommonVariables._player = null;
                    }

                    AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                    // SetCancelable(false) means the dialog closes only through its Close button.
                    builder.SetTitle("Alert").SetMessage("Session Expired, Please log in again.")
                    .SetCancelable(false)
                    .SetPositiveButton("Close", delegate (object a, DialogClickEventArgs b)
                   {

                       RunOnUiThread(() =>
                       {
                           builder.Create().Dismiss();
                           CommonFunctions.DisposeObjects();
                           // The check repeats after DisposeObjects and clears any player
                           // reference still held at this point.
                           if (CommonVariables._player != null)
                           {
                               CommonVariables._player.Dispose();
                               CommonVariables._player = null;
                           }

                           // flag is "false" if any screen was disagreed with, and "true"
                           // otherwise.
                           if (CommonVariables.screensDisagreeList.Count > 0)
                           {
                               flag = "false";
                           }
                           else
                           {
                               flag = "true";
                           }

                           // GetLaunchIntentForPackage returns null when the parent app is not
                           // installed; then this activity only finishes.
                           var villageIntent = PackageManager.GetLaunchIntentForPackage(CommonVariables.ParentAppPackageName);
                           if (villageIntent != null)
                           {
                               Intent.MakeRestartActivityTask(villageIntent.Component);
                               // SetFlags replaces whatever flags the launch intent carried;
                               // ClearTask and NewTask are then added, so the parent app starts in
                               // a fresh task with its earlier activities cleared.
                               villageIntent.SetFlags(ActivityFlags.ClearTop);
                               villageIntent.AddFlags(ActivityFlags.ClearTask);
                               villageIntent.AddFlags(ActivityFlags.NewTask);
                               StartActivity(villageIntent);
                           }
                           // Finish runs whether or not the parent app was found.
                           Finish();
                       });

                   });

                    
                    builder.Create().Dismiss();
                    builder.Create().Show();

                });

            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Receives Java exceptions that reached the managed runtime unhandled; only their message
        /// and stack trace text are forwarded.
        /// </summary>
        private void HandleAndroidException(object sender, RaiseThrowableEventArgs e)
        {
            CrashLogger.getInstance().init(this, e.Exception.Message.ToString(), e.Exception.StackTrace.ToString());
        }



        /// <summary>
        /// Confirms exit, then releases the shared player and opens LoginActivity. When the session
        /// came from the agent app it leaves at once; otherwise it leaves only with a network
        /// connection, and with none the dialog closes after the player is released.
        /// </summary>
        void btnlogout_Click(object sender, EventArgs e)
        {
            try
            {
                AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                builder.SetTitle("Log Out").SetMessage("Are you sure you want to exit ?")
                .SetPositiveButton("Yes", delegate (object a, DialogClickEventArgs b)
                {
                    try
                    {
                        CommonVariables.CallFromOIBApp = false;

                        if (CommonVariables._player != null)
                        {
                            // Release frees the native player, and the shared reference is nulled
                            // so no other code calls into a released player.
                            CommonVariables._player.Release();
                            CommonVariables._player = null;
                        }


                        if (CommonVariables.isCallFromiAgent)
                        {
                            CommonFunctions.DisposeObjects();

                            Intent intent = new Intent(this, typeof(LoginActivity));
                            intent.SetAction(Intent.ActionSend);
                            intent.AddFlags(ActivityFlags.ClearTask);
                            intent.AddFlags(ActivityFlags.ClearTop);
                            StartActivity(intent);
                            wakeLock.Dispose();
                            Finish();
                        }
                        else
                        {

                            // With no network connection nothing past the player release runs.
                            if (CommonFunctions.isNetworkConnected(this))
                            {
                                try
                                {
                                    CommonFunctions.DisposeObjects();
                                    Intent intent = new Intent(this, typeof(LoginActivity));
                                    intent.SetAction(Intent.ActionSend);
                                    intent.AddFlags(ActivityFlags.ClearTask);
                                    intent.AddFlags(ActivityFlags.ClearTop);
                                    StartActivity(intent);
                                    wakeLock.Dispose();
                                    Finish();
                                    StartActivity(typeof(LoginActivity));
                                }
                                catch (Exception)
                                {
                                    // The catch path repeats the same navigation, so a failure
                                    // partway through still heads for the login screen.
                                    CommonFunctions.DisposeObjects();
                                    Intent intent = new Intent(this, typeof(LoginActivity));
                                    intent.SetAction(Intent.ActionSend);
                                    intent.AddFlags(ActivityFlags.ClearTask);
                                    intent.AddFlags(ActivityFlags.ClearTop);
                                    StartActivity(intent);
                                    wakeLock.Dispose();
                                    Finish();
                                    StartActivity(typeof(LoginActivity));
                                }
                            }
                        }

                    }
                    catch (System.Exception ex)
                    {
                        Android.Util.Log.Error("Log Out", ex.Message.ToString());
                    }

                })
                .SetNegativeButton("No", delegate (object a, DialogClickEventArgs b)
                {

                });
                // Not cancelable: Yes or No must be chosen.
                builder.SetCancelable(false);
                builder.Create().Show();

            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Ok hands back to the parent app when it is installed; GetLaunchIntentForPackage returns
        /// null otherwise, and only this activity finishes.
        /// </summary>
        public void shwoalert(string msg)
        {
            // Shows a caller-supplied message in a dialog with only the Ok button, which back or
            // an outside tap cannot dismiss.
            var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
            builder.SetTitle("Log Out").SetMessage(msg)
            .SetPositiveButton("Ok", delegate (object a, DialogClickEventArgs b)
            {
                CommonFunctions.DisposeObjects();
                // Finish only schedules the activity's end, so the parent app launch below still
                // runs in this handler.
                Finish();
                var villageIntent = PackageManager.GetLaunchIntentForPackage(CommonVariables.ParentAppPackageName);
                if (villageIntent != null)
                {
                    villageIntent.SetAction("android.intent.action.SEND");
                    StartActivity(villageIntent);
                }


            });
            builder.SetCancelable(false);
            builder.Create().Show();
        }


        protected override void OnStart()
        {

            // Connect starts an asynchronous connection; OnConnected follows when it succeeds and
            // requests location updates.
            base.OnStart();

            // The lock is not reference-counted, so the repeated Acquire calls in OnCreate, OnStart
            // and OnResume hold it once, and OnPause's one Release lets it go.
            wakeLock.Acquire();
            try
            {
                try
                {
                    // This throws when Play Services were missing in OnCreate and apiClient is
                    // null; the empty catch lets OnStart go on to the second Acquire.
                    apiClient.Connect();
                }
                catch (Exception ex)
                { }

                wakeLock.Acquire();
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Error("Fragment manage OnStart", ex.Message.ToString());
            }
        }

        /// <summary>
        /// Returns true only when the availability check reports Success; any other result,
        /// recoverable or not, returns false. The error text for a recoverable result is fetched
        /// but not shown.
        /// </summary>
        bool IsGooglePlayServicesInstalled()
        {

            var queryResult = GooglePlayServicesUtil.IsGooglePlayServicesAvailable(this);
            if (queryResult == ConnectionResult.Success)
            {
                return true;
            }

            if (GooglePlayServicesUtil.IsUserRecoverableError(queryResult))
            {
                string errorString = GooglePlayServicesUtil.GetErrorString(queryResult);
            }
            return false;
        }

        /// <summary>
        /// The thank-you and agent photo screens sit in containers of their own, which a move to
        /// fl_maincontent leaves in place; the menu's moves remove them, so their countdowns end
        /// with them instead of later opening the disagreement screen.
        /// </summary>
        void RemoveCountdownScreens(FragmentTransaction rt)
        {
            // A tag with no fragment is skipped. A fragment that exists is removed in the caller's
            // transaction, so its removal and the caller's replace commit together.
            foreach (string tag in new[] { "ThankYouFragment", "Fa_AgentCapture" })
            {
                Fragment screen = FragmentManager.FindFragmentByTag(tag);
                if (screen != null) rt.Remove(screen);
            }
        }

        /// <summary>
        /// Dispatches on the visible title text of the chosen item, so the titles in both popup
        /// menu resources must match these strings exactly. Each navigating option first asks for
        /// confirmation in a dialog.
        /// </summary>
        void menu_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            RESTDemo existingFragment = null;
            try
            {
                // The cast throws when the "RESTDemo" tag belongs to a fragment of another type;
                // the catch then leaves existingFragment null.
                existingFragment = (RESTDemo)FragmentManager.FindFragmentByTag("RESTDemo");
            }
            catch (Exception ex)
            {

            }

            // While the download screen is present, choosing Download again does nothing.
            if (existingFragment != null)
            {
                if (e.Item.TitleFormatted.ToString() == "Download")
                {
                    return;
                }
            }

            if (e.Item.TitleFormatted.ToString() == "Dashboard")
            {


                new Bralerio.AppServices.Info.IncompletePCVCOutPutInfo();
                
                
                try
                {
                    AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                    builder.Create();
                    builder.SetTitle("");
                    builder.SetMessage("Are you sure to go to dashboard");
                    builder.SetNegativeButton("Cancel", delegate (object m, DialogClickEventArgs d)
                    {
                        builder.Dispose();
                    });
                    builder.SetPositiveButton("Ok", delegate (object m, DialogClickEventArgs d)
                    {
                        // The dashboard replaces the content without a tag, so later tag lookups
                        // cannot find it.
                        FragmentTransaction rt = FragmentManager.BeginTransaction();
                        DispositionListAct dashboard = new DispositionListAct();
                        rt.SetCustomAnimations(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
                        RemoveCountdownScreens(rt);
                        rt.Replace(Resource.Id.fl_maincontent, dashboard);
                        rt.Commit();
                    });
                    builder.Create().Show();
                }
                catch (Java.Lang.Exception e1)
                {
                    e1.Message.ToString();
                }
            }

            else if (e.Item.TitleFormatted.ToString() == "Prefered Language")
            {

            }
            else if (e.Item.TitleFormatted.ToString() == "Download")
            {

                AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                builder.Create();
                builder.SetTitle("");
                builder.SetMessage("Are you sure to download contents?");
                builder.SetNegativeButton("Cancel", delegate (object m, DialogClickEventArgs d)
                {
                    builder.Dispose();
                });
                builder.SetPositiveButton("Ok", delegate (object m, DialogClickEventArgs d)
                {
                    // The new download screen gets the "RESTDemo" tag, which blocks a repeated
                    // Download while it is shown.
                    FragmentTransaction rt = FragmentManager.BeginTransaction();
                    RESTDemo fragment = new RESTDemo();
                    rt.SetCustomAnimations(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
                    RemoveCountdownScreens(rt);
                    rt.Replace(Resource.Id.fl_maincontent, fragment, "RESTDemo");
                    rt.Commit();
                    // Commit is asynchronous, so this clear happens before the new screen is
                    // attached.
                    CommonVariables.CaptionMasterResultInfo = null;
                });
                builder.Create().Show();

            }
            else if (e.Item.TitleFormatted.ToString() == "Web Link")
            {

                AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                builder.Create();
                builder.SetTitle("");
                builder.SetMessage("Are you sure to go to Web Link?");
                builder.SetNegativeButton("Cancel", delegate (object m, DialogClickEventArgs d)
                {
                    builder.Dispose();
                });
                builder.SetPositiveButton("Ok", delegate (object m, DialogClickEventArgs d)
                {
                    // Tagged "WebLink"; any countdown screens are removed in the same transaction.
                    FragmentTransaction rt = FragmentManager.BeginTransaction();
                    WebLink fragment = new WebLink();
                    rt.SetCustomAnimations(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
                    RemoveCountdownScreens(rt);
                    rt.Replace(Resource.Id.fl_maincontent, fragment, "WebLink");
                    rt.Commit();
                });
                builder.Create().Show();
            }
            else if (e.Item.TitleFormatted.ToString() == "FAQ")
            {

                AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                builder.Create();
                builder.SetTitle("");
                builder.SetMessage("Are you sure to read FAQ?");
                builder.SetNegativeButton("Cancel", delegate (object m, DialogClickEventArgs d)
                {
                    builder.Dispose();
                });
                builder.SetPositiveButton("Ok", delegate (object m, DialogClickEventArgs d)
                {
                    // FAQ opens through CommonFunctions instead of a fragment transaction.
                    CommonFunctions.OpenFAQ(this);
                });
                builder.Create().Show();
            }

            else if (e.Item.TitleFormatted.ToString() == "Logout")
            {
                try
                {

                    AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                    builder.SetTitle("Log Out").SetMessage("Are you sure you want to exit ?")
                    .SetPositiveButton("Yes", delegate (object a, DialogClickEventArgs b)
                    {
                        try
                        {
                            CommonVariables.CallFromOIBApp = false;

                            if (CommonVariables._player != null)
                            {
                                CommonVariables._player.Release();
                                CommonVariables._player = null;
                            }

                            // Mirrors btnlogout_Click's Yes paths but has no network check, so
                            // outside the agent app it goes to LoginActivity whether or not a
                            // connection exists.
                            if (CommonVariables.isCallFromiAgent)
                            {
                                CommonFunctions.DisposeObjects();

                                Intent intent = new Intent(this, typeof(LoginActivity));
                                intent.SetAction(Intent.ActionSend);
                                intent.AddFlags(ActivityFlags.ClearTask);
                                intent.AddFlags(ActivityFlags.ClearTop);
                                StartActivity(intent);
                                wakeLock.Dispose();
                                Finish();
                            }
                            else
                            {
                                try
                                {
                                    CommonFunctions.DisposeObjects();
                                    Intent intent = new Intent(this, typeof(LoginActivity));
                                    intent.SetAction(Intent.ActionSend);
                                    intent.AddFlags(ActivityFlags.ClearTask);
                                    intent.AddFlags(ActivityFlags.ClearTop);
                                    StartActivity(intent);
                                    wakeLock.Dispose();
                                    Finish();
                                }
                                catch (Exception)
                                {
                                    CommonFunctions.DisposeObjects();
                                    Intent intent = new Intent(this, typeof(LoginActivity));
                                    intent.SetAction(Intent.ActionSend);
                                    intent.AddFlags(ActivityFlags.ClearTask);
                                    intent.AddFlags(ActivityFlags.ClearTop);
                                    StartActivity(intent);
                                    wakeLock.Dispose();
                                    Finish();
                                }
                            }

                        }
                        catch (System.Exception ex)
                        {
                            Android.Util.Log.Error("Log Out", ex.Message.ToString());
                        }

                    })
                    .SetNegativeButton("No", delegate (object a, DialogClickEventArgs b)
                    {

                    });
                    // Not cancelable: Yes or No must be chosen.
                    builder.SetCancelable(false);
                    builder.Create().Show();

                }
                catch (System.Exception ex)
                {

                }
            }
            
        }

        /// <summary>
        /// Activity.OnTouchEvent receives only touches that no view consumed, so taps on empty
        /// areas hide the keyboard and run the idle check.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent ev)
        {
            try
            {
                InputMethodManager imm = (InputMethodManager)ApplicationContext.GetSystemService(Context.InputMethodService);
                // Uses the decor view's window token, so whichever view holds focus loses the soft
                // keyboard.
                imm.HideSoftInputFromWindow(Window.DecorView.RootView.WindowToken, 0);


                try
                {
                    // Logout's result becomes the touch event's handled flag; an exception there
                    // counts as unhandled.
                    return Logout();
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
            catch (System.Exception exe)
            {
                exe.Message.ToString();
            }
            return false;
        }
        /// <summary>
        /// Clears isBackground first so the countdown can show its dialog again, then retakes the
        /// wake lock, toggles playback, checks GPS and resets the audio streams.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            isBackground = false;
            try
            {
                wakeLock.Acquire();
                if (CommonVariables._player != null)
                {

                    // A flagPlayPause of 1 becomes 0, pausing with the play icon shown and the
                    // menu enabled; 0 becomes 1, starting playback with the pause icon and the
                    // menu disabled. OnPause leaves the flag at 0, so a plain return from the
                    // background takes the starting branch.
                    if (CommonVariables.flagPlayPause == 1)
                    {
                        CommonVariables.flagPlayPause = 0;
                        CommonVariables.showmenu.Enabled = true;

                        ImageView imgplay =(ImageView) FindViewById(Resource.Id.include1).FindViewById(Resource.Id.imgplay);
                        imgplay.SetImageResource(Resource.Drawable.playbtn);
                        CommonVariables._player.Pause();
                    }

                    else if (CommonVariables.flagPlayPause == 0)
                    {
                        CommonVariables.flagPlayPause = 1;
                        CommonVariables.showmenu.Enabled = false;
                        
                        ImageView imgplay = (ImageView)FindViewById(Resource.Id.include1).FindViewById(Resource.Id.imgplay);
                        imgplay.SetImageResource(Resource.Drawable.pausebtn);
                        CommonVariables._player.Start();
                    }
                }


                // With location off, playback pauses and a non-cancelable prompt offers the system
                // settings; with it on, an existing player is started.
                if (CommonFunctions.Checkgps(this) == false)
                {
                    if (CommonVariables._player != null)
                    {
                        CommonVariables._player.Pause();
                    }
                    AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                    builder.SetTitle("Alert").SetMessage("Please enable GPS / Location services on your device")
                    .SetPositiveButton("Settings", delegate (object a, DialogClickEventArgs b)
                    {
                        Intent i = new Intent("android.settings.LOCATION_SOURCE_SETTINGS");
                        // NewTask is set on the settings intent launched from this dialog's
                        // callback.
                        i.SetFlags(ActivityFlags.NewTask);
                        this.StartActivity(i);
                    })
                    .SetNegativeButton("Close", delegate (object a, DialogClickEventArgs b)
                    {
                        builder.Create().Dismiss();

                    });
                    builder.SetCancelable(false);
                    builder.Create().Show();
                }
                else
                {
                    if (CommonVariables._player != null)
                    {
                        CommonVariables._player.Start();
                    }
                }

                // Raises the alarm stream to the ring stream's maximum index and mutes the music
                // stream each time the screen comes back, regardless of appVolumeStatus.
                amanager = (AudioManager)ApplicationContext.GetSystemService(Context.AudioService);
                max_volume = amanager.GetStreamMaxVolume(Stream.Ring);
                amanager.SetStreamVolume(Android.Media.Stream.Alarm, max_volume, 0);
                amanager.SetStreamMute(Android.Media.Stream.Music, true);

            }
            catch (System.Exception exe)
            {
                exe.Message.ToString();
            }

        }



        /// <summary>
        /// Marks the activity as backgrounded and stamps pauseTime, which Logout later measures
        /// against. The player is paused, flagPlayPause is set to 0 and the play icon shown, so the
        /// toggle in OnResume starts it again.
        /// </summary>
        protected override void OnPause()
        {
            isBackground = true;
            pauseTime = DateTime.Now.ToString();

            try
            {
                if (CommonVariables._player != null)
                {
                    var imgplay = (ImageView)FindViewById(Resource.Id.include1).FindViewById(Resource.Id.imgplay);
                    CommonVariables._player.Pause();
                    CommonVariables.flagPlayPause = 0;
                    imgplay.SetImageResource(Resource.Drawable.playbtn);
                    CommonVariables.showmenu.Enabled = true;
                }

                // The wake lock is not reference-counted, so this one Release lets go of every
                // Acquire.
                if (wakeLock != null)
                    wakeLock.Release();

            }
            catch (System.Exception exe)
            {
                exe.Message.ToString();
            }

            // base.OnPause runs last, after the player and wake lock work, even when that work
            // throws into the catch.
            base.OnPause();
        }
        /// <summary>
        /// Disposes the wake lock and, when Play Services were present, disconnects and disposes
        /// the location client so no more fixes arrive.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();


            if (wakeLock != null)
                wakeLock.Dispose();

            if (apiClient != null)
            {
                apiClient.Disconnect();
                apiClient.Dispose();
            }
        }



        /// <summary>
        /// Every key is reported as handled without calling the base, so key presses do not reach
        /// the default activity handling.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            return true;
        }

        /// <summary>
        /// Asks for confirmation before leaving. From the agent app it returns to that app's launch
        /// activity; otherwise it runs CommonFunctions.LogOut on a worker thread behind a progress
        /// dialog, then closes the dialog and finishes.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {

                AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                builder.SetTitle("Log Out").SetMessage("Are you sure you want to exit ?")
                .SetPositiveButton("Yes", delegate (object a, DialogClickEventArgs b)
                {
                    try
                    {
                        CommonVariables.CallFromOIBApp = false;

                        if (CommonVariables._player != null)
                        {
                            CommonVariables._player.Release();
                            CommonVariables._player = null;
                        }



                        if (CommonVariables.isCallFromiAgent)
                        {
                            CommonFunctions.DisposeObjects();
                            // GetLaunchIntentForPackage returns null when the package is not
                            // installed; the SetAction call on the next line then throws into the
                            // empty catch, and the activity stays open.
                            var villageIntent = PackageManager.GetLaunchIntentForPackage("com.example.agentapp");
                            villageIntent.SetAction("android.intent.action.SEND");
                            StartActivity(villageIntent);
                            wakeLock.Dispose();

                            Finish();
                        }
                        else
                        {

                            CommonFunctions.DisposeObjects();

                            ProgressDialog progressDialog = ProgressDialog.Show(this, "", "Please Wait it may take few minutes depending on network...", true);
                            // LogOut runs on a new thread so the UI thread is not blocked while it
                            // works; the progress message warns that this can take minutes.
                            new Thread(new ThreadStart(delegate
                            {

                                CommonFunctions.LogOut(this);
                                progressDialog.Dismiss();
                                Finish();

                            })).Start();
                        }
                    }
                    catch (System.Exception)
                    {
                    }

                })
                .SetNegativeButton("No", delegate (object a, DialogClickEventArgs b)
                {
                    builder.Create().Dismiss();

                });
                builder.SetCancelable(false);
                builder.Create().Show();
            }
            catch (System.Exception)
            {
            }

        }


        /// <summary>
        /// Measures idle minutes between pauseTime and now. At 30 or more it releases the player
        /// and shows a timeout dialog whose Ok leads to LoginActivity; below 30 it restamps
        /// pauseTime, so each accepted touch restarts the window. Example: paused at 10:00:00 and
        /// touched at 10:31:00 gives 31 and the dialog; touched at 10:20:00 gives 20, and pauseTime
        /// becomes 10:20:00.
        /// </summary>
        protected bool Logout()
        {
            bool _logout = false;
            int SessionValue;

            DateTime oDate = DateTime.Now;
            resumeTime = oDate.ToString();
            // Session limit in minutes, the same 30 minutes as the countdown.
            SessionValue = 30;

            if (pauseTime != string.Empty || pauseTime != "")
            {
                DateTime _pauseTime = Convert.ToDateTime(pauseTime);
                // Both times go through their string form, so the difference keeps only whole
                // seconds under the current culture's date format.
                float _sessionTimeout = Convert.ToSingle(Convert.ToDateTime(resumeTime).Subtract(_pauseTime).TotalMinutes);

                ISharedPreferences oSharedPreferences = this.GetSharedPreferences("AgentInfo", FileCreationMode.Private);
                if (_sessionTimeout >= SessionValue)
                {

                    if (CommonVariables._player != null)
                    {
                        CommonVariables._player.Release();
                        CommonVariables._player = null;

                    }


                    AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                    builder.Create();
                    builder.SetTitle("Sesson Timeout");
                    builder.SetMessage("Your current session has been expired.");
                    builder.SetPositiveButton("Ok", delegate (object s, DialogClickEventArgs ev)
                    {

                        CommonFunctions.DisposeObjects();

                        Intent intent = new Intent(this, typeof(LoginActivity));
                        intent.SetAction(Intent.ActionSend);
                        intent.AddFlags(ActivityFlags.ClearTask);
                        intent.AddFlags(ActivityFlags.ClearTop);
                        StartActivity(intent);
                        wakeLock.Dispose();
                        Finish();
                        _logout = true;
                    });


                    // Builder.Show builds and shows the dialog; with no SetCancelable call, back
                    // or an outside tap can close it without Ok.
                    builder.Show();
                }
                else
                {
                    oDate = DateTime.Now;
                    pauseTime = oDate.ToString();
                    _logout = false;
                }

            }

            return _logout;


        }





    }




}
