/*
 * Runs a screen of sum assured, maturity and death benefit figures that plays a chain of audio
 * tracks and keeps the user's controls locked until the chain ends. OnCreateView releases any
 * leftover shared player, fills the captions, locks the menu, agree, disagree and language
 * controls, builds the track paths from the script sequence and starts the first track. Each
 * Completion event moves mCompleted to the next path; after the last track, or when a track fails
 * to load, the controls unlock. The MediaPlayer, the track list, the play/pause flag and seqID all
 * live in CommonVariables, so every handler here reads and changes that shared state rather than
 * fields of its own.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Bralerio.AppServices.Info;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;

namespace PCVCClientApp
{
    public class M_PDTwoForULIP : Android.App.Fragment
    {

        /// <summary>
        /// Index into CommonVariables.tracks of the track now playing; raised by one on each
        /// completion and set back to 0 after the last track.
        /// </summary>
        int mCompleted;
        AudioManager amanager;
        static int orig_volume;
        int max_volume;
        ImageView image;
        ImageView btnReplay;
        ImageView btnPause;
        string[] tracks;
        TextView langhead, ImpPolicyDetail, SumAssured, maturity, DeathBeni, DisagreeMsg, txtsumassured, txtmaturity, txtdeathbenefits;
        Button btndisagree, btnagreee;
        LinearLayout langChange;
        View view;
       

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
           
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // A player left over from an earlier screen is released before a new one is made, so
            // only one shared player exists; any error while releasing is ignored.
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
            }
            view = inflater.Inflate(Resource.Layout.T_PDTwoForULIP, container, false);
            // ScreenID must be set before the audio request is built below, because the request
            // copies it to choose this screen's script.
            CommonVariables.ScreenID = 16;
            langhead = (TextView)view.FindViewById(Resource.Id.audioText);
            SumAssured = (TextView)view.FindViewById(Resource.Id.sumassuredrewHeading);
            maturity = (TextView)view.FindViewById(Resource.Id.maturityHeading);
            DeathBeni = (TextView)view.FindViewById(Resource.Id.deathbenefitHeading);
            ImpPolicyDetail = (TextView)view.FindViewById(Resource.Id.policynoHeading);
            DisagreeMsg = (TextView)view.FindViewById(Resource.Id.txtdisagreeMessage);
            txtsumassured = (TextView)view.FindViewById(Resource.Id.txtsumassuredrew);
            txtmaturity = (TextView)view.FindViewById(Resource.Id.txtmaturity);
            txtdeathbenefits = (TextView)view.FindViewById(Resource.Id.txtdeathbenefits);
            btndisagree = (Button)view.FindViewById(Resource.Id.dbtndisagree);
            btnagreee = (Button)view.FindViewById(Resource.Id.dbtnagree);
            image = (ImageView)view.FindViewById(Resource.Id.llimagebutton);
            btnReplay = view.FindViewById<ImageView>(Resource.Id.replayBtn);
            btnPause = view.FindViewById<ImageView>(Resource.Id.pausebtn);
            btnReplay.Click += btnReplay_Click;
            btnPause.Click += btnPause_Click;
            btndisagree.Click += btndisagree_Click;
            btnagreee.Click += btnagreee_Click;
            langChange = (LinearLayout)view.FindViewById(Resource.Id.langchange);
            // Invisible keeps the control's space in the layout, unlike Gone, so the rest of the
            // screen does not shift.
            if (!CommonVariables.IslangChangeVisible)
            {
                langChange.Visibility = ViewStates.Invisible;
            }
            langChange.Click += langChange_Click;
            // ChangeCaption writes into the views found above, so it has to run after every
            // FindViewById call.
            ChangeCaption();
            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));

            // These controls stay disabled while audio plays; only the last-track branch of
            // _player_Completion or UnlockControls enables them again.
            CommonVariables.showmenu.Enabled = false;
            btndisagree.Enabled = false;
            if (CommonVariables.ProfilePic != null)
            {
                image.SetImageBitmap(CommonVariables.ProfilePic);
            }
            btnagreee.Enabled = false;
            langChange.Enabled = false;
            AudioScriptInputInfo audioInputInfo = new AudioScriptInputInfo();
            audioInputInfo.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
            audioInputInfo.ScreenID = CommonVariables.ScreenID;
            audioInputInfo.LangID = CommonVariables.LangID;
            audioInputInfo.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
            // The returned entries are file names chosen by channel, screen, language and product;
            // they are turned into full paths below.
            ArrayList scriptSequence = CommonFunctions.GetScriptSequence(Activity, audioInputInfo);
            try
            {
                string targetPath = string.Empty;
                targetPath = Activity.FilesDir.ToString() + "/Mp3/";
                // GetFiles throws if the Mp3 folder does not exist, which sends control to the
                // catch and unlocks the controls without any audio.
                string[] files = System.IO.Directory.GetFiles(targetPath);
                CommonVariables.tracks = new ArrayList();

                StringBuilder sb = new StringBuilder();
                // Each entry becomes targetPath plus its text, e.g. an entry "a.mp3" gives
                // FilesDir + "/Mp3/a.mp3"; clearing the builder keeps one path from running into
                // the next.
                foreach (var text in scriptSequence)
                {
                    CommonVariables.tracks.Add(sb.Append(targetPath).Append(text.ToString()).ToString());
                    sb.Clear();
                }
                // A player is only made when bitmapPicture is null; otherwise no track starts here
                // and no completion handler is attached.
                if (CommonVariables.bitmapPicture == null)
                {
                    // tracks[0] throws when the script sequence is empty. The catch below swallows
                    // that, leaving the screen without audio; it then unlocks the buttons.
                    Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new MediaPlayer();
                    CommonVariables._player.Reset();
                    CommonVariables._player.SetDataSource(Activity, contentUri);
                    // When appVolumeStatus is false the player is put on the music stream; when it
                    // is true no stream type is set.
                    if (!CommonVariables.appVolumeStatus)
                    {
                        CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Music);
                    }
                    // Prepare loads the file synchronously, so a missing or unreadable track
                    // throws here, before Start, and lands in the catch.
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    // flagPlayPause 1 means playing; btnPause_Click reads it to decide between
                    // pausing and resuming.
                    CommonVariables.flagPlayPause = 1;
                    // The handler is attached only after Start succeeds; OnDestroy detaches it
                    // before releasing the player.
                    CommonVariables._player.Completion += _player_Completion;
                }
            }
            catch (Exception ex)
            {
                string str = ex.Message.ToString();
                // Any failure in path building, folder listing or player setup ends here, so the
                // user is never left with locked controls.
                UnlockControls();
            }

            return view;
        }

        private void langChange_Click(object sender, EventArgs e)
        {
            // With headphones flagged the language change is refused outright and the current
            // audio keeps playing.
            if (CommonVariables.headphones)
            {
                CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PCVC process");
                return;
            }
            // The audio is stopped and the shared player released before the language switch, so
            // nothing from the old language keeps playing.
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Release();
                CommonVariables._player = null;
            }

            // A true result from langChangeOnMobileScreen resets the header to its in-progress
            // color.
            if (CommonFunctions.langChangeOnMobileScreen(Activity))
            {
                langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));
            }
        }

        private void btnagreee_Click(object sender, EventArgs e)
        {
            // Agree does nothing until the GPS check passes, leaving the button enabled for
            // another try.
            if (!CommonFunctions.Checkgps(Activity))
            {
                return;
            }
            try
            {
                // The button is disabled first so a second tap cannot run ScreenSequence twice; on
                // an exception it stays disabled.
                btnagreee.Enabled = false;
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
            btndisagree.Enabled = false;
            // The disagree screen replaces this fragment in fragment_containerr, and the usage log
            // is sent after the commit.
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            TM_DisagreeScr fragmentDisagree = new TM_DisagreeScr();

            transaction.Replace(Resource.Id.fragment_containerr, fragmentDisagree);
            transaction.Commit();
            CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.Disagree, "");
        }

        private void btnPause_Click(Object sender, EventArgs e)
        {
            // Taps are ignored once the player is null, e.g. after the last track or a release;
            // the icon shows the action the next tap will take.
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
            // Replay is refused while headphones are flagged, the same rule as the language
            // change.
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
            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));
            // The shared seqID is lowered by two and then ScreenSequence is called, the same call
            // Agree makes without changing seqID.
            CommonVariables.seqID -= 2;
            CommonFunctions.ScreenSequence(Activity);
        }


        /// <summary>
        /// Plays the tracks in order: with three tracks, the first completion makes mCompleted 1
        /// and plays tracks[1], the next makes it 2 and plays tracks[2], and the third makes it 3,
        /// which is not below 3, so the player is released.
        /// </summary>
        void _player_Completion(object sender, EventArgs e)
        {
            mCompleted++;
            // A completed MediaPlayer must be reset to the idle state before SetDataSource will
            // accept a new file.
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
                        // After a failed track the player stays reset with no source, so no
                        // further Completion event follows and the remaining tracks are skipped.
                        UnlockControls();
                    }
                }
            }
            else
            {
                // mCompleted returns to 0 and the shared player is nulled, so pause taps and
                // OnDestroy find no player afterwards.
                mCompleted = 0;
                CommonVariables._player.Release();
                CommonVariables._player = null;
                CommonVariables.showmenu.Enabled = true;
                btndisagree.Enabled = true;
                btnagreee.Enabled = true;
                langChange.Enabled = true;
                langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#005d9b"));
            }

        }


        // When a track cannot be played, the controls unlock as after the last one.
        void UnlockControls()
        {
            CommonVariables.showmenu.Enabled = true;
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            langChange.Enabled = true;
            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#005d9b"));
        }

        /// <summary>
        /// The handler is detached before Release so a late completion cannot call back into this
        /// fragment after it is gone.
        /// </summary>
        public override void OnDestroy()
        {
            if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            base.OnDestroy();
        }

        /// <summary>
        /// Html.FromHtml followed by ToString drops the markup and keeps plain text, except for the
        /// maturity line, which keeps its span so the break tag shows as a new line.
        /// </summary>
        private void ChangeCaption()
        {
           

            langhead.Text = " View In " + CommonVariables.Langhead;
            SumAssured.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.SumAssured).ToString();
            DeathBeni.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DeathBeni).ToString();
            btndisagree.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree).ToString();
            btnagreee.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree).ToString();

            ImpPolicyDetail.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ImpPolicyDetail).ToString();
            txtsumassured.Text = "Rs " + CommonVariables.praposalDetailResultInfo.SumAssured;
            // With Maturity4 100 and Maturity8 200 this shows "4% : Rs100," on one line and "8% :
            // Rs200" on the next.
            String MaturitryData = "4% : Rs" + CommonVariables.praposalDetailResultInfo.Maturity4 + ",<br /> 8% : Rs" + CommonVariables.praposalDetailResultInfo.Maturity8;
            txtmaturity.SetText(Html.FromHtml(MaturitryData), TextView.BufferType.Spannable);
            DisagreeMsg.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DisagreeMsg).ToString();
            txtdeathbenefits.Text = CommonVariables.praposalDetailResultInfo.DeathBenifit;

        }
    }


}
