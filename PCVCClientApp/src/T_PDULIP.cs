/*
 * Shows an insurance proposal's plan, premium, terms, sum assured, maturity and death benefit, and
 * plays this screen's audio script before any choice can be made. OnCreateView fills the labels,
 * looks up the script's file names for this channel, screen, language and product, turns them into
 * full paths in CommonVariables.tracks, and starts the first path on the shared
 * CommonVariables._player. The completion handler plays the remaining paths in order through that
 * same player, counting them in mCompleted. After the last one, the player is released and the
 * agree, disagree, language, menu and image controls unlock. Any failure while starting a track
 * unlocks the controls the same way.
 */
using System;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Content.Res;
using Android.Content;
using Android.Media;
using Bralerio.AppServices.Info;
using System.Collections;
using System.IO;
using System.Text;

namespace PCVCClientApp
{
    /// <summary>
    /// Shares the player, the track list and the play/pause flag with other screens through
    /// CommonVariables. It also locks the profile image while the script plays.
    /// </summary>
    public class T_PDULIP : Fragment
    {
        #region data members
        private View view;

        private TextView langhead, ApplicationNo, ImpPolicyDetail, policyname_plantype, PreAmt_Freq, DisagreeMsg, prePay_PoliTerm, SumAssured, maturity, DeathBeni;

        private TextView txtapplicationno, txtpolicynameplantype, txtpremiumamount, txtprePay_PoliTerm, txtDeathBeni, txtSumAssured, txtmaturity;

        /// <summary>
        /// Number of script tracks already played in this run; it doubles as the index into
        /// CommonVariables.tracks of the next track to load.
        /// </summary>
        private Int32 mCompleted = 0;

        private AudioManager amanager;
        private static int orig_volume;
        private int max_volume;

        private String[] tracks;

        private Button btndisagree, btnagreee;

        private ImageView image;
        private ImageView btnReplay, btnPause;

        private LinearLayout langChange;
        #endregion
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // Whatever player an earlier screen left running is released first; an exception
                // from that is ignored, so the layout is still inflated.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception ex)
            {

            }

            view = inflater.Inflate(Resource.Layout.T_PD_ULIP, container, false);
            // This value is written to the shared screen ID and sent with the script lookup, so it
            // decides which script is fetched.
            CommonVariables.ScreenID = 17;

            langhead = (TextView)view.FindViewById(Resource.Id.txtlanghead);

            ApplicationNo = (TextView)view.FindViewById(Resource.Id.txtApplicationNo);
            policyname_plantype = (TextView)view.FindViewById(Resource.Id.txtPolicyName_Type);
            PreAmt_Freq = (TextView)view.FindViewById(Resource.Id.txtPreAmt_Freq);
            prePay_PoliTerm = (TextView)view.FindViewById(Resource.Id.txtPrePay_PoliTerm);
            SumAssured = (TextView)view.FindViewById(Resource.Id.txtSumAssured);
            maturity = (TextView)view.FindViewById(Resource.Id.txtMaturity);
            DeathBeni = (TextView)view.FindViewById(Resource.Id.txtDeathBeni);

            txtapplicationno = (TextView)view.FindViewById(Resource.Id.txtApplicationNo_data);
            txtpolicynameplantype = (TextView)view.FindViewById(Resource.Id.txtpolicyname_plantype_data);
            txtpremiumamount = (TextView)view.FindViewById(Resource.Id.txtpremiumamount_data);
            txtprePay_PoliTerm = (TextView)view.FindViewById(Resource.Id.txtPrePay_PoliTerm_Data);
            txtDeathBeni = (TextView)view.FindViewById(Resource.Id.txtDeathBeni_Data);
            txtSumAssured = (TextView)view.FindViewById(Resource.Id.txtSumAssured_Data);
            txtmaturity = (TextView)view.FindViewById(Resource.Id.txtMaturity_Data);

            btndisagree = (Button)view.FindViewById(Resource.Id.btndisagree);
            image = view.FindViewById<ImageView>(Resource.Id.img);

            DisagreeMsg = (TextView)view.FindViewById(Resource.Id.txtDisagreeMsg);
            btnReplay = view.FindViewById<ImageView>(Resource.Id.btnRePlay);
            btnPause = view.FindViewById<ImageView>(Resource.Id.btnPause);
            ImpPolicyDetail = (TextView)view.FindViewById(Resource.Id.txtImpPolicyDetail);
            btnReplay.Click += btnReplay_Click;
            btnPause.Click += btnPause_Click;

            // Grey marks the locked state; UnlockControls and the last completion switch the
            // header to #005d9b.
            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));

            btnagreee = (Button)view.FindViewById(Resource.Id.btnagree);
            langChange = (LinearLayout)view.FindViewById(Resource.Id.lnlang);
            // The strip is only made invisible and keeps its layout space, and it still gets its
            // click handler.
            if (!CommonVariables.IslangChangeVisible)
            {
                langChange.Visibility = ViewStates.Invisible;
            }
            langChange.Click += langChange_Click;

            // Captions are filled before the buttons get their handlers and before any audio is
            // looked up.
            ChangeCaption();

            btndisagree.Click += btndisagree_Click;
            btnagreee.Click += btnagreee_Click;

            // The profile image is locked along with the buttons, the language strip and the menu
            // until the script is over.
            CommonVariables.showmenu.Enabled = false;
            btndisagree.Enabled = false;
            btnagreee.Enabled = false;
            langChange.Enabled = false;
            image.Enabled = false;

            // The script lookup runs outside the try below, so an exception from it is not caught
            // in this method.
            AudioScriptInputInfo _AudioScriptInputInfo = new AudioScriptInputInfo();
            _AudioScriptInputInfo.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
            _AudioScriptInputInfo.ScreenID = CommonVariables.ScreenID;
            _AudioScriptInputInfo.LangID = CommonVariables.LangID;
            _AudioScriptInputInfo.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;

            ArrayList AudioScriptOutput = CommonFunctions.GetScriptSequence(this.Activity, _AudioScriptInputInfo);

            try
            {
                String dir = string.Empty;
                // Paths are built as the files directory plus "/Mp3/" plus each entry, so an entry
                // b.mp3 becomes FilesDir + "/Mp3/b.mp3".
                dir = this.Activity.FilesDir.ToString() + "/Mp3/";
                // When the Mp3 folder is missing this throws, so the rest of the block is skipped
                // and the catch unlocks the controls.
                Directory.GetFiles(dir);
                CommonVariables.tracks = new ArrayList();
                StringBuilder sb = new StringBuilder();
                foreach (object obj in AudioScriptOutput)
                {
                    sb.Append(dir).Append(obj.ToString());
                    CommonVariables.tracks.Add(sb.ToString());
                    sb.Clear();
                }

                // The first track plays only while CommonVariables.bitmapPicture is null;
                // otherwise no audio starts and the controls stay locked in this method.
                if (CommonVariables.bitmapPicture == null)
                {
                    // An empty script makes tracks[0] throw, which reaches the same catch and
                    // unlocks the controls without any audio.
                    var track = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new MediaPlayer();
                    CommonVariables._player.Reset();
                    CommonVariables._player.SetDataSource(this.Activity, track);
                    // Unless the app volume flag is set, audio is routed to the music stream,
                    // which must be chosen before Prepare.
                    if (!CommonVariables.appVolumeStatus)
                    {
                        CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Music);
                    }
                    // Prepare blocks until the file is ready and throws for a file it cannot read.
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    // Setting the flag to 1 marks the player as playing for the pause button.
                    CommonVariables.flagPlayPause = 1;
                    CommonVariables._player.Completion += _player_Completion;

                }

            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                // Building the list and starting the first track share this catch, so a failure at
                // any step unlocks every control, the image included.
                UnlockControls();
            }

            // The profile picture is applied after the audio block, so it shows even when playback
            // failed.
            if (CommonVariables.ProfilePic != null)
            {
                image.SetImageBitmap(CommonVariables.ProfilePic);
            }

            return view;
        }
        void langChange_Click(object sender, EventArgs e)
        {
            // The handler gets the current progress and the track list along with the controls it
            // may change; a true result turns the header grey again.
            if (CommonFunctions.langChange(this.Activity, mCompleted, CommonVariables.tracks, btnPause, btndisagree, btnagreee, langChange))
            {
                langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));
            }

            // The labels are refreshed for the language now in effect.
            ChangeCaption();
            // The completion handler is attached to the player now in CommonVariables._player, so
            // the script keeps advancing on this screen.
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Completion += _player_Completion;
            }
        }
        private void btnPause_Click(object sender, EventArgs e)
        {
            // There is nothing to pause or resume once the player has been released or was never
            // created.
            if (CommonVariables._player == null)
            {
                return;
            }
            // Flag 1 pauses and shows the play icon; flag 0 resumes and shows the pause icon. Any
            // other value does nothing.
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
        private void btnReplay_Click(object sender, EventArgs e)
        {
            // With headphones reported, replay stops at an alert and plays nothing.
            if (CommonVariables.headphones)
            {
                CommonFunctions.ShowAlert(this.Activity, "", "Headphones are not allowed during the PCVC process");
                return;
            }
            // Replay restarts from the first track in the playing state, whatever the state
            // before.
            CommonVariables.flagPlayPause = 1;
            btnPause.SetImageResource(Resource.Drawable.ModCaptionPause);
            mCompleted = 0;

            if (CommonVariables._player != null)
            {
                // The old player is released and the field cleared, so no released player is
                // left in it when the replay below fails.
                CommonVariables._player.Release();
                CommonVariables._player = null;
            }

            try
            {
                var track = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                // A new player is idle on creation, so SetDataSource can follow directly without
                // Reset.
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

                // The controls, image included, lock again only after the replay has started; a
                // failure above leaves them unlocked instead.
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
        private void image_Click(object sender, EventArgs e)
        {
            FragmentTransaction ft = this.FragmentManager.BeginTransaction();
            CameraPreview frm = new CameraPreview();
            ft.Replace(Resource.Id.framelayout, frm);
            ft.Commit();
        }

        /// <summary>
        /// Nothing happens unless CommonFunctions.Checkgps returns true. The button is disabled
        /// before ScreenSequence runs, and if ScreenSequence throws, the exception is swallowed.
        /// </summary>
        private void btnagreee_Click(object sender, EventArgs e)
        {
            if (CommonFunctions.Checkgps(this.Activity))
            {
                try
                {
                    btnagreee.Enabled = false;
                    CommonFunctions.ScreenSequence(this.Activity);
                }

                catch (Exception ex)
                {
                    ex.Message.ToString();
                }
            }
        }
        private void btndisagree_Click(object sender, EventArgs e)
        {
            // Disabling first stops repeated taps from committing more than one transaction; the
            // disagree screen then replaces this one in the frame layout.
            btndisagree.Enabled = false;
            FragmentTransaction ft = this.FragmentManager.BeginTransaction();
            TM_DisagreeScr frm = new TM_DisagreeScr();
            ft.Replace(Resource.Id.framelayout, frm);
            ft.Commit();
        }
        /// <summary>
        /// With two tracks, the end of tracks[0] gives mCompleted 1 and tracks[1] is loaded. The
        /// end of tracks[1] gives 2, which is not below Count, so the run ends and the controls
        /// unlock.
        /// </summary>
        private void _player_Completion(object sender, EventArgs e)
        {
            // The count goes up even while headphones are reported, but the next track is then not
            // loaded, so playback stops after the current one.
            mCompleted++;
            if (CommonVariables.headphones)
            {
                return;
            }

            // Reset puts the finished player back to idle, which SetDataSource needs before the
            // next track can be set.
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
                    // A track that cannot be prepared stops the sequence there and unlocks the
                    // controls; later tracks are not tried.
                    UnlockControls();
                }
                return;
            }
            else if (mCompleted >= CommonVariables.tracks.Count)
            {
                // The counter returns to 0 and the player is released, so a later replay builds a
                // new player from the first track.
                mCompleted = 0;
                CommonVariables._player.Release();
                CommonVariables._player = null;
                btndisagree.Enabled = true;
                btnagreee.Enabled = true;
                CommonVariables.showmenu.Enabled = true;
                image.Enabled = true;
                langChange.Enabled = true;
                langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#005d9b"));

            }
        }

        // When a track cannot be played, the controls unlock as after the last one.
        void UnlockControls()
        {
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            CommonVariables.showmenu.Enabled = true;
            image.Enabled = true;
            langChange.Enabled = true;
            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#005d9b"));
        }

        public override void OnDestroy()
        {
            // The player is released, so a paused or playing script does not outlive the screen.
            if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            base.OnDestroy();
        }

        /// <summary>
        /// Captions are read from CommonVariables.CaptionMasterResultInfo and stripped of markup;
        /// values come from CommonVariables.praposalDetailResultInfo with "Rs." or "Years" added as
        /// text.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                
                langhead.Text = " View In " + CommonVariables.Langhead;
                
                ApplicationNo.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ApplicationNo).ToString();
                // This label shows only the plan type caption, while its value below shows only
                // the plan name.
                policyname_plantype.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planType).ToString();
                PreAmt_Freq.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PremiumAmt).ToString() + ", "
                    + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.Frequency).ToString();
                prePay_PoliTerm.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PolicyTerm).ToString() + ", "
                    + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PremiumPayTerm).ToString();
                SumAssured.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.SumAssured).ToString();
                maturity.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.MaturityAmt).ToString();
                DeathBeni.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DeathBeni).ToString();

                txtapplicationno.Text = CommonVariables.praposalDetailResultInfo.ApplicationNumber;
                txtpolicynameplantype.Text = CommonVariables.praposalDetailResultInfo.PlanName;
                // A policy term of 10 and a premium paying term of 5 display as "10 Years, 5
                // Years".
                txtprePay_PoliTerm.Text = CommonVariables.praposalDetailResultInfo.PolicyTerm + " Years, " + CommonVariables.praposalDetailResultInfo.PremiumPayTerm + " Years";
                txtpremiumamount.Text = "Rs. " + CommonVariables.praposalDetailResultInfo.PremiumAmt + ", " + CommonVariables.praposalDetailResultInfo.Frequency;
                txtDeathBeni.Text = "Rs. " + CommonVariables.praposalDetailResultInfo.DeathBenifit;
                txtSumAssured.Text = "Rs. " + CommonVariables.praposalDetailResultInfo.SumAssured;

                // With Maturity4 of 100000 and Maturity8 of 150000, the markup is " @ 4% : Rs.
                // 100000,<br />@ 8% : Rs.150000", shown as two lines.
                String _Maturity = " @ 4% : Rs. " + CommonVariables.praposalDetailResultInfo.Maturity4 + ",<br />@ 8% : Rs."
                    + CommonVariables.praposalDetailResultInfo.Maturity8;
                // Unlike the other labels, this one keeps the Html.FromHtml result as spannable
                // text, so the <br /> becomes a real line break.
                txtmaturity.SetText(Html.FromHtml(_Maturity), TextView.BufferType.Spannable);

                DisagreeMsg.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DisagreeMsg).ToString();
                ImpPolicyDetail.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ImpPolicyDetail).ToString();

                btndisagree.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree).ToString();
                btnagreee.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree).ToString();
            }
            catch (Exception ex)
            {
                // All assignments share one try, so the first missing caption or proposal value
                // leaves every later label without its text.
                ex.Message.ToString();
            }
        }
    }  
}
