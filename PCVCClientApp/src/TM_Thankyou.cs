/*
 * Plays a product- and language-specific sequence of audio tracks on a closing screen. Continue
 * and the shared menu stay locked until the sequence ends, and a five-minute countdown moves to
 * another screen on its own. OnCreateView builds the track list from the script sequence held in
 * CommonVariables, starts the first track on the shared MediaPlayer and starts the timer.
 * _player_Completion then walks that list by the mCompleted index and unlocks the controls after
 * the last track. Pause, replay and the language-switch handler all act on the same shared player
 * and flagPlayPause, so each resets the index or the flag before restarting. Most methods catch
 * their own errors and append them to a log file in external storage, falling back to a toast.
 */
using System;
using System.IO;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Media;
using Android.Views;
using Android.Widget;
using System.Collections;
using System.Text;
using Android.Content;
using Android.Graphics.Drawables;
using Bralerio.AppServices.Info;
using Android.Runtime;
using System.Timers;

namespace PCVCClientApp
{
    /// <summary>
    /// View references are set in OnCreateView, which also attaches every handler and starts the
    /// timer, so none of the handlers can run before those references exist.
    /// </summary>
    public class TM_Thankyou : Fragment
    {
        View view;
        /// <summary>
        /// Text views of the inflated layout: CoundownLbl shows the remaining seconds, and
        /// ChangeCaption fills the others from CaptionMasterResultInfo.
        /// </summary>
        private TextView langhead, txtThankYou, txtVeriCompleteMsg, SalesRepre1, txtSalesRepre, txtFrontCameraStand, txtClickContinue, CoundownLbl;
        private Button btncontinue;
        /// <summary>
        /// Last countdown value as text; it is written on the timer's thread and read inside the
        /// RunOnUiThread callback, and being static it is shared by every instance of this screen.
        /// </summary>
        public static string Count;
        /// <summary>
        /// Raises OnTimedEvent once a second on a thread-pool thread, not the UI thread; it is
        /// stopped by Continue, by reaching zero and by OnDestroy.
        /// </summary>
        System.Timers.Timer _timer;
        LinearLayout langChange;
        /// <summary>
        /// Seconds left before the screen moves on by itself; OnCreateView sets it to 300 and each
        /// tick decrements it by one.
        /// </summary>
        private int _countSeconds = 0;
        /// <summary>
        /// Index into CommonVariables.tracks of the track that has just finished; it is set back to
        /// 0 whenever playback restarts from the first track.
        /// </summary>
        int mCompleted = 0;
        AudioManager amanager;
        static int orig_volume;
        int max_volume;
        /// <summary>
        /// These buttons are found in the activity's action bar (llactionbar2), not in this
        /// fragment's layout, so they outlive the fragment.
        /// </summary>
        ImageView btnReplay, btnPause, btnHome;
        string[] tracks;
        /// <summary>
        /// Only the base call is guarded here; a failure is appended to Insta_Err_Log.txt in the
        /// Download folder of external storage, and if that write also fails, a long toast shows
        /// the message instead. Every catch in this class uses the same two-level pattern.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {


                base.OnCreate(savedInstanceState);
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt",
                 "TM_Thankyou/OnCreate/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "OnCreate - " + ex.Message, ToastLength.Long).Show();
                }

            }

        }
        /// <summary>
        /// Builds the screen in a fixed order: it releases any player left by the previous screen,
        /// inflates and wires the views, locks Continue and the menu, builds the track list and
        /// starts track 0, then starts the countdown and fills the captions. The views must exist
        /// before the player starts, because a completion or a failure touches btncontinue.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // The player is shared through CommonVariables, so one started by an earlier
                // screen may still be playing; it is released before this screen creates its own.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt",
                 "TM_Thankyou/OnCreateView/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "OnCreateView - " + ex.Message, ToastLength.Long).Show();
                }
            }
            view = inflater.Inflate(Resource.Layout.INSTA_ThankYouBox_PortMig, container, false);
            // ScreenID is overwritten below by the combo check; the value that reaches the script
            // lookup is Screen17 for combo plans and Screen8 otherwise.
            CommonVariables.ScreenID = (int)CommonEnum.ScreenShot.Screen8;
            CommonVariables.llactionbar.Visibility = ViewStates.Visible;
            View btnaction = Activity.FindViewById(Resource.Id.llactionbar2);
            btnReplay = btnaction.FindViewById<ImageView>(Resource.Id.btnreplay);
            btnHome = btnaction.FindViewById<ImageView>(Resource.Id.btnhome);
            // Home is hidden and Pause is shown for this screen; Replay keeps whatever visibility
            // the action bar already has.
            btnHome.Visibility = ViewStates.Invisible;
            btnPause = btnaction.FindViewById<ImageView>(Resource.Id.btnpause);
            btnPause.Visibility = ViewStates.Visible;
            SalesRepre1 = view.FindViewById<TextView>(Resource.Id.Telecaller1);
            txtThankYou = view.FindViewById<TextView>(Resource.Id.txtThankYou);
            txtVeriCompleteMsg = view.FindViewById<TextView>(Resource.Id.txtVeriCompleteMsg);
            txtSalesRepre = view.FindViewById<TextView>(Resource.Id.txtSalesRepre);
            txtFrontCameraStand = view.FindViewById<TextView>(Resource.Id.txtFrontCameraStand);
            txtClickContinue = view.FindViewById<TextView>(Resource.Id.txtClickContinue);
            btncontinue = view.FindViewById<Button>(Resource.Id.btncontinue);
            // One typeface loaded from the app's assets is shared by the six caption views; the
            // countdown label and the Continue button keep the font from their layout.
            var tf = Typeface.CreateFromAsset(Application.Context.Assets, "pfhandbookprolight.otf");
            SalesRepre1.Typeface = tf;
            txtThankYou.Typeface = tf;
            txtVeriCompleteMsg.Typeface = tf;
            txtSalesRepre.Typeface = tf;
            txtFrontCameraStand.Typeface = tf;
            txtClickContinue.Typeface = tf;
            CoundownLbl = view.FindViewById<TextView>(Resource.Id.coundownLbl);
            // Click handlers are attached on each view creation; Continue lives in this fragment's
            // layout, while Replay and Pause are shared action-bar buttons.
            btnReplay.Click += btnReplay_Click;
            btnPause.Click += btnPause_Click;
            btncontinue.Click += btncontinue_Click;

            // Both stay disabled until the whole track sequence has played or a track fails,
            // though pausing enables the menu in the meantime.
            btncontinue.Enabled = false;
            CommonVariables.showmenu.Enabled = false;
            AudioScriptInputInfo infoAudioScript = new AudioScriptInputInfo();
            // Combo plans take their product from the combo proposal and others from the single
            // proposal; product, channel, screen and language together select the script.
            if (CommonVariables.ISCombo)
            {
                CommonVariables.ScreenID = (int)CommonEnum.ScreenShot.Screen17;
                infoAudioScript.ProductID = CommonVariables.PraposalDetailResultInfoComboPlan.comboprodid;

            }
            else
            {
                CommonVariables.ScreenID = (int)CommonEnum.ScreenShot.Screen8;
                infoAudioScript.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;

            }
            infoAudioScript.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
            infoAudioScript.ScreenID = CommonVariables.ScreenID;
            infoAudioScript.LangID = CommonVariables.LangID;
           
            // GetScriptSequence returns the file names of this screen's tracks in play order.
            ArrayList lstScript = CommonFunctions.GetScriptSequence(Activity, infoAudioScript);
            try
            {
                String mp3Folder = String.Empty;
                // Tracks are resolved against the Mp3 folder in the app's private files directory;
                // if that folder does not exist, Directory.GetFiles throws and the catch below
                // unlocks the controls.
                mp3Folder = Activity.FilesDir + "/Mp3/";
                string[] files = Directory.GetFiles(mp3Folder);
                CommonVariables.tracks = new ArrayList();
                StringBuilder sb = new StringBuilder();
                // Each name gets the folder as a prefix, so a script entry intro.mp3 becomes
                // FilesDir + /Mp3/intro.mp3; the builder is cleared after each one so the paths do
                // not run together.
                foreach (object track in lstScript)
                {
                    CommonVariables.tracks.Add(sb.Append(mp3Folder).Append(track.ToString()).ToString());
                    sb.Clear();
                }
                // If the script sequence is empty or the first track cannot be played, the catch
                // below logs it and unlocks Continue and the menu as after the last track; the
                // countdown below is started outside this try, so it still runs.
                Android.Net.Uri trackUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                CommonVariables._player = new MediaPlayer();
                CommonVariables._player.Reset();
                CommonVariables._player.SetDataSource(Activity, trackUri);
                // When appVolumeStatus is false, the audio goes to the alarm stream; the stream
                // type is set before Prepare, which it must be to take effect.
                if (!CommonVariables.appVolumeStatus)
                {
                    CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                }
                // Prepare is synchronous, so the UI thread waits here until the first file is
                // ready.
                CommonVariables._player.Prepare();
                CommonVariables._player.Start();
                // A flagPlayPause of 1 means playing: _player_Completion advances only while it is
                // 1, and btnPause_Click uses it to choose between pause and resume.
                CommonVariables.flagPlayPause = 1;
                // The completion handler is attached to this player instance; later tracks reuse
                // the same instance through Reset, so it stays attached until the player is
                // released or replaced.
                CommonVariables._player.Completion += _player_Completion;
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt",
                 "TM_Thankyou/OnCreateView/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "OnCreateView - " + ex.Message, ToastLength.Long).Show();
                }
                // No track could be played: the controls unlock as after the last one.
                CommonVariables.showmenu.Enabled = true;
                btncontinue.Enabled = true;
            }
            // The countdown starts whether or not audio started, and it is independent of
            // playback, so pausing the audio does not pause it.
            _timer = new System.Timers.Timer();
            _timer.Interval = 1000; // 1 second
            _timer.Elapsed += OnTimedEvent;
            // 5 min
            _countSeconds = 300;
            _timer.Enabled = true;
            // Captions are filled last, from the current CaptionMasterResultInfo.
            ChangeCaption();
            return view;
        }
        /// <summary>
        /// Switches between Hindi and English. If the other language's content is already
        /// downloaded, it reloads captions, audio master data and the track list and restarts from
        /// track 0; otherwise it pauses playback and offers to open the RESTDemo screen.
        /// </summary>
        private void langChange_Click(object sender, EventArgs e)
        {
            int toLang;
            String txtLang = "";

            // Hindi switches to English, and any other current language switches to Hindi.
            if (CommonVariables.LangID == (int)CommonEnum.Language.Hindi)
            {
                toLang = (int)CommonEnum.Language.English;
                txtLang = "English";
            }
            else
            {
                toLang = (int)CommonEnum.Language.Hindi;
                txtLang = "Hindi";
            }
            
            var task = CommonFunctions.DownloadLangDate(toLang, Activity);
            // A null task is handled the same way as content that is not downloaded.
            if (task != null && task.IsDownloaded)
            {
                // The shared language changes here at once; in the other branch it changes only if
                // the user answers Yes.
                CommonVariables.LangID = toLang;
                CommonVariables.Langhead = txtLang;
                try
                {
                    // As on first load, the controls are locked and the index is reset before
                    // rebuilding, so Continue is offered only after the new language's sequence
                    // has played.
                    btncontinue.Enabled = false;
                    CommonVariables.showmenu.Enabled = false;
                    mCompleted = 0;
                    CommonFunctions cf = new CommonFunctions();
                    AudioMasterInputInfo infoAudioMaster = new AudioMasterInputInfo();
                    infoAudioMaster.langId = CommonVariables.LangID;
                    // FillCaption reloads the captions for the new language, and the ChangeCaption
                    // call near the end of this method puts them on screen.
                    cf.FillCaption(CommonVariables.LangID, Activity);
                    cf.FillAudioMaster(Activity, infoAudioMaster);



                    // The script lookup uses the same inputs as OnCreateView, but with the new
                    // LangID, so tracks is rebuilt in the new language.
                    AudioScriptInputInfo infoAudioScript = new AudioScriptInputInfo();
                    infoAudioScript.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
                    infoAudioScript.ScreenID = CommonVariables.ScreenID;
                    infoAudioScript.LangID = CommonVariables.LangID;
                    if (CommonVariables.ISCombo)
                    {
                        infoAudioScript.ProductID = CommonVariables.PraposalDetailResultInfoComboPlan.comboprodid;
                    }
                    else
                    {
                        infoAudioScript.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
                    }

                    ArrayList lstScript = CommonFunctions.GetScriptSequence(Activity, infoAudioScript);
                    String mp3Folder = String.Empty;
                    mp3Folder = Activity.FilesDir + "/Mp3/";
                    CommonVariables.tracks = new ArrayList();
                    StringBuilder sb = new StringBuilder();
                    foreach (object track in lstScript)
                    {
                        CommonVariables.tracks.Add(sb.Append(mp3Folder).Append(track.ToString()).ToString());
                        sb.Clear();
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt",
                     "TM_Thankyou/langChange_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                    }
                    catch
                    {
                        Toast.MakeText(Android.App.Application.Context, "langChange_Click - " + ex.Message, ToastLength.Long).Show();
                    }
                }
                // The restart is in its own try, so a failure while rebuilding above still lets it
                // play track 0 of whatever list tracks holds.
                try
                {                    
                    CommonVariables.audiopause = "";
                    CommonVariables.flagPlayPause = 1;
                    btnPause.SetImageResource(Resource.Drawable.pause);
                    // When headphones is set, the method returns here, after the pause state is
                    // reset but before the old player is released; the ChangeCaption call and the
                    // completion subscription at the end are skipped as well.
                    if (CommonVariables.headphones)
                    {
                        CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PIVC process");
                        return;
                    }
                    mCompleted = 0;
                    if (CommonVariables._player != null)
                    {
                        CommonVariables._player.Release();
                        CommonVariables._player = null;
                    }
                    Android.Net.Uri trackUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new MediaPlayer();
                    CommonVariables._player.SetDataSource(Activity, trackUri);
                    if (!CommonVariables.appVolumeStatus)
                    {
                        CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                    }

                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                }
                catch (Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt",
                     "TM_Thankyou/langChange_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                    }
                    catch
                    {
                        Toast.MakeText(Android.App.Application.Context, "langChange_Click - " + ex.Message, ToastLength.Long).Show();
                    }
                }
            }
            else
            {
                // Playback is paused, not stopped, while the dialog is open, and flagPlayPause
                // keeps its value, so the pause button still shows the playing state.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Pause();
                }

                AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                AlertDialog alertDialog = alert.Create();
                alertDialog.SetTitle("Change Language");
                alertDialog.SetMessage("Content Not Downloaded For Selected Language. Do you want to download");

                // Yes sets the target language and replaces this screen with RESTDemo; no
                // back-stack entry is added.
                alertDialog.SetButton("Yes", (s, ev) =>
                {
                    CommonVariables.LangID = toLang;
                    FragmentTransaction ftrans;
                    ftrans = Activity.FragmentManager.BeginTransaction();
                    ftrans.SetCustomAnimations(Resource.Animation.enter_from_right, Resource.Animation.exit_from_left);
                    ftrans.Replace(Resource.Id.content_frame, new RESTDemo(), "RESTDemo")
                                                .Commit();

                });
                // No only dismisses the dialog; the paused track stays paused.
                alertDialog.SetButton2("No", (s, ev) =>
                {
                    alertDialog.Dismiss();
                });
                // The dialog cannot be closed by back or by a touch outside, so one of the two
                // buttons must be chosen.
                alertDialog.SetCancelable(false);
                alertDialog.Show();
            }
            // Captions are refreshed in both branches; in the not-downloaded branch LangID has not
            // changed at this point, so the same language is shown again.
            ChangeCaption();

            // A new MediaPlayer instance has no handlers attached, so completion is subscribed
            // again here; it is detached first, as a player that was only paused already has it.
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Completion -= _player_Completion;
                CommonVariables._player.Completion += _player_Completion;
            }
        }
        /// <summary>
        /// Runs once a second on a timer thread. For example, starting from 300, the first tick
        /// shows 299 Sec, and the 300th tick, about five minutes after the start, reaches 0, stops
        /// the timer and replaces this screen with TM_DisagreeScr.
        /// </summary>
        private void OnTimedEvent(Object sender, ElapsedEventArgs e)
        {
            try
            {
                _countSeconds--;
                Count = _countSeconds.ToString();
                // Views may only change on the UI thread, so the label update is posted there; it
                // reads Count when the post runs.
                Activity.RunOnUiThread(() =>
             {
                 CoundownLbl.Text = Count + " Sec";
             });
                // Only the exact value 0 triggers the switch, and the timer is stopped before the
                // screen is replaced.
                if (_countSeconds == 0)
                {
                    _timer.Stop();
                    FragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, new TM_DisagreeScr()).
                   SetCustomAnimations(Resource.Animation.enter_from_right, Resource.Animation.exit_from_left).Commit();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt",
                 "TM_Thankyou/OnTimedEvent/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "OnTimedEvent - " + ex.Message, ToastLength.Long).Show();
                }

            }
        }
        public override void OnDestroy()
        {
            try
            {
                // Detached because the Pause and Replay buttons live in the activity's action bar
                // and would otherwise keep calling into this fragment after it is gone.
                btnPause.Click -= btnPause_Click;
                btnReplay.Click -= btnReplay_Click;
                // The countdown and the player are released with the screen, so no tick runs on a
                // destroyed fragment and its audio does not keep playing.
                if (_timer != null) { _timer.Stop(); _timer.Dispose(); }
                if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }

            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt",
                 "TM_Thankyou/OnDestroy/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "OnDestroy - " + ex.Message, ToastLength.Long).Show();
                }

            }
            // The base call is outside the try, so it runs even when the cleanup above throws.
            base.OnDestroy();
        }
        /// <summary>
        /// Toggles on flagPlayPause: 1 pauses the player, shows the play icon and enables the menu,
        /// while 0 resumes, shows the pause icon and locks the menu again. Any other flag value
        /// does nothing, Continue is not touched, and the countdown keeps running while paused.
        /// </summary>
        private void btnPause_Click(object sender, EventArgs e)
        {
            try
            {
                if (CommonVariables.flagPlayPause == 1)
                {
                    // A null player is skipped, but the flag, the icon and the menu state still
                    // change.
                    if (CommonVariables._player != null)
                    {
                        CommonVariables._player.Pause();
                    }
                    CommonVariables.flagPlayPause = 0;
                    btnPause.SetImageResource(Resource.Drawable.play);
                    CommonVariables.showmenu.Enabled = true;
                }
                else if (CommonVariables.flagPlayPause == 0)
                {
                    CommonVariables.flagPlayPause = 1;
                    btnPause.SetImageResource(Resource.Drawable.pause);
                    if (CommonVariables._player != null)
                    {
                        CommonVariables._player.Start();
                    }
                    CommonVariables.showmenu.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt",
                 "TM_Thankyou/btnPause_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "btnPause_Click - " + ex.Message, ToastLength.Long).Show();
                }
            }
        }
        /// <summary>
        /// Restarts the sequence from track 0 on a new player, and Continue and the menu are locked
        /// again until it finishes. It is refused while headphones is set, and the countdown is not
        /// reset.
        /// </summary>
        private void btnReplay_Click(object sender, EventArgs e)
        {
            try
            {
                if (CommonVariables.headphones)
                {
                    CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PIVC process");
                    return;
                }
                CommonVariables.showmenu.Enabled = false;
                CommonVariables.flagPlayPause = 1;
                btnPause.SetImageResource(Resource.Drawable.pause);
                mCompleted = 0;
                // The old instance is dropped, so the completion subscription below is made on a
                // new instance and the handler is not attached twice.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
                Android.Net.Uri trackUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                CommonVariables._player = new MediaPlayer();
                CommonVariables._player.SetDataSource(Activity, trackUri);
                if (!CommonVariables.appVolumeStatus)
                {
                    CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                }
                btncontinue.Enabled = false;
                CommonVariables._player.Prepare();
                CommonVariables._player.Start();
                CommonVariables._player.Completion += _player_Completion;
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt",
                 "TM_Thankyou/btnReplay_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "btnReplay_Click - " + ex.Message, ToastLength.Long).Show();
                }
            }
        }

        private void _player_Prepared(object sender, EventArgs e)
        {
            CommonVariables._player.Start();
        }
        /// <summary>
        /// Advances to the next track when one ends, but only while flagPlayPause is 1. The loop
        /// body runs at most once, because every path through it ends in break; while headphones is
        /// set it does not run, so no next track starts and the controls stay as they are. For
        /// example, with three tracks: after track 0 ends, mCompleted is 1 and tracks[1] plays;
        /// after tracks[2] ends, it is 3, the player is released, and Continue and the menu are
        /// enabled.
        /// </summary>
        private void _player_Completion(object sender, EventArgs e)
        {
            try
            {
                if (CommonVariables.flagPlayPause == 1)
                {
                    mCompleted++;
                    while (!CommonVariables.headphones)
                    {
                        // Reset returns the same instance to its idle state so a new source can be
                        // set, and its completion subscription is kept.
                        CommonVariables._player.Reset();
                        if (mCompleted < CommonVariables.tracks.Count)
                        {
                            Android.Net.Uri trackUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[mCompleted])));
                            if (trackUri == null)
                            {
                                break;
                            }
                            CommonVariables._player.SetDataSource(Activity, trackUri);
                            if (!CommonVariables.appVolumeStatus)
                            {
                                CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                            }
                            // A track that fails to open or prepare is logged, and playback stops
                            // there; Continue and the menu unlock as after the last track.
                            try
                            {
                                CommonVariables._player.Prepare();
                                CommonVariables._player.Start();
                                break;
                            }
                            catch (Exception ex)
                            {
                                try
                                {
                                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt",
                                 "TM_Thankyou/player_Completion/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                                }
                                catch
                                {
                                    Toast.MakeText(Android.App.Application.Context, "Player_Completion - " + ex.Message, ToastLength.Long).Show();
                                }
                                CommonVariables.showmenu.Enabled = true;
                                btncontinue.Enabled = true;
                                break;

                            }
                        }
                        // Reached once the index has passed the last track; the player is released
                        // and set to null, so later calls that check for null skip it.
                        if (mCompleted >= CommonVariables.tracks.Count)
                        {
                            mCompleted = 0;
                            CommonVariables._player.Release();
                            CommonVariables._player = null;
                            CommonVariables.showmenu.Enabled = true;
                            btncontinue.Enabled = true;
                            break;
                        }
                        mCompleted = 0;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt",
                 "TM_Thankyou/player_Completion/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "Player_Completion - " + ex.Message, ToastLength.Long).Show();
                }
                CommonVariables.showmenu.Enabled = true;
                btncontinue.Enabled = true;
            }
        }
        /// <summary>
        /// Stops the countdown so it cannot replace the next screen with TM_DisagreeScr, moves to
        /// Fa_AgentCapture, and then uploads the usage log entry.
        /// </summary>
        private void btncontinue_Click(object sender, EventArgs e)
        {
            try
            {

                // Disabled while the screen switch is issued; since Commit only schedules the
                // transaction, the button is re-enabled below while this fragment is still shown.
                btncontinue.Enabled = false;
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer.Dispose();
                    _timer.Close();
                }

                // The player is not stopped here; it is released in OnDestroy when this fragment
                // is destroyed.
                FragmentManager.BeginTransaction().Replace(Resource.Id.content_frame, new Fa_AgentCapture(), "Fa_AgentCapture").
                  SetCustomAnimations(Resource.Animation.enter_from_right, Resource.Animation.exit_from_left).Commit();
                btncontinue.Enabled = true;

                CommonFunctions.UploadUsageLog(this.Activity, PCVCLogEnum.Screen14, "");
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt",
                 "TM_Thankyou/btncontinue_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "btncontinue_Click - " + ex.Message, ToastLength.Long).Show();
                }
            }
        }
        /// <summary>
        /// Puts the current captions on screen, converting each one from HTML to plain text, and
        /// clears the shared header title.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                CommonVariables.txt_header_title.Text = "";
                var salesrepre = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.SalesRepre).ToString();
                // The first word of the sales representative caption goes to its own view and the
                // rest to another. For example, Your Sales Representative gives Your and then
                // Sales Representative with its leading space kept; Replace removes every
                // occurrence of the first word, not only the first one.
                string[] names = salesrepre.Split(' ');
                SalesRepre1.Text = names[0];
                // An empty caption gives an empty first word, and Replace throws on an empty
                // search string, so the catch logs it and the captions below are not set.
                txtSalesRepre.Text = salesrepre.Replace(names[0],"");
                txtVeriCompleteMsg.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.VeriCompleteMsg).ToString();
                txtThankYou.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ThankYou).ToString();
                txtFrontCameraStand.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.FrontCameraStand).ToString();
                txtClickContinue.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ClickContinue).ToString();
                btncontinue.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btncontinue).ToString();
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt",
                 "TM_Thankyou/ChangeCaption/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "ChangeCaption - " + ex.Message, ToastLength.Long).Show();
                }

            }
        }
    }
}
