/*
 * Shows policy details from the current proposal and plays this screen's audio script one track at
 * a time, keeping the agree, disagree, language and menu controls locked until the script ends or
 * fails. OnCreateView fills the labels through ChangeCaption, looks up the script's file names and
 * stores their full paths in CommonVariables.tracks, then starts the first track on the shared
 * CommonVariables._player. Each completion moves mCompleted forward and loads the next path into
 * the same player. After the last track the player is released and the controls unlock. Replay,
 * pause and language change all work on that shared player and on CommonVariables.flagPlayPause.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;
using System;
using Android.Media;
using Android.Hardware;
using System.Collections;
using System.IO;
using Android.Graphics;
using Java.IO;
using System.Text;
using Bralerio.AppServices.Info;

namespace PCVCClientApp
{
    /// <summary>
    /// Holds no player of its own: the MediaPlayer, the track list and the play/pause flag all live
    /// in CommonVariables, and whatever player is found there is released when this view is
    /// created.
    /// </summary>
    public class T_PDForImmediateAnnuity : Fragment
    {
        #region data members
        private View view;

        private ImageView image, btnReplay, btnPause;
        private ImageView imgview;

        private LinearLayout langChange;

        /// <summary>
        /// Count of tracks finished in the current run, which is also the index of the next track
        /// to play; it goes back to 0 after the last track and on replay, and is handed to
        /// CommonFunctions.langChange.
        /// </summary>
        private Int32 mCompleted = 0;

        private AudioManager amanager;
        private static int orig_volume;
        private int max_volume;

        private String[] tracks;
        /// <summary>
        /// Caption labels; those that ChangeCaption sets take their text from
        /// CommonVariables.CaptionMasterResultInfo.
        /// </summary>
        private TextView langhead, ImpPolicyDetail, PraposerName,  MobNo, email, CommAddress, FutureCoomMsg, DisagreeMsg,
                        ApplicationNo,PolicyName_Type,PreAmt_Freq,PrePay_PoliTerm;

        /// <summary>
        /// Value labels that ChangeCaption fills from the proposal details rather than from
        /// captions.
        /// </summary>
        private TextView txtprapname, txtMobno, txtemail, txtcommAdd, txtAppNo, txtpolname, txtpreAmt;
        private Button btndisagree, btnagreee;

        #endregion
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // A player left over from an earlier screen is released before this screen builds
                // its own; any exception from that release is ignored, so the view is still
                // created.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception ex)
            {
            }

            view = inflater.Inflate(Resource.Layout.T_PD_Immediate, container, false);
            // The screen number is stored globally and sent as ScreenID in the script lookup
            // below, so it selects which script plays here.
            CommonVariables.ScreenID = 15;

            langhead = (TextView)view.FindViewById(Resource.Id.txtlanghead);

            ImpPolicyDetail= (TextView)view.FindViewById(Resource.Id.txtImpPolicyDetail);  
            ApplicationNo = (TextView)view.FindViewById(Resource.Id.txtApplicationNo);
            PolicyName_Type = (TextView)view.FindViewById(Resource.Id.txtPolicyName_Type);
            PreAmt_Freq = (TextView)view.FindViewById(Resource.Id.txtPreAmt_Freq);
            DisagreeMsg = (TextView)view.FindViewById(Resource.Id.txtDisagreeMsg);

            txtAppNo = (TextView)view.FindViewById(Resource.Id.txtApplicationNo_data);
            txtpolname = (TextView)view.FindViewById(Resource.Id.txtpolicyname_plantype_data);
             txtpreAmt = (TextView)view.FindViewById(Resource.Id.txtpremiumamount_data);

             btndisagree = view.FindViewById<Button>(Resource.Id.btndisagree);
             btnagreee = view.FindViewById<Button>(Resource.Id.btnagree);
            image = view.FindViewById<ImageView>(Resource.Id.img);
            btnReplay = view.FindViewById<ImageView>(Resource.Id.btnRePlay);
            btnPause = view.FindViewById<ImageView>(Resource.Id.btnPause);
            btnReplay.Click += btnReplay_Click;
            btnPause.Click += btnPause_Click;
            btndisagree.Click += btndisagree_Click;
            btnagreee.Click += btnagreee_Click;

            langChange = (LinearLayout)view.FindViewById(Resource.Id.lnlang);
            // The strip is only made invisible, so it keeps its space in the layout, and its click
            // handler is attached either way.
            if (!CommonVariables.IslangChangeVisible)
            {
                langChange.Visibility = ViewStates.Invisible;
            }
            langChange.Click += langChange_Click;

            // A grey header marks that the script is still running; it changes to #005d9b when the
            // controls unlock.
            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));

            // Captions are set before the audio lookup, so the labels show even when no audio can
            // be found.
            ChangeCaption();

            try
            {
                // The track list is emptied first, so a failed lookup or a missing Mp3 folder
                // leaves no earlier screen's tracks to play here.
                CommonVariables.tracks = new ArrayList();
                // The script is looked up by channel, this screen's ID, the current language and
                // the proposal's product.
                AudioScriptInputInfo _AudioScriptInputInfo = new AudioScriptInputInfo();
                _AudioScriptInputInfo.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
                _AudioScriptInputInfo.ScreenID = CommonVariables.ScreenID;
                _AudioScriptInputInfo.LangID = CommonVariables.LangID;
                _AudioScriptInputInfo.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;

                ArrayList AudioScriptOutput = CommonFunctions.GetScriptSequence(this.Activity, _AudioScriptInputInfo);
                String dir = string.Empty;
                // Each returned entry is treated as a file name inside the Mp3 folder under the
                // app's files directory, so an entry a.mp3 becomes FilesDir + "/Mp3/a.mp3".
                dir = this.Activity.FilesDir.ToString() + "/Mp3/";
                // Throws if the Mp3 folder does not exist, which leaves the track list empty.
                Directory.GetFiles(dir);
                // One builder is reused and cleared for each entry, so each stored path holds
                // exactly one file name.
                StringBuilder sb = new StringBuilder();
                foreach (object obj in AudioScriptOutput)
                {
                    sb.Append(dir).Append(obj.ToString());
                    CommonVariables.tracks.Add(sb.ToString());
                    sb.Clear();
                }

            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            // Every way off this screen stays disabled until the whole script has played or
            // playback fails.
            CommonVariables.showmenu.Enabled = false;
            btndisagree.Enabled = false;
            langChange.Enabled = false;
            btnagreee.Enabled = false;

            // The stored profile picture, if there is one, replaces the layout's image.
            if (CommonVariables.ProfilePic != null)
            {
                image.SetImageBitmap(CommonVariables.ProfilePic);
            }
            try
            {
                // Audio starts only while CommonVariables.bitmapPicture is null; otherwise nothing
                // plays, and this method leaves the controls disabled.
                if (CommonVariables.bitmapPicture == null)
                {
                    // An empty track list throws here and is caught below, so nothing plays and
                    // the buttons unlock.
                    var track = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new MediaPlayer();
                    CommonVariables._player.Reset();
                    CommonVariables._player.SetDataSource(this.Activity, track);
                    // Unless the app volume flag is set, output goes to the music stream; the
                    // stream type has to be set before Prepare for the player to use it.
                    if (!CommonVariables.appVolumeStatus)
                    {
                        CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Music);
                    }

                    // Prepare runs synchronously, so a missing or unreadable file throws here and
                    // goes to the catch below.
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    // A flagPlayPause of 1 means playing and 0 means paused; btnPause_Click reads
                    // it to decide which way to toggle.
                    CommonVariables.flagPlayPause = 1;
                    // From here the completion handler drives the rest of the sequence, starting
                    // with tracks[1].
                    CommonVariables._player.Completion += _player_Completion;
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                // A failed start unlocks the controls, so the screen can still be left without
                // hearing the script.
                UnlockControls();
            }
            return view;
        }
        void langChange_Click(object sender, EventArgs e)
        {
            // CommonFunctions.langChange receives the progress and the track list along with the
            // controls it may change; when it returns true, the header goes back to grey as during
            // playback.
            if (CommonFunctions.langChange(this.Activity, mCompleted, CommonVariables.tracks, btnPause,btndisagree,btnagreee,langChange))
            {
                langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));
            }

            // The captions are read again in whatever language is now current.
            ChangeCaption();
            // The handler is attached to whichever player CommonVariables._player now holds, so
            // its completions keep advancing this screen's sequence.
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Completion += _player_Completion;
            }
        }
        private void btnPause_Click(object sender, EventArgs e)
        {
            // With no player, as after the script has ended and the player was released, the
            // button does nothing.
            if (CommonVariables._player != null)
            {

                // The icon shows the action of the next tap: play while paused, pause while
                // playing. A flag value other than 0 or 1 leaves everything unchanged.
                if (CommonVariables.flagPlayPause == 1)
                {
                    CommonVariables._player.Pause();
                    CommonVariables.flagPlayPause = 0;
                    btnPause.SetImageResource(Resource.Drawable.play);
                }
                else if (CommonVariables.flagPlayPause == 0)
                {
                    btnPause.SetImageResource(Resource.Drawable.ModCaptionPause);
                    CommonVariables._player.Start();
                    CommonVariables.flagPlayPause = 1;
                }
            }
        }
        private void btnReplay_Click(object sender, EventArgs e)
        {
            // While headphones are reported, replay shows an alert instead of playing.
            if (CommonVariables.headphones)
            {
                CommonFunctions.ShowAlert(this.Activity, "", "Headphones are not allowed during the PCVC process");
                return;
            }

            // Replay always starts in the playing state at the first track.
            CommonVariables.flagPlayPause = 1;
            btnPause.SetImageResource(Resource.Drawable.ModCaptionPause);
            mCompleted = 0;

            if (CommonVariables._player != null)
            {
                CommonVariables._player.Release();
                CommonVariables._player = null;
            }

            try
            {
                var track = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                // A new MediaPlayer starts idle, so no Reset is needed before SetDataSource.
                CommonVariables._player = new MediaPlayer();
                CommonVariables._player.SetDataSource(this.Activity, track);
                if (!CommonVariables.appVolumeStatus)
                {
                    CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Music);
                }
                langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));
                CommonVariables._player.Prepare();
                CommonVariables._player.Start();
                CommonVariables._player.Completion += _player_Completion;

                // The controls lock again only once playback has started; if any step above
                // throws, they are unlocked instead.
                btndisagree.Enabled = false;
                btnagreee.Enabled = false;
                langChange.Enabled = false;
                CommonVariables.showmenu.Enabled = false;
                image.Enabled = false;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                UnlockControls();
            }
        }

        /// <summary>
        /// With three tracks, the end of tracks[0] sets mCompleted to 1 and loads tracks[1]. The
        /// end of tracks[2] sets it to 3, which is not below Count, so the player is released and
        /// the controls unlock.
        /// </summary>
        private void _player_Completion(object sender, EventArgs e)
        {
            // The counter moves before the headphone check, so while headphones are reported the
            // finished track is counted but the next one is not loaded, and the sequence stops
            // there.
            mCompleted++;

            if (CommonVariables.headphones)
            {
                return;
            }
            // Reset returns the finished player to the idle state, the only state in which
            // SetDataSource may be called for the next track.
            CommonVariables._player.Reset();
            if (mCompleted < CommonVariables.tracks.Count)
            {
                var track = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[mCompleted])));
                if (track == null)
                {
                    return;
                }
                try
                {
                    CommonVariables._player.SetDataSource(this.Activity, track);
                    if (!CommonVariables.appVolumeStatus)
                    {
                        CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Music);
                    }
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                }
                catch (Exception ex)
                {
                    ex.Message.ToString();
                    // A track that cannot be prepared ends the run: the controls unlock and no
                    // later track is tried.
                    UnlockControls();
                }
                return;
            }
            else if (mCompleted >= CommonVariables.tracks.Count)
            {
                // With the counter at zero and no player, a replay starts cleanly with a new
                // player.
                mCompleted = 0;
                CommonVariables._player.Release();
                CommonVariables._player = null;
                btndisagree.Enabled = true;
                btnagreee.Enabled = true;
                CommonVariables.showmenu.Enabled = true;
                langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#005d9b"));
                langChange.Enabled = true;
            }
        }

        // When a track cannot be played, the controls unlock as after the last one.
        void UnlockControls()
        {
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            CommonVariables.showmenu.Enabled = true;
            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#005d9b"));
            langChange.Enabled = true;
        }

        public override void OnDestroy()
        {
            // The player is released, so a paused or playing script does not outlive the screen.
            if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            base.OnDestroy();
        }
        private void image_Click(object sender, EventArgs e)
        {
            FragmentTransaction ft = this.FragmentManager.BeginTransaction();
            CameraPreview frm = new CameraPreview();
            ft.Replace(Resource.Id.framelayout, frm);
            ft.Commit();
        }

        /// <summary>
        /// Agree acts only when CommonFunctions.Checkgps returns true, and the button is disabled
        /// before ScreenSequence so a second tap cannot run it again.
        /// </summary>
        private void btnagreee_Click(object sender, EventArgs e)
        {
            if (CommonFunctions.Checkgps(this.Activity))
            {
                btnagreee.Enabled = false;
                CommonFunctions.ScreenSequence(this.Activity);
            }
        }
        private void btndisagree_Click(object sender, EventArgs e)
        {
            // The button is disabled first, so repeated taps do not commit more than one
            // transaction; the disagree screen then takes this screen's place in the frame layout.
            btndisagree.Enabled = false;

            FragmentTransaction ft = this.FragmentManager.BeginTransaction();
            TM_DisagreeScr frm = new TM_DisagreeScr();
            ft.Replace(Resource.Id.framelayout, frm);
            ft.Commit();
        }
        /// <summary>
        /// Caption texts pass through Html.FromHtml(...).ToString(), which drops any markup and
        /// keeps plain text; proposal values are shown as they are.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                
                langhead.Text = " View In " + CommonVariables.Langhead; 

                ImpPolicyDetail.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ImpPolicyDetail).ToString();
                ApplicationNo.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ApplicationNo).ToString();

                // Caption pairs are joined with a bare comma, while the value lines below use a
                // comma and a space.
                PolicyName_Type.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planName).ToString() + ","
                    + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planType).ToString();

                PreAmt_Freq.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PremiumAmt).ToString() + ","
                    + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.Frequency).ToString();

                DisagreeMsg.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DisagreeMsg).ToString();
                btndisagree.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree).ToString();
                btnagreee.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree).ToString();


                txtAppNo.Text = CommonVariables.praposalDetailResultInfo.ApplicationNumber;
                txtpolname.Text = CommonVariables.praposalDetailResultInfo.PlanName + ", " + CommonVariables.praposalDetailResultInfo.PlanType;
                // For a premium of 5000 paid Yearly, the line reads "Rs. 5000, Yearly".
                txtpreAmt.Text = "Rs. " + CommonVariables.praposalDetailResultInfo.PremiumAmt + ", " + CommonVariables.praposalDetailResultInfo.Frequency;
            }
            catch (Exception ex)
            {
                // All assignments share one try, so a failure such as a missing caption or
                // proposal object skips every label after it.
                ex.Message.ToString();
            }
        }
    }
}
