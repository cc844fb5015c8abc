/*
 * Shows the key policy details of an immediate-annuity proposal and narrates them through a
 * sequence of audio files. Agree, disagree, language change and the menu stay disabled until every
 * track has played. OnCreateView fills the labels and builds the track paths in
 * CommonVariables.tracks from the script sequence for this screen. It then starts the first track
 * on the shared CommonVariables._player. Each Completion event advances mCompleted to the next
 * track; after the last one the controls unlock and the header turns from grey to blue. Replay
 * restarts playback, and a playback failure unlocks the controls at once.
 */
using System;
using System.Text;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.ComponentModel.DataAnnotations;
using System.Collections;

using System.IO;
using Android.Media;
using Android.Graphics;
using System.Timers;
using Android.Provider;
using Android.Net;
using Android.Text;
using Java.Interop;
using System.Data.Common;
using Bralerio.AppServices.Info;
namespace PCVCClientApp
{
    public class M_PDOne_ImmediateAnnuity : Fragment
    {
        TextView langhead;
        View view;

        TextView txtpreAmt;
        TextView txtAppNo;
        TextView txtpolname;


        TextView ImpPolicyDetail;
        TextView ApplicationNo;
        TextView PolicyName_Type;
        TextView PreAmt_Freq;
        TextView DisagreeMsg;

        Button btndisagree;
        Button btnagreee;
        LinearLayout langChange;


        /// <summary>
        /// Index into CommonVariables.tracks of the track now playing; the completion handler
        /// counts it up, and it returns to 0 on replay or after the last track.
        /// </summary>
        int mCompleted = 0;
        AudioManager amanager;
        // remember the initial volume
        static int orig_volume;

        int max_volume;
        ImageView image;
        ImageView btnReplay;
        ImageView btnPause;
        ImageView imgview;

        string[] tracks;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your fragment here
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
         Bundle savedInstanceState)
        {
            // Use this to return your custom view for this Fragment
            view = inflater.Inflate(Resource.Layout.PDOneForImmediateAnnuity, container, false);

            // ScreenID is read again below as the screen key for the audio script lookup.
            CommonVariables.ScreenID = 13;
            //release the player
            try
            {
                // A player left by the previous screen is released first so two narrations never
                // overlap; errors while releasing are ignored.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception)
            { }

            //langheads
            langhead = (TextView)view.FindViewById(Resource.Id.txt_langHead);

            //label
            ImpPolicyDetail = (TextView)view.FindViewById(Resource.Id.tx_lh_2);
            ApplicationNo = (TextView)view.FindViewById(Resource.Id.lhl_AppNo);
            PolicyName_Type = (TextView)view.FindViewById(Resource.Id.txPolicyName_Type);
            PreAmt_Freq = (TextView)view.FindViewById(Resource.Id.txPreAmt_Freq);

            //txt
            txtpreAmt = (TextView)view.FindViewById(Resource.Id.txtpreAmt);
            txtAppNo = (TextView)view.FindViewById(Resource.Id.txtAppNo);
            txtpolname = (TextView)view.FindViewById(Resource.Id.txtolname);
          
            DisagreeMsg = (TextView)view.FindViewById(Resource.Id.tx_lh_3);



            btndisagree = (Button)view.FindViewById(Resource.Id.btndisagree);
            btnagreee = (Button)view.FindViewById(Resource.Id.btnagree);

            imgview = view.FindViewById<ImageView>(Resource.Id.img);
            btnReplay = view.FindViewById<ImageView>(Resource.Id.btnReplay);
            btnPause = view.FindViewById<ImageView>(Resource.Id.btnPause);
            image = (ImageView)view.FindViewById(Resource.Id.img);

        
            btnReplay.Click += btnReplay_Click;
            btnPause.Click += btnPause_Click;
            btndisagree.Click += btndisagree_Click;
            btnagreee.Click += btnagreee_Click;


            langChange = (LinearLayout)view.FindViewById(Resource.Id.ChangeLangFrom);
            // Invisible rather than Gone is used, so the hidden language control still keeps its
            // space in the layout.
            if (!CommonVariables.IslangChangeVisible)
            {
                langChange.Visibility = ViewStates.Invisible;
            }
            langChange.Click += langChange_Click;

            langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
          

            if (CommonVariables.ProfilePic != null)
            {
                image.SetImageBitmap(CommonVariables.ProfilePic);
            }

            // These controls stay disabled until the last track completes or playback fails and
            // UnlockControls runs.
            CommonVariables.showmenu.Enabled  = false;
            btndisagree.Enabled = false;
            btnagreee.Enabled = false;
            langChange.Enabled = false;

           


            //change language as per the combo selection        
            ChangeCaption();

            //play the audio file
          
            try
            {
                AudioScriptInputInfo audioScriptInputInfo= new AudioScriptInputInfo ();
                audioScriptInputInfo.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
                audioScriptInputInfo.ScreenID = CommonVariables.ScreenID;
                audioScriptInputInfo.LangID = CommonVariables.LangID;
                audioScriptInputInfo.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
                // Each script item becomes a full path under the app's Mp3 folder; for an item
                // x.mp3 the entry is <FilesDir>/Mp3/x.mp3. The builder is cleared after each entry
                // so paths do not run together.
                ArrayList AudioSequenceList1 =CommonFunctions.GetScriptSequence(this.Activity, audioScriptInputInfo);
                string path1 = String.Empty;
                path1 = this.Activity.FilesDir.ToString() + "/Mp3/";
                CommonVariables.tracks = new ArrayList();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (var item in AudioSequenceList1)
                {
                    CommonVariables.tracks.Add(sb.Append(path1).Append(item.ToString()).ToString());
                    sb.Clear();
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed; if it happens before the tracks list is replaced,
                // the list from the previous screen remains and is what the player below uses.
                ex.Message.ToString();
            }
            try
            {
                // Playback starts here only when no picture is held in bitmapPicture.
                if (CommonVariables.bitmapPicture == null)
                {
                    // If the track list is empty or the file is missing, the catch below unlocks
                    // the buttons as the last track would.
                    Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));

                    CommonVariables._player = new MediaPlayer();
                    CommonVariables._player.Reset(); // When destroyed then it will not work , Media Player did not work in fragment. Hence switch do Mp
                    CommonVariables._player.SetDataSource(this.Activity, contentUri);
                    // When appVolumeStatus is false the narration goes to the alarm stream instead
                    // of the default stream.
                    if (!CommonVariables.appVolumeStatus)
                    {
                        CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                    }
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    // Completion drives the rest of the sequence; without this subscription only
                    // the first track would play and the controls would stay locked.
                    CommonVariables._player.Completion += _player_Completion;
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                UnlockControls();
            }
            return view;
        }

        private void langChange_Click(object sender, EventArgs e)
        {
          // The shared helper receives the current track index, the track list and the controls;
          // when it returns true the header goes back to grey.
          if (CommonFunctions.langChange(this.Activity, mCompleted, CommonVariables.tracks, btnPause, btndisagree, btnagreee, langChange))
          {
              this.langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
          }
          ChangeCaption();         

          // The completion handler is attached to whatever player exists after the helper returns,
          // so the track sequence keeps advancing on it.
          if (CommonVariables._player != null)
             CommonVariables._player.Completion += _player_Completion;
        }

        private void btnagreee_Click(object sender, EventArgs e)
        {
            if(!CommonFunctions.Checkgps(this.Activity))
              return;

            // The button is disabled before ScreenSequence runs so a repeated tap cannot advance
            // the sequence twice; exceptions from the sequence or the usage log are swallowed and
            // leave it disabled.
            btnagreee.Enabled = false;
            try
            {
                
                CommonFunctions.ScreenSequence(this.Activity);
                CommonFunctions.UploadUsageLog(this.Activity, PCVCLogEnum.Changetopolicyscreen, "");
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
        }

        private void btndisagree_Click(object sender, EventArgs e)
        {
          
            btndisagree.Enabled = false;
            // The disagree screen replaces this fragment in content_frame, and the change is
            // logged afterwards.
            var transaction = FragmentManager.BeginTransaction();
            var fragmentDisagree = new TM_DisagreeScr();
            transaction.Replace(Resource.Id.content_frame, fragmentDisagree);
            transaction.Commit();
            CommonFunctions.UploadUsageLog(this.Activity, PCVCLogEnum.Changetodisagreescreen, "");
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            if (CommonVariables._player != null)
            {                
                // flagPlayPause is 1 while playing and 0 while paused; any other value, like a
                // null player, makes the tap do nothing.
                if (CommonVariables.flagPlayPause == 1)
                {
                    CommonVariables._player.Pause();
                    CommonVariables.flagPlayPause = 0;
                    btnPause.SetImageResource(Resource.Drawable.Play);
                }
                else if (CommonVariables.flagPlayPause == 0)
                {
                    btnPause.SetImageResource(Resource.Drawable.Pause);
                    CommonVariables._player.Start();
                    CommonVariables.flagPlayPause = 1;
                }
            }
        }

        private void btnReplay_Click(object sender, EventArgs e)
        {
          // Replay is refused while headphones are flagged as connected.
          if (CommonVariables.headphones == true)
          {
              CommonFunctions.ShowAlert(this.Activity, "", "Headphones are not allowed during the PCVC process");
              return;
          }
            CommonVariables.flagPlayPause = 1;
            btnPause.SetImageResource(Resource.Drawable.Pause);
                   
                    // Replay always restarts from the first track: the index goes back to 0 and
                    // the old player is released before a new one is built.
                    mCompleted = 0;
                    if (CommonVariables._player != null)
                    {
                        CommonVariables._player.Release();
                        CommonVariables._player = null;
                    }
            try
            {
                    Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new MediaPlayer();
                    CommonVariables._player.SetDataSource(this.Activity, contentUri);
                    if (!CommonVariables.appVolumeStatus)
                    {
                        CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                    }
                    this.langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
                    
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();

                    CommonVariables._player.Completion += _player_Completion;
                                 

                    // Controls are locked again only once the first track has started; if
                    // preparing it throws, the catch unlocks them instead.
                    CommonVariables.showmenu.Enabled = false;
                    btndisagree.Enabled = false;
                    btnagreee.Enabled = false;
                    langChange.Enabled = false;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                UnlockControls();
            }
        }
        #region Change Language
        /// <summary>
        /// Captions come from CaptionMasterResultInfo in the selected language, and Html.FromHtml
        /// turns their markup into plain text. Labels are set in order, so if one lookup throws,
        /// the labels after it keep their previous text.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                
                this.langhead.Text = " View In "+CommonVariables.Langhead; 

                //text in textview
                ImpPolicyDetail.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ImpPolicyDetail).ToString();
                ApplicationNo.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ApplicationNo).ToString();
                PolicyName_Type.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planName).ToString() + "," + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planType).ToString();
                PreAmt_Freq.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PremiumAmt).ToString() + "," + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.Frequency).ToString();              
                DisagreeMsg.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DisagreeMsg).ToString();

                btndisagree.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree).ToString();
                btnagreee.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree).ToString();

                //text from praposal object
                txtpreAmt.Text = "Rs. " + CommonVariables.praposalDetailResultInfo.PremiumAmt + ", " + CommonVariables.praposalDetailResultInfo.Frequency;

                txtAppNo.Text = CommonVariables.praposalDetailResultInfo.ApplicationNumber;
              
                txtpolname.Text = CommonVariables.praposalDetailResultInfo.PlanName + ", " + CommonVariables.praposalDetailResultInfo.PlanType;
                btndisagree.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree).ToString();
                btnagreee.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree).ToString();

            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
        }
        #endregion

        private void _player_Completion(object sender, EventArgs e)
        {
            // mCompleted now points at the track that should play next.
            mCompleted++;

            // While headphones are flagged the handler does nothing more, so no further track
            // starts and the controls stay locked. Every branch ends in break, so the body runs at
            // most once.
            while (CommonVariables.headphones == false)
            {
                // Reset returns the finished player to its idle state so it can take the next data
                // source.
                CommonVariables._player.Reset();
                // With three tracks, the first two completions raise mCompleted to 1 and 2 and
                // play tracks[1] and tracks[2]; the third makes it 3, which ends the sequence.
                if (mCompleted < CommonVariables.tracks.Count)
                {
                    Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[mCompleted])));
                    if (contentUri == null)
                        break;
                    else
                    {
                        try
                        {
                            CommonVariables._player.SetDataSource(this.Activity, contentUri);
                            if(!CommonVariables.appVolumeStatus)
                            {//not on loud speaker
                                    CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                            }
                            CommonVariables._player.Prepare();

                            CommonVariables._player.Start();
                        }
                        catch (Exception ex)
                        {
                            ex.Message.ToString();
                            // A track that fails to load unlocks the controls at once rather than
                            // after the last track.
                            UnlockControls();
                        }
                        break;
                    }
                }
                else
                    if (mCompleted >= CommonVariables.tracks.Count)
                    {
                        // After the last track the player is released and cleared, the header
                        // turns blue and the controls unlock. ScreenSequence runs before the
                        // language control is enabled.
                        mCompleted = 0;
                        CommonVariables._player.Release();
                        CommonVariables._player = null;
                        this.langhead.SetBackgroundColor(Color.ParseColor("#005d9b"));
                        CommonVariables.showmenu.Enabled  = true;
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

        // When a track cannot be played, the controls unlock as after the last one.
        void UnlockControls()
        {
            this.langhead.SetBackgroundColor(Color.ParseColor("#005d9b"));
            CommonVariables.showmenu.Enabled  = true;
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            langChange.Enabled = true;
        }

        public override void OnDestroy()
        {
            // The handler is detached before release and the shared reference is cleared, so the
            // next screen's OnCreateView finds no player to release.
            if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            base.OnDestroy();

        }
    }
}
