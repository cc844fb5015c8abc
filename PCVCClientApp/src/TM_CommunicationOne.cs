/*
 * Shows a proposal's details and plays a sequence of audio clips, unlocking the agree and disagree
 * buttons only after the last clip has finished. OnCreateView fills the labels, builds the clip
 * paths in CommonVariables.tracks and starts the first clip. _player_Completion then loads each
 * next clip into the same shared player. Agree checks GPS and advances through
 * CommonFunctions.ScreenSequence, while disagree swaps in TM_DisagreeScr. All state that other
 * screens touch lives in static CommonVariables members (_player, tracks, flagPlayPause,
 * showmenu), so OnDestroy must detach handlers and release the player.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.IO;
using Newtonsoft.Json;



using Environment = Android.OS.Environment;
using File = Java.IO.File;
using Stream = Android.Media.Stream;

namespace PCVCClientApp
{
    /// <summary>
    /// Fragment for one playback-gated consent screen; the footer buttons it drives belong to the
    /// Activity, not to this fragment's layout.
    /// </summary>
    public class TM_CommunicationOne : Fragment
    {

        TextView langhead;
        TextView ImpPolicyDetail, PraposerName, MobNo, email, tvLifeIndsured, tvInsuredDOB, tvNomineeName, CommAddress, FutureCoomMsg, DisagreeMsg;
        TextView ApplicationNo, PolicyName_Type, tvOwnerDOB, tvPlanType, tvPolicyOwner;
        TextView txtPolicyOwner, txtMobno, txtemail, txtcommAdd, txtAppNo;
        TextView txtpolnameplantype, txtdob, txtLifeIndsured, txtProductNametxt, txtProductName, txtInsuredDOB, txtNomineeName, txtMessage;
        Button btndisagree, btnagreee;
        ImageView btnReplay, btnPause, btnHome;
        View view;
        /// <summary>
        /// Index of the next clip to play in CommonVariables.tracks, which also equals the number
        /// of clips already finished; replay and the end of the sequence set it back to 0.
        /// </summary>
        int mCompleted = 0;
        AudioManager amanager;
        static int orig_volume;
        int max_volume;

        ArrayList tracks1;
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // A failure in the base call is only logged, so the fragment still goes on to
                // OnCreateView.
                base.OnCreate(savedInstanceState);
            }
            catch (Exception ex)
            {
                // Errors are appended to a text file in the Download folder of external storage,
                // and a toast appears only when writing that file fails as well; every catch in
                // this class uses the same pattern.
                try
                {
                    System.IO.File.AppendAllText($"{Environment.ExternalStorageDirectory}{Java.IO.File.Separator}Download{Java.IO.File.Separator}Insta_Err_Log.txt",
                    $"Error: {ex.Message}{System.Environment.NewLine}InnerException: {ex.InnerException}{System.Environment.NewLine}StackTrace: {ex.StackTrace}");
                }
                catch (Exception e)
                {
                    Toast.MakeText(Application.Context, "OnCreate - " + ex.Message, ToastLength.Long).Show();
                }
            }
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            try
            {
                // The player is a static shared across screens, so a clip left from the previous
                // screen is released before this screen builds its own player.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }


            }
            catch (Exception e1)
            {
                try
                {
                    System.IO.File.AppendAllText($"{Environment.ExternalStorageDirectory}{Java.IO.File.Separator}Download{Java.IO.File.Separator}Insta_Err_Log.txt",
                     $"Error: {e1.Message}{System.Environment.NewLine}InnerException: {e1.InnerException}{System.Environment.NewLine}StackTrace: {e1.StackTrace}");
                }
                catch (Exception e)
                {
                    Toast.MakeText(Application.Context, "OnCreateView - " + e1.Message, ToastLength.Long).Show();
                }
            }
            // The layout and audio are set up on every creation, saved state or not.
            {
                view = inflater.Inflate(Resource.Layout.TM_Communication, container, false);
               
                try
                {
                    CommonVariables.llactionbar.Visibility = ViewStates.Visible;
                    // ScreenID must be set before the audio request below, which copies it into
                    // AudioScriptInputInfo to choose this screen's clips.
                    CommonVariables.ScreenID = 3;
                    CommonVariables.audiopause = "";

                    langhead = CommonVariables.langhead;
                    PraposerName = (TextView)view.FindViewById(Resource.Id.PraposerName);
                    MobNo = (TextView)view.FindViewById(Resource.Id.MobNo);
                    email = (TextView)view.FindViewById(Resource.Id.email);
                    CommAddress = (TextView)view.FindViewById(Resource.Id.CommAddress);
                    FutureCoomMsg = (TextView)view.FindViewById(Resource.Id.Message);
                    DisagreeMsg = (TextView)view.FindViewById(Resource.Id.DisagreeMsg);

                    // The replay, pause and home buttons are found in the Activity's footer, which
                    // outlives this fragment; this is why their click handlers are removed again
                    // in OnDestroy and before leaving the screen.
                    var lay = Activity.FindViewById(Resource.Id.footerdata);
                    btnReplay = (ImageView)lay.FindViewById(Resource.Id.imgbtnReplay);
                    btnPause = (ImageView)lay.FindViewById(Resource.Id.imgbtnPause);
                    btnHome = (ImageView)lay.FindViewById(Resource.Id.imgbtnHome);
                    btnHome.Visibility = ViewStates.Invisible;
                    btnPause.Visibility = ViewStates.Visible;
                    btnReplay.Visibility = ViewStates.Visible;

                    langhead = lay.FindViewById<TextView>(Resource.Id.lang1);
                    langhead.Visibility = ViewStates.Visible;

                    ApplicationNo = (TextView)view.FindViewById(Resource.Id.ApplicationNo);
                    PolicyName_Type = (TextView)view.FindViewById(Resource.Id.PolicyName_Type);
                    tvPlanType = (TextView)view.FindViewById(Resource.Id.tvPlanType);
                    tvPolicyOwner = (TextView)view.FindViewById(Resource.Id.tvPolicyOwner);
                    tvOwnerDOB = (TextView)view.FindViewById(Resource.Id.tvOwnerDOB);
                    tvLifeIndsured = (TextView)view.FindViewById(Resource.Id.tvLifeIndsured);
                    tvInsuredDOB = (TextView)view.FindViewById(Resource.Id.tvInsuredDOB);
                    txtMessage = (TextView)view.FindViewById(Resource.Id.txtMessage);

                    btnagreee = view.FindViewById<Button>(Resource.Id.btnagree);
                    btndisagree = view.FindViewById<Button>(Resource.Id.btndisagree);


                    txtAppNo = (TextView)view.FindViewById(Resource.Id.txtAppNo);
                    txtProductName = (TextView)view.FindViewById(Resource.Id.txtProductName);
                    txtpolnameplantype = (TextView)view.FindViewById(Resource.Id.txtpolnameplantype);
                    txtPolicyOwner = (TextView)view.FindViewById(Resource.Id.txtPolicyOwner);
                    txtdob = (TextView)view.FindViewById(Resource.Id.txtdob);
                    txtLifeIndsured = (TextView)view.FindViewById(Resource.Id.txtLifeIndsured);
                    txtInsuredDOB = (TextView)view.FindViewById(Resource.Id.txtInsuredDOB);

                    // If the font asset or any view lookup above fails, control jumps to the
                    // catch, and the click handlers below are never attached.
                    Typeface font1 = Typeface.CreateFromAsset(Application.Context.Assets, "pfhandbookprolight.otf");
                    ApplicationNo.Typeface = font1;
                    PolicyName_Type.Typeface = font1;
                    tvPlanType.Typeface = font1;
                    tvPolicyOwner.Typeface = font1;
                    tvOwnerDOB.Typeface = font1;
                    tvLifeIndsured.Typeface = font1;
                    tvInsuredDOB.Typeface = font1;
                    txtMessage.Typeface = font1;

                    txtAppNo.Typeface = font1;
                    txtProductName.Typeface = font1;
                    txtpolnameplantype.Typeface = font1;
                    txtPolicyOwner.Typeface = font1;
                    txtdob.Typeface = font1;
                    txtLifeIndsured.Typeface = font1;
                    txtInsuredDOB.Typeface = font1;

                    btnReplay.Click += btnReplay_Click;
                    btnPause.Click += btnPause_Click;
                    btndisagree.Click += btndisagree_Click;
                    btnagreee.Click += btnagreee_Click;

                    // The menu and both answer buttons start disabled; the end of the clip chain,
                    // the unlock in a catch, or pause (for the menu only) turns them back on.
                    CommonVariables.showmenu.Enabled = false;
                    btndisagree.Enabled = false;
                    btnagreee.Enabled = false;
                    ChangeCaption();
                }
                catch (Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText($"{Environment.ExternalStorageDirectory}{Java.IO.File.Separator}Download{Java.IO.File.Separator}Insta_Err_Log.txt",
                         $"Error: {ex.Message}{System.Environment.NewLine}InnerException: {ex.InnerException}{System.Environment.NewLine}StackTrace: {ex.StackTrace}");
                    }
                    catch (Exception e)
                    {
                        Toast.MakeText(Application.Context, "OnCreateView - " + ex.Message, ToastLength.Long).Show();
                    }
                }

                try
                {
                    // The script lookup is keyed by channel, screen, language and product, so a
                    // language change yields a different clip list.
                    var Audioinfo = new Bralerio.AppServices.Info.AudioScriptInputInfo();
                    Audioinfo.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
                    Audioinfo.ScreenID = CommonVariables.ScreenID;
                    Audioinfo.LangID = CommonVariables.LangID;
                    Audioinfo.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;

                    ArrayList filescript = CommonFunctions.GetScriptSequence(Activity, Audioinfo);
                    var path = string.Empty;
                    path = Activity.FilesDir + Java.IO.File.Separator + "Mp3" + Java.IO.File.Separator;

                    CommonVariables.tracks = new ArrayList();
                    var sb = new StringBuilder();
                    foreach (var file in filescript)
                    {
                        // Each clip name is turned into an absolute path under FilesDir/Mp3, for
                        // example "a.mp3" becomes FilesDir + "/Mp3/a.mp3"; clearing the builder
                        // after each append stops one path being prefixed to the next.
                        CommonVariables.tracks.Add(sb.Append(path).Append(file.ToString()).ToString());
                        sb.Clear();
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText($"{Environment.ExternalStorageDirectory}{Java.IO.File.Separator}Download{Java.IO.File.Separator}Insta_Err_Log.txt",
                         $"Error: {ex.Message}{System.Environment.NewLine}InnerException: {ex.InnerException}{System.Environment.NewLine}StackTrace: {ex.StackTrace}");
                    }
                    catch (Exception e)
                    {
                        Toast.MakeText(Application.Context, "OnCreateView - " + ex.Message, ToastLength.Long).Show();
                    }
                }
                try
                {
                    // When CommonVariables.bitmapPicture is already set, no player is created
                    // here, and the answer buttons keep the disabled state set above.
                    if (CommonVariables.bitmapPicture == null)
                    {
                        // Only the first clip is started here; the rest are chained from
                        // _player_Completion. An empty script list makes tracks[0] throw, which is
                        // logged and leaves no player running; the buttons unlock in the catch.
                        Android.Net.Uri filepath = Android.Net.Uri.FromFile(new File(Convert.ToString(CommonVariables.tracks[0])));

                        CommonVariables._player = new MediaPlayer();
                        CommonVariables._player.Reset();
                        CommonVariables._player.SetDataSource(Activity, filepath);
                        // With appVolumeStatus false, the clip is routed to the alarm stream, so
                        // it plays at alarm volume instead of media volume.
                        if (CommonVariables.appVolumeStatus == false)
                        {
                            CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                        }

                        CommonVariables._player.Prepare();
                        CommonVariables._player.Start();

                        // flagPlayPause 1 means playing; _player_Completion only advances the
                        // chain while it is 1, and the pause button toggles it.
                        CommonVariables.flagPlayPause = 1;
                        CommonVariables._player.Completion += _player_Completion;
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText($"{Environment.ExternalStorageDirectory}{Java.IO.File.Separator}Download{Java.IO.File.Separator}Insta_Err_Log.txt",
                         $"Error: {ex.Message}{System.Environment.NewLine}InnerException: {ex.InnerException}{System.Environment.NewLine}StackTrace: {ex.StackTrace}");
                    }
                    catch (Exception e)
                    {
                        Toast.MakeText(Application.Context, "OnCreateView - " + ex.Message, ToastLength.Long).Show();
                    }
                    UnlockControls();
                }

                // Runs whatever happened with the audio setup above.
                CommonFunctions.propdetail(Activity);

            }

            return view;
        }

        /// <summary>
        /// Hands the current position and clip list to CommonFunctions.langChange; the background
        /// of the language header turns grey only when that call returns true, and the captions are
        /// refreshed in both cases.
        /// </summary>
        private void langChange_Click(object sender, EventArgs e)
        {
            if (CommonFunctions.langChange(Activity, mCompleted, CommonVariables.tracks, btnPause, btndisagree, btnagreee))
            {
                langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));
            }
            ChangeCaption();

            // The handler is attached to whatever player CommonVariables._player holds after the
            // call, so the clip chain goes on through this fragment.
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Completion += _player_Completion;
            }
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            // While headphones are flagged, pause and resume are refused with an alert, and the
            // player's state and flag stay as they were.
            if (CommonVariables.headphones)
            {
                CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PIVC process");
                return;
            }
            if (CommonVariables._player != null)
            {
                // Pausing sets the flag to 0 and enables the menu, and resuming sets it back to 1
                // and disables the menu; any other flag value leaves this button doing nothing.
                if (CommonVariables.flagPlayPause == 1)
                {
                    CommonVariables._player.Pause();
                    CommonVariables.flagPlayPause = 0;


                    btnPause.SetImageResource(Resource.Drawable.pausewhite);

                    CommonVariables.showmenu.Enabled = true;
                }
                else
                if (CommonVariables.flagPlayPause == 0)
                {
                    btnPause.SetImageResource(Resource.Drawable.playwhite);
                    CommonVariables._player.Start();
                    CommonVariables.flagPlayPause = 1;

                    CommonVariables.showmenu.Enabled = false;
                }
            }
        }

        private void btnReplay_Click(object sender, EventArgs e)
        {
            try
            {
                if (CommonVariables.headphones)
                {
                    CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PIVC process");
                    return;
                }
                // Replay restarts the whole chain from the first clip, so the answer buttons are
                // locked again until the last clip finishes.
                CommonVariables.showmenu.Enabled = false;
                CommonVariables.audiopause = "";

                CommonVariables.flagPlayPause = 1;
                btnPause.SetImageResource(Resource.Drawable.playwhite);
                mCompleted = 0;

                // Releasing the old player also drops its Completion subscription, so only the new
                // player below drives the chain.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
                // An empty track list throws here, and the catch unlocks the controls.
                Android.Net.Uri filepath = Android.Net.Uri.FromFile(new File(Convert.ToString(CommonVariables.tracks[0])));

                CommonVariables._player = new MediaPlayer();
                CommonVariables._player.SetDataSource(Activity, filepath);
                if (CommonVariables.appVolumeStatus == false)
                {
                    CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                }
                btndisagree.Enabled = false;
                btnagreee.Enabled = false;

                CommonVariables._player.Prepare();
                CommonVariables._player.Start();

                // Subscribing once is enough, because _player_Completion reuses this same player
                // for every later clip through Reset.
                CommonVariables._player.Completion += _player_Completion;

            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText($"{Environment.ExternalStorageDirectory}{Java.IO.File.Separator}Download{Java.IO.File.Separator}Insta_Err_Log.txt",
                  $"TM_CommunicationOne/btnReplay_Click/Error: {ex.Message}{System.Environment.NewLine}InnerException: {ex.InnerException}{System.Environment.NewLine}StackTrace: {ex.StackTrace}");
                }
                catch
                {
                    Toast.MakeText(Application.Context, "btnReplay_Click - " + ex.Message, ToastLength.Long).Show();
                }
                UnlockControls();
            }
        }



        private void _player_Prepared(object sender, EventArgs e)
        {
            CommonVariables._player.Start();
        }

        /// <summary>
        /// Example with three tracks: after clip 0, mCompleted becomes 1 and tracks[1] plays; after
        /// clip 1, tracks[2] plays; after clip 2, mCompleted is 3, which is not below 3, so the
        /// player is released, the counter returns to 0, the controls unlock and the next screen is
        /// requested.
        /// </summary>
        private void _player_Completion(object sender, EventArgs e)
        {

            // A clip that ends while the flag is not 1 leaves mCompleted unchanged and starts
            // nothing.
            if (CommonVariables.flagPlayPause == 1)
            {
                mCompleted += 1;
                // Every path inside ends in break, so the body runs at most once per event; with
                // headphones flagged it is skipped, the counter has still advanced, and no next
                // clip starts.
                while (!CommonVariables.headphones)
                {
                    // Reset returns the finished player to its idle state so that a new data
                    // source can be set on the same object, keeping the one Completion
                    // subscription alive.
                    CommonVariables._player.Reset();
                    if ((mCompleted) < CommonVariables.tracks.Count)
                    {
                        Android.Net.Uri filepath = Android.Net.Uri.FromFile(new File(Convert.ToString(CommonVariables.tracks[mCompleted])));
                        if (filepath == null)
                        {
                            break;
                        }
                        // A clip that fails to load, prepare or start is logged and the chain stops
                        // there, because no further Completion event will come for it; the agree
                        // and disagree buttons unlock as after the last clip.
                        try
                        {
                            CommonVariables._player.SetDataSource(Activity, filepath);
                            if (CommonVariables.appVolumeStatus == false)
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
                                System.IO.File.AppendAllText($"{Environment.ExternalStorageDirectory}{Java.IO.File.Separator}Download{Java.IO.File.Separator}Insta_Err_Log.txt",
                              $"Error: {ex.Message}{System.Environment.NewLine}InnerException: {ex.InnerException}{System.Environment.NewLine}StackTrace: {ex.StackTrace}");
                            }
                            catch
                            {
                                Toast.MakeText(Application.Context, "Player_Completion - " + ex.Message, ToastLength.Long).Show();
                            }
                            UnlockControls();
                        }
                        break;
                    }
                    else if (mCompleted >= CommonVariables.tracks.Count)
                    {
                        // Past the last clip, the shared player is released and nulled so that
                        // later screens and OnDestroy see no player to stop.
                        mCompleted = 0;
                        CommonVariables._player.Release();
                        CommonVariables._player = null;
                        btndisagree.Enabled = true;
                        btnagreee.Enabled = true;
                        CommonVariables.showmenu.Enabled = true;

                        // Finishing the last clip moves on through the same ScreenSequence call
                        // that the agree button uses.
                        CommonFunctions.ScreenSequence(Activity);

                        break;
                    }

                    mCompleted = 0;
                    break;
                }


            }
        }

        private void image_Click(object sender, EventArgs e)
        {
            FragmentTransaction ft1 = FragmentManager.BeginTransaction();
            CameraPreview cameraPreview = new CameraPreview();
            ft1.Replace(Resource.Id.fragment_container, cameraPreview);
            ft1.Commit();
        }

        private void btnagreee_Click(object sender, EventArgs e)
        {
            // Agree does nothing until CommonFunctions.Checkgps returns true.
            if(!(CommonFunctions.Checkgps(Activity)))
            {
                return;
            }
            try
            {
                // Disabling agree first blocks a second tap, and removing the footer handlers
                // stops replay and pause from acting on this screen's player once the next screen
                // takes over the shared footer.
                btnagreee.Enabled = false;
                btnReplay.Click -= btnReplay_Click;
                btnPause.Click -= btnPause_Click;
                CommonFunctions.ScreenSequence(Activity);
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText($"{Environment.ExternalStorageDirectory}{Java.IO.File.Separator}Download{Java.IO.File.Separator}Insta_Err_Log.txt",
                  $"TM_Communication/btnagreee_Click/Error: {ex.Message}{System.Environment.NewLine}InnerException: {ex.InnerException}{System.Environment.NewLine}StackTrace: {ex.StackTrace}");
                }
                catch
                {
                    Toast.MakeText(Application.Context, "btnagreee_Click - " + ex.Message, ToastLength.Long).Show();
                }
            }

        }
        private void btndisagree_Click(object sender, EventArgs e)
        {
            // The button is disabled before the fragment swap so that repeated taps cannot queue
            // more than one transaction.
            btndisagree.Enabled = false;
            FragmentTransaction ft1 = FragmentManager.BeginTransaction();
            TM_DisagreeScr fragmentDisagree = new TM_DisagreeScr();
            ft1.Replace(Resource.Id.fragment_container, fragmentDisagree);
            ft1.Commit();
            // A usage log entry tagged PCVCLogEnum.TimeShared is sent once the transaction has
            // been committed.
            CommonFunctions.UploadUsageLog(Activity, Bralerio.AppServices.Info.PCVCLogEnum.TimeShared, "");
        }

        /// <summary>
        /// Label captions come from CaptionMasterResultInfo and values from
        /// praposalDetailResultInfo; each one is parsed as HTML and flattened back to plain text
        /// through ToString.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                CommonVariables.txt_header_title.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ImpPolicyDetail).ToString();

                // Any exception, such as a null result object, stops the remaining assignments, so
                // later fields keep their layout text; the error is only logged.
                ApplicationNo.Text = Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ApplicationNo.CheckForNull())); PolicyName_Type.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planName.CheckForNull()));
                tvPlanType.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planType.CheckForNull()));
                tvPolicyOwner.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PolicyOwner.CheckForNull()));
                tvOwnerDOB.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.OwnerDOB.CheckForNull()));
                tvLifeIndsured.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.LifeInsured.CheckForNull()));
                tvInsuredDOB.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.InsuredDOB.CheckForNull()));

                // The values are read again on every call, so calling this after the shared
                // proposal data changes refreshes the screen.
                txtAppNo.Text = Convert.ToString(Html.FromHtml((CommonVariables.praposalDetailResultInfo.ApplicationNumber).CheckForNull()));
                txtProductName.Text = Convert.ToString(Html.FromHtml((CommonVariables.praposalDetailResultInfo.PlanName).CheckForNull()));
                txtpolnameplantype.Text = Convert.ToString(Html.FromHtml((CommonVariables.praposalDetailResultInfo.PlanType).CheckForNull()));
                txtPolicyOwner.Text = Convert.ToString(Html.FromHtml((CommonVariables.praposalDetailResultInfo.OwnerName).CheckForNull()));
                txtdob.Text = Convert.ToString(Html.FromHtml((CommonVariables.praposalDetailResultInfo.ownerdob).CheckForNull()));
                txtLifeIndsured.Text = Convert.ToString(Html.FromHtml((CommonVariables.praposalDetailResultInfo.InsuredName).CheckForNull()));
                txtInsuredDOB.Text = Convert.ToString(Html.FromHtml((CommonVariables.praposalDetailResultInfo.insureddob).CheckForNull()));
                // The message line is always cleared here, whatever the layout held.
                txtMessage.Text = "";
                btndisagree.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree.CheckForNull()).ToString();
                btnagreee.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree.CheckForNull()).ToString();
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText($"{Environment.ExternalStorageDirectory}{Java.IO.File.Separator}Download{Java.IO.File.Separator}Insta_Err_Log.txt",
                $"TM_Communication/ChangeCaption/Error: {ex.Message}{System.Environment.NewLine}InnerException: {ex.InnerException}{System.Environment.NewLine}StackTrace: {ex.StackTrace}");
                }
                catch (Exception e)
                {
                    Toast.MakeText(Application.Context, "ChangeCaption - " + ex.Message, ToastLength.Long).Show();
                }
            }
        }

        // When a track cannot be played, the controls unlock as after the last one.
        void UnlockControls()
        {
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            CommonVariables.showmenu.Enabled = true;
        }

        public override void OnDestroy()
        {
            try
            {
                // The footer buttons outlive this fragment, so their handlers are detached here;
                // otherwise a tap on a later screen would still run this fragment's code.
                btnPause.Click -= btnPause_Click;
                btnReplay.Click -= btnReplay_Click;
                btndisagree.Click -= btndisagree_Click;
                btnagreee.Click -= btnagreee_Click;
            }
            catch (Exception ex)
            {

                try
                {
                    System.IO.File.AppendAllText($"{Environment.ExternalStorageDirectory}{Java.IO.File.Separator}Download{Java.IO.File.Separator}Insta_Err_Log.txt",
                $"TM_Communication/OnDestroy/Error: {ex.Message}{System.Environment.NewLine}InnerException: {ex.InnerException}{System.Environment.NewLine}StackTrace: {ex.StackTrace}");
                }
                catch (Exception e)
                {
                    Toast.MakeText(Application.Context, "OnDestroy - " + ex.Message, ToastLength.Long).Show();
                }

            }
            // Completion is detached before Release, so a clip ending during teardown cannot call
            // back into this destroyed fragment; nulling the static lets the next screen's null
            // check skip a second release.
            if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            base.OnDestroy();
        }
    }
}
