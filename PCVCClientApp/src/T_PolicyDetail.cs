/*
 * Shows a proposal's policy figures and plays a chain of audio script files before the customer
 * may agree or disagree. OnCreateView releases any shared player, fills the labels through
 * ChangeCaption, builds the track paths in CommonVariables.tracks from the script sequence, and
 * starts the first track. Each completion of the shared CommonVariables._player runs
 * _player_Completion, which plays the next path until the list is used up and then enables the
 * buttons and the language control. Replay restarts the same chain from the first path, pause
 * toggles the shared player through CommonVariables.flagPlayPause, and OnDestroy releases the
 * player.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Content;
using System;
using Bralerio.AppServices.Info;
using System.Collections;
using Bralerio.AppServices.UIService;
using Android.Media;
using Java.IO;
using Android.Net;
using System.Text;
using Android.Text;
using Android.Graphics;

namespace PCVCClientApp
{
    public class T_PolicyDetail : Fragment
    {
        View view = null;
        /// <summary>
        /// Index into CommonVariables.tracks of the track now playing; _player_Completion advances
        /// it and sets it back to 0 after the last track, and btnReplay_Click also resets it to 0.
        /// </summary>
        int mCompleted;
        AudioManager amanager;
        static int orig_volume;
        int max_volume;

        string[] tracks;
        TextView langhead;
        TextView ImpPolicyDetail;
        TextView ApplicationNo;
        TextView PolicyName_Type;
        TextView PreAmt_Freq;
        TextView PrePay_PoliTerm;
        TextView DisagreeMsg;
        TextView txtAppNo;
        TextView txtpolname;
        TextView txtpreAmt;
        TextView txtprepayterm;
        TextView txtSumassured;
        TextView txtMatAmt;
        TextView txtDeathBeni;
        TextView SumAssured;
        Button btndisagree;
        Button btnagreee;
        LinearLayout langChange;
        ImageView image;
        ImageView btnReplay, btnPause;
        ImageView imgview;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // A player left in the shared CommonVariables._player by another screen is released
            // first, so its audio cannot overlap this screen's script; any error from the release
            // is ignored.
            try
            {
                if (CommonVariables._player != null)
                {

                    CommonVariables._player.Release();
                    CommonVariables._player = null;

                }
            }
            catch (Exception ex)
            { }

            view = inflater.Inflate(Resource.Layout.S4_PolicyDetail, container, false);

            // ScreenID must be set before the AudioScriptInputInfo below is built, because
            // info.ScreenID is copied from it.
            CommonVariables.ScreenID = 5;

            langhead = (TextView)view.FindViewById(Resource.Id.langhead);
            ImpPolicyDetail = (TextView)view.FindViewById(Resource.Id.ImpPolicyDetail);
            ApplicationNo = (TextView)view.FindViewById(Resource.Id.ApplicationNo);
            PolicyName_Type = (TextView)view.FindViewById(Resource.Id.PolicyName_Type);
            PreAmt_Freq = (TextView)view.FindViewById(Resource.Id.PreAmt_Freq);
            PrePay_PoliTerm = (TextView)view.FindViewById(Resource.Id.PrePay_PoliTerm);
            DisagreeMsg = (TextView)view.FindViewById(Resource.Id.DisagreeMsg);
            SumAssured = (TextView)view.FindViewById(Resource.Id.SumAssured);
            imgview = view.FindViewById<ImageView>(Resource.Id.golableImg);

            txtAppNo = (TextView)view.FindViewById(Resource.Id.txtAppNo);
            txtpolname = (TextView)view.FindViewById(Resource.Id.txtpolname);
            txtpreAmt = (TextView)view.FindViewById(Resource.Id.txtpreAmt);
            txtprepayterm = (TextView)view.FindViewById(Resource.Id.txtprepayterm);
            txtSumassured = (TextView)view.FindViewById(Resource.Id.txtSumassured);
            txtMatAmt = (TextView)view.FindViewById(Resource.Id.txtMatAmt);
            txtDeathBeni = (TextView)view.FindViewById(Resource.Id.txtDeathBeni);

            image = view.FindViewById<ImageView>(Resource.Id.golableImg);

            btnReplay = view.FindViewById<ImageView>(Resource.Id.replay);
            btnPause = view.FindViewById<ImageView>(Resource.Id.pause);

            btnReplay.Click += btnReplay_Click;
            btnPause.Click += btnPause_Click;

            btndisagree = view.FindViewById<Button>(Resource.Id.btndisagree);
            btnagreee = view.FindViewById<Button>(Resource.Id.btnagree);
            langChange = (LinearLayout)view.FindViewById(Resource.Id.langChange);

            // Invisible hides the language control but keeps its space in the layout; its click
            // handler is attached either way.
            if (CommonVariables.IslangChangeVisible == false)
            {
                langChange.Visibility = ViewStates.Invisible;
            }
            langChange.Click += langChange_Click;

            ChangeCaption();

            // The grey header marks the locked state; it changes to #005d9b when the controls
            // unlock.
            langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
            btndisagree.Click += btndisagree_Click;
            btnagreee.Click += btnagreee_Click;

            // Agree, disagree and language change stay disabled until the last track finishes,
            // or until no track can be played.
            btndisagree.Enabled = false;
            btnagreee.Enabled = false;
            langChange.Enabled = false;

            AudioScriptInputInfo info = new AudioScriptInputInfo();
            info.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
            info.ScreenID = CommonVariables.ScreenID;
            info.LangID = CommonVariables.LangID;
            info.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
            // The returned entries depend on channel, screen, language and product, and each one
            // is used as a file name inside the app's Mp3 folder below.
            ArrayList arrOfDbScript = CommonFunctions.GetScriptSequence(this.Activity, info);

            try
            {
                string mp3directory = string.Empty;

                mp3directory = this.Activity.FilesDir + "/Mp3/";

                string[] files = System.IO.Directory.GetFiles(mp3directory);

                // A new list replaces CommonVariables.tracks each time the view is created, so
                // playback and replay use only this screen's paths.
                CommonVariables.tracks = new System.Collections.ArrayList();

                StringBuilder sb = new StringBuilder();
                foreach (var item in arrOfDbScript)
                {
                    // Each entry becomes FilesDir + "/Mp3/" + item, so an entry a.mp3 gives
                    // <FilesDir>/Mp3/a.mp3; Clear empties the builder so the next path does not
                    // start with the previous one.
                    CommonVariables.tracks.Add(sb.Append(mp3directory).Append(item).ToString());
                    sb.Clear();
                }
            }
            catch (Exception ex)
            { }

            if (CommonVariables.ProfilePic != null)
            {
                image.SetImageBitmap(CommonVariables.ProfilePic);
            }

            try
            {
                // Playback starts only when CommonVariables.bitmapPicture is null; otherwise no
                // track is started here.
                if (CommonVariables.bitmapPicture == null)
                {
                    // With an empty track list tracks[0] throws, and the catch below unlocks the
                    // controls instead of leaving them disabled.
                    Android.Net.Uri uri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new Android.Media.MediaPlayer();
                    CommonVariables._player.Reset();

                    CommonVariables._player.SetDataSource(this.Activity, uri);
                    // The music stream is set only while appVolumeStatus is false; otherwise the
                    // player keeps its default stream.
                    if (!CommonVariables.appVolumeStatus)
                    {
                        CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Music);
                    }
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    // flagPlayPause 1 tells btnPause_Click that the player is running.
                    CommonVariables.flagPlayPause = 1;
                    CommonVariables._player.Completion += _player_Completion;
                }
            }
            catch (Exception ex)
            {

                string message = ex.Message.ToString();
                UnlockControls();
            }
            return view;
        }

        private void langChange_Click(object sender, EventArgs e)
        {
            // The helper receives the current track index, the track list and the controls; when
            // it returns true the header is set back to grey.
            if (CommonFunctions.langChange(this.Activity, mCompleted, CommonVariables.tracks, btnPause, btndisagree, btnagreee, langChange))
            {
                langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
            }
            // Labels are refilled from whatever captions CommonVariables now holds.
            ChangeCaption();
            // The completion handler is attached to whatever player CommonVariables._player holds
            // after the call, so its completions advance mCompleted here.
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Completion += _player_Completion;
            }
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            if (CommonVariables._player != null)
            {
                // A flag of 1 pauses and shows the unmute icon, 0 resumes and shows the mute icon;
                // any other value leaves the player as it is.
                if (CommonVariables.flagPlayPause == 1)
                {
                    CommonVariables._player.Pause();
                    CommonVariables.flagPlayPause = 0;
                    btnPause.SetImageResource(Resource.Drawable.unmute);
                }
                else if (CommonVariables.flagPlayPause == 0)
                {
                    btnPause.SetImageResource(Resource.Drawable.mute);
                    CommonVariables._player.Start();
                    CommonVariables.flagPlayPause = 1;
                }
            }
        }

        private void btnReplay_Click(object sender, EventArgs e)
        {
            // With headphones flagged, replay shows an alert and changes nothing else.
            if (CommonVariables.headphones == true)
            {
                CommonFunctions.ShowAlert(this.Activity, "", "Headphones are not allowed during the PCVC process");
                return;
            }

            CommonVariables.flagPlayPause = 1;
            btnPause.SetImageResource(Resource.Drawable.mute);

            // Replay always restarts from tracks[0]: the index is reset and the old player is
            // released rather than rewound.
            mCompleted = 0;
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Release();
                CommonVariables._player = null;
            }
            try
            {
                Android.Net.Uri uri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                CommonVariables._player = new Android.Media.MediaPlayer();
                CommonVariables._player.SetDataSource(this.Activity, uri);
                if (!CommonVariables.appVolumeStatus)
                {
                    CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Music);
                }
                langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
                CommonVariables._player.Prepare();
                CommonVariables._player.Start();
                CommonVariables._player.Completion += _player_Completion;
                // Agree, disagree, language change, the menu and the image lock again until the
                // chain ends or a track fails.
                btndisagree.Enabled = false;
                btnagreee.Enabled = false;
                langChange.Enabled = false;
                CommonVariables.showmenu.Enabled = false;
                image.Enabled = false;
            }
            catch (Exception ex)
            {
                string message = ex.Message.ToString();
                UnlockControls();
            }
        }

        private void image_Click(object sender, EventArgs e)
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();
            ImageCameraPreview imageCameraPreview = new ImageCameraPreview();

            ft.Replace(Resource.Id.content_frame, imageCameraPreview);
            ft.Commit();
        }

        private void btnagreee_Click(object sender, EventArgs e)
        {
            // Agreement goes on only when Checkgps returns true.
            if (!CommonFunctions.Checkgps(Activity))
            {
                return;
            }
            // The button is disabled before the work, so repeated taps cannot run ScreenSequence
            // again; it is not re-enabled in this method.
            btnagreee.Enabled = false;
            try
            {
                CommonFunctions.ScreenSequence(this.Activity);
                CommonFunctions.UploadUsageLog(this.Activity, PCVCLogEnum.CLICK_AGREE_BUTTON, "");
            }
            catch (Exception ex)
            {
                string msg = ex.Message.ToString();
            }
        }

        private void btndisagree_Click(object sender, EventArgs e)
        {
            // Disabled first so a second tap cannot start another transaction; the disagree screen
            // then replaces this fragment in content_frame and the click is logged.
            btndisagree.Enabled = false;

            FragmentTransaction ft = FragmentManager.BeginTransaction();
            TM_DisagreeScr fragmentDisagree = new TM_DisagreeScr();

            ft.Replace(Resource.Id.content_frame, fragmentDisagree);
            ft.Commit();
            CommonFunctions.UploadUsageLog(this.Activity, PCVCLogEnum.CLICK_DISAGRREE_BUTTON, "");
        }

        /// <summary>
        /// Trace with three tracks: tracks[0] ends, mCompleted becomes 1 and tracks[1] plays on the
        /// reset player; next 2 plays tracks[2]; then 3 is not below Count, so the index returns to
        /// 0, the player is released and the controls unlock. While CommonVariables.headphones is
        /// true the loop body does not run, so only the counter moves.
        /// </summary>
        private void _player_Completion(object sender, EventArgs e)
        {
            mCompleted++;
            while (CommonVariables.headphones == false)
            {
                // Reset returns the same player to its idle state, so a new data source can be set
                // without creating another player.
                CommonVariables._player.Reset();
                if (mCompleted < CommonVariables.tracks.Count)
                {
                    Android.Net.Uri uri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[mCompleted])));
                    if (uri == null)
                    {
                        return;
                    }
                    try
                    {
                        CommonVariables._player.SetDataSource(this.Activity, uri);

                        if (!CommonVariables.appVolumeStatus)
                        {
                            CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Music);
                        }
                        CommonVariables._player.Prepare();
                        CommonVariables._player.Start();
                    }
                    catch (Exception ex)
                    {
                        string message = ex.Message.ToString();
                        // A failing track ends the chain here: the controls unlock and no further
                        // track is started.
                        UnlockControls();
                    }
                    return;
                }
                else if (mCompleted >= CommonVariables.tracks.Count)
                {
                    // After the last track the shared player is released and set to null, so pause
                    // and language change find no player to act on.
                    mCompleted = 0;
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                    btndisagree.Enabled = true;
                    btnagreee.Enabled = true;
                    image.Enabled = true;
                    langChange.Enabled = true;
                    langhead.SetBackgroundColor(Color.ParseColor("#005d9b"));
                    return;
                }
                else
                {
                    mCompleted = 0;
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                    return;
                }
            }
        }

        // When a track cannot be played, the controls unlock as after the last one.
        void UnlockControls()
        {
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            image.Enabled = true;
            langChange.Enabled = true;
            langhead.SetBackgroundColor(Color.ParseColor("#005d9b"));
        }

        public override void OnDestroy()
        {
            // The player is released, so a paused or playing script does not outlive the screen.
            if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            base.OnDestroy();

        }

        /// <summary>
        /// Captions from CaptionMasterResultInfo pass through Html.FromHtml(...).ToString(), which
        /// keeps only their text, while proposal values are placed directly with fixed units such
        /// as " Years" and "Rs. ".
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                langhead.Text = " View In " + CommonVariables.Langhead;
                ImpPolicyDetail.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ImpPolicyDetail).ToString();
                ApplicationNo.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ApplicationNo).ToString();
                PolicyName_Type.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planName).ToString() + ", " + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planType).ToString(); 
                PreAmt_Freq.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PremiumAmt).ToString() + ", " + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.Frequency).ToString();
                PrePay_PoliTerm.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PolicyTerm).ToString() + ", " + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PremiumPayTerm).ToString();
                SumAssured.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.SumAssured).ToString();
                DisagreeMsg.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DisagreeMsg).ToString();
                btndisagree.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree).ToString();
                btnagreee.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree).ToString();

                txtAppNo.Text = CommonVariables.praposalDetailResultInfo.ApplicationNumber;
                txtpolname.Text = CommonVariables.praposalDetailResultInfo.PlanName + ", " + CommonVariables.praposalDetailResultInfo.PlanType;
                txtpreAmt.Text = CommonVariables.praposalDetailResultInfo.PremiumAmt + ", " + CommonVariables.praposalDetailResultInfo.Frequency;
                txtprepayterm.Text = CommonVariables.praposalDetailResultInfo.PolicyTerm + " Years, " + CommonVariables.praposalDetailResultInfo.PremiumPayTerm + " Years";
                txtSumassured.Text = "Rs. " + CommonVariables.praposalDetailResultInfo.SumAssured;

                // With Maturity4 = 1000 and Maturity8 = 2000 the string is "@ 4% : Rs.1000,<br />@
                // 8% : Rs.2000"; setting the parsed HTML as spannable text turns the break into a
                // new line, so each rate shows on its own line.
                string materityBefit = "@ 4% : Rs." + CommonVariables.praposalDetailResultInfo.Maturity4 + ",<br />@ 8% : Rs." + CommonVariables.praposalDetailResultInfo.Maturity8;
                txtMatAmt.SetText(Html.FromHtml(materityBefit), TextView.BufferType.Spannable);

                txtDeathBeni.Text = "Rs " + CommonVariables.praposalDetailResultInfo.DeathBenifit;
            }
            catch (Exception ex)
            {
                string message = ex.Message.ToString();
            }

        }
    }
}
