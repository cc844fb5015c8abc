/*
 * Shows a policy summary screen: labels are filled from caption text and proposal details held in
 * the shared CommonVariables, and a sequence of audio tracks from the app's Mp3 folder plays one
 * after another through one shared MediaPlayer. OnCreateView builds the track list through
 * CommonFunctions.GetScriptSequence, starts the first track and attaches _player_Completion. That
 * handler walks mCompleted through CommonVariables.tracks and enables the agree and disagree
 * buttons once the list is exhausted. Pause and replay buttons live in the activity's footer and
 * drive the same shared player. Agree leads to a camera preview and disagree to a disagreement
 * screen; both first detach the footer handlers and log usage. Failures are appended to a text
 * file in the external Download folder, or shown as a toast if that write fails.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using System;
using System.IO;
using System.Collections;
using System.Text;
using Bralerio.AppServices.Info;
using Java.IO;
using Environment = Android.OS.Environment;
using Path = System.IO.Path;
using Stream = Android.Media.Stream;
using Android.Media;

namespace PCVCClientApp
{
    public class Fr_PolicySum : Fragment
    {
        /// <summary>
        /// Only the base call is guarded; on failure the exception is appended to the error log
        /// rather than rethrown, so the fragment carries on.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
            }
            catch (Exception ex)
            {
                try
                {
                    // The log path is the external storage root plus Download and a fixed file
                    // name; AppendAllText creates the file on first use and adds to it afterwards.
                    var _filePath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator+"Insta_Err_Log.txt");
                    System.IO.File.AppendAllText(_filePath, "Fr_PolicySum/OnCreate/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    // Fallback when the log file cannot be written, for example without storage
                    // permission; the message is shown instead of being lost.
                    Toast.MakeText(Android.App.Application.Context, "OnCreate - " + ex.Message, ToastLength.Long).Show();
                }
            }
        }

        View view;
        /// <summary>
        /// Index into CommonVariables.tracks of the track now playing, counted up by
        /// _player_Completion; replay and the end of the list both reset it to 0.
        /// </summary>
        int mCompleted;
        private AudioManager amanager;
        private static int orig_volume;
        private int max_volume;
        string[] tracks;
        TextView langhead, ImpPolicyDetail, ApplicationNo, PolicyName_Type, PreAmt_Freq, PrePay_PoliTerm, DisagreeMsg, tv_model, tvpurpose, txtAppNo, txtpolname, txtpreAmt, txtprepayterm, txtSumassured, txtMatAmt, txtDeathBeni, SumAssured, txtSumAssured, txtPolicyTerm, txtPremiumPayingTerm, txtModelPremium, txtpurpose, txtModel, tv_policy_term, tv_model_premium, txtMessage;
        Button btndisagree, btnagreee;
        LinearLayout langChange;
        ImageView image, btnReplay, btnPause, btnHome, imgview;

        /// <summary>
        /// Order matters: ScreenID must be set before the audio script request is built, any
        /// earlier player must be released before a new one starts, and ChangeCaption needs every
        /// label looked up first.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // This value is copied into the script request below, so it selects which audio
            // sequence this screen gets.
            CommonVariables.ScreenID = 5;
            try
            {
                // A player left over from the previous screen is released so two tracks never play
                // at once and the old player's resources are freed.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    var _filePath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt");
                    System.IO.File.AppendAllText(_filePath, "Fr_PolicySum/OnCreateView/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "OnCreateView - " + ex.Message, ToastLength.Long).Show();
                }
            }
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            view = inflater.Inflate(Resource.Layout.Fr_PolicySum, container, false);
            CommonVariables.llactionbar.Visibility = ViewStates.Visible;
            ApplicationNo = (TextView)view.FindViewById(Resource.Id.ApplicationNo);
            SumAssured = (TextView)view.FindViewById(Resource.Id.SumAssured);
            tv_policy_term = (TextView)view.FindViewById(Resource.Id.tv_policy_term);
            PrePay_PoliTerm = (TextView)view.FindViewById(Resource.Id.PrePay_PoliTerm);
            tv_policy_term = (TextView)view.FindViewById(Resource.Id.tv_policy_term);
            tv_model_premium = (TextView)view.FindViewById(Resource.Id.tv_model_premium);
            tv_model = (TextView)view.FindViewById(Resource.Id.tv_model);
            tvpurpose = (TextView)view.FindViewById(Resource.Id.tvpurpose);
            txtpurpose = (TextView)   view.FindViewById(Resource.Id.txtpurpose);
            btndisagree = view.FindViewById<Button>(Resource.Id.btndisagree);
            btnagreee = view.FindViewById<Button>(Resource.Id.btnagreee);
            txtAppNo = (TextView)view.FindViewById(Resource.Id.txtAppNo);
            txtSumAssured = (TextView)view.FindViewById(Resource.Id.txtSumAssured);
            txtPolicyTerm = (TextView)view.FindViewById(Resource.Id.txtPolicyTerm);
            txtPremiumPayingTerm = (TextView)view.FindViewById(Resource.Id.txtPremiumPayingTerm);
            txtModelPremium = (TextView)view.FindViewById(Resource.Id.txtModelPremium);
            txtModel = (TextView)view.FindViewById(Resource.Id.txtModel);
            txtMessage = (TextView)view.FindViewById(Resource.Id.txtMessage);

            // The footer belongs to the activity layout, not this fragment's view, so it is
            // searched through Activity; its buttons outlive this fragment.
            var footer = Activity.FindViewById(Resource.Id.footer);
            btnReplay = footer.FindViewById<ImageView>(Resource.Id.btnReplay);
            btnPause = footer.FindViewById<ImageView>(Resource.Id.btnPause);
            btnHome = footer.FindViewById<ImageView>(Resource.Id.btnHome);
            btnHome.Visibility = ViewStates.Invisible;

            Typeface typeface = Android.Graphics.Typeface.CreateFromAsset(Application.Context.Assets, "pfhandbookprolight.otf");
            ApplicationNo.Typeface = typeface;
            SumAssured.Typeface = typeface;
            tv_policy_term.Typeface = typeface;
            PrePay_PoliTerm.Typeface = typeface;
            tv_model_premium.Typeface = typeface;
            tvpurpose.Typeface = typeface;
            tv_model.Typeface = typeface;
            txtAppNo.Typeface = typeface;
            txtSumAssured.Typeface = typeface;
            txtPolicyTerm.Typeface = typeface;
            txtPremiumPayingTerm.Typeface = typeface;
            txtModelPremium.Typeface = typeface;
            tvpurpose.Typeface = typeface;
            txtpurpose.Typeface = typeface;
            txtModel.Typeface = typeface;
            txtMessage.Typeface = typeface;
            // Handlers are added as new EventHandler delegates; the later removals with new
            // delegates for the same methods still work because C# delegate equality compares
            // target and method.
            btnReplay.Click += new EventHandler(btnReplay_Click);
            btnPause.Click += new EventHandler(btnPause_Click);

            btndisagree.Click += btndisagree_Click;
            btnagreee.Click += btnagreee_Click;
            // Menu, agree and disagree stay disabled while the tracks play; the completion handler
            // re-enables them after the last track.
            CommonVariables.showmenu.Enabled = false;
            btndisagree.Enabled = false;
            btnagreee.Enabled = false;

            // The request is built from shared state: channel from the logged-in user, this
            // screen's ID, the chosen language and the proposal's product.
            AudioScriptInputInfo _audioScriptInputInfo = new AudioScriptInputInfo();
            _audioScriptInputInfo.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
            _audioScriptInputInfo.ScreenID = CommonVariables.ScreenID;
            _audioScriptInputInfo.LangID = CommonVariables.LangID;
            _audioScriptInputInfo.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
            // Returns the file names for this screen in play order; each is turned into a full
            // path below.
            ArrayList _arrayList = CommonFunctions.GetScriptSequence(Activity, _audioScriptInputInfo);

            try
            {
                string loadPath = string.Empty;
                loadPath = Activity.FilesDir + "/" + "Mp3" + "/";
                // GetFiles throws if the Mp3 folder does not exist, which sends control to the
                // catch before tracks is rebuilt.
                var AudioFilePath = System.IO.Directory.GetFiles(loadPath);
                CommonVariables.tracks = new ArrayList();
                StringBuilder sb = new StringBuilder();
                foreach (object obj in _arrayList)
                {
                    // Each entry is folder plus name, e.g. loadPath ending in Mp3/ and name a.mp3
                    // give ".../Mp3/a.mp3"; clearing the builder after each Append keeps entries
                    // from running together.
                    CommonVariables.tracks.Add(sb.Append(loadPath).Append(obj.ToString()).ToString());
                    sb.Clear();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    var _filePath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt");
                    System.IO.File.AppendAllText(_filePath, "Fr_PolicySum/OnCreateView/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "OnCreateView - " + ex.Message, ToastLength.Long).Show();
                }
            }

            var ProfilePicture = CommonVariables.ProfilePic;

            try
            {
                // Audio starts only when no picture is held in bitmapPicture; otherwise the player
                // stays null and the buttons stay disabled.
                if (CommonVariables.bitmapPicture == null)
                {
                    // An empty track list makes tracks[0] throw; the exception is logged below and
                    // no audio plays.
                    var audio = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new MediaPlayer();
                    // A freshly created player is already idle, so Reset only repeats that state
                    // before the data source is set.
                    CommonVariables._player.Reset();
                    CommonVariables._player.SetDataSource(Activity, audio);
                    // When appVolumeStatus is false the track is routed to the music stream;
                    // otherwise the player's default stream is used.
                    if (!CommonVariables.appVolumeStatus)
                        CommonVariables._player.SetAudioStreamType(Stream.Music);
                    // Prepare is synchronous, so Start can follow at once; the file is fully
                    // opened before this call returns.
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    // flagPlayPause 1 means playing; _player_Completion advances to the next track
                    // only while it is 1.
                    CommonVariables.flagPlayPause = 1;
                    CommonVariables._player.Completion += new EventHandler(_player_Completion);
                }                
            }
            catch(Exception ex)
            {
                try
                {
                    var _filePath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt");
                    System.IO.File.AppendAllText(_filePath, "Fr_PolicySum/OnCreateView(Audio)/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "OnCreateView - " + ex.Message, ToastLength.Long).Show();
                }
            }
            try
            {
                ChangeCaption();
            }
            catch (Exception ex)
            {
                try
                {
                    var _filePath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt");
                    System.IO.File.AppendAllText(_filePath, "Fr_PolicySum/OnCreateView/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "OnCreateView - " + ex.Message, ToastLength.Long).Show();
                }
            }           
            return view;
        }

       

        /// <summary>
        /// Hands the language switch to CommonFunctions.langChange, greys the header when it
        /// returns true, refreshes all captions, then attaches _player_Completion to whatever
        /// player is current so track advancing continues on it.
        /// </summary>
        private void langChange_Click(object sender, EventArgs e)
        {
            if (CommonFunctions.langChange(Activity, mCompleted, CommonVariables.tracks, btnPause, btndisagree, btnagreee, langChange))
                langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
            ChangeCaption();
            if (CommonVariables._player!=null)
            CommonVariables._player.Completion += new EventHandler(_player_Completion);
        }

        /// <summary>
        /// Toggles on flagPlayPause: 1 pauses and shows the play icon, 0 resumes and shows the
        /// pause icon; any other value, or a null player, does nothing.
        /// </summary>
        private void btnPause_Click(object sender, EventArgs e)
        {
            if (CommonVariables._player != null)
            {
                if (CommonVariables.flagPlayPause == 1)
                {
                    CommonVariables._player.Pause();
                    CommonVariables.flagPlayPause = 0;
                    btnPause.SetImageResource(Resource.Drawable.play);
                    // The menu is usable only while audio is paused, and is locked again on
                    // resume.
                    CommonVariables.showmenu.Enabled = true;
                }
                else if (CommonVariables.flagPlayPause == 0)
                {
                    btnPause.SetImageResource(Resource.Drawable.Pause);
                    CommonVariables._player.Start();
                    CommonVariables.flagPlayPause = 1;
                    CommonVariables.showmenu.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Restarts the whole sequence from tracks[0] with mCompleted at 0 and agree and disagree
        /// disabled again, so the client must hear every track before answering.
        /// </summary>
        private void btnReplay_Click(object sender, EventArgs e)
        {
            // Replay is refused while headphones are flagged; the same flag also stops
            // _player_Completion from advancing.
            if (CommonVariables.headphones == true)
            {
                CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PIVC process");
                return;
            }
            CommonVariables.flagPlayPause = 1;
            CommonVariables.showmenu.Enabled = false;
            btnPause.SetImageResource(Resource.Drawable.Pause);
            mCompleted = 0;

            // The current player is released before a new one is built so only one plays at a
            // time.
            if(CommonVariables._player!=null)
            {
                CommonVariables._player.Release();
                CommonVariables._player = null;
            }

          
            var audio = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
            CommonVariables._player = new MediaPlayer();
            CommonVariables._player.SetDataSource(Activity, audio);
            if (!CommonVariables.appVolumeStatus)
                CommonVariables._player.SetAudioStreamType(Stream.Music);
            CommonVariables._player.Prepare();
            CommonVariables._player.Start();
            // The handler is attached to the new player; the released one no longer raises
            // Completion.
            CommonVariables._player.Completion += new EventHandler(_player_Completion);
            btndisagree.Enabled = false;
            btnagreee.Enabled = false;
        }

        /// <summary>
        /// Replaces this screen with the camera preview in FrameContainer without setting
        /// CommonVariables.photo, unlike the agree path.
        /// </summary>
        private void image_Click(object sender, EventArgs e)
        {
            var ft = FragmentManager.BeginTransaction();
            var fragment = new ImageCameraPreview();
            ft.Replace(Resource.Id.FrameContainer, fragment);
            ft.Commit();

        }

        /// <summary>
        /// Nothing happens unless Checkgps passes; the button is then disabled so a second tap
        /// cannot commit the transaction twice.
        /// </summary>
        private void btnagreee_Click(object sender, EventArgs e)
        {
            if(!CommonFunctions.Checkgps(Activity))
            {
                return;
            }
            btnagreee.Enabled = false;
            try
            {
                // The footer buttons outlive this fragment, so its handlers are removed before
                // leaving; otherwise later taps would still run this fragment's methods.
                this.btnReplay.Click -= new EventHandler(btnReplay_Click);
                this.btnPause.Click -= new EventHandler(btnPause_Click);
                // The shared photo value is set before ImageCameraPreview replaces this screen.
                CommonVariables.photo = "ClientTwo";
                var ft = FragmentManager.BeginTransaction();
                var fragment = new ImageCameraPreview();
                ft.Replace(Resource.Id.FrameContainer, fragment);
                ft.Commit();
                // Logged after the transaction is committed; Commit only schedules the
                // replacement, so this code still runs.
                CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.ClientOneAgreeClick, "");
            }
            catch (Exception ex)
            {
                try
                {
                    var _filePath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt");
                    System.IO.File.AppendAllText(_filePath, "Fr_PolicySum/btnagreee_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "btnagreee_Click - " + ex.Message, ToastLength.Long).Show();
                }
            }
        }       

        /// <summary>
        /// Mirrors the agree path without the GPS check: footer handlers are detached, the button
        /// is disabled and TM_DisagreeScr replaces this screen, followed by a usage log entry.
        /// </summary>
        private void btndisagree_Click(object sender, EventArgs e)
        {
            this.btnReplay.Click -= new EventHandler(btnReplay_Click);
            this.btnPause.Click -= new EventHandler(btnPause_Click);
            btndisagree.Enabled = false;
            var ft = FragmentManager.BeginTransaction();
            var fragment = new TM_DisagreeScr();
            ft.Replace(Resource.Id.FrameContainer, fragment);
            ft.Commit();

            CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.ClientOneDisagreeClick,"");


        }

        /// <summary>
        /// Advances playback when a track ends. With three tracks, the first completion makes
        /// mCompleted 1 and plays tracks[1], the next makes 2 and plays tracks[2], and the third
        /// makes 3, which is not below Count, so the player is released and the buttons are
        /// enabled.
        /// </summary>
        private void _player_Completion(object sender, EventArgs e)
        {           
            // Runs only while the state is playing, so a completion seen in the paused state does
            // not advance the sequence.
            if (CommonVariables.flagPlayPause == 1)
            {
                mCompleted++;

                // The loop runs at most once because every path ends in break; while headphones
                // are flagged the body is skipped and the player is left as it is.
                while (!CommonVariables.headphones)
                {
                    // MediaPlayer accepts a new data source only when idle, so the finished player
                    // is reset and reused instead of being recreated.
                    CommonVariables._player.Reset();
                    if (mCompleted < CommonVariables.tracks.Count)
                    {
                        var audioTracks = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[mCompleted])));
                        if (audioTracks == null)
                        {
                            break;
                        }
                        CommonVariables._player.SetDataSource(Activity, audioTracks);                       
                        if (!CommonVariables.appVolumeStatus)
                            CommonVariables._player.SetAudioStreamType(Stream.Music);
                        // Prepare is synchronous here too, so the next track starts on the same
                        // thread that handled the completion.
                        CommonVariables._player.Prepare();                      
                        CommonVariables._player.Start();
                        break;
                    }

                    else if (mCompleted >= CommonVariables.tracks.Count)
                    {
                        // End of the sequence: the counter is reset so a later replay starts
                        // clean, and the shared player is set to null so other code sees there is
                        // no audio.
                        mCompleted = 0;
                        CommonVariables._player.Release();
                        CommonVariables._player = null;
                        // Agree, disagree and the menu become usable only here, after every track
                        // has been heard.
                        btndisagree.Enabled = true;
                        btnagreee.Enabled = true;
                        CommonVariables.showmenu.Enabled = true;
                        break;
                    }
                    mCompleted = 0;
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                    break;
                }
                
            }
        }

        /// <summary>
        /// Detaches the footer handlers, because the footer belongs to the activity and would keep
        /// calling into this destroyed fragment.
        /// </summary>
        public override void OnDestroy()
        {
            this.btnPause.Click -= new EventHandler(btnPause_Click);
            this.btnReplay.Click -= new EventHandler(btnReplay_Click);
            base.OnDestroy();
        }

        /// <summary>
        /// Fills captions from CaptionMasterResultInfo and values from praposalDetailResultInfo,
        /// running each through Html.FromHtml so any markup becomes plain text. The first exception
        /// stops the remaining assignments and is logged, so later labels keep their old text.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                // The shared header title shows the caption's Address field.
                CommonVariables.txt_header_title.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.Address).ToString();
                ApplicationNo.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ApplicationNo).ToString();
                // CheckForNull wraps most fields before FromHtml; Address, ApplicationNo,
                // DisagreeMsg and the two button captions are passed to it directly.
                SumAssured.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.SumAssured)));
                tv_policy_term.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.PolicyTerm)));
                PrePay_PoliTerm.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.PremiumPayTerm)));
                tv_model_premium.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.PremiumAmt)));
                tvpurpose.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.Purposeofinsu)));
                tv_model.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.Frequency)));

                txtAppNo.Text = ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.ApplicationNumber);
                // Amounts get a "Rs. " prefix and terms a " years" suffix; a SumAssured of 500000
                // shows as "Rs. 500000" and a PolicyTerm of 10 as "10 years".
                txtSumAssured.Text = ("Rs. " + Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.SumAssured))));
                txtPolicyTerm.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.PolicyTerm))) + " years";
                // This term is shown through Convert.ToString alone, without the FromHtml pass the
                // other values get.
                txtPremiumPayingTerm.Text = Convert.ToString(ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.PremiumPayTerm)) + " years";
                txtModelPremium.Text = ("Rs. " + Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.PremiumAmt))));
                txtModel.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.Frequency)));

                txtMessage.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DisagreeMsg).ToString();
                btndisagree.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree).ToString();
                btnagreee.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree).ToString();
                txtpurpose.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull( CommonVariables.praposalDetailResultInfo.purpsofinsure)));
            }
            catch (Exception ex)
            {
                try
                {
                    var _filePath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Err_Log.txt");
                    System.IO.File.AppendAllText(_filePath, "Fr_PolicySum/ChangeCaption/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Toast.MakeText(Android.App.Application.Context, "ChangeCaption - " + ex.Message, ToastLength.Long).Show();
                }
            }

        }

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        public string GetpurposeOfInsu(string puinsu)
        {
            return puinsu;
        }


    }
}
