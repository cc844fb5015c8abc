/*
 * Runs a screen of sum assured figures that plays a chain of audio tracks and keeps the user's
 * controls locked until the chain ends. OnCreateView releases any leftover shared player, fills
 * the captions, locks the menu, agree, disagree and language controls, builds track paths from the
 * script sequence and starts the first track. Each Completion event moves mCompleted to the next
 * path, but only while headphones are not flagged; after the last track, or on a load failure, the
 * controls unlock. The player, track list, play/pause flag and seqID are shared through
 * CommonVariables, and a language change hands the player, the current index and the buttons to
 * CommonFunctions.
 */
using System;
using System.Collections;
using Android.App;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Bralerio.AppServices.Info;
using PCVCClientApp;
using Android.Content;
using System.Text;
using System.IO;
using System.Timers;
using Android.Content.PM;
using Android.Provider;

namespace PCVCClientApp
{
    public class M_PDTwo_HealthSinglePremiumPSP : Android.App.Fragment
    {
        View view;
        TextView langhead, ImpPolicyDetail, SumAssured, DisagreeMsg, txSumAssured;
        Button btnagreee, btndisagree;
        LinearLayout langChange;
        /// <summary>
        /// Index into CommonVariables.tracks of the track now playing; passed to
        /// CommonFunctions.langChange and set back to 0 when the chain ends.
        /// </summary>
        int mCompleted;
        AudioManager amanager;
        static int orig_volume;
        int max_volume;
        ImageView image;
        ImageView btnReplay;
        ImageView btnPause;
        string[] tracks;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.T_PDScreen_2_HLTHSinPrmPSP, container, false);
            // ScreenID is set before the audio request below copies it, so the script lookup uses
            // this screen's ID.
            CommonVariables.ScreenID = 11;
            try
            {

                // Any player from an earlier screen is released before this screen starts its own;
                // errors during release are ignored.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception)
            {
            }
            langhead = (TextView)view.FindViewById(Resource.Id.audioText);
            ImpPolicyDetail = (TextView)view.FindViewById(Resource.Id.policynoHeading);
            SumAssured = (TextView)view.FindViewById(Resource.Id.sumassuredrewHeading);
            DisagreeMsg = (TextView)view.FindViewById(Resource.Id.txtdisagreeMessage);
            txSumAssured = (TextView)view.FindViewById(Resource.Id.sumAss);
            btnagreee = (Button)view.FindViewById(Resource.Id.dbtnagree);
            btndisagree = (Button)view.FindViewById(Resource.Id.dbtndisagree);

            image = (ImageView)view.FindViewById(Resource.Id.llimagebutton);
            btnReplay = view.FindViewById<ImageView>(Resource.Id.replayBtn);
            btnPause = view.FindViewById<ImageView>(Resource.Id.pausebtn);
            btnReplay.Click += btnReplay_Click;
            btnPause.Click += btnPause_Click;
            btndisagree.Click += btndisagree_Click;
            btnagreee.Click += btnagreee_Click;

            langChange = (LinearLayout)view.FindViewById(Resource.Id.langchange);
            if (!CommonVariables.IslangChangeVisible)
            {
                langChange.Visibility = ViewStates.Invisible;
            }
            langChange.Click += langChange_Click;
            // Runs only after all views are found, since it writes into them.
            ChangeCaption();
            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));

            if (CommonVariables.ProfilePic != null)
            {
                image.SetImageBitmap(CommonVariables.ProfilePic);
            }
            // Locked until _player_Completion reaches the end of the tracks or UnlockControls runs
            // after a failure.
            CommonVariables.showmenu.Enabled = false;
            btndisagree.Enabled = false;
            btnagreee.Enabled = false;
            langChange.Enabled = false;

            AudioScriptInputInfo audioInputInfo = new AudioScriptInputInfo();
            audioInputInfo.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
            audioInputInfo.ScreenID = CommonVariables.ScreenID;
            audioInputInfo.LangID = CommonVariables.LangID;
            audioInputInfo.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;

            ArrayList scriptSequence = CommonFunctions.GetScriptSequence(Activity, audioInputInfo);

            try
            {
                string targetPath = string.Empty;
                targetPath = Activity.FilesDir.ToString() + "/Mp3/";
                // Throws if the Mp3 folder is missing, which skips all audio and unlocks the
                // controls through the catch.
                string[] files = System.IO.Directory.GetFiles(targetPath);

                CommonVariables.tracks = new ArrayList();

                StringBuilder sb = new StringBuilder();
                // Each script entry becomes a full path, e.g. "a.mp3" gives FilesDir +
                // "/Mp3/a.mp3"; the builder is cleared between entries.
                foreach (var text in scriptSequence)
                {
                    CommonVariables.tracks.Add(sb.Append(targetPath).Append(text.ToString()).ToString());
                    sb.Clear();
                }
                // Only with bitmapPicture null is a player made and started; otherwise the
                // controls stay as locked above.
                if (CommonVariables.bitmapPicture == null)
                {
                    Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new MediaPlayer();
                    CommonVariables._player.Reset();
                    CommonVariables._player.SetDataSource(Activity, contentUri);
                    if (!CommonVariables.appVolumeStatus)
                    {
                        CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Music);
                    }
                    // A missing or unreadable file throws in Prepare, before Start, and the catch
                    // unlocks the controls.
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    CommonVariables.flagPlayPause = 1;
                    // Attached after a successful start; OnDestroy detaches it before releasing.
                    CommonVariables._player.Completion += _player_Completion;
                }
            }
            catch (Exception ex)
            {
                string str = ex.Message.ToString();
                UnlockControls();
            }
            return view;
        }

        private void langChange_Click(object sender, EventArgs e)
        {
            // The current index, the track list and the controls go to CommonFunctions.langChange;
            // a true result resets the header to its in-progress color.
            if (CommonFunctions.langChange(Activity, mCompleted, CommonVariables.tracks, btnPause, btndisagree, btnagreee, langChange))
            {
                langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));
            }
            // Captions are refreshed whatever langChange returned, and if a player exists
            // afterwards the completion handler is attached to it so the chain can go on.
            ChangeCaption();
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Completion += _player_Completion;
            }
        }

        private void btnagreee_Click(object sender, EventArgs e)
        {
            // No action until the GPS check passes; the button stays enabled for another try.
            if (!CommonFunctions.Checkgps(Activity))
            {
                return;
            }
            // Disabled before ScreenSequence so a quick second tap cannot advance twice.
            btnagreee.Enabled = false;
            try
            {
                CommonFunctions.ScreenSequence(Activity);
                CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.Agree, "");
            }
            catch (Exception ex)
            {
                string Str = ex.Message.ToString();
            }
        }

        private void btndisagree_Click(object sender, EventArgs e)
        {
            // Replaces this fragment with the disagree screen in fragment_containerr, then sends
            // the usage log.
            btndisagree.Enabled = false;
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            TM_DisagreeScr fragmentDisagree = new TM_DisagreeScr();

            transaction.Replace(Resource.Id.fragment_containerr, fragmentDisagree);
            transaction.Commit();
            CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.Disagree, "");
        }

        private void btnPause_Click(Object sender, EventArgs e)
        {
            // Does nothing when no player exists; the icon always shows the action the next tap
            // will take.
            if (CommonVariables._player != null)
            {
                if (CommonVariables.flagPlayPause == 1)
                {
                    CommonVariables._player.Pause();
                    CommonVariables.flagPlayPause = 0;
                    btnPause.SetImageResource(Resource.Drawable.playCopy);
                }
                else if (CommonVariables.flagPlayPause == 0)
                {
                    btnPause.SetImageResource(Resource.Drawable.pauseCopy);
                    CommonVariables._player.Start();
                    CommonVariables.flagPlayPause = 1;
                }
            }
        }

        private void btnReplay_Click(Object sender, EventArgs e)
        {
            // Replay is refused while headphones are flagged.
            if (CommonVariables.headphones)
            {
                CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PCVC process");
                return;
            }
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Release();
                CommonVariables._player = null;
            }
            // seqID is lowered by two before ScreenSequence is called; Agree makes the same call
            // without the change.
            CommonVariables.seqID -= 2;
            CommonFunctions.ScreenSequence(Activity);
            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));
        }

        /// <summary>
        /// The while body runs at most once because each path ends in break; with headphones
        /// flagged the body is skipped, so the player is not reset and the next track does not
        /// start. With three tracks, completions raise mCompleted to 1, 2 and 3, and at 3 the chain
        /// ends.
        /// </summary>
        void _player_Completion(object sender, EventArgs e)
        {
            mCompleted++;
            while (!CommonVariables.headphones)
            {
                // Reset returns the completed player to idle, which SetDataSource needs.
                CommonVariables._player.Reset();
                if (mCompleted < CommonVariables.tracks.Count)
                {
                    Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[mCompleted])));
                    if (contentUri != null)
                    {
                        try
                        {
                            CommonVariables._player.SetDataSource(Activity, contentUri);
                            if (!CommonVariables.appVolumeStatus)
                            {
                                CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Music);
                            }
                            CommonVariables._player.Prepare();
                            CommonVariables._player.Start();
                        }
                        catch (Exception ex)
                        {
                            string str = ex.Message.ToString();
                            // A failed track leaves the player without a source, so no further
                            // completion comes and the remaining tracks are skipped.
                            UnlockControls();
                        }
                    }
                    else break;
                }
                else
                {
                    if (mCompleted >= CommonVariables.tracks.Count)
                    {
                        // The shared player is released and nulled, so pause taps and OnDestroy
                        // find no player, and mCompleted is ready for a new chain.
                        mCompleted = 0;
                        CommonVariables._player.Release();
                        CommonVariables._player = null;
                        langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#005d9b"));
                        CommonVariables.showmenu.Enabled = true;
                        btndisagree.Enabled = true;
                        btnagreee.Enabled = true;

                        langChange.Enabled = true;
                    }
                    else
                    {
                        mCompleted = 0;
                        CommonVariables._player.Release();
                        CommonVariables._player = null;
                    }
                }
                break;
            }
        }

        // When a track cannot be played, the controls unlock as after the last one.
        void UnlockControls()
        {
            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#005d9b"));
            CommonVariables.showmenu.Enabled = true;
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            langChange.Enabled = true;
        }

        public override void OnDestroy()
        {
            // Detaching before Release keeps a late completion from reaching this fragment.
            if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            base.OnDestroy();
        }

        /// <summary>
        /// Html.FromHtml then ToString drops markup and keeps plain text; an exception stops the
        /// remaining assignments, leaving those captions unchanged.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                ImpPolicyDetail.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ImpPolicyDetail).ToString();
                SumAssured.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.SumAssured).ToString();
                DisagreeMsg.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DisagreeMsg).ToString();
                txSumAssured.Text = "Rs. " + CommonVariables.praposalDetailResultInfo.SumAssured;
                btndisagree.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree).ToString();
                btnagreee.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree).ToString();
            }
            catch (Exception exp)
            {
                string error = exp.Message.ToString();
            }
        }

    }
}
