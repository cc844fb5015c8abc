/*
 * Shows the proposal's sum assured, maturity amounts and death benefit with captions from shared
 * caption data. It plays a sequence of audio files, and only afterwards can the user agree,
 * disagree or switch language. OnCreateView builds the track paths into CommonVariables.tracks and
 * starts the first file on the shared CommonVariables._player. _player_Completion then walks the
 * list with the mCompleted counter and unlocks the controls after the last track, or after any
 * playback failure. Agreeing moves on through CommonFunctions.ScreenSequence. Disagreeing swaps in
 * TM_DisagreeScr, and replay steps seqID back before calling ScreenSequence.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Bralerio.AppServices.Info;
using Java.IO;
using Java.Lang;
using System;
using System.Collections;
using System.Linq;
using System.Text;
using static Android.Views.View;

namespace PCVCClientApp
{
    public class M_PolicyDetailTwo: Fragment
    {

        View view;

        TextView langhead;
        TextView ImpPolicyDetail;
        TextView SumAssured;
        TextView MaturityAmount;
        TextView DeathBenefit;
        TextView FutureCoomMsg;
        TextView DisagreeMsg;
        TextView txtSumassured;
        TextView txtMatAmt;
        TextView txtDeathBeni;
        Button btndisagree;
        Button btnagreee;
        LinearLayout langChange;
        /// <summary>
        /// Counts finished tracks for this fragment and so indexes the next track to play. It is
        /// reset to 0 once the list is done.
        /// </summary>
        int mCompleted;

        AudioManager amanager;
        Int32 max_volume;
        ImageView imgview;
        ImageView btnReplay;
        ImageView btnPause;

        string[] tracks;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // The player is static and shared between screens, so a player left by an earlier
                // screen is released here to stop its audio before this screen starts its own.
                if (CommonVariables._player != null)
                {
                    if (CommonVariables._player != null)
                    {
                        CommonVariables._player.Release();
                        CommonVariables._player = null;
                    }
                }
            }
            catch (System.Exception ex)
            {

            }

            view = inflater.Inflate(Resource.Layout.frag_policydetails, container, false);

            // Must be set before the script request below, which reads ScreenID into audioInfo.
            CommonVariables.ScreenID = 4;
            langhead = (TextView)view.FindViewById(Resource.Id.langhead);
            ImpPolicyDetail = (TextView)view.FindViewById(Resource.Id.raise);
            SumAssured = (TextView)view.FindViewById(Resource.Id.fid3);
            MaturityAmount = (TextView)view.FindViewById(Resource.Id.fid6);
            DeathBenefit = (TextView)view.FindViewById(Resource.Id.premium);
            DisagreeMsg = (TextView)view.FindViewById(Resource.Id.tid7);
            btndisagree = (Button)view.FindViewById(Resource.Id.btncurve_two);
            btnagreee = (Button)view.FindViewById(Resource.Id.btncurve_three);
            langChange = (LinearLayout)view.FindViewById(Resource.Id.langchange);
            if (CommonVariables.IslangChangeVisible == false)
            {
                // Invisible keeps the selector's space in the layout, unlike Gone.
                langChange.Visibility = ViewStates.Invisible;
            }
            langChange.Click += langChange_Click;
            txtSumassured = (TextView)view.FindViewById(Resource.Id.cid2);
            txtMatAmt = (TextView)view.FindViewById(Resource.Id.cid6);
            txtDeathBeni = (TextView)view.FindViewById(Resource.Id.cid4);
            imgview = view.FindViewById<ImageView>(Resource.Id.imageViewPlay);
            btnReplay = view.FindViewById<ImageView>(Resource.Id.btnreplay);
            btnPause = view.FindViewById<ImageView>(Resource.Id.btnpause);
            btnReplay.Click += btnReplay_Click;
            btnPause.Click += btnPause_Click;
            btnagreee.Click += btnagreee_Click;
            btndisagree.Click += btndisagree_Click;
            // The decision buttons and language selector stay disabled until the audio finishes;
            // _player_Completion or UnlockControls enables them again.
            btndisagree.Enabled = false;
            btnagreee.Enabled = false;
            langChange.Enabled = false;
            ChangeCaption();
            // The grey header marks audio in progress; the unlock paths switch it to #005d9b.
            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));
            if (CommonVariables.ProfilePic != null)
            {
                imgview.SetImageBitmap(CommonVariables.ProfilePic);
            }

            #region new

            try
            {
                AudioScriptInputInfo audioInfo = new AudioScriptInputInfo();
                audioInfo.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
                audioInfo.ScreenID = CommonVariables.ScreenID;
                audioInfo.LangID = CommonVariables.LangID;
                audioInfo.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
                // Each script ID in the returned sequence becomes one file path, in order, with no
                // extension added. For example, an ID of 7 gives "<FilesDir>/Mp3/7".
                ArrayList seq = CommonFunctions.GetScriptSequence(Activity, audioInfo);
                string path = string.Empty;
                path = this.Activity.FilesDir.ToString() + "/Mp3/";
                CommonVariables.tracks = new ArrayList();
                System.Text.StringBuilder str = new System.Text.StringBuilder();
                foreach (var scriptID in seq)
                {
                    CommonVariables.tracks.Add(str.Append(path).Append(scriptID.ToString()).ToString());
                    // The builder is reused, so it must be cleared or each path would carry all
                    // the earlier ones in front of it.
                    str.Clear();
                }
            }
            catch (System.Exception ex) { ex.Message.ToString(); }

            // Audio starts only when CommonVariables.bitmapPicture is null.
            if (CommonVariables.bitmapPicture == null)
            {
                try
                {
                    // If the track list is empty or the file can't be prepared, the exception is
                    // swallowed. Nothing then plays and the catch unlocks the decision buttons.
                    Android.Net.Uri Uri = Android.Net.Uri.FromFile(new Java.IO.File(System.Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new Android.Media.MediaPlayer();

                    CommonVariables._player.Reset();

                    CommonVariables._player.SetDataSource(this.Activity, Uri);
                    if (CommonVariables.appVolumeStatus == false)
                    {
                        // This must come before Prepare, because the stream type cannot be changed
                        // once the player is prepared; the volume then follows the alarm stream.
                        CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                    }
                    // Synchronous prepare of a local file, run on the UI thread.
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    // flagPlayPause is 1 while playing and 0 while paused; btnPause_Click toggles
                    // on it.
                    CommonVariables.flagPlayPause = 1;
                    CommonVariables._player.Completion += _player_Completion;
                    
                }

                catch (System.Exception ex)
                {
                    ex.Message.ToString();
                    UnlockControls();
                }
            }

            #endregion

            return view;

        }



        /// <summary>
        /// Refused while headphones are flagged. Otherwise the audio is stopped and
        /// langChangeOnMobileScreen is called, and the header goes back to grey only when that call
        /// returns true.
        /// </summary>
        void langChange_Click(object sender, EventArgs e)
        {
            if (CommonVariables.headphones == true)
            {
                CommonFunctions.ShowAlert(this.Activity, "", "Headphones are not allowed during the PCVC process");
                return;
            }

            if (CommonVariables._player != null)
            {
                CommonVariables._player.Release();
                CommonVariables._player = null;
            }

            if (CommonFunctions.langChangeOnMobileScreen(Activity))
            {               
                langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));
            }
        }


        /// <summary>
        /// Does nothing once the player has been released, for example after the last track. While
        /// paused, the button shows the replay drawable.
        /// </summary>
        private void btnPause_Click(object sender, EventArgs e)
        {
            if (CommonVariables._player != null)
            {
                if (CommonVariables.flagPlayPause == 1)
                {
                    CommonVariables._player.Pause();
                    CommonVariables.flagPlayPause = 0;
                    btnPause.SetImageResource(Resource.Drawable.replay);
                }
                else
                {
                    if (CommonVariables.flagPlayPause == 0)
                    {
                        btnPause.SetImageResource(Resource.Drawable.pause);

                        CommonVariables._player.Start();
                        CommonVariables.flagPlayPause = 1;
                    }

                }
            }
        }


        /// <summary>
        /// Stops the audio and sets seqID back by two before asking ScreenSequence for the next
        /// screen, so 5 becomes 3 before the call.
        /// </summary>
        private void btnReplay_Click(object sender, EventArgs e)
        {
            if (CommonVariables.headphones == true)
            {
                CommonFunctions.ShowAlert(this.Activity, "", "Headphones are not allowed during the PCVC process");
                return;
            }

            if (CommonVariables._player != null)
            {
                CommonVariables._player.Release();
                CommonVariables._player = null;
            }

            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));

            CommonVariables.seqID = CommonVariables.seqID - 2;
            CommonFunctions.ScreenSequence(Activity);
        }





        /// <summary>
        /// mCompleted is incremented first so it points at the track after the one that just ended.
        /// With three tracks, the first completion plays tracks[1], the second plays tracks[2], and
        /// the third makes mCompleted 3, which unlocks the controls. While headphones are flagged,
        /// nothing further plays, but the counter still advances.
        /// </summary>
        void _player_Completion(object sender, EventArgs e)
        {

            mCompleted++;

            if (CommonVariables.headphones == false)
            {


                // The same player is reused for the next file, and SetDataSource is only allowed
                // after Reset.
                CommonVariables._player.Reset();

                if (mCompleted < CommonVariables.tracks.Count)
                {

                    Android.Net.Uri Uri = Android.Net.Uri.FromFile(new Java.IO.File(System.Convert.ToString(CommonVariables.tracks[mCompleted])));
                    if (Uri == null)
                    {
                        return;
                    }
                    try
                    {
                        CommonVariables._player.SetDataSource(this.Activity, Uri);
                        if (CommonVariables.appVolumeStatus == false)
                        {
                            CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                        }
                        CommonVariables._player.Prepare();

                        CommonVariables._player.Start();
                    }
                    catch (System.Exception ex)
                    {
                        ex.Message.ToString();
                        UnlockControls();
                    }
                }


                else if (mCompleted >= CommonVariables.tracks.Count)
                {
                    mCompleted = 0;
                    langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#005d9b"));
                    // Nulling the shared reference makes the null checks in the pause, replay,
                    // language and destroy paths skip the released player.
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                    btndisagree.Enabled = true;
                    btnagreee.Enabled = true;
                    langChange.Enabled = true;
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
            // Unlike the last-track path, this leaves mCompleted and the player as they are.
            langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#005d9b"));
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            langChange.Enabled = true;
        }

        public override void OnDestroy()
        {
            // The handler is detached before Release so that no completion event reaches this
            // fragment's views after it is destroyed.
            if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            base.OnDestroy();
        }
        void btndisagree_Click(object sender, EventArgs e)
        {
            // Disabling the button first keeps a second tap from committing another replace
            // transaction.
            btndisagree.Enabled = false;
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            TM_DisagreeScr fragmentDisagree = new TM_DisagreeScr();
            // The disagree screen takes this fragment's place in the frame container, and the
            // usage log is uploaded after the commit.
            transaction.Replace(Resource.Id.frame, fragmentDisagree);
            transaction.Commit();

            CommonFunctions.UploadUsageLog(this.Activity, PCVCLogEnum.LastLogHereFinish, "");

        }

        void btnagreee_Click(object sender, EventArgs e)
        {
            // If the GPS check fails, the method returns with the button still enabled, so the
            // user can try again.
            if (CommonFunctions.Checkgps(this.Activity) == false) { return; }
            btnagreee.Enabled = false;
            // The next screen comes from ScreenSequence, and the acceptance is logged only after
            // that call.
            CommonFunctions.ScreenSequence(this.Activity);
            CommonFunctions.UploadUsageLog(this.Activity, PCVCLogEnum.CustomerAccept, "");
        }

        /// <summary>
        /// Caption strings are HTML-decoded and flattened to plain text with ToString, which drops
        /// their formatting. Any exception, such as missing caption or proposal data, stops the
        /// remaining assignments: fields set earlier keep their new text, and later ones keep the
        /// layout text.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {

                langhead.Text = " View In " + CommonVariables.Langhead;
                ImpPolicyDetail.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ImpPolicyDetail).ToString();
                SumAssured.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.SumAssured).ToString();
                MaturityAmount.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.MaturityAmt).ToString();
                DeathBenefit.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DeathBeni).ToString();
                DisagreeMsg.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DisagreeMsg).ToString();
                txtSumassured.Text = "Rs. " + Android.Text.Html.FromHtml(CommonVariables.praposalDetailResultInfo.SumAssured).ToString();
                // With Maturity4 of 1000 and Maturity8 of 2000, this gives "@ 4% : Rs.1000," and
                // "@ 8% : Rs.2000" on two lines.
                string maturityAmountText = "@ 4% : Rs." + CommonVariables.praposalDetailResultInfo.Maturity4
                   + ",<br />@ 8% : Rs." + CommonVariables.praposalDetailResultInfo.Maturity8;
                // This text is kept as a Spannable rather than flattened, so the <br /> line break
                // survives.
                txtMatAmt.SetText(Android.Text.Html.FromHtml(maturityAmountText), TextView.BufferType.Spannable);
                // The death benefit is shown as given, without HTML decoding.
                txtDeathBeni.Text = "Rs. "+CommonVariables.praposalDetailResultInfo.DeathBenifit;
                btndisagree.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree).ToString();
                btnagreee.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree).ToString();
            }
            catch (System.Exception ex)
            {
                ex.Message.ToString();
            }
        }
    }
}
