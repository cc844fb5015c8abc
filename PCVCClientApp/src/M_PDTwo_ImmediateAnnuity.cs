/*
 * Shows a fragment with immediate-annuity benefit details: the option, the amount and the
 * frequency. It then narrates the screen with a chain of audio tracks while the menu, the agree
 * and disagree buttons and the language switch stay disabled. OnCreateView sets ScreenID before it
 * asks CommonFunctions for the script sequence, turns that sequence into file paths under the
 * app's Mp3 folder, and starts the first track. Each Completion event loads the next track. After
 * the last track, or if playback fails, the controls unlock. The MediaPlayer, the track list, the
 * play/pause flag and the sequence index all live in the shared CommonVariables, so other screens
 * see the same player.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Net;
using Java.IO;
using System.Collections;
using System.Text;
using Android.Views.InputMethods;
using Android.Graphics;
using Bralerio.AppServices.Info;
using Android.Graphics.Drawables;
using Android.Text;

namespace PCVCClientApp
{
    /// <summary>
    /// Fragment for one step of the screen sequence; the agree, disagree and replay handlers move
    /// the flow on, back or aside.
    /// </summary>
    public class M_PDTwo_ImmediateAnnuity : Fragment
    {
        View view;
        /// <summary>
        /// Counts how many tracks have finished, and so is also the index of the next track to load
        /// into the shared player.
        /// </summary>
        int mCompleted = 0;
        Android.Media.AudioManager amanager;
        static int orig_volume;
        int max_volume;
        ImageView imgview, btnReplay, btnPause;

        string[] tracks;
        TextView langhead, ImpPolicyDetail, BenefitOption, BenefitAmount, BenefitFrequescy, txtBeniOpt, txtBeniAmt, txtbeniFreq,
            DisagreeMsg;
        Button btndisagree, btnagreee;

        LinearLayout langChange;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // A player left by the previous screen is released first so that two narrations
                // never overlap.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception)
            {

            }
            view = inflater.Inflate(Resource.Layout.M_PDTwo_ImmediateAnnuity, container, false);
            // Must be set before the script request below, which sends ScreenID to pick this
            // screen's audio.
            CommonVariables.ScreenID = 14;
            BenefitOption = (TextView)view.FindViewById(Resource.Id.txtBeniOpt);
            txtBeniOpt = (TextView)view.FindViewById(Resource.Id.txtBeniOptVal);
            BenefitAmount = (TextView)view.FindViewById(Resource.Id.txtBeniAmt);
            txtBeniAmt = (TextView)view.FindViewById(Resource.Id.txtBeniAmtVal);
            BenefitFrequescy = (TextView)view.FindViewById(Resource.Id.txtBeniFreq);
            txtbeniFreq = (TextView)view.FindViewById(Resource.Id.txtBeniFreqVal);
            DisagreeMsg= (TextView)view.FindViewById(Resource.Id.txtDisagreeMsg);
            langhead = (TextView)view.FindViewById(Resource.Id.lblchanghlang);
            ImpPolicyDetail = view.FindViewById<TextView>(Resource.Id.txtImpPolicyDetail);
            DisagreeMsg = view.FindViewById<TextView>(Resource.Id.txtDisagreeMsg);
            btndisagree = view.FindViewById<Button>(Resource.Id.btndisagree);
            btnagreee = view.FindViewById<Button>(Resource.Id.btnagreee);
            imgview = (ImageView)view.FindViewById(Resource.Id.imgView);
            btnReplay = (ImageView)view.FindViewById(Resource.Id.btnReplay);
            btnPause = (ImageView)view.FindViewById(Resource.Id.btnPause);
            btnReplay.Click += btnReplay_Click;
            btnPause.Click += btnPause_Click;
            btndisagree.Click += btndisagree_Click;
            btnagreee.Click += btnagreee_Click;

            langChange = (LinearLayout)view.FindViewById(Resource.Id.llframe);
            // The language switch is hidden but still wired up, so it can be re-enabled later
            // without being clicked while invisible.
            if (!CommonVariables.IslangChangeVisible)
            {
                langChange.Visibility = ViewStates.Invisible;
            }
            langChange.Click += langChange_Click;
            langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
            if (CommonVariables.ProfilePic != null)
            {
                imgview.SetImageBitmap(CommonVariables.ProfilePic);
            }

            // Everything the user could act on stays locked until the narration ends;
            // _player_Completion or UnlockControls enables it again.
            CommonVariables.showmenu.Enabled = false;
            btndisagree.Enabled = false;
            langChange.Enabled = false;
            btnagreee.Enabled = false;
            ChangeCaption();

            try
            {
                AudioScriptInputInfo audioscriptinput = new AudioScriptInputInfo();
                audioscriptinput.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
                audioscriptinput.ScreenID = CommonVariables.ScreenID;
                audioscriptinput.LangID = CommonVariables.LangID;
                audioscriptinput.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
                // The sequence entries are file names; each one becomes folder_main plus the name,
                // for example ".../files/Mp3/" followed by the entry.
                ArrayList lstScript = CommonFunctions.GetScriptSequence(this.Activity, audioscriptinput);
                string folder_main = string.Empty;
                folder_main = this.Activity.FilesDir.ToString() + "/Mp3/";
                System.IO.Directory.GetFiles(folder_main);
                CommonVariables.tracks = new System.Collections.ArrayList();
                StringBuilder str = new StringBuilder();
                foreach (object s in lstScript)
                {
                    // The builder is cleared after each entry so each path holds only one file
                    // name.
                    CommonVariables.tracks.Add(str.Append(folder_main + s.ToString()).ToString());
                    str.Clear();
                }
            }

            catch (Exception ex)
            {
                ex.Message.ToString();
            }

            try
            {
                // Playback starts only when bitmapPicture is null; otherwise no track is loaded
                // here.
                if (CommonVariables.bitmapPicture == null)
                {
                    // An empty track list throws here, and the catch below unlocks the controls
                    // instead of leaving the screen stuck.
                    Android.Net.Uri track1Uri = Android.Net.Uri.FromFile(new Java.IO.File(System.Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new MediaPlayer();
                    CommonVariables._player.Reset();
                    CommonVariables._player.SetDataSource(Activity, track1Uri);
                    // With appVolumeStatus false, audio goes to the alarm stream, so it follows
                    // that stream's volume instead of the default.
                    if (!CommonVariables.appVolumeStatus)
                    {
                        CommonVariables._player.SetAudioStreamType(Stream.Alarm);
                    }
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    // The handler is attached once; the player is later Reset and reused for each
                    // track, so it keeps firing for the whole sequence.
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

        void langChange_Click(object sender, EventArgs e)
        {
            // Switching language is refused while the headphones flag is set, just as replay is.
            if (CommonVariables.headphones)
            {
                CommonFunctions.ShowAlert(this.Activity, "", "Headphones are not allowed during the PCVC process");
            }
            else
            {
                if (CommonVariables._player != null)
                {
                    // The narration is stopped before the language change so the old-language
                    // audio does not keep playing.
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
                if (CommonFunctions.langChangeOnMobileScreen(Activity))
                {
                    langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
                }
            }
        }
        void btnagreee_Click(object sender, EventArgs e)
        {
            // The agree action runs only when the GPS check passes; otherwise the tap does
            // nothing.
            if (CommonFunctions.Checkgps(Activity))
            {
                // Disabled at once so a second tap cannot advance the sequence twice.
                btnagreee.Enabled = false;
                try
                {
                    CommonFunctions.ScreenSequence(Activity);
                    CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.M_ImmidiateAnnuityScreenAgreeButtonclick, "");
                }
                catch (Exception ex)
                {
                    ex.Message.ToString();
                }
            }
            else { }
        }
        void btndisagree_Click(object sender, EventArgs e)
        {
            btndisagree.Enabled = false;
            // The disagree screen replaces this fragment in the fragmentView container, and the
            // tap is logged after the commit.
            var trans = FragmentManager.BeginTransaction();
            TM_DisagreeScr fragmentDisagree = new TM_DisagreeScr();
            trans.Replace(Resource.Id.fragmentView, fragmentDisagree);
            trans.Commit();
            CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.M_ImmidiateAnnuityScreenDisagreeButtonclick, "");
        }

        void btnPause_Click(object sender, EventArgs e)
        {
            if (CommonVariables._player != null)
            {
                // flagPlayPause 1 means playing and 0 means paused; any other value leaves the
                // player and icon unchanged.
                if (CommonVariables.flagPlayPause == 1)
                {
                    CommonVariables._player.Pause();
                    CommonVariables.flagPlayPause = 0;
                    btnPause.SetImageResource(Resource.Drawable.play_Ic);
                }
                else if (CommonVariables.flagPlayPause == 0)
                {
                    btnPause.SetImageResource(Resource.Drawable.pause_blue3);
                    CommonVariables._player.Start();
                    CommonVariables.flagPlayPause = 1;
                }
            }
        }
        void btnReplay_Click(object sender, EventArgs e)
        {
            if (CommonVariables.headphones)
            {
                CommonFunctions.ShowAlert(this.Activity, "", "Headphones are not allowed during the PCVC process");
            }
            else
            {
                // The current narration is released before ScreenSequence runs, so the screen it
                // brings up can create its own player.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
                langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2")); 
                // The shared sequence index is moved back two steps before ScreenSequence is
                // called; for example, 5 becomes 3.
                CommonVariables.seqID = CommonVariables.seqID-2;
                CommonFunctions.ScreenSequence(Activity);
            }
        }
        void _player_Completion(object sender, EventArgs e)
        {
            mCompleted = mCompleted + 1;
            // While the headphones flag is set, the finished track is counted but no further track
            // is loaded, so playback stops there.
            if (!CommonVariables.headphones)
            {
                CommonVariables._player.Reset();
                // With three tracks, the first completion gives 1 and plays tracks[1]; the third
                // gives 3, which reaches Count and unlocks the controls.
                if (mCompleted < CommonVariables.tracks.Count)
                {
                    Android.Net.Uri file = Android.Net.Uri.FromFile(new Java.IO.File(System.Convert.ToString(CommonVariables.tracks[mCompleted])));
                    if (file == null)
                    {

                    }
                    else
                    {
                        try
                        {
                            // A track that fails to load ends the narration early and unlocks the
                            // controls, without trying the rest.
                            CommonVariables._player.SetDataSource(Activity, file);
                            if (!CommonVariables.appVolumeStatus)
                            {
                                CommonVariables._player.SetAudioStreamType(Stream.Alarm);
                            }
                            CommonVariables._player.Prepare();
                            CommonVariables._player.Start();
                        }
                        catch (Exception ex)
                        {
                            ex.Message.ToString();
                            UnlockControls();
                        }
                    }
                }
                else if (mCompleted >= CommonVariables.tracks.Count)
                {
                    // The counter is reset so a later playback on this fragment starts again at
                    // track 0.
                    mCompleted = 0;
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                    CommonVariables.showmenu.Enabled = true;
                    btndisagree.Enabled = true;
                    btnagreee.Enabled = true;
                    langChange.Enabled = true;
                    // The header changes from the locked colour to the unlocked one to show that
                    // the language switch can be used now.
                    langhead.SetBackgroundColor(Color.ParseColor("#005d9b"));
                }
                else
                {
                    mCompleted = 0;
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
        }

        // When a track cannot be played, the controls unlock as after the last one.
        void UnlockControls()
        {
            // Unlike the end-of-sequence branch, this does not release the player.
            CommonVariables.showmenu.Enabled = true;
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            langChange.Enabled = true;
            langhead.SetBackgroundColor(Color.ParseColor("#005d9b"));
        }

        public override void OnDestroy()
        {
            // The handler is detached before release, so a late completion cannot reach a released
            // player or this fragment's destroyed views.
            if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            base.OnDestroy();
        }

        public void ChangeCaption()
        {
            try
            {
                langhead.Text = " View In " + CommonVariables.Langhead;   
                // Captions arrive as HTML; FromHtml(...).ToString() keeps only their plain text.
                ImpPolicyDetail.Text = (Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ImpPolicyDetail)).ToString();
                BenefitOption.Text = (Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.AnnuityOptn)).ToString();
                BenefitAmount.Text = (Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.AnnuityAmt)).ToString();
                BenefitFrequescy.Text = (Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.AnnuityFrequency)).ToString();
                DisagreeMsg.Text = (Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DisagreeMsg)).ToString();
                btndisagree.Text = (Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree)).ToString();
                btnagreee.Text = (Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree)).ToString();
                
                // Only the amount gets the "Rs. " prefix; the frequency and option are shown as
                // given in the proposal details.
                txtBeniAmt.Text =   "Rs. "+ CommonVariables.praposalDetailResultInfo.AnnuityAmt;
                txtbeniFreq.Text = CommonVariables.praposalDetailResultInfo.AnnuityFreq;
                txtBeniOpt.Text = CommonVariables.praposalDetailResultInfo.AnnuityOpt;
            }
            catch(Exception ex)
            {
                ex.Message.ToString();
            }
        }        
    }
}
