/*
 * Shows a combo plan's proposal details, two applications to a template row, and plays the
 * screen's audio script as a chain of MP3 tracks before handing control to the next screen.
 * OnCreateView fills the captions and values from shared data and wires the shared action bar
 * buttons. It then builds CommonVariables.tracks from the script sequence and starts the first
 * track on a shared MediaPlayer. Each completion moves mCompleted on and loads the next track into
 * the same player; after the last one the player is released, the menu is re-enabled and
 * CommonFunctions.ScreenSequence moves on. Pause and replay act on that same player and play flag,
 * and OnDestroy detaches the handlers and releases it.
 */
using System;

using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using SQLite.Net;
using System.Collections;
using System.IO;
using System.Json;
using Android.Graphics;
using Java.IO;
using Android.Media;
using Bralerio.AppServices.Info;
using Newtonsoft.Json;


namespace PCVCClientApp
{
    /// <summary>
    /// Most state lives in CommonVariables statics shared with other screens: the player, the track
    /// list, the play flag and the menu switch. The fragment's own fields hold view references and
    /// the track counter.
    /// </summary>
    public class TM_ComboCommunicationOne : Fragment
    {
       
        /// <summary>
        /// Value views for the combo and for the two slots of a template row, with suffix 1 for the
        /// left slot and 2 for the right. IntTemplateView reassigns the slot fields on every call,
        /// so once layout is done they point at the last row's views.
        /// </summary>
        TextView txtcomboid, txtcomboname, txtappnum1, txtappnum2, txtappnum3, txtappnum4, txtplanname1, txtplanname2, txtplanname3, txtplanname4, txtplantype1, txtplantype2, txtplantype3, txtplantype4, txtpolicyowner1, txtpolicyowner2, txtpolicyowner3, txtpolicyowner4, txtownerdob1, txtownerdob2, txtownerdob3, txtownerdob4, txtlifeinsured1, txtlifeinsured2, txtlifeinsured3, txtlifeinsured4, txtinsureddob1, txtinsureddob2, txtinsureddob3, txtinsureddob4, txtnomineename1, txtnomineename2, txtnomineename3, txtnomineename4;
        /// <summary>
        /// Caption views that sit beside the matching txt fields and take their labels from
        /// CaptionMasterResultInfo, not from proposal data.
        /// </summary>
        TextView comboid, comboname, appnum1, appnum2, appnum3, appnum4, planname1, planname2, planname3, planname4, plantype1, plantype2, plantype3, plantype4, policyowner1, policyowner2, policyowner3, policyowner4, ownerdob1, ownerdob2, ownerdob3, ownerdob4, lifeinsured1, lifeinsured2, lifeinsured3, lifeinsured4, insureddob1, insureddob2, insureddob3, insureddob4, nomineename1, nomineename2, nomineename3, nomineename4;
        /// <summary>
        /// langhead is first taken from CommonVariables and then replaced by the lang view found in
        /// the action bar.
        /// </summary>
        TextView langhead, ImpPolicyDetail, DisagreeMsg,txtMessage;
        /// <summary>
        /// Found in the activity's action bar, not in this fragment's own layout.
        /// </summary>
        ImageView btnReplay, btnPause, btnHome;
        /// <summary>
        /// Root of this screen's layout. It stays null when no combo proposal is loaded, and
        /// OnCreateView then returns null.
        /// </summary>
        View view;
        /// <summary>
        /// Index into CommonVariables.tracks of the track now playing. It starts at 0, rises by one
        /// at each completion and goes back to 0 on replay or after the last track.
        /// </summary>
        int mCompleted=0;
        string[] tracks1;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Inflates one template row and fills its left slot with application i. With count 2 the
        /// right slot also gets application j; with any other count j is ignored and the right slot
        /// keeps what the layout defines. Each string passes through CheckForNull and
        /// Html.FromHtml, and Convert.ToString turns the spanned result into plain text. Indexes
        /// are not checked, so i and j must be below appldetails.Count or the call throws.
        /// </summary>
        public View IntTemplateView(int count, int i, int j, LayoutInflater li)
        {
            // Inflated with no parent; the caller attaches the row with AddView.
            View v1 = li.Inflate(Resource.Layout.newconveadpropsalinfo, null);
            appnum1 = (TextView)v1.FindViewById(Resource.Id.appnum1);
            planname1 = (TextView)v1.FindViewById(Resource.Id.planname1);
            plantype1 = (TextView)v1.FindViewById(Resource.Id.plantype1);
            policyowner1 = (TextView)v1.FindViewById(Resource.Id.policyowner1);
            ownerdob1 = (TextView)v1.FindViewById(Resource.Id.ownerdob1);
            lifeinsured1 = (TextView)v1.FindViewById(Resource.Id.lifeinsured1);
            insureddob1 = (TextView)v1.FindViewById(Resource.Id.insureddob1);

            // The captions are the same in every row; only the values below depend on i and j.
            appnum1.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ApplicationNo.CheckForNull()));
            planname1.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planName.CheckForNull()));
            plantype1.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planType.CheckForNull()));
            policyowner1.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PolicyOwner.CheckForNull()));
            ownerdob1.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.OwnerDOB.CheckForNull()));
            lifeinsured1.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.LifeInsured.CheckForNull()));
            insureddob1.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.InsuredDOB.CheckForNull()));

            txtappnum1 = (TextView)v1.FindViewById(Resource.Id.txtappnum1);
            txtplanname1 = (TextView)v1.FindViewById(Resource.Id.txtplanname1);
            txtplantype1 = (TextView)v1.FindViewById(Resource.Id.txtplantype1);
            txtpolicyowner1 = (TextView)v1.FindViewById(Resource.Id.txtpolicyowner1);
            txtownerdob1 = (TextView)v1.FindViewById(Resource.Id.txtownerdob1);
            txtlifeinsured1 = (TextView)v1.FindViewById(Resource.Id.txtlifeinsured1);
            txtinsureddob1 = (TextView)v1.FindViewById(Resource.Id.txtinsureddob1);

            txtappnum1.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[i].applicationNumber.CheckForNull()));
            txtplanname1.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[i].planname.CheckForNull()));
            txtplantype1.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[i].plantype.CheckForNull()));
            txtpolicyowner1.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[i].policyowner.CheckForNull()));
            txtownerdob1.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[i].ownerdob.CheckForNull()));
            txtlifeinsured1.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[i].lifeinsured.CheckForNull()));
            txtinsureddob1.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[i].insureddob.CheckForNull()));

            if (count == 2)
            {
                appnum2 = (TextView)v1.FindViewById(Resource.Id.appnum2);
                planname2 = (TextView)v1.FindViewById(Resource.Id.planname2);
                plantype2 = (TextView)v1.FindViewById(Resource.Id.plantype2);
                policyowner2 = (TextView)v1.FindViewById(Resource.Id.policyowner2);
                ownerdob2 = (TextView)v1.FindViewById(Resource.Id.ownerdob2);
                lifeinsured2 = (TextView)v1.FindViewById(Resource.Id.lifeinsured2);
                insureddob2 = (TextView)v1.FindViewById(Resource.Id.insureddob2);
                appnum2.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ApplicationNo.CheckForNull()));
                planname2.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planName.CheckForNull()));
                plantype2.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.planType.CheckForNull()));
                policyowner2.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PolicyOwner.CheckForNull()));
                ownerdob2.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.OwnerDOB.CheckForNull()));
                lifeinsured2.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.LifeInsured.CheckForNull()));
                insureddob2.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.InsuredDOB.CheckForNull()));


                txtappnum2 = (TextView)v1.FindViewById(Resource.Id.txtappnum2);
                txtplanname2 = (TextView)v1.FindViewById(Resource.Id.txtplanname2);
                txtplantype2 = (TextView)v1.FindViewById(Resource.Id.txtplantype2);
                txtpolicyowner2 = (TextView)v1.FindViewById(Resource.Id.txtpolicyowner2);
                txtownerdob2 = (TextView)v1.FindViewById(Resource.Id.txtownerdob2);
                txtlifeinsured2 = (TextView)v1.FindViewById(Resource.Id.txtlifeinsured2);
                txtinsureddob2 = (TextView)v1.FindViewById(Resource.Id.txtinsureddob2);

                txtappnum2.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[j].applicationNumber.CheckForNull()));
                txtplanname2.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[j].planname.CheckForNull()));
                txtplantype2.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[j].plantype.CheckForNull()));
                txtpolicyowner2.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[j].policyowner.CheckForNull()));
                txtownerdob2.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[j].ownerdob.CheckForNull()));
                txtlifeinsured2.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[j].lifeinsured.CheckForNull()));
                txtinsureddob2.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[j].insureddob.CheckForNull()));
            }

            return v1;
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            try
            {
                if (CommonVariables._player != null)
                {

                    CommonVariables._player.Release();
                    CommonVariables._player = null;

                }
            }
            catch (Exception pEx)
            {
            }

            // The screen is built and the audio started whenever the session still holds the combo,
            // saved state or not; a process restore has lost it, and the host activity then opens
            // the policy search in its place.
            if (CommonVariables.PraposalDetailResultInfoComboPlan != null)
            {
                try
                {

                    // ScreenID is read again below as the screen part of the audio script lookup,
                    // so it has to be set first.
                    CommonVariables.ScreenID = 12;
                    CommonVariables.audiopause = "";
                    langhead = CommonVariables.langhead;
                    view = inflater.Inflate(Resource.Layout.newconpropsal, container, false);
                    CommonVariables.llactionbar.Visibility = ViewStates.Visible;


                    LinearLayout mainViewContent = (LinearLayout)view.FindViewById(Resource.Id.div_param);
                    // Template rows use the activity's inflater service rather than the inflater
                    // passed in.
                    LayoutInflater vi = (LayoutInflater)Activity.GetSystemService(Context.LayoutInflaterService);

                    comboid = (TextView)view.FindViewById(Resource.Id.comboid);
                    comboname = (TextView)view.FindViewById(Resource.Id.comboname);

                    comboid.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ComboId.CheckForNull()));
                    comboname.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ComboName.CheckForNull()));

                    txtcomboid = (TextView)view.FindViewById(Resource.Id.txtcomboid);
                    txtcomboname = (TextView)view.FindViewById(Resource.Id.txtcomboname);
                    txtcomboid.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.comboid.CheckForNull()));
                    txtcomboname.Text = System.Convert.ToString(Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.comboname.CheckForNull()));

                    // Holds the right-slot index of the last pair placed after the first, so the
                    // rows come out as (0,1), (2,3), (4,5) and so on.
                    int j = 1;

                    // Applications go two to a row. A count of 4 gives rows (0,1) and (2,3). A
                    // count of 0 adds no row. A null appldetails throws into the catch below,
                    // which also skips the button wiring and the caption.
                    int applicationCount = CommonVariables.PraposalDetailResultInfoComboPlan.appldetails.Count;
                    if (applicationCount % 2 == 0)
                    {
                        for (int i = 0; i < applicationCount / 2; i++)
                        {
                            if (i == 0)
                            {
                                View v = IntTemplateView(2, 0, 1, vi);

                                mainViewContent.AddView(v);
                            }
                            else
                            {
                                // For i = 1, j is 1, so this row is (2,3); j then becomes 3 and
                                // the next row is (4,5).
                                View v = IntTemplateView(2, j + 1, j + 2, vi);

                                mainViewContent.AddView(v);
                                j = j + 2;
                            }
                        }

                    }
                    else
                    {
                        // A single application gets one half-filled row.
                        if (applicationCount == 1)
                        {
                            View v = IntTemplateView(1, 0, 0, vi);

                            mainViewContent.AddView(v);
                        }
                        else
                        {
                            // Odd counts above one get the pairs as in the even branch, then the
                            // last application alone. A count of 5 gives k = 2, rows (0,1) and
                            // (2,3), then (4).
                            int k = applicationCount / 2;
                            for (int i = 0; i < k; i++)
                            {
                                if (i == 0)
                                {
                                    View v = IntTemplateView(2, 0, 1, vi);

                                    mainViewContent.AddView(v);
                                }
                                else
                                {
                                    View v = IntTemplateView(2, j + 1, j + 2, vi);

                                    mainViewContent.AddView(v);
                                    j = j + 2;
                                }
                            }

                            // The 0 passed for j goes unused because count is 1.
                            View v1 = IntTemplateView(1, applicationCount - 1, 0, vi);

                            mainViewContent.AddView(v1);
                        }
                    }


                    DisagreeMsg = (TextView)view.FindViewById(Resource.Id.promoteHoliday);



                    // The action bar belongs to the activity, so its views are found through
                    // Activity and not through view.
                    View actionbar = Activity.FindViewById(Resource.Id.actionbar);
                    btnReplay = (ImageView)actionbar.FindViewById(Resource.Id.btnReplay);
                    btnPause = (ImageView)actionbar.FindViewById(Resource.Id.btnPause);
                    btnHome = (ImageView)actionbar.FindViewById(Resource.Id.home);
                    // Home is hidden on this screen, while pause and replay are shown.
                    btnHome.Visibility = ViewStates.Invisible;
                    btnPause.Visibility = ViewStates.Visible;
                    btnReplay.Visibility = ViewStates.Visible;
                    langhead = (TextView)actionbar.FindViewById(Resource.Id.lang);
                    langhead.Visibility = ViewStates.Visible;
                    txtMessage = (TextView)view.FindViewById(Resource.Id.txtMessages);

                    Typeface FontName = Typeface.CreateFromAsset(Application.Context.Assets, "pfhandbookprolight.otf");

                    // Each view creation adds one subscription, and OnDestroy removes it again.
                    btnReplay.Click += btnReplay_Click;
                    btnPause.Click += btnPause_Click;
                    // The menu stays disabled while the script plays. It is enabled again by
                    // pause, by the end of the last track or by a playback failure.
                    CommonVariables.showmenu.Enabled = false;


                    // Runs after txtMessage has been found, because it clears that view.
                    ChangeCaption();

                }
                catch (Exception ex)
                {
                    // A failure here skips the rest of the layout setup, but the audio steps below
                    // still run.
                    ex.Message.ToString();

                }



                try
                {
                    // The track list is emptied first, so a failed lookup leaves no earlier
                    // screen's tracks to play here.
                    CommonVariables.tracks = new ArrayList();
                    // The script is looked up by channel, screen, language and the combo's product
                    // id. If userManagementResultInfo is not loaded, this throws into the catch
                    // and tracks stays empty.
                    AudioScriptInputInfo audioInfo = new AudioScriptInputInfo();
                    audioInfo.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
                    audioInfo.ScreenID = CommonVariables.ScreenID;
                    audioInfo.LangID = CommonVariables.LangID;
                    audioInfo.ProductID = CommonVariables.PraposalDetailResultInfoComboPlan.comboprodid;

                    ArrayList list = CommonFunctions.GetScriptSequence(Activity, audioInfo);

                    // Each entry becomes a full file path: an entry x gives FilesDir + "/Mp3/" +
                    // x. Clearing the builder after each entry keeps the paths from running
                    // together.
                    string path = Activity.FilesDir + "/Mp3/";
                    StringBuilder sb = new StringBuilder();

                    foreach (object value in list)
                    {
                        CommonVariables.tracks.Add(sb.Append(path).Append(value).ToString());
                        sb.Clear();
                    }
                }
                catch (Exception ex)
                {
                    ex.Message.ToString();
                }



                //playing audio

                try
                {


                    // Audio starts only when no bitmapPicture is held. tracks must hold at least
                    // one entry, or tracks[0] throws into the catch below.
                    if (CommonVariables.bitmapPicture == null)
                    {
                        // Only tracks[0] is loaded here; later tracks are chained by
                        // _player_Completion.
                        Android.Net.Uri MyUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                        CommonVariables._player = new MediaPlayer();
                        // Reset leaves the new player in the idle state that SetDataSource needs.
                        CommonVariables._player.Reset();
                        CommonVariables._player.SetDataSource(Activity, MyUri);
                        // With the app volume switch off, playback goes through the alarm stream.
                        // The stream type is set before Prepare so that it takes effect.
                        if (CommonVariables.appVolumeStatus == false)
                        {
                            CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                        }
                        // Prepare is synchronous, so Start can follow at once; the calling thread
                        // waits while the file is prepared.
                        CommonVariables._player.Prepare();
                        CommonVariables._player.Start();
                        // A value of 1 marks the script as playing, and _player_Completion acts
                        // only while it is 1.
                        CommonVariables.flagPlayPause = 1;


                        CommonVariables._player.Completion += _player_Completion;

                    }
                }
                catch (Exception ex)
                {
                    ex.Message.ToString();
                    // No track could be played: the screen moves on as after the last one.
                    CommonVariables.showmenu.Enabled = true;
                    CommonFunctions.ScreenSequence(Activity);
                }

                // Runs whether or not audio started, and outside any try, so an exception from it
                // leaves OnCreateView.
                CommonFunctions.ComboPropdetail(Activity);
            }

            return view;
        }





        /// <summary>
        /// Toggles the shared player between playing and paused using flagPlayPause. While
        /// headphones are flagged, it only shows an alert and changes nothing. With no player, as
        /// after the last track, a click does nothing.
        /// </summary>
        private void btnPause_Click(object sender, EventArgs e)
        {
            if (CommonVariables.headphones == true)
            {
                CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PIVC process");
                return;
            }

            if (CommonVariables._player != null)
            {
                if (CommonVariables.flagPlayPause == 1)
                {
                    CommonVariables._player.Pause();
                    CommonVariables.flagPlayPause = 0;
                    btnPause.SetImageResource(Resource.Drawable.ic_play2);
                    // The menu can be used only while the script is paused; resuming disables it
                    // again.
                    CommonVariables.showmenu.Enabled = true;
                }
                else if (CommonVariables.flagPlayPause == 0)
                {

                    btnPause.SetImageResource(Resource.Drawable.ic_pause);
                    CommonVariables._player.Start();
                    CommonVariables.flagPlayPause = 1;
                    CommonVariables.showmenu.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Restarts the script from the first track on a new player, whatever state the old one was
        /// in. Setting mCompleted to 0 lets the completion chain run through every track again.
        /// Errors are swallowed here and do not move to the next screen, unlike the failure path in
        /// OnCreateView.
        /// </summary>
        private void btnReplay_Click(object sender, EventArgs e)
        {
            try
            {
                if (CommonVariables.headphones == true)
                {
                    CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PIVC process");
                    return;
                }

                CommonVariables.showmenu.Enabled = false;
                CommonVariables.audiopause = "";
                // Set before Start so that the replay's completions are acted on.
                CommonVariables.flagPlayPause = 1;
                btnPause.SetImageResource(Resource.Drawable.ic_pause);

                mCompleted = 0;
                if (CommonVariables._player != null)
                {
                    // The old player is released rather than reused. A released player raises no
                    // more completions, so only the new one drives the chain.
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
                Android.Net.Uri MyUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                CommonVariables._player = new MediaPlayer();
                CommonVariables._player.SetDataSource(Activity, MyUri);
                if (CommonVariables.appVolumeStatus == false)
                {
                    CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                }
                CommonVariables._player.Prepare();
                CommonVariables._player.Start();
                CommonVariables._player.Completion += _player_Completion;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
        }

        private void _player_Prepared(object sender, EventArgs e)
        {
            CommonVariables._player.Start();
        }

        /// <summary>
        /// Chains the tracks: each completion moves mCompleted to the next index and loads that
        /// track into the same player after Reset. Every path in the while loop ends in break or
        /// return, so it runs at most once and acts as a check that headphones are not flagged.
        /// With headphones flagged, the chain stops after the current track. With three tracks,
        /// completions load tracks[1] and tracks[2], and the third finds mCompleted = 3, releases
        /// the player and calls ScreenSequence.
        /// </summary>
        private void _player_Completion(object sender, EventArgs e)
        {
            // A completion is acted on only while flagPlayPause is 1.
            if (CommonVariables.flagPlayPause == 1)
            {
                mCompleted++;

                while (!CommonVariables.headphones)
                {
                    // Reset returns the player to idle so a new data source can be set. The
                    // Completion subscription stays on this same object, so the next track's end
                    // comes back here.
                    CommonVariables._player.Reset();

                    // mCompleted was raised just above, so it already names the next track to
                    // play.
                    if (mCompleted < CommonVariables.tracks.Count)
                    {
                        Android.Net.Uri MyUri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[mCompleted])));
                        if (MyUri == null)
                            break;

                        try
                        {
                            // If the track cannot be loaded, prepared or started, no new
                            // completion fires, so the screen moves on as after the last one.
                            CommonVariables._player.SetDataSource(Activity, MyUri);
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
                            CommonVariables.showmenu.Enabled = true;
                            CommonFunctions.ScreenSequence(Activity);
                        }
                    }
                    else
                    {

                        if (mCompleted >= CommonVariables.tracks.Count)
                        {
                            mCompleted = 0;
                            // After the last track the player is released and cleared, and pause
                            // then does nothing until replay creates a new player.
                            CommonVariables._player.Release();
                            CommonVariables._player = null;
                            CommonVariables.showmenu.Enabled = true;
                            CommonFunctions.ScreenSequence(Activity);
                            return;
                        }

                        mCompleted = 0;
                        return;
                    }

                    break;


                }
            }
        }

        private void image_Click(object sender, EventArgs e)
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();

            //change the fragment

            CameraPreview cameraPreview = new CameraPreview();
            transaction.Replace(Resource.Id.fragment_container, cameraPreview);
            transaction.Commit();
        }


        /// <summary>
        /// Puts the ImpPolicyDetail caption, with its HTML markup turned into plain text, into the
        /// shared header title and clears txtMessage. A failure in either step is swallowed, and a
        /// failure in the first skips the second.
        /// </summary>
        public void ChangeCaption()
        {

            try
            {

                // The header title view is shared across screens, so each screen sets its own
                // caption when it is created.
                CommonVariables.txt_header_title.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ImpPolicyDetail).ToString();

                txtMessage.Text = "";


            }
            catch (Exception e)
            {
                e.Message.ToString();
            }
        }

        /// <summary>
        /// Detaches the click handlers from the action bar buttons, which outlive this fragment.
        /// Otherwise a later screen's clicks would still reach this one. If the buttons were never
        /// assigned, the resulting error is ignored. The player is released, so a paused or playing
        /// script does not outlive the screen.
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                // All three steps share one try, so if btnPause was never set, the player is not
                // released here either.
                btnPause.Click -= btnPause_Click;
                btnReplay.Click -= btnReplay_Click;
                if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            }
            catch (Exception e)
            {
            }

            base.OnDestroy();
        }


    }
}
