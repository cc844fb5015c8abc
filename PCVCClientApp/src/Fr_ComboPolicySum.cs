/*
 * Shows a summary of the proposal's policies, two to a card, and reads the script aloud as a chain
 * of MP3 tracks before the customer may agree or disagree. OnCreateView builds one
 * ComboPolicyLayout card per pair of appldetails entries through IntTemplateView. It then turns
 * the script sequence for screen 14 into file paths in CommonVariables.tracks and starts the first
 * track on the shared CommonVariables._player. Each completion event moves to the next track.
 * After the last track, or when playback fails, the agree, disagree and menu controls are enabled.
 */
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Media;
using System.Collections;
using Bralerio.AppServices.Info;
using Newtonsoft.Json;
using System.Json;
using Android.Hardware;
using Android.Graphics;
using System.IO;
using Android.Provider;
using Android.Locations;
using Android.Net;
using Java.Net;
using PCLCrypto;

namespace PCVCClientApp
{
    public class Fr_ComboPolicySum : Fragment
    {
        Android.Views.View view;
        /// <summary>
        /// Index into CommonVariables.tracks of the track now playing; each completion raises it by
        /// one, and it goes back to 0 on replay or after the last track.
        /// </summary>
        int mCompleted = 0;      
        String[] tracks;

        Button btndisagree, btnagreee;
        LinearLayout langChange;
        TextView txtMessage;

        /// <summary>
        /// The …1 and …2 views are the left and right columns of the card last built by
        /// IntTemplateView; each call overwrites them, so after OnCreateView they point into the
        /// final card only.
        /// </summary>
        private TextView appnum1, sumassured1, policyterm1, premiumpayterm1, premiumamt1, frequency1, purpsofinsure1,
            appnum2, sumassured2, policyterm2, premiumpayterm2, premiumamt2, frequency2, purpsofinsure2,
            txtappnum1, txtsumassured1, txtpolicyterm1, txtpremiumpayterm1, txtpremiumamt1, txtfrequency1, txtpurpsofinsure1
            , txtappnum2, txtsumassured2, txtpolicyterm2, txtpremiumpayterm2, txtpremiumamt2, txtfrequency2, txtpurpsofinsure2;

        ImageView image, btnReplay, btnPause, btnHome;
        int flagpause = 0;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        /// <summary>
        /// Inflates one card and fills its first column from appldetails[i]; the second column is
        /// filled from appldetails[j] only when count is 2, so with count 1 j is never read and
        /// that column keeps what the layout defines. Labels come from the caption master, values
        /// from the proposal entry. The view is inflated without a parent and is added by the
        /// caller.
        /// </summary>
        public Android.Views.View IntTemplateView(int count ,int i, int j, LayoutInflater li)
        {
                Android.Views.View templateView = li.Inflate(Resource.Layout.ComboPolicyLayout, null);

                appnum1 = templateView.FindViewById<TextView>(Resource.Id.appnum1);
                sumassured1 = templateView.FindViewById<TextView>(Resource.Id.sumassured1);
                policyterm1 = (TextView)templateView.FindViewById(Resource.Id.policyterm1);
                premiumpayterm1 = (TextView)templateView.FindViewById(Resource.Id.premiumpayterm1);
                premiumamt1 = (TextView)templateView.FindViewById(Resource.Id.premiumamt1);
                frequency1 = (TextView)templateView.FindViewById(Resource.Id.frequency1);
                purpsofinsure1 = (TextView)templateView.FindViewById(Resource.Id.purpsofinsure1);

                // Caption strings go through Html.FromHtml so any markup in them is rendered to
                // plain text; the application-number caption, unlike the others, is not passed
                // through CheckForNull.
                appnum1.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ApplicationNo).ToString();
                sumassured1.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.SumAssured)));
                policyterm1.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.PolicyTerm)));
                premiumpayterm1.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.PremiumPayTerm)));
                premiumamt1.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.PremiumAmt)));
                frequency1.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.Frequency)));
                purpsofinsure1.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.Purposeofinsu)));


                txtappnum1 = templateView.FindViewById<TextView>(Resource.Id.txtappnum1);
                txtsumassured1 = templateView.FindViewById<TextView>(Resource.Id.txtsumassured1);
                txtpolicyterm1 = (TextView)templateView.FindViewById(Resource.Id.txtpolicyterm1);
                txtpremiumpayterm1 = (TextView)templateView.FindViewById(Resource.Id.txtpremiumpayterm1);
                txtpremiumamt1 = (TextView)templateView.FindViewById(Resource.Id.txtpremiumamt1);
                txtfrequency1 = (TextView)templateView.FindViewById(Resource.Id.txtfrequency1);
                txtpurpsofinsure1 = (TextView)templateView.FindViewById(Resource.Id.txtpurpsofinsure1);

                // The application number is shown as is, while amounts get a "Rs. " prefix and
                // terms a " years" suffix, added whatever CheckForNull returns.
                txtappnum1.Text = ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[i].applicationNumber);
                txtsumassured1.Text = "Rs. " + Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[i].sumassured)));
                txtpolicyterm1.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[i].policyterm))) + " years";
                // Unlike the other values, the premium paying term is not passed through
                // Html.FromHtml.
                txtpremiumpayterm1.Text = Convert.ToString(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[i].premiumpayterm)) + " years";
                txtpremiumamt1.Text = "Rs. " + Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[i].premiumamt)));
                txtfrequency1.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[i].frequency)));
                txtpurpsofinsure1.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[i].purpsofinsure)));

            if (count == 2)
            {
                appnum2 = templateView.FindViewById<TextView>(Resource.Id.appnum2);
                sumassured2 = templateView.FindViewById<TextView>(Resource.Id.sumassured2);
                policyterm2 = (TextView)templateView.FindViewById(Resource.Id.policyterm2);
                premiumpayterm2 = (TextView)templateView.FindViewById(Resource.Id.premiumpayterm2);
                premiumamt2 = (TextView)templateView.FindViewById(Resource.Id.premiumamt2);
                frequency2 = (TextView)templateView.FindViewById(Resource.Id.frequency2);
                purpsofinsure2 = (TextView)templateView.FindViewById(Resource.Id.purpsofinsure2);

                appnum2.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ApplicationNo).ToString();
                sumassured2.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.SumAssured)));
                policyterm2.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.PolicyTerm)));
                premiumpayterm2.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.PremiumPayTerm)));
                premiumamt2.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.PremiumAmt)));
                frequency2.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.Frequency)));
                purpsofinsure2.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.Purposeofinsu)));

                txtappnum2 = templateView.FindViewById<TextView>(Resource.Id.txtappnum2);
                txtsumassured2 = templateView.FindViewById<TextView>(Resource.Id.txtsumassured2);
                txtpolicyterm2 = (TextView)templateView.FindViewById(Resource.Id.txtpolicyterm2);
                txtpremiumpayterm2 = (TextView)templateView.FindViewById(Resource.Id.txtpremiumpayterm2);
                txtpremiumamt2 = (TextView)templateView.FindViewById(Resource.Id.txtpremiumamt2);
                txtfrequency2 = (TextView)templateView.FindViewById(Resource.Id.txtfrequency2);
                txtpurpsofinsure2 = (TextView)templateView.FindViewById(Resource.Id.txtpurpsofinsure2);

                txtappnum2.Text = ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[j].applicationNumber);
                txtsumassured2.Text = "Rs. " + Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[j].sumassured)));
                txtpolicyterm2.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[j].policyterm))) + " years";
                txtpremiumpayterm2.Text = Convert.ToString(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[j].premiumpayterm)) + " years";
                txtpremiumamt2.Text = "Rs. " + Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[j].premiumamt)));
                txtfrequency2.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[j].frequency)));
                txtpurpsofinsure2.Text = Convert.ToString(Android.Text.Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[j].purpsofinsure)));
            }
                
            return templateView;
        }
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Screen 14 is both recorded globally and sent with the audio script request below.
            CommonVariables.ScreenID = 14;
            try
            {
                // A player left by the previous screen is released so its audio stops and its
                // completion handler cannot fire on this fragment; any failure while releasing is
                // ignored.
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception ex)
            {

            }

            view = inflater.Inflate(Resource.Layout.SumAssured, container,false);
           
            CommonVariables.llactionbar.Visibility = ViewStates.Visible;

            LinearLayout mainViewContent = (LinearLayout)view.FindViewById(Resource.Id.linear_layout);

            LayoutInflater layoutInflater = (LayoutInflater)Activity.GetSystemService(Context.LayoutInflaterService);

            int j = 1;
            Android.Views.View v;
            // Cards hold two entries each. For an even count the first pair (0,1) is hard-coded
            // and j, starting at 1, moves on by two after each later pair. For 6 entries, m=0
            // gives (0,1), m=1 gives (2,3) and sets j to 3, and m=2 gives (4,5). A count of 0
            // builds no card.
            int siz = CommonVariables.PraposalDetailResultInfoComboPlan.appldetails.Count;
            if (siz % 2 == 0)
            {

                for (int m = 0; m < siz / 2; m++)
                {
                    if (m == 0)
                    {
                        v = IntTemplateView(2,0,1,layoutInflater);
                        mainViewContent.AddView(v);
                    }
                    else
                    {
                        View vie = IntTemplateView(2,j + 1, j + 2, layoutInflater);
                        mainViewContent.AddView(vie);
                        j = j + 2;
                    }
                }
            }
            else if (siz == 1)
            {
                // A single entry gets one card with only its first column filled.
                View vi = IntTemplateView(1,0 , 0, layoutInflater);
                mainViewContent.AddView(vi);
            }
            else
            {

                // An odd count above 1 pairs up all but the last entry the same way, then gives
                // the last one its own single-column card; for 5 entries the cards are (0,1),
                // (2,3) and (4).
                int q = siz / 2;
                for (int m = 0; m < q; m++)
                {
                    if (m == 0)
                    {
                        View vie = IntTemplateView(2,0, 1, layoutInflater);
                        mainViewContent.AddView(vie);
                    }
                    else
                    {
                        View vie = IntTemplateView(2,j + 1, j + 2, layoutInflater);
                        mainViewContent.AddView(vie);
                        j = j + 2;
                    }
                }
                View vi = IntTemplateView(1,siz - 1, 0, layoutInflater);
                mainViewContent.AddView(vi);
            }

            btndisagree = view.FindViewById<Button>(Resource.Id.btndisagree);
            btnagreee = view.FindViewById<Button>(Resource.Id.btnagreee);
            txtMessage = (TextView)view.FindViewById(Resource.Id.txtMessage);
            
            // The replay, pause and home buttons belong to the activity's action bar, not to this
            // fragment's view, so the handlers added here have to be removed when this screen is
            // left.
            Android.Views.View actionBarView = this.Activity.FindViewById(Resource.Id.llactionbar);

            btnReplay = actionBarView.FindViewById<ImageView>(Resource.Id.btnReplay);
            btnPause = actionBarView.FindViewById<ImageView>(Resource.Id.btnPause);
            btnHome = actionBarView.FindViewById<ImageView>(Resource.Id.btnHome);
            // The home button is hidden while this screen is shown.
            btnHome.Visibility = ViewStates.Invisible;

            btnReplay.Click += btnReplay_Click;
            btnPause.Click += btnPause_Click;
            btndisagree.Click += btndisagree_Click;
            btnagreee.Click += btnagreee_Click;

            // The menu and both answer buttons stay disabled until the script has played through
            // or playback fails, so the customer hears it before answering.
            CommonVariables.showmenu.Enabled = false;
            btndisagree.Enabled=false;
            btnagreee.Enabled=false;
            AudioScriptInputInfo input = new AudioScriptInputInfo();
            input.ChannelID = (CommonVariables.userManagementResultInfo.ChanID);
            input.ScreenID = CommonVariables.ScreenID;
            input.LangID = CommonVariables.LangID;

            // Combo proposals take the product id from the combo plan, others from the single
            // proposal.
            if (CommonVariables.ISCombo == true)
            {
                input.ProductID = CommonVariables.PraposalDetailResultInfoComboPlan.comboprodid;
            }
            else
            {
                input.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
            }
            // The returned list holds script file names in play order; each is joined to the app's
            // Mp3 folder below to form CommonVariables.tracks.
            ArrayList list = CommonFunctions.GetScriptSequence(Activity, input);

            #region Track array

            try
            {
                string mp3path = string.Empty;
                mp3path = Activity.FilesDir + "/Mp3/";
                // The folder is listed before tracks is replaced, so if the listing throws,
                // CommonVariables.tracks keeps its previous content and the error is swallowed.
                string[] mp3FileNames = System.IO.Directory.GetFiles(mp3path);
                CommonVariables.tracks = new System.Collections.ArrayList();
                System.Text.StringBuilder builder = new System.Text.StringBuilder();

                foreach (object item in list)
                {
                    // The builder is cleared after each use, so each path is the folder plus
                    // exactly one name.
                    CommonVariables.tracks.Add(builder.Append(mp3path).Append(item.ToString()).ToString());
                    builder.Clear();
                }
            }
            catch (Exception ex1)
            {

            }
            #endregion

            #region Play

            try
            {
                // Audio starts only while no photo is stored in CommonVariables.bitmapPicture;
                // when one is present the controls stay as they were set above.
                if (CommonVariables.bitmapPicture == null)
                {
                    Android.Net.Uri myUri1 = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new MediaPlayer();
                    CommonVariables._player.Reset();
                    CommonVariables._player.SetDataSource(Activity, myUri1);
                    // When appVolumeStatus is false the track is routed to the alarm stream, and
                    // this has to be set before Prepare.
                    if (!CommonVariables.appVolumeStatus)
                    {
                        CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                    }
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    // flagPlayPause 1 means playing; the completion handler and the pause button
                    // both read it.
                    CommonVariables.flagPlayPause = 1;
                    CommonVariables._player.Completion += _player_Completion;
                }
            }
            catch (Exception ex2)
            {
                // A failure at any step, such as an empty track list making tracks[0] throw,
                // unlocks the controls so the customer can still answer.
                ex2.Message.ToString();
                UnlockControls();
            }

            #endregion

            try
            {
                // ChangeCaption needs txtMessage and the answer buttons found above; its own
                // failures are also caught inside it.
                ChangeCaption();
            }
            catch (Exception ex3)
            {


            }
            return view;
        }

        /// <summary>
        /// Toggles playback based on flagPlayPause: pausing shows the play icon and enables the
        /// menu, and resuming restores the pause icon and disables the menu again. With no player,
        /// as after the last track released it, the tap does nothing.
        /// </summary>
        private void btnPause_Click(object sender, EventArgs e)
        {
            if (CommonVariables._player != null)
            {
                if (CommonVariables.flagPlayPause == 1)
                {

                    CommonVariables._player.Pause();
                    CommonVariables.flagPlayPause = 0;
                    btnPause.SetImageResource(Resource.Drawable.PlayIconP);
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
        /// Restarts the script from the first track on a new player; while headphones are in use it
        /// only shows an alert and changes nothing.
        /// </summary>
        private void btnReplay_Click(object sender, EventArgs e)
        {
            #region Check for HeadPhones

            if (CommonVariables.headphones == true)
            {
                CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PIVC process");
                return;
            }
            #endregion

            CommonVariables.flagPlayPause = 1;
            CommonVariables.showmenu.Enabled = false;
            btnPause.SetImageResource(Resource.Drawable.Pause);

            // Resetting the index makes the completion handler walk the tracks from the start
            // again.
            mCompleted = 0;
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Release();
                CommonVariables._player = null;
            }
            try
            {
                Android.Net.Uri myUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                CommonVariables._player = new Android.Media.MediaPlayer();
                CommonVariables._player.SetDataSource(Activity, myUri);
                if (!CommonVariables.appVolumeStatus)
                {
                    CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                }
                CommonVariables._player.Prepare();
                CommonVariables._player.Start();

                CommonVariables._player.Completion += _player_Completion;

                // The answer buttons lock again until this replay finishes.
                btndisagree.Enabled = false;
                btnagreee.Enabled = false;   
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                UnlockControls();
            }
        }

        /// <summary>
        /// Opens the camera screen in place of this fragment.
        /// </summary>
        void image_Click(object sender, EventArgs e)
        {
            FragmentTransaction fragmentTransaction1 = FragmentManager.BeginTransaction();
            ImageCameraPreview imageCameraPreview = new ImageCameraPreview();
            fragmentTransaction1.Replace(Resource.Id.content_frame, imageCameraPreview);
            fragmentTransaction1.Commit();
        }

        /// <summary>
        /// Agreeing needs location: if Checkgps fails, the tap returns with the button still
        /// enabled. Otherwise the button is disabled against repeated taps, the action bar handlers
        /// are detached, CommonVariables.photo is set to "ClientTwo", ImageCameraPreview replaces
        /// this fragment, and the visit is logged.
        /// </summary>
        void btnagreee_Click(object sender, EventArgs e)
        {
            if (!CommonFunctions.Checkgps(Activity))
            {
                return;
            }
            btnagreee.Enabled = false;
            try
            {
                btnReplay.Click -= btnReplay_Click;
                btnPause.Click -= btnPause_Click;

                CommonVariables.photo = "ClientTwo";
                
                FragmentManager.BeginTransaction();
                FragmentTransaction fragmentTransaction0 = FragmentManager.BeginTransaction();
                ImageCameraPreview imageCameraPreview = new ImageCameraPreview();
                fragmentTransaction0.Replace(Resource.Id.content_frame, imageCameraPreview);
                fragmentTransaction0.Commit();
                CommonFunctions.UploadUsageLog(this.Activity, PCVCLogEnum.AgreeSummaryAssuredPageVisited, "");
            }
            catch (Exception ex) { ex.Message.ToString(); }

        }

        /// <summary>
        /// Disagreeing detaches the action bar handlers, disables the button against repeated taps,
        /// shows TM_DisagreeScr in the content frame and logs the visit.
        /// </summary>
        void btndisagree_Click(object sender, EventArgs e)
        {
            btnReplay.Click -= btnReplay_Click;
            btnPause.Click -= btnPause_Click;

            btndisagree.Enabled = false;

            FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
            TM_DisagreeScr DisagreeScreen = new TM_DisagreeScr();
            fragmentTransaction.Replace(Resource.Id.content_frame, DisagreeScreen);
            fragmentTransaction.Commit();
            CommonFunctions.UploadUsageLog(this.Activity, PCVCLogEnum.DisagreeSummaryAssuredPageVisited, "");
        }

        /// <summary>
        /// Runs each time a track ends on the shared player, and only advances while flagPlayPause
        /// is 1. The loop body runs at most once, since every branch leaves it, and not at all
        /// while headphones are in use, which leaves the player stopped on the finished track. The
        /// same player is reset and reloaded, so this handler stays attached for every track.
        /// </summary>
        void _player_Completion(object sender, EventArgs e)
        {
            if (CommonVariables.flagPlayPause == 1)
            {
                mCompleted++;

                while (CommonVariables.headphones == false)
                {
                    CommonVariables._player.Reset();
                    // With 3 tracks, the first completion sets mCompleted to 1 and plays
                    // tracks[1], the second plays tracks[2], and the third makes it 3, which takes
                    // the branch below.
                    if (mCompleted < CommonVariables.tracks.Count)
                    {
                        Android.Net.Uri uri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[mCompleted])));
                        
                        if(uri==null)
                        {
                            return;
                        }

                        try
                        {
                            CommonVariables._player.SetDataSource(this.Activity, uri);
                            if (!CommonVariables.appVolumeStatus)
                            {
                                CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                            }
                            CommonVariables._player.Prepare();
                            CommonVariables._player.Start();
                        }
                        catch (Exception ex)
                        {
                            ex.Message.ToString();
                            // A track that fails to load or start unlocks the controls, as the end
                            // of the script would.
                            UnlockControls();
                        }
                        break;
                    }

                    else if (mCompleted >= CommonVariables.tracks.Count)
                    {
                        // All tracks are done: the player is released and the customer may now
                        // answer or use the menu.
                        mCompleted = 0;
                        CommonVariables._player.Release();
                        CommonVariables._player = null;
                        btndisagree.Enabled = true;
                        btnagreee.Enabled = true;
                        CommonVariables.showmenu.Enabled = true;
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
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            CommonVariables.showmenu.Enabled = true;
        }

        /// <summary>
        /// Detaches from the action bar buttons and from the shared player before releasing it, so
        /// no event reaches this fragment after it is gone.
        /// </summary>
        public override void OnDestroy()
        {
            btnPause.Click -= btnPause_Click;
            btnReplay.Click -= btnReplay_Click;
            if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            base.OnDestroy();
        }

        /// <summary>
        /// Sets the activity's header title and this screen's message and button texts from the
        /// caption master; an exception stops at the failing assignment and leaves the remaining
        /// texts as they were.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                CommonVariables.txt_header_title.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.Address).ToString();
                txtMessage.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DisagreeMsg).ToString();
                btndisagree.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btndisagree).ToString();
                btnagreee.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnagree).ToString();
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

        }        

    }
}
