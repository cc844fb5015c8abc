/*
 * Shows the term PSP policy details, sum assured and death benefit, and plays an ordered list of
 * audio files for this screen while agree, disagree, language change and the shared menu stay
 * disabled. OnCreateView releases any shared player, fills the captions, builds
 * CommonVariables.tracks as paths under FilesDir/Mp3/ and starts the first track.
 * _player_Completion then chains the rest on the same player, using mCompleted as the position,
 * and unlocks the controls after the last track or when a track fails. Player, track list, play
 * flag, headphone state and sequence id all live in CommonVariables and are shared with other
 * screens. Agree advances the screen sequence, disagree swaps in the disagree screen, and replay
 * reloads this screen through the sequence.
 */
using System;
using System.Linq;
using System.Text;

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
namespace PCVCClientApp
{
    /// <summary>
    /// Term PSP screen showing sum assured and death benefit. It uses the same sequential audio and
    /// locked-controls pattern, with screen id 9.
    /// </summary>
    public class M_PDTwoForTermPSP : Fragment
    {
        /// <summary>
        /// Root inflated in OnCreateView and returned to the fragment host.
        /// </summary>
        View view;

        TextView langhead;
        TextView ImpPolicyDetail;
        TextView  SumAssured;
        TextView DeathBeni;
        TextView DisagreeMsg;
        TextView txSumAssured;
        TextView txtDeathBenefits;

        Button btndisagree;
        Button btnagreee;
        LinearLayout langChange;

        /// <summary>
        /// Counts finished tracks and doubles as the index of the next one. With three tracks, the
        /// first completion sets it to 1 and plays tracks[1]. After the third it reaches 3, which
        /// is not below Count, so the controls unlock.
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
            // The shared player is released before anything else, and any error from releasing it
            // is ignored so the screen still builds.
            try
            {
                //release the player
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception)
            { }

              // Use this to return your custom view for this Fragment
            view = inflater.Inflate(Resource.Layout.PDTwoForTermPSP, container, false);

            // ScreenID must be set before the script request below reads it, because it selects
            // this screen's audio script.
            CommonVariables.ScreenID = 9;

            //langheads
            langhead = (TextView)view.FindViewById(Resource.Id.txt_langHead);
           
            ImpPolicyDetail = (TextView)view.FindViewById(Resource.Id.tx_lh_2);
            
            SumAssured = (TextView)view.FindViewById(Resource.Id.tx_SumAssured);
            DeathBeni = (TextView)view.FindViewById(Resource.Id.tv_n_2);
            
            DisagreeMsg = (TextView)view.FindViewById(Resource.Id.tx_lh_3);
            
            btnagreee = (Button)view.FindViewById(Resource.Id.btnagree);
            btndisagree = (Button)view.FindViewById(Resource.Id.btndisagree);
            

            image = (ImageView)view.FindViewById(Resource.Id.img);

            txSumAssured = (TextView)view.FindViewById(Resource.Id.txSumAssured); 
            txtDeathBenefits = (TextView)view.FindViewById(Resource.Id.txDeathBenfits);


            btnReplay = view.FindViewById<ImageView>(Resource.Id.btnReplay);
            btnPause = view.FindViewById<ImageView>(Resource.Id.btnPause);

            btnReplay.Click += btnReplay_Click;
            btnPause.Click += btnPause_Click;
           
            btndisagree.Click += btndisagree_Click;
            btnagreee.Click += btnagreee_Click;

            langChange = (LinearLayout)view.FindViewById(Resource.Id.ChangeLangFrom);
            // Invisible hides the language control but keeps its space in the layout. The click
            // handler is still attached.
            if (!CommonVariables.IslangChangeVisible)
            {
                langChange.Visibility = ViewStates.Invisible;
            }

            langChange.Click += langChange_Click;

            //change language as per the combo selection            
            ChangeCaption();


            // These stay disabled until _player_Completion passes the last track or UnlockControls
            // runs after a playback error.
            CommonVariables.showmenu.Enabled = false;
            btndisagree.Enabled = false;
            btnagreee.Enabled = false;
            langChange.Enabled = false;
           
            if (CommonVariables.ProfilePic != null)
            {
                image.SetImageBitmap(CommonVariables.ProfilePic);
            }

            // The grey header marks audio in progress. It turns blue (#005d9b) once the controls
            // unlock.
            langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));



            // The script sequence depends on channel, screen, language and product. This request
            // runs outside any try block, so an exception from it leaves OnCreateView.
            Bralerio.AppServices.Info.AudioScriptInputInfo audioScriptInputInfo = new Bralerio.AppServices.Info.AudioScriptInputInfo();
            audioScriptInputInfo.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
            audioScriptInputInfo.ScreenID = CommonVariables.ScreenID;
            audioScriptInputInfo.LangID = CommonVariables.LangID;
            audioScriptInputInfo.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
            ArrayList AudioSequenceList = CommonFunctions.GetScriptSequence(this.Activity, audioScriptInputInfo);

            //play the audio file
            try
            {
                //Make a list of track to play
                string path1 = String.Empty;
                // Each script item is joined to this folder, so an item "b.mp3" becomes
                // "<FilesDir>/Mp3/b.mp3".
                path1 = this.Activity.FilesDir.ToString() + "/Mp3/";
                // The returned file list is never read. This call throws if the Mp3 folder is
                // missing, which skips building the track list.
                string[] files = System.IO.Directory.GetFiles(path1);
                // A new list replaces the shared one, so the completion handler reads this
                // screen's tracks and not the previous screen's.
                CommonVariables.tracks = new ArrayList();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (var item in AudioSequenceList)
                {
                    CommonVariables.tracks.Add(sb.Append(path1).Append(item.ToString()).ToString());
                    sb.Clear();
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();

            }

            try
            {
                
                // Audio starts only when no bitmap is held in bitmapPicture. Otherwise nothing
                // plays and the controls stay locked.
                if (CommonVariables.bitmapPicture == null)
                {
                    
                    // An empty or null track list, or a file that cannot be opened, throws here or
                    // below, and the catch unlocks the controls.
                    Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new MediaPlayer();
                    CommonVariables._player.Reset(); // When destroyed then it will not work , Media Player did not work in fragment. Hence switch do Mp
                    CommonVariables._player.SetDataSource(this.Activity, contentUri);
                    // When the app volume status is off, playback is routed to the alarm stream.
                    if(!CommonVariables.appVolumeStatus)
                    {//not on loud speaker
                        CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                    }
                    // Prepare is synchronous, so the file is ready before Start is called.
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    // The play flag is set to playing so the first pause tap pauses the audio.
                    CommonVariables.flagPlayPause = 1;
                    
                    // The handler is attached to the player just created. Each completion advances
                    // to the next track.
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

          // Language change is refused with headphones. Otherwise the current player is released
          // before the language helper runs.
          if (CommonVariables.headphones)
          {
              CommonFunctions.ShowAlert(this.Activity, "", "Headphones are not allowed during the PCVC process");
              return;
          }
          if (CommonVariables._player != null)
          {
              CommonVariables._player.Release();
              CommonVariables._player = null;
          }
          // The header goes back to grey only when the language helper reports success.
          if (CommonFunctions.langChangeOnMobileScreen(this.Activity))
          { this.langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2")); }
            
        }
     
        /// <summary>
        /// Agreeing needs the GPS check to pass. Otherwise nothing happens and the button stays
        /// enabled.
        /// </summary>
        private void btnagreee_Click(object sender, EventArgs e)
        {
            if (!CommonFunctions.Checkgps (this.Activity))
                return;
            // Disabled before moving on, so a second tap cannot advance the sequence twice.
            btnagreee.Enabled = false;
            CommonFunctions.ScreenSequence(this.Activity);
            CommonFunctions.UploadUsageLog(this.Activity, Bralerio.AppServices.Info.PCVCLogEnum.Changetopolicyscreen, "");
        }

        /// <summary>
        /// Disabled first so repeated taps cannot queue several disagree transactions. The disagree
        /// screen replaces the main content frame.
        /// </summary>
        private void btndisagree_Click(object sender, EventArgs e)
        {
           
            btndisagree.Enabled = false;
            var transaction = FragmentManager.BeginTransaction();
            var fragmentDisagree = new TM_DisagreeScr();
            transaction.Replace(Resource.Id.content_frame, fragmentDisagree);
            transaction.Commit();
            CommonFunctions.UploadUsageLog(this.Activity, Bralerio.AppServices.Info.PCVCLogEnum.Changetodisagreescreen, "");
        }
       
        /// <summary>
        /// flagPlayPause is shared: 1 means playing and 0 means paused. Any other value makes the
        /// tap do nothing.
        /// </summary>
        private void btnPause_Click(object sender, EventArgs e)
        {
            //Pausing the track
            if (CommonVariables._player != null)
            {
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
          // Replay is refused while headphones are connected, and the player is left as it is.
          if (CommonVariables.headphones == true)
          {
              CommonFunctions.ShowAlert(this.Activity, "", "Headphones are not allowed during the PCVC process");
              return;
          }
            // The current player is released before the sequence reloads the screen, whose
            // OnCreateView builds a new one.
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Release();
                CommonVariables._player = null;
            }

            this.langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
            // Replay steps the shared sequence id back by 2, then advances once, so ScreenSequence
            // reloads the screen that was showing before this one.
            CommonVariables.seqID -= 2;

            CommonFunctions.ScreenSequence(this.Activity);
        }
       
        /// <summary>
        /// Runs on each track end. It loads the next track into the same player or, after the last,
        /// releases it and unlocks the screen.
        /// </summary>
        private void _player_Completion(object sender, EventArgs e)
        {
            mCompleted++;

            // With headphones attached the loop never runs, so playback halts and the controls
            // stay locked.
            while (CommonVariables.headphones == false)
            {
                // Reset returns the played-out player to its idle state, which SetDataSource
                // requires.
                CommonVariables._player.Reset();
                if (mCompleted < CommonVariables.tracks.Count)
                {
                    Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[mCompleted])));
                    // A null URI ends the handler with the player reset but not started, so the
                    // controls stay locked.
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
                            UnlockControls();
                        }
                        // Every path breaks out, so the loop body runs at most once per completion
                        // event and acts as a guarded if.
                        break;
                    }
                }
                else
                    if (mCompleted >= CommonVariables.tracks.Count)
                    {
                        // On the final track the player is released and the controls unlock.
                        // Unlike the annuity screen, this screen does not advance automatically.
                        mCompleted = 0;
                        // The player is released and cleared so later pause taps find null and do
                        // nothing.
                        CommonVariables._player.Release();
                        CommonVariables._player = null;

                        CommonVariables.showmenu.Enabled  = true;
                        btndisagree.Enabled = true;
                        btnagreee.Enabled = true;
                        langChange.Enabled = true;
                        this.langhead.SetBackgroundColor(Color.ParseColor("#005d9b"));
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
            CommonVariables.showmenu.Enabled  = true;
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            langChange.Enabled = true;
            this.langhead.SetBackgroundColor(Color.ParseColor("#005d9b"));
        }

        /// <summary>
        /// The completion handler is detached before release, and the shared reference is cleared
        /// so the next screen finds no player.
        /// </summary>
        public override void OnDestroy()
        {
            if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            base.OnDestroy();

        }

        #region Change Language
        /// <summary>
        /// Fills labels from the caption master of the selected language and values from the
        /// proposal. Any exception is swallowed, so fields after the failing one keep their
        /// previous text.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
               
                // The header shows " View In " followed by the current language name.
                this.langhead.Text = " View In "+CommonVariables.Langhead; 

                //text in textview
                ImpPolicyDetail.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ImpPolicyDetail).ToString();
                SumAssured.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.SumAssured).ToString();
                DeathBeni.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DeathBeni).ToString();
                DisagreeMsg.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DisagreeMsg).ToString();

                btndisagree.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree).ToString();
                btnagreee.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree).ToString();

                // Sum assured and death benefit are shown with a "Rs. " prefix and the raw values
                // from the proposal.
                txSumAssured.Text = "Rs. " + CommonVariables.praposalDetailResultInfo.SumAssured;
                // The death benefit is shown exactly as stored in the proposal, with only the "Rs.
                // " prefix added.
                txtDeathBenefits.Text = "Rs. " + CommonVariables.praposalDetailResultInfo.DeathBenifit;

            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
        }
        #endregion
    }
}
