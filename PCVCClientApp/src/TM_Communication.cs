/*
 * Shows one screen of a verification flow: a scripted run of audio tracks plays while the user's
 * contact details are shown, and then the user agrees or disagrees. OnCreateView finds the views
 * and shows or hides the address, pincode, city, income, occupation and declaration rows by agent
 * code. It fills the text through ChangeCaption, builds the track list from the script sequence
 * and starts the first track. The Completion handler then steps through the tracks on the shared
 * player in CommonVariables. The agree and disagree buttons unlock only when the last track ends
 * or playback fails. The player, the play/pause flag and the track list are static state shared
 * with other screens.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Provider;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Plugin.Clipboard;
using System;
using System.Text;
using Android.Media;
using Java.IO;
using Android.Graphics.Drawables;
using Bralerio.AppServices.Info;
using System.Collections;
using Android.Net;
using static Android.Manifest;
using Android.Runtime;
using Android.Graphics;
using System.IO;
namespace PCVCClientApp
{
    public class TM_Communication : Android.App.Fragment
    {
        /// <summary>
        /// Caption views (the tv_ fields and several older names) hold labels taken from
        /// CaptionMasterResultInfo. The txt fields hold the proposal values. ChangeCaption fills
        /// both groups, so every view it touches must be found in OnCreateView first, or the first
        /// null reference ends the caption fill for all later views.
        /// </summary>
        private TextView txt_contdetailtext, langhead, ImpPolicyDetail, PraposerName,
        MobNo, email, CommAddress, FutureCoomMsg, DisagreeMsg, ApplicationNo, PolicyName_Type, dob, txtprapname, txtMobno, txtemail, txtcommAdd, txtAppNo,
        txtpolnameplantype, txtdob, txtAddress, tv_address, txtPincode, tv_pincode, txtCityState, tv_citystate, txtAlternate, tv_alternate_number, txtProposerIncome, tv_proposerIncome,
        txtOccupation, tv_Occupation, txtMessage;
        /// <summary>
        /// Rows for income and occupation, shown only for the one agent code this screen checks.
        /// </summary>
        LinearLayout linProposerIncome, linOccupation;
        /// <summary>
        /// Both buttons start disabled and are enabled only by the end-of-script branch of the
        /// Completion handler or by UnlockControls.
        /// </summary>
        private Button btndisagree, btnagreee;
        /// <summary>
        /// These live in the activity's shared header, not in this fragment's layout. They are
        /// found through Activity in OnCreateView.
        /// </summary>
        private ImageView btnReplay, btnPause, btnHome;
        LinearLayout langChange;
        /// <summary>
        /// The inflated layout returned from OnCreateView, used as the root for this fragment's own
        /// FindViewById lookups.
        /// </summary>
        Android.Views.View view;
        /// <summary>
        /// The declaration text and its checkbox exist for every agent. Other agents have them
        /// hidden, and only the checked agent must tick the box before agreeing.
        /// </summary>
        TextView txtDeclaration;
        CheckBox checBoxdisclaration;
        /// <summary>
        /// Divider views paired with the address, pincode and city rows. Each pair is shown or
        /// hidden together so no stray divider stays visible.
        /// </summary>
        private Android.Views.View viewAddress, viewPinCode, viewCityState;
        private LinearLayout linAddress, linPinCode, linCityState;

        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // If the base call throws, the error is written to the log file and creation goes
                // on. It does not crash the activity.
                base.OnCreate(savedInstanceState);
            }
            catch (Exception ex)
            {
                try
                {
                    // Errors append to Insta_Err_Log.txt in the Downloads folder on external
                    // storage, with message, inner exception and stack trace. If that write itself
                    // throws, the fallback is a toast, so the error still reaches the user.
                    System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "TM_Communication/OnCreate/ Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "OnCreate - " + ex.Message, ToastLength.Long).Show();
                }
            }
        }

        /// <summary>
        /// Index into CommonVariables.tracks of the track now loaded. It is 0 for the first track,
        /// advanced by the Completion handler, and set back to 0 on replay and at the end of the
        /// script.
        /// </summary>
        int mCompleted;
        Android.Media.AudioManager amanager;
        static int orig_volume;
        int max_volume;

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // A player left over from a previous screen is released before this screen makes
                // its own. This keeps two scripts from sounding at once and frees the native media
                // resources.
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
                    System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "TM_Communication/OnCreateView/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "OnCreateView - " + ex.Message, ToastLength.Long).Show();
                }
            }

            // The view is built whether or not a saved state is given.
            {
                view = inflater.Inflate(Resource.Layout.TM_Communication, container, false);

                try
                {
                    // ScreenID must be set before the script request below, because it is copied
                    // into AudioScriptInputInfo there. Combo proposals use 13 and the others use
                    // 4.
                    if(CommonVariables.ISCombo)
                    {
                        CommonVariables.ScreenID = 13;
                    }
                    else
                    {
                        CommonVariables.ScreenID = 4;
                    }
                    // Clears any pause marker left by another screen before this script starts.
                    CommonVariables.audiopause = "";
                    langhead = (TextView)view.FindViewById(Resource.Id.txt_header_title);
                    txt_contdetailtext = (TextView)view.FindViewById(Resource.Id.txt_contdetailtext_body_commn_technologies_screen);
                    btnagreee = view.FindViewById<Button>(Resource.Id.btn_agree);
                    btndisagree = view.FindViewById<Button>(Resource.Id.btn_disagree);

                    tv_address = (TextView)view.FindViewById(Resource.Id.tv_address);
                    tv_pincode = (TextView)view.FindViewById(Resource.Id.tv_pincode);
                    tv_citystate = (TextView)view.FindViewById(Resource.Id.tv_citystate);
                    email = (TextView)view.FindViewById(Resource.Id.tv_email);
                    MobNo = (TextView)view.FindViewById(Resource.Id.tv_mobno);
                    tv_alternate_number = (TextView)view.FindViewById(Resource.Id.tv_alternate_number);

                    txtAddress = (TextView)view.FindViewById(Resource.Id.txt_address);
                    txtPincode = (TextView)view.FindViewById(Resource.Id.txt_pincode);
                    txtCityState = (TextView)view.FindViewById(Resource.Id.txt_citystate);
                    txtemail = (TextView)view.FindViewById(Resource.Id.txt_email);
                    txtMobno = (TextView)view.FindViewById(Resource.Id.txt_mobno);
                    txtAlternate = (TextView)view.FindViewById(Resource.Id.txt_alternate);

                    linProposerIncome = (LinearLayout)view.FindViewById(Resource.Id.linProposerIncome);
                    tv_proposerIncome = (TextView)view.FindViewById(Resource.Id.tv_proposerIncome);
                    txtProposerIncome = (TextView)view.FindViewById(Resource.Id.txt_proposerIncome);
                    // The same agent code check appears in several places in this file: row
                    // visibility, the declaration font, address rows, the declaration caption and
                    // the agree rule. A change to the code or to the rule has to be made in every
                    // one of them.
                    if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
                    {
                        linProposerIncome.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        linProposerIncome.Visibility = ViewStates.Gone;
                    }

                    linOccupation = (LinearLayout)view.FindViewById(Resource.Id.linOccupation);
                    tv_Occupation = (TextView)view.FindViewById(Resource.Id.tv_Occupation);
                    txtOccupation = (TextView)view.FindViewById(Resource.Id.txt_Occupation);
                    if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
                    {
                        linOccupation.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        linOccupation.Visibility = ViewStates.Gone;
                    }

                    checBoxdisclaration = view.FindViewById<CheckBox>(Resource.Id.checkBoxdisclaration);
                    txtDeclaration = (TextView)view.FindViewById(Resource.Id.txt_declaration);
                    txtMessage = (TextView)view.FindViewById(Resource.Id.txt_Message);

                    // The font is loaded from app assets once and shared by all the text views
                    // below. A missing asset throws here, and the rest of this setup block is
                    // skipped.
                    Android.Graphics.Typeface font = Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "pfhandbookprolight.otf");
                    tv_address.Typeface = font;
                    tv_pincode.Typeface = font;
                    tv_citystate.Typeface = font;
                    email.Typeface = font;
                    MobNo.Typeface = font;
                    tv_alternate_number.Typeface = font;
                    tv_proposerIncome.Typeface = font;
                    txtProposerIncome.Typeface = font;
                    tv_Occupation.Typeface = font;
                    txtOccupation.Typeface = font;
                    txtAddress.Typeface = font;
                    txtPincode.Typeface = font;
                    txtCityState.Typeface = font;
                    txtemail.Typeface = font;
                    txtMobno.Typeface = font;
                    txtAlternate.Typeface = font;
                    txtMessage.Typeface = font;
                    txt_contdetailtext.Typeface = font;

                    if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
                    {
                        txtDeclaration.Typeface = font;
                        checBoxdisclaration.Typeface = font;
                        checBoxdisclaration.Enabled = true;
                        txtDeclaration.Enabled = true;
                    }
                    else
                    {
                        // For other agents the declaration and checkbox are hidden.
                        // btnagreee_Click does not look at the checkbox for them either.
                        txtDeclaration.Visibility = ViewStates.Gone;
                        checBoxdisclaration.Visibility = ViewStates.Gone;
                    }

                    btndisagree.Click += btndisagree_Click;
                    btnagreee.Click += btnagreee_Click;

                    // The header belongs to the hosting activity, so these lookups depend on the
                    // activity layout holding Resource.Id.header.
                    Android.Views.View header = Activity.FindViewById(Resource.Id.header);

                    btnReplay = (ImageView)header.FindViewById(Resource.Id.btn_replay);
                    btnPause = (ImageView)header.FindViewById(Resource.Id.btn_pause);
                    langhead = (TextView)header.FindViewById(Resource.Id.txt_header_title);
                    langhead.Visibility = ViewStates.Visible;
                    btnReplay.Click += btnReplay_Click;
                    btnPause.Click += btnPause_Click;

                    // The menu stays disabled while the script plays. The pause, end-of-script and
                    // failure paths enable it again.
                    CommonVariables.showmenu.Enabled = false;

                    // Agree and disagree stay locked until the script has played to the end, so
                    // the user hears every track before answering.
                    btndisagree.Enabled = false;
                    btnagreee.Enabled = false;

                    btnHome = (ImageView)header.FindViewById(Resource.Id.btn_homescreen);
                    // The home button is hidden but keeps its space (Invisible, not Gone), so the
                    // header layout does not shift.
                    btnHome.Visibility = ViewStates.Invisible;


                    viewAddress = view.FindViewById(Resource.Id.viewAddress);
                    linAddress = (LinearLayout)view.FindViewById(Resource.Id.linAddress);
                    viewPinCode = view.FindViewById(Resource.Id.viewPinCode);
                    linPinCode = (LinearLayout)view.FindViewById(Resource.Id.linPinCode);
                    viewCityState = view.FindViewById(Resource.Id.viewCityState);
                    linCityState = (LinearLayout)view.FindViewById(Resource.Id.linCityState);


                    // Address, pincode and city rows with their dividers are shown only for the
                    // checked agent code. Other agents see contact fields without an address.
                    if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
                    {
                        viewAddress.Visibility = ViewStates.Visible;
                        linAddress.Visibility = ViewStates.Visible;

                        viewPinCode.Visibility = ViewStates.Visible;
                        linPinCode.Visibility = ViewStates.Visible;

                        viewCityState.Visibility = ViewStates.Visible;
                        linCityState.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        viewAddress.Visibility = ViewStates.Gone;
                        linAddress.Visibility = ViewStates.Gone;

                        viewPinCode.Visibility = ViewStates.Gone;
                        linPinCode.Visibility = ViewStates.Gone;

                        viewCityState.Visibility = ViewStates.Gone;
                        linCityState.Visibility = ViewStates.Gone;
                    }

                    // Captions and values are filled only after every view above is found, because
                    // ChangeCaption writes to all of them.
                    ChangeCaption();

                }
                catch (Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "TM_Communication/OnCreateView/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                    }
                    catch
                    {
                        Android.Widget.Toast.MakeText(Android.App.Application.Context, "OnCreateView - " + ex.Message, ToastLength.Long).Show();
                    }
                }

                try
                {
                    // Builds the request for this screen's audio script from the channel, screen,
                    // language and product. The product comes from the combo plan when ISCombo is
                    // set and from the single proposal otherwise.
                    AudioScriptInputInfo infoScriptsvalue = new AudioScriptInputInfo();
                    infoScriptsvalue.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
                    infoScriptsvalue.ScreenID = CommonVariables.ScreenID;
                    infoScriptsvalue.LangID = CommonVariables.LangID;
                    if(CommonVariables.ISCombo)
                    {
                        infoScriptsvalue.ProductID = CommonVariables.PraposalDetailResultInfoComboPlan.comboprodid;
                    }
                    else
                    {
                        infoScriptsvalue.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
                    }

                    ArrayList scriptdynamicsequnum = CommonFunctions.GetScriptSequence(Activity, infoScriptsvalue);

                    string path = string.Empty;
                    // Each track path is the app's private files directory plus "/Mp3/" plus the
                    // sequence entry. For example, entry 7 becomes FilesDir + "/Mp3/7".
                    path =  Activity.FilesDir + @"/Mp3/" ;
                    // The list is replaced, not appended to, so tracks from an earlier screen are
                    // dropped. Its order is the play order used by the Completion handler.
                    CommonVariables.tracks = new ArrayList();
                    StringBuilder strbuilder = new StringBuilder();
                    foreach (var scriptnum in scriptdynamicsequnum)
                    {
                        // One StringBuilder is reused and cleared after each entry, so each path
                        // starts empty.
                        CommonVariables.tracks.Add(strbuilder.Append(path).Append(scriptnum.ToString()).ToString());
                        strbuilder.Clear();
                    }

                }
                catch (Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "TM_Communication/OnCreateView/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                    }
                    catch
                    {
                        Android.Widget.Toast.MakeText(Android.App.Application.Context, "OnCreateView - " + ex.Message, ToastLength.Long).Show();
                    }
                }
                try
                {
                    // Audio starts here only when no picture is held in
                    // CommonVariables.bitmapPicture. Otherwise no track starts when the screen
                    // opens, and the buttons keep the state set above.
                    if (CommonVariables.bitmapPicture == null)
                    {
                        // Playback always begins at tracks[0]. An empty list throws here, and the
                        // catch unlocks the controls.
                        Android.Net.Uri uri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                        CommonVariables._player = new MediaPlayer();
                        CommonVariables._player.Reset();
                        CommonVariables._player.SetDataSource(Activity, uri);
                        // When appVolumeStatus is false, audio goes to the alarm stream. This must
                        // happen before Prepare for the stream to take effect.
                        if (!(CommonVariables.appVolumeStatus))
                        {
                            CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                        }
                        // Prepare is synchronous, so Start can follow at once. The Completion
                        // handler is attached last, after playback has begun.
                        CommonVariables._player.Prepare();
                        CommonVariables._player.Start();
                        // A flag of 1 means playing. The Completion handler advances to the next
                        // track only while the flag is 1.
                        CommonVariables.flagPlayPause = 1;
                        CommonVariables._player.Completion += _player_Completion;
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "TM_Communication/OnCreateView(Audio)/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                    }
                    catch
                    {
                        Android.Widget.Toast.MakeText(Android.App.Application.Context, "OnCreateView - " + ex.Message, ToastLength.Long).Show();
                    }
                    // If the first track cannot be played, the user is not left with locked
                    // buttons.
                    UnlockControls();
                }

                // Runs after the audio setup and outside any try block, so an exception from these
                // calls leaves OnCreateView unhandled.
                if (CommonVariables.ISCombo)
                {
                    CommonFunctions.ComboPropdetail(Activity);
                }
                else
                {
                    CommonFunctions.propdetail(Activity);
                }
            }

            return view;
        }

        ArrayList tracks1;
        void langChange_Click(object sender, EventArgs e)
        {
            if (CommonFunctions.langChange(Activity, mCompleted, CommonVariables.tracks, btnPause, btndisagree, btnagreee, langChange))
            {
                langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));
            }
            ChangeCaption();
            if (CommonVariables._player != null)
            {
                CommonVariables._player.Completion += _player_Completion;
            }
        }

        void btnPause_Click(object sender, EventArgs e)
        {
            // While headphones are flagged, pause and resume do nothing except show the alert.
            if (CommonVariables.headphones)
            {
                CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PIVC process");
            }
            else
            {
                if (CommonVariables._player != null)
                {
                    // Toggles between playing (1) and paused (0). Pausing enables the menu and
                    // resuming disables it again. The agree and disagree buttons are not changed
                    // by either.
                    if (CommonVariables.flagPlayPause == 1)
                    {
                        CommonVariables._player.Pause();
                        CommonVariables.flagPlayPause = 0;
                        btnPause.SetImageResource(Resource.Drawable.play_icon);
                        CommonVariables.showmenu.Enabled = true;
                    }
                    else if (CommonVariables.flagPlayPause == 0)
                    {
                        btnPause.SetImageResource(Resource.Drawable.pause_icon);
                        CommonVariables._player.Start();
                        CommonVariables.flagPlayPause = 1;
                        CommonVariables.showmenu.Enabled = false;
                    }
                }
            }
        }
        void btnReplay_Click(object sender, EventArgs e)
        {
            try
            {
                // Replay is refused while headphones are flagged, the same as pause.
                if (CommonVariables.headphones)
                {
                    CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PIVC process");
                }
                else
                {
                    // Resets all playback state, so the script restarts from the first track with
                    // the flag at 1, the pause icon shown and the menu locked.
                    CommonVariables.showmenu.Enabled = false;
                    CommonVariables.audiopause = "";
                    CommonVariables.flagPlayPause = 1;
                    btnPause.SetImageResource(Resource.Drawable.pause_icon);
                    mCompleted = 0;
                    // The current player, whether playing, paused or finished, is released before
                    // a new one is built.
                    if (CommonVariables._player != null)
                    {
                        CommonVariables._player.Release();
                        CommonVariables._player = null;
                    }
                    Android.Net.Uri uri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                    CommonVariables._player = new MediaPlayer();
                    CommonVariables._player.SetDataSource(Activity, uri);
                    if (!(CommonVariables.appVolumeStatus))
                    {
                        CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                    }
                    // The buttons are locked again before playback starts, so a replay requires
                    // hearing the whole script again before answering.
                    btndisagree.Enabled = false;
                    btnagreee.Enabled = false;
                    CommonVariables._player.Prepare();
                    CommonVariables._player.Start();
                    // The new player needs its own Completion subscription, since the released
                    // player's subscription goes with it.
                    CommonVariables._player.Completion += _player_Completion;
                }

            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "TM_Communication/btnReplay_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "btnReplay_Click - " + ex.Message, ToastLength.Long).Show();
                }
                // A replay that fails unlocks the controls instead of leaving them disabled.
                UnlockControls();
            }
        }

        void _player_Prepared(object sender, EventArgs e)
        {
            CommonVariables._player.Start();
        }
        void _player_Completion(object sender, EventArgs e)
        {
            // Ignored while paused (flag 0). Otherwise the index advances. With three tracks, the
            // completions move mCompleted through 1 and 2, which plays tracks[1] and tracks[2]. At
            // 3 the player is released and the controls unlock.
            if (CommonVariables.flagPlayPause == 1)
            {
                mCompleted++;
                // Each pass through the loop body ends in break or return, so at most one track is
                // loaded per completion. While headphones are flagged, the body does not run and
                // no next track is loaded.
                while (!CommonVariables.headphones)
                {
                    // The same player object is reused. Reset returns it to the idle state so
                    // SetDataSource can accept the next file.
                    CommonVariables._player.Reset();
                    if (mCompleted < CommonVariables.tracks.Count)
                    {
                        Android.Net.Uri uri1 = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[mCompleted])));
                        if (uri1 == null)
                        {
                            break;
                        }
                        // A track that cannot be loaded, prepared or started is logged and ends
                        // the script: the controls unlock as after the last one.
                        try
                        {
                            CommonVariables._player.SetDataSource(Activity, uri1);
                            // Each track gets the same stream choice as the first. It must be set
                            // before Prepare.
                            if (!(CommonVariables.appVolumeStatus))
                            {
                                CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Alarm);
                            }

                            CommonVariables._player.Prepare();
                            CommonVariables._player.Start();
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "TM_Communication/Player_Completion/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                            }
                            catch
                            {
                                Android.Widget.Toast.MakeText(Android.App.Application.Context, "Player_Completion - " + ex.Message, ToastLength.Long).Show();
                            }
                            UnlockControls();
                        }

                        break;

                    }
                    else if (mCompleted >= CommonVariables.tracks.Count)
                    {
                        mCompleted = 0;
                        CommonVariables._player.Release();
                        CommonVariables._player = null;
                        btndisagree.Enabled = true;
                        btnagreee.Enabled = true;
                        CommonVariables.showmenu.Enabled = true;
                        return;
                    }
                    else
                    {
                        mCompleted = 0;
                        return;

                    }
                }
            }

        }

        void image_Click(object sender, EventArgs e)
        {
            Android.App.FragmentTransaction fragmentTx = FragmentManager.BeginTransaction();
            CameraPreview cameraPreview = new CameraPreview();
            fragmentTx.Replace(Resource.Id.scrollCameraPreview, cameraPreview);
            fragmentTx.Commit();
        }

        void btnagreee_Click(object sender, EventArgs e)
        {
            // For the checked agent code, agreeing requires the declaration checkbox to be ticked.
            // If it is not, an alert is shown and nothing else happens. Other agents go straight
            // to the GPS check.
            if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
            {
                if (checBoxdisclaration.Checked)
                {
                    // If the GPS check fails, the click returns with agree still enabled, so the
                    // user can try again.
                    if (!(CommonFunctions.Checkgps(Activity)))
                    {
                        return;
                    }
                    try
                    {
                        // Agree is disabled before navigating, so a second tap cannot start a
                        // second transition.
                        btnagreee.Enabled = false;
                        // With no picture held yet, the photo key is set and the camera preview
                        // replaces the content of the scrollCameraPreview container. When a
                        // picture exists, the replay and pause controls are locked and
                        // ScreenSequence moves the activity on.
                        if (CommonVariables.bitmapPicture == null)
                        {
                            CommonVariables.photo = "ClientOne";

                            FragmentManager.BeginTransaction();
                            Android.App.FragmentTransaction fragmentTx = FragmentManager.BeginTransaction();
                            ImageCameraPreview imageCameraPreview = new ImageCameraPreview();
                            fragmentTx.Replace(Resource.Id.scrollCameraPreview, imageCameraPreview);
                            fragmentTx.Commit();
                            CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.Cameraopened, "");
                        }
                        else
                        {

                            btnReplay.Enabled = false;
                            btnPause.Enabled = false;
                            FragmentManager.BeginTransaction().Remove(this);
                            CommonFunctions.ScreenSequence(Activity);
                        }
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "TM_Communication/btnagreee_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                        }
                        catch
                        {
                            Android.Widget.Toast.MakeText(Android.App.Application.Context, "btnagreee_Click - " + ex.Message, ToastLength.Long).Show();
                        }
                    }
                }
                else
                {
                    // The alert is posted to the UI thread through RunOnUiThread.
                    Activity.RunOnUiThread(() =>
                    {
                        CommonFunctions.ShowAlert(Activity, "Pre Issuance Verification", "Please tick the checkbox for confirmation");
                    });
                    return;
                }
            }
            else
            {
                // Same steps as the checked-agent branch above, without the checkbox requirement.
                if (!(CommonFunctions.Checkgps(Activity)))
                {
                    return;
                }
                try
                {
                    btnagreee.Enabled = false;
                    if (CommonVariables.bitmapPicture == null)
                    {
                        CommonVariables.photo = "ClientOne";

                        FragmentManager.BeginTransaction();
                        Android.App.FragmentTransaction fragmentTx = FragmentManager.BeginTransaction();
                        ImageCameraPreview imageCameraPreview = new ImageCameraPreview();
                        fragmentTx.Replace(Resource.Id.scrollCameraPreview, imageCameraPreview);
                        fragmentTx.Commit();
                        CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.Cameraopened, "");
                    }
                    else
                    {

                        btnReplay.Enabled = false;
                        btnPause.Enabled = false;
                        FragmentManager.BeginTransaction().Remove(this);
                        CommonFunctions.ScreenSequence(Activity);
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "TM_Communication/btnagreee_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                    }
                    catch
                    {
                        Android.Widget.Toast.MakeText(Android.App.Application.Context, "btnagreee_Click - " + ex.Message, ToastLength.Long).Show();
                    }
                }
            }
        }

        void btndisagree_Click(object sender, EventArgs e)
        {
            // Disagree is disabled first, so repeated taps cannot queue more than one rejection
            // screen. The rejection screen replaces this content in the scrollCameraPreview
            // container, and an application-rejected usage log is sent.
            btndisagree.Enabled = false;
            Android.App.FragmentTransaction fragmentTx = FragmentManager.BeginTransaction();

            TM_DisagreeScr tM_DisagreeScr = new TM_DisagreeScr();

            fragmentTx.Replace(Resource.Id.scrollCameraPreview, tM_DisagreeScr);
            fragmentTx.Commit();
            CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.Applicationrejected, "");
        }

        public void ChangeCaption()
        {
            try
            {
                // HTML in each caption is turned into plain text through Html.FromHtml and then
                // converted to a string. The header title lives in CommonVariables, not in this
                // fragment's view.
                CommonVariables.txt_header_title.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.ImpPolicyDetail) + string.Empty;

                tv_address.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.CommAddress)));
                tv_pincode.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.Pincode)));
                tv_citystate.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.City)));
                email.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.email)));
                MobNo.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.MobNo)));
                tv_alternate_number.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.AlternateNumber)));
                tv_proposerIncome.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.ProposerIncome)));
                tv_Occupation.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.Occupation)));


                // Values come from the combo plan record when ISCombo is set and from the single
                // proposal otherwise. The agent code checks elsewhere always read the single
                // proposal.
                if (CommonVariables.ISCombo)
                {
                    txtAddress.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.address)));
                    txtPincode.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.pincode)));
                    // City and state are joined with " / ". For example, city "Pune" and state
                    // "Maharashtra" show as "Pune / Maharashtra".
                    txtCityState.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.city))) + " / " +
                                        Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.state)));
                    txtemail.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.emailid)));
                    txtMobno.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.mobileno)));
                    txtAlternate.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.alternatenumber)));

                    txtProposerIncome.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.proposerIncome)));
                    txtOccupation.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.PraposalDetailResultInfoComboPlan.occupation)));
                }
                else
                {
                    txtAddress.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.address)));
                    txtPincode.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.pincode)));
                    txtCityState.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.city))) + " / " +
                                        Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.State)));
                    txtemail.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.EmailID)));
                    txtMobno.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.Mobileno)));
                    txtAlternate.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.alternatenumber)));

                    txtProposerIncome.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.proposerIncome)));
                    txtOccupation.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.praposalDetailResultInfo.occupation)));
                }


                txtMessage.Text = Convert.ToString(Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.DisagreeMsg)));
                btndisagree.Text = Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.btndisagree)) + string.Empty;
                btnagreee.Text = Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.btnagree)) + string.Empty;
                // The declaration caption is set only for the checked agent code. For others the
                // declaration view is hidden and keeps its layout text.
                if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
                {
                    string strDeclaration = CommonVariables.CaptionMasterResultInfo.CommonForAllVerifiedDetails;
                    txtDeclaration.Text = Html.FromHtml(strDeclaration) + string.Empty;
                }
            }
            catch (Exception ex)
            {
                // One failing field ends the whole caption fill. Fields after it keep their
                // previous text, and the error is logged.
                try
                {
                    System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "TM_Communication/ChangeCaption/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "ChangeCaption - " + ex.Message, ToastLength.Long).Show();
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
        /// The click handlers are detached here and again in OnDetach, because either callback may
        /// run first. Removing a handler that is not attached does nothing. The player is released
        /// here, so a paused or playing script does not outlive the screen.
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                btnPause.Click -= btnPause_Click;
                btnReplay.Click -= btnReplay_Click;
                btndisagree.Click -= btndisagree_Click;
                btnagreee.Click -= btnagreee_Click;
                // Completion is detached before Release, so the handler cannot run against a
                // player that is being torn down. The shared reference is then cleared for the
                // next screen.
                if (CommonVariables._player != null) { CommonVariables._player.Completion -= _player_Completion; CommonVariables._player.Release(); CommonVariables._player = null; }
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "TM_Communication/OnDestroy/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "OnDestroy - " + ex.Message, ToastLength.Long).Show();
                }
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Runs the same cleanup as OnDestroy. If the views were never found, the first unsubscribe
        /// throws and the exception is only logged.
        /// </summary>
        public override void OnDetach()
        {
            try
            {
                btnPause.Click -= btnPause_Click;
                btnReplay.Click -= btnReplay_Click;
                btndisagree.Click -= btndisagree_Click;
                btnagreee.Click -= btnagreee_Click;
                // Only the shared reference is cleared here. Releasing the player is left to
                // OnDestroy.
                CommonVariables._player = null;
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "TM_Communication/OnDetach/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "OnDetach - " + ex.Message, ToastLength.Long).Show();
                }
            }
            base.OnDetach();
        }

    }
}
