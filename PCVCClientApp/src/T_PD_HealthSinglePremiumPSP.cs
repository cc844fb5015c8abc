/*
 * Shows a proposal's policy details with captions in the current language, and plays this screen's
 * audio script before the customer may agree or disagree. OnCreateView releases any shared player
 * left by an earlier screen and asks GetScriptSequence for the clip names of screen 12. It turns
 * those names into file paths under the app's Mp3 folder, stores them in CommonVariables.tracks
 * and starts the first clip. Each Completion event moves mCompleted on to the next clip; after the
 * last clip the player is released and the agree, disagree, language and menu controls are
 * enabled. The player, track list, play state and menu are static members of CommonVariables
 * shared with other screens, so this screen replaces them rather than extending them.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Bralerio.AppServices.Info;
using Java.IO;
using System;
using System.Collections;
using System.Text;
using static System.String;


namespace PCVCClientApp
{
    public class T_PD_HealthSinglePremiumPSP : Fragment
    {
        View view;
        ImageView image;
        ImageView btnReplay;
        ImageView btnPause;
        /// <summary>
        /// Counts the clips finished since the sequence last started, and so is also the index of
        /// the clip now playing. It must go back to 0 whenever playback restarts from tracks[0].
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
        TextView Sumassured;
        TextView txtAppNo;
        TextView txtpolname;
        TextView txtpreAmt;
        TextView txtprepayterm;
        TextView txtSumassured;
        Button btndisagree;
        Button btnagreee;
        LinearLayout langChange;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // Another screen may still hold the shared player. Releasing it first keeps two
                // clips from playing at once, and any failure here is ignored so the view is still
                // built.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception)
            { }
            view = inflater.Inflate(Resource.Layout.T_PD_HealthSinglePremiumPSP, container, false);
            // The screen number is sent with the script request below, so it has to be set before
            // that request is built.
            CommonVariables.ScreenID = 12;
            langhead = (TextView)view.FindViewById(Resource.Id.language_Head);
            ImpPolicyDetail = (TextView)view.FindViewById(Resource.Id.ImpPolicyDetail);
            ApplicationNo = (TextView)view.FindViewById(Resource.Id.ApplicationNo);
            PolicyName_Type = (TextView)view.FindViewById(Resource.Id.PolicyName_Type);
            PreAmt_Freq = (TextView)view.FindViewById(Resource.Id.PreAmt_Freq);
            PrePay_PoliTerm = (TextView)view.FindViewById(Resource.Id.PrePay_PoliTerm);
            Sumassured = (TextView)view.FindViewById(Resource.Id.Sumassured);
            DisagreeMsg = (TextView)view.FindViewById(Resource.Id.DisagreeMsg);
            txtAppNo = (TextView)view.FindViewById(Resource.Id.txtAppNo);
            txtpolname = (TextView)view.FindViewById(Resource.Id.txtpolname);
            txtpreAmt = (TextView)view.FindViewById(Resource.Id.txtpreAmt);
            txtprepayterm = (TextView)view.FindViewById(Resource.Id.txtprepayterm);
            txtSumassured = (TextView)view.FindViewById(Resource.Id.txtSumassured);
            btndisagree = view.FindViewById<Button>(Resource.Id.btndisagree);
            btnagreee = view.FindViewById<Button>(Resource.Id.btnagreee);

            image = view.FindViewById<ImageView>(Resource.Id.imageView1);

            btnReplay = view.FindViewById<ImageView>(Resource.Id.bthreplay);
            btnReplay.Click += btnReplay_Click;

            btnPause = view.FindViewById<ImageView>(Resource.Id.btnPause);
            btnPause.Click += btnPause_Click;
            langChange = (LinearLayout)view.FindViewById(Resource.Id.langChange);
            // The switch is made invisible rather than removed. It keeps its space in the layout
            // and its click handler.
            if (!CommonVariables.IslangChangeVisible)
            {
                langChange.Visibility = ViewStates.Invisible;
            }
            langChange.Click += langChange_Click;
            btnagreee.Click += btnagreee_Click;

            // A grey header marks the language switch as locked. The blue set when the sequence
            // ends or fails marks it usable again.
            langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));

            btndisagree.Click += btndisagree_Click;

            // The menu and all actions stay locked until the completion handler sees the end of
            // the track list, or until no track can be played.
            CommonVariables.showmenu.Enabled = false;//Menu bar click disabled when the voice process start
            btndisagree.Enabled = false;
            btnagreee.Enabled = false;
            langChange.Enabled = false;
            if (CommonVariables.ProfilePic != null)
            {
                image.SetImageBitmap(CommonVariables.ProfilePic);
            }
            // Captions are filled before playback, so the screen text is already in place while
            // the first clip plays.
            ChangeCaption();

            // The script is chosen by channel, screen, language and product. The returned names
            // are played in list order.
            AudioScriptInputInfo AudioScriptInputInfo = new AudioScriptInputInfo();
            AudioScriptInputInfo.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
            AudioScriptInputInfo.ScreenID = CommonVariables.ScreenID;
            AudioScriptInputInfo.LangID = CommonVariables.LangID;
            AudioScriptInputInfo.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
            ArrayList WSMp3NameList = CommonFunctions.GetScriptSequence(Activity, AudioScriptInputInfo);

            try
            {
                string path = string.Empty;
                // Clip names are relative to the app's private Mp3 folder. GetFiles throws if that
                // folder does not exist, and the catch below then unlocks the controls.
                path = Activity.FilesDir.ToString() + "/Mp3/";
                var files = System.IO.Directory.GetFiles(path);
                // tracks is replaced, not appended to, so the replay, language-change and
                // completion handlers all index this screen's list. An empty script list makes
                // tracks[0] throw, leaving no player; the catch then unlocks the buttons.
                CommonVariables.tracks = new ArrayList();
                // One builder is reused for every path and cleared after each. For example, the
                // item "a.mp3" gives "<FilesDir>/Mp3/a.mp3".
                StringBuilder s = new StringBuilder();
                foreach (var item in WSMp3NameList)
                {
                    CommonVariables.tracks.Add(s.Append(path).Append(item.ToString()).ToString());
                    s.Clear();
                }

                // Playback starts only while bitmapPicture is null. Otherwise no player is created
                // here, and the controls stay in the locked state set above.
                if (CommonVariables.bitmapPicture == null)
                {
                    Android.Net.Uri uri = Android.Net.Uri.FromFile(new Java.IO.File(System.Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new MediaPlayer();
                    CommonVariables._player.Reset();
                    CommonVariables._player.SetDataSource(Activity, uri);
                    // Unless appVolumeStatus is set, the clip goes to the music stream, so the
                    // media volume controls how loud it is.
                    if (CommonVariables.appVolumeStatus == false)
                    {
                        CommonVariables._player.SetAudioStreamType(Stream.Music);
                    }


                    // Prepare runs synchronously and must come before Start. A missing or
                    // unreadable file throws here, and the catch unlocks the controls.
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    // flagPlayPause is 1 for playing and 0 for paused; the pause button reads it
                    // to choose its action.
                    CommonVariables.flagPlayPause = 1;
                    // The handler is attached only after Start succeeds, and from then on it steps
                    // through the rest of the list.
                    CommonVariables._player.Completion += _player_Completion;
                }

            }
            catch (Exception e)
            {
                e.Message.ToString();
                UnlockControls();
            }
            return view;
        }

        /// <summary>
        /// mCompleted is passed by value, so the shared routine sees which clip is current but
        /// cannot change this screen's count. A true result turns the header grey again.
        /// </summary>
        private void langChange_Click(object sender, EventArgs e)
        {
            if (CommonFunctions.langChange(Activity, mCompleted, CommonVariables.tracks, btnPause, btndisagree, btnagreee, langChange))
            {
                langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
            }
            // Captions are refreshed whether or not the routine returned true.
            ChangeCaption();
            // Completion is subscribed again on whatever shared player is current, so the end of
            // its clip still advances this screen's list.
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Completion += _player_Completion;
            }

            
        }

        /// <summary>
        /// Toggles on flagPlayPause. At 1 the clip pauses and the icon shows play; at 0 it resumes
        /// and the icon shows pause. Any other value, or no player, does nothing.
        /// </summary>
        private void btnPause_Click(object sender, EventArgs e)
        {
            if (CommonVariables._player != null)
            {
                if (CommonVariables.flagPlayPause == 1)
                {
                    CommonVariables._player.Pause();
                    CommonVariables.flagPlayPause = 0;
                    btnPause.SetImageResource(Resource.Drawable.btn_play_blue);
                }
                else if (CommonVariables.flagPlayPause == 0)
                {
                    btnPause.SetImageResource(Resource.Drawable.btn_pause_blue);
                    CommonVariables._player.Start();
                    CommonVariables.flagPlayPause = 1;
                }
            }
        }
        /// <summary>
        /// Restarts the script from the first clip. If headphones are flagged, only an alert is
        /// shown and playback is left as it is.
        /// </summary>
        private void btnReplay_Click(object sender, EventArgs e)
        {

            if (CommonVariables.headphones)
            {
                CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PCVC process");
            }
            else
            {
                CommonVariables.flagPlayPause = 1;
                btnPause.SetImageResource(Resource.Drawable.btn_pause_blue);
                // The count goes back to 0, so the next completion plays tracks[1] again.
                mCompleted = 0;
                if (CommonVariables._player != null)
                {
                    // The old player is released before a new one is made, so only one clip plays
                    // at a time.
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
                try
                {
                    Android.Net.Uri uri = Android.Net.Uri.FromFile(new Java.IO.File(System.Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new MediaPlayer();
                    CommonVariables._player.SetDataSource(Activity, uri);
                    if (CommonVariables.appVolumeStatus == false)
                    {
                        CommonVariables._player.SetAudioStreamType(Stream.Music);
                    }
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    CommonVariables._player.Completion += _player_Completion;
                    // Controls are locked only after Start succeeds. If any step above throws, the
                    // catch unlocks them instead.
                    btndisagree.Enabled = false;
                    btnagreee.Enabled = false;
                    langChange.Enabled = false;
                    langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
                    CommonVariables.showmenu.Enabled = false;
                    image.Enabled = false;
                }
                catch (Exception e1)
                {
                    e1.Message.ToString();
                    UnlockControls();
                }
            }

        }

        /// <summary>
        /// Replaces whatever fills the content frame with a new camera preview screen.
        /// </summary>
        private void image_Click(object sender, EventArgs e)
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            CameraPreview cameraPreview = new CameraPreview();
            transaction.Replace(Resource.Id.content_frame, cameraPreview);
            transaction.Commit();
        }

        private void btnagreee_Click(object sender, EventArgs e)
        {
            // Agreeing requires the location check to pass. If it fails, the method returns and
            // the button stays enabled for another try.
            if (!CommonFunctions.Checkgps(Activity))
            {
                return;
            }
            // The button is disabled before moving on, so a second tap cannot run ScreenSequence
            // twice. An exception from that call is dropped and the button stays disabled.
            btnagreee.Enabled = false;
            try
            {
                CommonFunctions.ScreenSequence(Activity);
            }
            catch (Exception e1)
            {

                e1.Message.ToString();

            }
        }

        private void btndisagree_Click(object sender, EventArgs e)
        {
            // The button is disabled at once, and the content frame is then replaced by the
            // disagree screen.
            btndisagree.Enabled = false;
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            TM_DisagreeScr fragmentDisagree = new TM_DisagreeScr();
            transaction.Replace(Resource.Id.content_frame, fragmentDisagree);
            transaction.Commit();
        }

        /// <summary>
        /// Runs when a clip ends and raises mCompleted first, so the count names the next clip.
        /// With three tracks, the first end gives 1 and plays tracks[1], and the second gives 2 and
        /// plays tracks[2]. The third gives 3, which equals Count, so the player is released and
        /// the controls unlock.
        /// </summary>
        private void _player_Completion(object sender, EventArgs e)
        {
            mCompleted++;
            // Every branch ends in break, so the body runs at most once and works as a headphones
            // guard. While headphones are flagged, the next clip does not start and the controls
            // stay locked.
            while (CommonVariables.headphones == false)
            {
                // Reset returns the same player to its idle state so that a new data source can be
                // set on it.
                CommonVariables._player.Reset();
                if (mCompleted < CommonVariables.tracks.Count)
                {
                    Android.Net.Uri nextUri = Android.Net.Uri.FromFile(new Java.IO.File(System.Convert.ToString(CommonVariables.tracks[mCompleted])));
                    if (nextUri == null)
                    {
                        break;
                    }
                    // A clip that cannot be loaded unlocks the controls and ends the sequence; the
                    // clips after it are not tried.
                    try
                    {
                        CommonVariables._player.SetDataSource(Activity, nextUri);
                        if (CommonVariables.appVolumeStatus == false)
                        {
                            CommonVariables._player.SetAudioStreamType(Stream.Music);
                        }
                        CommonVariables._player.Prepare();
                        CommonVariables._player.Start();
                    }
                    catch (Exception e1)
                    {
                        e1.Message.ToString();
                        UnlockControls();
                    }
                    break;
                }
                else if (mCompleted >= CommonVariables.tracks.Count)
                {
                    // Past the last clip, the count returns to 0 and the shared player is released
                    // and cleared, so the pause button then does nothing.
                    mCompleted = 0;
                    CommonVariables._player.Release();
                    CommonVariables._player = null;

                    // The blue header and the enabled buttons and menu show that the script has
                    // been heard in full.
                    langhead.SetBackgroundColor(Color.ParseColor("#005d9b"));
                    btndisagree.Enabled = true;
                    btnagreee.Enabled = true;
                    CommonVariables.showmenu.Enabled = true;//Menu bar click Enabled when the voice process over

                    image.Enabled = true;
                    langChange.Enabled = true;
                    break;
                }
                else
                {
                    mCompleted = 0;
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                    break;
                }
            }
        }

        // When a track cannot be played, the controls unlock as after the last one.
        void UnlockControls()
        {
            langhead.SetBackgroundColor(Color.ParseColor("#005d9b"));
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            CommonVariables.showmenu.Enabled = true;
            image.Enabled = true;
            langChange.Enabled = true;
        }

        public override void OnDestroy()
        {
            // The player is released, so a paused or playing script does not outlive the screen.
            if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            base.OnDestroy();
        }

        /// <summary>
        /// Fills the labels from CaptionMasterResultInfo for the current language and the values
        /// from praposalDetailResultInfo. Caption strings pass through Html.FromHtml and ToString,
        /// which drops their markup and keeps the text. Any exception ends the update, so labels
        /// after the failing one keep their earlier text.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                langhead.Text = " View In " + CommonVariables.Langhead;
                ImpPolicyDetail.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ImpPolicyDetail).ToString();
                ApplicationNo.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ApplicationNo).ToString();
                // Paired captions are joined with a comma, plan name first and then plan type, in
                // the same order as the value shown beside them.
                PolicyName_Type.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planName).ToString() + "," + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planType).ToString();
                PreAmt_Freq.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PremiumAmt).ToString() + "," + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.Frequency).ToString();
                PrePay_PoliTerm.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PolicyTerm).ToString() + "," + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PremiumPayTerm).ToString();
                Sumassured.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.SumAssured).ToString();
                DisagreeMsg.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DisagreeMsg).ToString();
                btndisagree.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree).ToString();
                btnagreee.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree).ToString();

                txtAppNo.Text = Html.FromHtml(CommonVariables.praposalDetailResultInfo.ApplicationNumber).ToString();
                txtpolname.Text = CommonVariables.praposalDetailResultInfo.PlanName + ", " + CommonVariables.praposalDetailResultInfo.PlanType;
                // Values get fixed units. For example, PremiumAmt 5000 and Frequency Yearly give
                // "Rs. 5000, Yearly".
                txtpreAmt.Text = "Rs. " + CommonVariables.praposalDetailResultInfo.PremiumAmt + ", " + CommonVariables.praposalDetailResultInfo.Frequency;
                // Policy term comes first and premium paying term second, so 10 and 5 give "10
                // Years, 5 Years". This matches the order of the PrePay_PoliTerm caption.
                txtprepayterm.Text = CommonVariables.praposalDetailResultInfo.PolicyTerm + " Years, " + CommonVariables.praposalDetailResultInfo.PremiumPayTerm + " Years";
                txtSumassured.Text = "Rs. " + CommonVariables.praposalDetailResultInfo.SumAssured;
            }
            catch (Exception e)
            {
                e.Message.ToString();
            }
        }


    }
}
