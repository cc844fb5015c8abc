/*
 * Shows a term policy's details, including its death benefit, with captions in the current
 * language. It plays the screen's audio clips in order before agree, disagree, language change and
 * the menu are enabled. OnCreateView releases any leftover shared player, requests the clip names
 * for screen 10, builds file paths under the app's Mp3 folder into CommonVariables.tracks and
 * starts the first clip. Each Completion event moves mCompleted on to the next clip, and after the
 * last clip the player is released and the controls unlocked; a clip that fails to load unlocks
 * them early. Player, track list, play state and menu are static CommonVariables shared with other
 * screens, so the player is released both on entry and on destroy.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Bralerio.AppServices.Info;
using System;
using System.Collections;
using System.Linq;
using System.Text;
using static System.String;

namespace PCVCClientApp
{
    public class T_PD_TermPSP :Fragment
    {
        View view;
        TextView langhead;
        TextView ApplNo;
        TextView PoliName;
        TextView PremAmtFreq;
        TextView PremPaymTerm;
        TextView SumAssured;
        TextView DeathBenefits;
        Button btndisagree;
        Button btnagreee;
        TextView SumAssuredVal;
        TextView DeathBenefitsVal;
        TextView txtApplicationNo;
        TextView txtPolicyname_plantype;
        TextView txtPreAmt_Freq;
        TextView txtPrePay_PoliTerm;
        TextView txtSumAssured;
        TextView txtDeathBenefit;
        ImageView btnReplay;
        ImageView btnPause;
        ImageView imgview;
        LinearLayout langChange;
        /// <summary>
        /// Counts the finished clips and is also the index of the clip playing now. It is reset to
        /// 0 on replay and after the last clip.
        /// </summary>
        int mCompleted;
        AudioManager amanager;
        static int orig_volume;
        int max_volume;
        string[] tracks;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // A player left by an earlier screen is released so its clip stops before this
                // script begins. Failures here are ignored.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception)
            { }
            view = inflater.Inflate(Resource.Layout.T_PD_TermPSP, container, false);
            // Set before the script request below, which sends this number to pick the clips for
            // this screen.
            CommonVariables.ScreenID = 10;

            langhead = (TextView)view.FindViewById(Resource.Id.language_Head);
            ApplNo = (TextView)view.FindViewById(Resource.Id.ApplicationNo);
            PoliName = (TextView)view.FindViewById(Resource.Id.PolicyName_Type);
            PremAmtFreq = (TextView)view.FindViewById(Resource.Id.PreAmt_Freq);
            PremPaymTerm = (TextView)view.FindViewById(Resource.Id.PrePay_PoliTerm);
            SumAssured = (TextView)view.FindViewById(Resource.Id.Sumassured);
            DeathBenefits = (TextView)view.FindViewById(Resource.Id.DeathBenefits);
            txtApplicationNo = (TextView)view.FindViewById(Resource.Id.txtApplicationNo);
            txtPolicyname_plantype = (TextView)view.FindViewById(Resource.Id.txtPolicyname_plantype);
            txtPreAmt_Freq = (TextView)view.FindViewById(Resource.Id.txtPreAmt_Freq);
            txtPrePay_PoliTerm = (TextView)view.FindViewById(Resource.Id.txtPrePay_PoliTerm);
            txtSumAssured = (TextView)view.FindViewById(Resource.Id.txtSumAssured);
            txtDeathBenefit = (TextView)view.FindViewById(Resource.Id.txtDeathBenefit);
            btndisagree = (Button)view.FindViewById(Resource.Id.btndisagree);
            btnagreee = (Button)view.FindViewById(Resource.Id.btnagreee);
            
            imgview = view.FindViewById<ImageView>(Resource.Id.imageView1);
            
            btnReplay = view.FindViewById<ImageView>(Resource.Id.bthreplay);
            btnReplay.Click += btnReplay_Click;

            btnPause = view.FindViewById<ImageView>(Resource.Id.btnPause);
            btnPause.Click += btnPause_Click;
            btndisagree.Click += btndisagree_Click;
            btnagreee.Click += btnagreee_Click;
            langChange = (LinearLayout)view.FindViewById(Resource.Id.langChange);
            // Hidden as invisible, not gone, so the switch keeps its place in the layout.
            if (!CommonVariables.IslangChangeVisible)
            {
                langChange.Visibility = ViewStates.Invisible;
            }
            langChange.Click += langChange_Click;
            // The grey header marks the language switch as locked until the sequence ends or
            // fails, when it turns blue.
            langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
            // Captions are filled before the controls are locked and before the script is fetched.
            ChangeCaption();
            // The menu, agree, disagree and language controls stay disabled until the completion
            // handler or UnlockControls enables them.
            CommonVariables.showmenu.Enabled = false;//Menu bar click disabled when the voice process start
            btndisagree.Enabled = false;
            btnagreee.Enabled = false;
            langChange.Enabled = false;
            // Channel, screen, language and product choose the script. The returned names are
            // played in list order.
            AudioScriptInputInfo AudioScriptInputInfo = new AudioScriptInputInfo();
            AudioScriptInputInfo.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
            AudioScriptInputInfo.ScreenID = CommonVariables.ScreenID;
            AudioScriptInputInfo.LangID = CommonVariables.LangID;
            AudioScriptInputInfo.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
            ArrayList WSMp3NameList = CommonFunctions.GetScriptSequence(Activity, AudioScriptInputInfo);

            if (CommonVariables.ProfilePic != null)
            {
                imgview.SetImageBitmap(CommonVariables.ProfilePic);
            }
            try
            {
                string path = string.Empty;
                // Clip names are resolved against the app's private Mp3 folder.
                path = Activity.FilesDir.ToString() + "/Mp3/";
                var files = System.IO.Directory.GetFiles(path);
                // A failure while building the list is swallowed. tracks may then be empty or
                // partial, and the tracks[0] read below throws into the next catch, which leaves
                // no player and unlocks the actions.
                CommonVariables.tracks = new ArrayList();
                // One builder is reused and cleared per item. For example, "b.mp3" becomes
                // "<FilesDir>/Mp3/b.mp3".
                StringBuilder s = new StringBuilder();
                foreach (var item in WSMp3NameList)
                {
                    CommonVariables.tracks.Add(s.Append(path).Append(item.ToString()).ToString());
                    s.Clear();
                }

               

            }
            catch (Exception)
            {

            }
            try
            {

                // Playback starts only while bitmapPicture is null. Otherwise no player is created
                // here, and the controls stay locked by the steps above.
                if (CommonVariables.bitmapPicture == null)
                {
                    Android.Net.Uri uri = Android.Net.Uri.FromFile(new Java.IO.File(System.Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new MediaPlayer();
                    CommonVariables._player.Reset();
                    CommonVariables._player.SetDataSource(Activity, uri);
                    // Unless appVolumeStatus is set, the clip plays on the music stream and
                    // follows the media volume.
                    if (CommonVariables.appVolumeStatus == false)
                    {
                        CommonVariables._player.SetAudioStreamType(Stream.Music);
                    }

                    // Prepare blocks until the file is ready and must come before Start. A bad
                    // file throws, and the catch unlocks the controls.
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    // 1 marks playing, and the pause button reads it to decide between pausing and
                    // resuming.
                    CommonVariables.flagPlayPause = 1;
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

        private void langChange_Click(object sender, EventArgs e)
        {
            // The count is passed by value, so the shared routine cannot change mCompleted. A true
            // result turns the header grey again.
            if (CommonFunctions.langChange(Activity, mCompleted, CommonVariables.tracks, btnPause, btndisagree, btnagreee, langChange))
            {
                langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
            }
            ChangeCaption();
            // The current shared player gets this screen's completion handler again, so its clip's
            // end still advances this list.
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Completion += _player_Completion;
            }
        }

        private void btnagreee_Click(object sender, EventArgs e)
        {
            // Agreeing needs the location check to pass. If it fails, the method returns with the
            // button still enabled.
            if (!CommonFunctions.Checkgps(Activity))
            {
                return;
            }
            // Disabled first, so repeated taps cannot start ScreenSequence again. An exception
            // from it is dropped and the button stays disabled.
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
            // Disabled at once, and then the content frame is swapped for the disagree screen.
            btndisagree.Enabled = false;
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            TM_DisagreeScr fragmentDisagree = new TM_DisagreeScr();
            transaction.Replace(Resource.Id.content_frame, fragmentDisagree);
            transaction.Commit();

        }

        /// <summary>
        /// At flagPlayPause 1 the clip pauses and the icon shows play; at 0 it resumes and the icon
        /// shows pause. With no player, nothing happens.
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
        /// Restarts the script from tracks[0] unless headphones are flagged, in which case only an
        /// alert is shown.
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
                // Back to 0, so the next completion plays tracks[1].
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
                    // The header turns grey before Prepare. If Prepare or Start throws, the catch
                    // turns it blue again.
                    langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    CommonVariables._player.Completion += _player_Completion;
                    // Controls are locked only after Start succeeds.
                    btndisagree.Enabled = false;
                    btnagreee.Enabled = false;
                    langChange.Enabled = false;
                    CommonVariables.showmenu.Enabled = false;
                }
                catch (Exception e1)
                {
                    e1.Message.ToString();
                    UnlockControls();
                }
            }
            
        }

        /// <summary>
        /// Raises mCompleted before choosing, so it names the next clip. With two tracks, the first
        /// end gives 1 and plays tracks[1]; the second gives 2, equal to Count, so the player is
        /// released and the controls unlock.
        /// </summary>
        private void _player_Completion(object sender, EventArgs e)
        {
            
            mCompleted++;
            // Every branch breaks, so the body runs at most once. While headphones are flagged,
            // nothing happens: the next clip is not started and the controls stay locked.
            while (CommonVariables.headphones == false)
            {
                // Reset puts the same player back into its idle state so the next data source can
                // be set on it.
                CommonVariables._player.Reset();
                if (mCompleted < CommonVariables.tracks.Count)
                {
                    Android.Net.Uri nextUri = Android.Net.Uri.FromFile(new Java.IO.File(System.Convert.ToString(CommonVariables.tracks[mCompleted])));
                    if (nextUri == null)
                    {
                        break;
                    }
                    // If the next clip fails to load, the controls unlock and the sequence stops;
                    // later clips are not tried.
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
                    // After the last clip the count returns to 0 and the shared player is cleared,
                    // which makes the pause button do nothing.
                    mCompleted = 0;
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                    btndisagree.Enabled = true;
                    btnagreee.Enabled = true;
                    CommonVariables.showmenu.Enabled = true;//Menu bar click Enabled when the voice process over
                    langChange.Enabled = true;
                    langhead.SetBackgroundColor(Color.ParseColor("#005d9b"));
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
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            CommonVariables.showmenu.Enabled = true;
            langChange.Enabled = true;
            langhead.SetBackgroundColor(Color.ParseColor("#005d9b"));
        }

        public override void OnDestroy()
        {
            // The player is released, so a playing script does not outlive the screen and its
            // completion handler no longer reaches this screen's views.
            if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            base.OnDestroy();
        }

        /// <summary>
        /// Fills captions from CaptionMasterResultInfo, passing each through Html.FromHtml and
        /// ToString to keep only its text, and fills values from praposalDetailResultInfo. Any
        /// exception stops the update, and the button captions come last, so they keep their
        /// earlier text after an earlier failure.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                langhead.Text = " View In " + CommonVariables.Langhead;
                ApplNo.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ApplicationNo).ToString();
                // The caption shows only the plan type, while its value below shows plan name and
                // type.
                PoliName.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planType).ToString();
                PremAmtFreq.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PremiumAmt).ToString();
                PremPaymTerm.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PolicyTerm).ToString() + "," + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PremiumPayTerm).ToString();
                SumAssured.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.SumAssured).ToString();
                DeathBenefits.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DeathBeni).ToString();

                // The application number is shown as it is, without HTML processing.
                txtApplicationNo.Text = CommonVariables.praposalDetailResultInfo.ApplicationNumber;
                txtPolicyname_plantype.Text = CommonVariables.praposalDetailResultInfo.PlanName + ", " + CommonVariables.praposalDetailResultInfo.PlanType;
                // For example, PremiumAmt 2000 and Frequency Monthly give "Rs. 2000, Monthly".
                txtPreAmt_Freq.Text = "Rs. " + CommonVariables.praposalDetailResultInfo.PremiumAmt + ", " + CommonVariables.praposalDetailResultInfo.Frequency;
                // Policy term comes first, then premium paying term: 20 and 10 give "20 Years, 10
                // Years".
                txtPrePay_PoliTerm.Text = CommonVariables.praposalDetailResultInfo.PolicyTerm + " Years, " + CommonVariables.praposalDetailResultInfo.PremiumPayTerm + " Years";
                txtSumAssured.Text = "Rs. " + CommonVariables.praposalDetailResultInfo.SumAssured;
                txtDeathBenefit.Text = "Rs. " + CommonVariables.praposalDetailResultInfo.DeathBenifit;
                btndisagree.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree).ToString();
                btnagreee.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree).ToString();
            }
            catch (Exception e)
            {
                e.Message.ToString();
            }

        }

    }
}
