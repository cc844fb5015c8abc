/*
 * Shows the important policy details of the current proposal and narrates them from a queue of
 * audio files. Agree, Disagree, the language switch and the shared menu stay disabled until the
 * narration ends. OnCreateView builds CommonVariables.tracks as paths under the app's Mp3 folder
 * and starts the first one on the shared CommonVariables._player. Each completion event moves the
 * mCompleted index to the next track. After the last track, or on a playback failure, the controls
 * unlock and the header turns from grey to blue. Replay restarts the queue, pause toggles it, and
 * OnDestroy releases the player.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Bralerio.AppServices.Info;
using Android.Webkit;
using Android.Provider;
using Android.Graphics;
using Android.Content.PM;
using Android.Net;
using System.IO;
using Android.Media;
using System.Timers;
using Plugin.Clipboard;

namespace PCVCClientApp
{
    /// <summary>
    /// Record pairing an integer ID with a user code and a description.
    /// </summary>
    public class UserList
    {
        public int ID { get; set; }
        public string UserCode { get; set; }
        public string Desc { get; set; }
    }

    public class M_PolicyDetailOne : Fragment
    {
        Android.Widget.TextView langhead;
        View view;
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


        Button btndisagree;
        Button btnagreee;
        LinearLayout langChange;
        /// <summary>
        /// Number of tracks finished in the current pass, which is also the index of the next track
        /// to play. It is reset to 0 on replay and after the last track.
        /// </summary>
        int mCompleted = 0;
        ImageView image;
        ImageView btnReplay;
        ImageView btnPause;
        static int orig_volume;
        AudioManager amanager;
        int max_volume;
        string[] tracks;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Frees any audio an earlier screen left in the shared player, so this screen's
            // narration does not overlap it.
            try
            {
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception)
            {
                //no action
            }
            view = inflater.Inflate(Resource.Layout.M_PolicyDetailOne, container, false);
            // Set before the audio request below, which sends ScreenID to choose this screen's
            // script.
            CommonVariables.ScreenID = 3;

            langhead = view.FindViewById<TextView>(Resource.Id.langhead);
            ImpPolicyDetail = view.FindViewById<TextView>(Resource.Id.txtImpPolDtls);
            ApplicationNo = view.FindViewById<TextView>(Resource.Id.txtApplicationNumber);
            PolicyName_Type = view.FindViewById<TextView>(Resource.Id.txtPoliname_Type);
            PreAmt_Freq = view.FindViewById<TextView>(Resource.Id.txtPreAmt_Freq);
            PrePay_PoliTerm = view.FindViewById<TextView>(Resource.Id.txtPrePay_PoliTerm);
            DisagreeMsg = view.FindViewById<TextView>(Resource.Id.txtDisAgreementMsg);
            btndisagree = view.FindViewById<Button>(Resource.Id.btnDisagree);
            btnagreee = view.FindViewById<Button>(Resource.Id.btnAgree);
            txtAppNo = view.FindViewById<TextView>(Resource.Id.txtappno);
            txtpolname = view.FindViewById<TextView>(Resource.Id.txtpoliname);
            txtpreAmt = view.FindViewById<TextView>(Resource.Id.txtpreamt);
            txtprepayterm = view.FindViewById<TextView>(Resource.Id.txtprepayterm);
            image = view.FindViewById<ImageView>(Resource.Id.imageviewnew);
            btnReplay = view.FindViewById<ImageView>(Resource.Id.ibtnReplay);
            btnPause = view.FindViewById<ImageView>(Resource.Id.ibtnPause);
            btnReplay.Click += BtnReplay_Click;
            btnPause.Click += BtnPause_Click;
            btnagreee.Click += Btnagreee_Click;
            btndisagree.Click += Btndisagree_Click;
            // Agree, Disagree and the language switch start disabled. They are unlocked in
            // _player_Completion after the last track, or in UnlockControls on failure.
            btndisagree.Enabled = false;


            langChange = view.FindViewById<LinearLayout>(Resource.Id.LanguageChange);

            if (CommonVariables.IslangChangeVisible == false)
            {
                // Invisible hides the switch but keeps its space in the layout; its click handler
                // is still attached below.
                langChange.Visibility = ViewStates.Invisible;
            }
            langChange.Click += LangChange_Click;
            btnagreee.Enabled = false;
            langChange.Enabled = false;

            //setting the background color for the skiping part
            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));
            // Fills captions and proposal values into the views found above, so it must follow the
            // FindViewById calls.
            ChangeCaption();

            if (CommonVariables.ProfilePic != null)
            {
                image.SetImageBitmap(CommonVariables.ProfilePic);
            }

            // The script is chosen by channel, screen, language and product. GetScriptSequence
            // returns the file names that become the track queue, in play order.
            AudioScriptInputInfo _audioinputinfo = new AudioScriptInputInfo();
            _audioinputinfo.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
            _audioinputinfo.ScreenID = CommonVariables.ScreenID;
            _audioinputinfo.LangID = CommonVariables.LangID;
            _audioinputinfo.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
            var plist = CommonFunctions.GetScriptSequence(this.Activity, _audioinputinfo);


            try
            {
                //Get file from internal folder

                string Folderpath = string.Empty;

                // Folderpath is the Mp3 folder under the app's internal files directory, and each
                // entry of plist is appended to it to form a full path.
                Folderpath = Activity.FilesDir + "/Mp3/";
                CommonVariables.tracks = new ArrayList();
                // One StringBuilder is reused for every path; clearing it after each add keeps the
                // paths from running together.
                var sb = new StringBuilder();
                foreach (var item in plist)
                {
                    CommonVariables.tracks.Add(sb.Append(Folderpath).Append(item.ToString()).ToString());
                    sb.Clear();
                }

                // An empty sequence makes tracks[0] throw. The catch below then leaves the screen
                // without audio and unlocks the buttons as the last track would.
                Android.Net.Uri track = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                // The new player goes into the shared CommonVariables slot, where the other
                // handlers and CommonFunctions.langChange work on it.
                CommonVariables._player = new MediaPlayer();
                CommonVariables._player.SetDataSource(this.Activity, track);
                // When appVolumeStatus is false the audio goes to the alarm stream. MediaPlayer
                // only uses a stream type that is set before Prepare.
                if (CommonVariables.appVolumeStatus == false)
                {
                    CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                }
                // Prepare is synchronous, so Start can follow at once. The completion handler then
                // chains the remaining tracks.
                CommonVariables._player.Prepare();
                CommonVariables._player.Start();
                CommonVariables._player.Completion += _player_Completion;

            }
            catch (Exception e)
            {
                // A missing file or a failed prepare lands here. The message is dropped and the
                // controls unlock right away.
                e.Message.ToString();
                UnlockControls();
            }
            return view;
        }

        /// <summary>
        /// Hands the current track index, the track list and the controls to
        /// CommonFunctions.langChange, which reports whether the language changed. On a change the
        /// header returns to the playing grey. Captions are redrawn either way, and the completion
        /// handler is attached to whatever player exists afterwards so track chaining continues.
        /// </summary>
        void LangChange_Click(object sender, EventArgs e)
        {
            bool languageChanged = CommonFunctions.langChange(this.Activity, mCompleted, CommonVariables.tracks,
                                                btnPause, btndisagree, btnagreee, langChange);

            if (languageChanged == true)
            {
                langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));
            }

            ChangeCaption();

            if (CommonVariables._player != null)
            {
                CommonVariables._player.Completion += _player_Completion;
            }
        }

        /// <summary>
        /// Toggles the shared player through flagPlayPause, where 1 means playing and 0 paused, and
        /// swaps the button icon to match. Other flag values and a null player do nothing. While
        /// CommonVariables.headphones is true, only an alert is shown.
        /// </summary>
        void BtnPause_Click(object sender, EventArgs e)
        {
            if (CommonVariables.headphones == true)
            {
                CommonFunctions.ShowAlert(this.Activity, "", "Headphones are not allowed during the PCVC process");
                return;
            }
            if (CommonVariables._player != null)
            {
                if (CommonVariables.flagPlayPause == 1)
                {

                    CommonVariables._player.Pause();
                    CommonVariables.flagPlayPause = 0;
                    btnPause.SetImageResource(Resource.Drawable.start);
                }
                else if (CommonVariables.flagPlayPause == 0)
                {
                    btnPause.SetImageResource(Resource.Drawable.pause);
                    CommonVariables._player.Start();
                    CommonVariables.flagPlayPause = 1;
                }
            }

        }

        /// <summary>
        /// Restarts narration from the first track. It resets the play flag, the icon and
        /// mCompleted, creates a new player, and locks the menu and buttons again until the last
        /// track completes. A failure unlocks them at once through UnlockControls.
        /// </summary>
        void BtnReplay_Click(object sender, EventArgs e)
        {
            try
            {
                if (CommonVariables.headphones == true)
                {
                    CommonFunctions.ShowAlert(this.Activity, "", "Headphones are not allowed during the PCVC process");
                    return;
                }

                //toggle pause
                CommonVariables.flagPlayPause = 1;
                btnPause.SetImageResource(Resource.Drawable.pause);

                mCompleted = 0;


                if (CommonVariables._player != null)
                {
                    // The old player is released before a new one takes its place in the shared
                    // slot.
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }

                Android.Net.Uri track = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                CommonVariables._player = new MediaPlayer();
                CommonVariables._player.SetDataSource(this.Activity, track);
                if (CommonVariables.appVolumeStatus == false)
                {
                    CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                }

                langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));

                CommonVariables._player.Prepare();
                CommonVariables._player.Start();
                CommonVariables._player.Completion += _player_Completion;
                CommonVariables.showmenu.Enabled = false;
                btndisagree.Enabled = false;
                btnagreee.Enabled = false;
                langChange.Enabled = false;
            }

            catch (Exception he)
            {
                he.Message.ToString();
                UnlockControls();
            }
        }

        /// <summary>
        /// Advances to the next track when one finishes. mCompleted is incremented first, so it
        /// indexes the next track. With three tracks, the first two completions start tracks[1] and
        /// tracks[2], and the third makes mCompleted 3, which ends the narration. Every branch of
        /// the loop ends in break, so the body runs once per event.
        /// </summary>
        void _player_Completion(object sender, EventArgs e)
        {
            mCompleted += 1;
            // While CommonVariables.headphones is true the counter has still moved on, but no next
            // track is started.
            if (CommonVariables.headphones == true)
            {
                return;
            }
            while (true)
            {

                // Reset puts the player back in its idle state, which MediaPlayer requires before
                // SetDataSource can be called again on the same instance.
                CommonVariables._player.Reset();
                if (mCompleted < CommonVariables.tracks.Count)
                {

                    Android.Net.Uri nexttrack = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[mCompleted])));
                    if (nexttrack == null)
                    {
                        break;
                    }
                    try
                    {
                        CommonVariables._player.SetDataSource(this.Activity, nexttrack);
                        if (CommonVariables.appVolumeStatus == false)
                        {
                            CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                        }
                        CommonVariables._player.Prepare();
                        CommonVariables._player.Start();
                    }
                    catch (Exception ex)
                    {
                        ex.Message.ToString();
                        // On failure the controls unlock, but mCompleted and the player are left
                        // as they are.
                        UnlockControls();
                    }
                    break;
                }
                else
                {

                    if (mCompleted >= CommonVariables.tracks.Count)
                    {

                        // End of the queue. The index is reset, the header turns blue, and the
                        // player is released and cleared. The menu and both buttons unlock,
                        // CommonFunctions.ScreenSequence is called, and then the language switch
                        // is enabled.
                        mCompleted = 0;

                        //setting the color of skiping part after completion
                        langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#005d9b"));

                        CommonVariables._player.Release();
                        CommonVariables._player = null;
                        CommonVariables.showmenu.Enabled = true;
                        btndisagree.Enabled = true;
                        btnagreee.Enabled = true;
                        CommonFunctions.ScreenSequence(this.Activity);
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

        }

        // When a track cannot be played, the controls unlock as after the last one.
        void UnlockControls()
        {
            // Same header colour and unlocked controls as the end-of-queue path, but
            // ScreenSequence is not called, and the player and mCompleted are left untouched.
            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#005d9b"));
            CommonVariables.showmenu.Enabled = true;
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            langChange.Enabled = true;
        }

        /// <summary>
        /// Detaches this fragment's completion handler before releasing, so the shared player no
        /// longer calls into this screen. The shared slot is cleared so the next screen finds it
        /// null.
        /// </summary>
        public override void OnDestroy()
        {
            if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            base.OnDestroy();
        }

        /// <summary>
        /// Disabling the button first stops a second tap from starting another transaction. The
        /// disagree screen then replaces this one and the disagreement is logged.
        /// </summary>
        void Btndisagree_Click(object sender, EventArgs e)
        {
            btndisagree.Enabled = false;

            FragmentTransaction transaction1 = FragmentManager.BeginTransaction();
            TM_DisagreeScr fragmentDisagree = new TM_DisagreeScr();
            transaction1.Replace(Resource.Id.fragment_container, fragmentDisagree);
            transaction1.Commit();
            CommonFunctions.UploadUsageLog(this.Activity, PCVCLogEnum._UserDisagreeScreen, "");
        }

        /// <summary>
        /// If the GPS check fails, the method returns with the button still enabled so the user can
        /// try again. Otherwise the button is disabled, the screen sequence advances and the
        /// agreement is logged.
        /// </summary>
        void Btnagreee_Click(object sender, EventArgs e)
        {
            if (!(CommonFunctions.Checkgps(this.Activity)))
                return;
            btnagreee.Enabled = false;
            CommonFunctions.ScreenSequence(this.Activity);
            CommonFunctions.UploadUsageLog(this.Activity, PCVCLogEnum._UserAgreeScreen, "");
        }

        /// <summary>
        /// Writes captions and proposal values, each passed through Html.FromHtml and ToString to
        /// strip markup. Parts joined with + use the Spanned object's ToString, so they are plain
        /// text as well. Example: PolicyTerm "10" and PremiumPayTerm "5" show as "10 Years , 5
        /// Years". An exception stops at the failing line, so later labels keep their earlier text.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                langhead.Text = " View In " + CommonVariables.Langhead;
                ImpPolicyDetail.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ImpPolicyDetail).ToString();
                ApplicationNo.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ApplicationNo).ToString();
                PolicyName_Type.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planName).ToString() + "," + Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planType);
                PreAmt_Freq.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PremiumAmt).ToString() + "," + Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.Frequency);
                PrePay_PoliTerm.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PolicyTerm).ToString() + "," + Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PremiumPayTerm);
                DisagreeMsg.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DisagreeMsg).ToString();
                btndisagree.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree).ToString();
                btnagreee.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree).ToString();

                txtAppNo.Text = Android.Text.Html.FromHtml(CommonVariables.praposalDetailResultInfo.ApplicationNumber).ToString();
                txtpolname.Text = Android.Text.Html.FromHtml(CommonVariables.praposalDetailResultInfo.PlanName).ToString() + ", " + Android.Text.Html.FromHtml(CommonVariables.praposalDetailResultInfo.PlanType);
                txtpreAmt.Text = "Rs. " + Android.Text.Html.FromHtml(CommonVariables.praposalDetailResultInfo.PremiumAmt).ToString() + ", " + Android.Text.Html.FromHtml(CommonVariables.praposalDetailResultInfo.Frequency);
                txtprepayterm.Text = Android.Text.Html.FromHtml(CommonVariables.praposalDetailResultInfo.PolicyTerm).ToString() + " Years , " + Android.Text.Html.FromHtml(CommonVariables.praposalDetailResultInfo.PremiumPayTerm) + " Years";
            }

            catch (Exception ex)
            {
                ex.Message.ToString();
            }
        }

    }
}
