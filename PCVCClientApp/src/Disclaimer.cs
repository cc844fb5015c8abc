/*
 * Shows the pre-issuance disclaimer: a text picked by language, agent code and plan type, read
 * aloud by an audio script played on the shared CommonVariables._player. OnCreateView releases any
 * earlier player, wires the controls, calls ChangeCaption, builds file paths into
 * CommonVariables.tracks, lets PlayAudioAsPerProduct reorder them, and starts tracks[0].
 * _player_Completion then chains the remaining tracks through mCompleted and, after the last one,
 * opens agree and disagree. Pause and replay share flagPlayPause and the showmenu state with that
 * handler. Agree also needs the declaration checkbox ticked and a GPS check to pass before the
 * next screen is shown.
 */
using System;
using System.Collections;
using System.Linq;
using Android.App;
using Java.IO;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Util;
using Bralerio.AppServices.Info;
using Android.Content;
using System.Text;
using Android.Content.Res;
using Android.Text;
using static PCVCClientApp.Constants;
using static PCVCClientApp.CommonVariables;
using Java.Net;

namespace PCVCClientApp
{
    /// <summary>
    /// Disclaimer step of pre-issuance verification. The agree and disagree buttons unlock only
    /// after the whole script has played through on the shared CommonVariables._player.
    /// </summary>
    public class Disclaimer : Fragment
    {
        TextView langhead, ImpPolicyDetail, PraposerName, MobNo, email, CommAddress, FutureCoomMsg,
        DisagreeMsg, ApplicationNo, PolicyName_Type, dob, tv_content_disclaimer, txtprapname, txtMobno, txtemail,
        txtcommAdd, txtAppNo, txtpolnameplantype, txtdob, txtAddress, txtPincode, txtCityState, txtAlternate;
        /// <summary>
        /// Both buttons come from this fragment's own layout. Their Enabled state is the gate the
        /// script opens: OnCreateView and Replay close it, and the end-of-script branch in
        /// _player_Completion or UnlockControls reopens it.
        /// </summary>
        Button btndisagree, btnagreee;
        /// <summary>
        /// These three images are looked up on the activity's action bar, not in this fragment's
        /// view. They therefore outlive the fragment, which is why their click handlers are removed
        /// again in btnagreee_Click and OnDestroy.
        /// </summary>
        ImageView btnReplay, btnPause, btnHome;
        /// <summary>
        /// Passed unchanged to CommonFunctions.langChange by langChange_Click. That call decides
        /// what, if anything, to do with it.
        /// </summary>
        LinearLayout langChange;
        /// <summary>
        /// Root of the inflated Disclaimer layout, assigned in OnCreateView and returned to the
        /// framework. The checkbox, both buttons and the disclaimer text view are all found inside
        /// it.
        /// </summary>
        View view;
        private static ArrayList newTracks;
        /// <summary>
        /// btnagreee_Click reads Checked directly at tap time. An unticked box shows an alert and
        /// stops before the GPS check or any logging.
        /// </summary>
        CheckBox checBoxdisclaration;
        TextView txtDeclaration;

        /// <summary>
        /// Index of the next track to play in CommonVariables.tracks, counted by _player_Completion
        /// and reset to 0 at the end of the script or on Replay.
        /// </summary>
        int mCompleted = 0;
        AudioManager amanager;
        private static int orig_volume;
        int max_volume;
        ArrayList tracks1;

        /// <summary>
        /// Only forwards to the base class. As in every handler here, a failure is appended to an
        /// error log file in the Download folder of external storage, and a long toast shows the
        /// message if that write fails too.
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
                    // The path is the external storage root, then Download, then the log file
                    // name. If ExternalStorageDirectory is null, the ?. operator gives null, the
                    // concatenation treats it as empty, and the path starts with the separator.
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory?.ToString() + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Dratalix_Err_Log.txt", "Disclaimer/OnCreate/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException?.ToString() + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    // Fallback for when the log write itself throws, for example because storage
                    // cannot be written. The toast uses the application context, so it does not
                    // depend on this fragment still being attached to an activity.
                    global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, "OnCreate - " + ex.Message, global::Android.Widget.ToastLength.Long).Show();
                }
            }
        }

        /// <summary>
        /// Builds the screen in stages: release any old player, wire the controls and text, build
        /// the track paths, reorder them, start the first track, then fill the proposal details.
        /// Each stage up to playback has its own try block, so a failure is logged and the later
        /// stages still run. The inflated view is returned at the end.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            try
            {
                // Any player left from an earlier screen is released first, so two scripts never
                // play at once on the shared player.
                if (CommonVariables._player != null)
                {
                    // Release frees the native player. Clearing the shared reference afterwards
                    // makes the null checks in pause and replay treat the player as gone instead
                    // of calling into a released object.
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory?.ToString() + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Dratalix_Err_Log.txt", "Disclaimer/OnCreateView/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException?.ToString() + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, "OnCreateView - " + ex.Message, global::Android.Widget.ToastLength.Long).Show();
                }
            }
            // The view is built whatever the saved state, so a restored screen is set up like a
            // fresh one.
            {
                // attachToRoot is false because the framework adds the returned view to the
                // container itself. Inflate runs outside any try block, so a layout failure leaves
                // this method at once.
                view = inflater.Inflate(Resource.Layout.Disclaimer, container, false);

                //Actionbar Change
                try
                { 
                    // ScreenID selects which audio script sequence is fetched. It is set again
                    // below, to 15 for combo plans.
                    CommonVariables.ScreenID = 6;
                    //audio pause
                    CommonVariables.audiopause = "";

                    // The action bar belongs to the host activity, so Activity must be attached at
                    // this point. If the id is not found, actionbarView is null, the next lookup
                    // throws, and the catch skips the rest of this block, including all click
                    // wiring.
                    View actionbarView = Activity.FindViewById(Resource.Id.lcactionbar);

                    btnReplay = (ImageView)actionbarView.FindViewById(Resource.Id.img_like);
                    btnPause = (ImageView)actionbarView.FindViewById(Resource.Id.img_pause);
                    btnHome = (ImageView)actionbarView.FindViewById(Resource.Id.img_home);
                    // Home is hidden on this screen, and nothing in this class shows it again.
                    // Leaving the screen goes through agree, disagree, or whatever the side menu
                    // allows once it is enabled.
                    btnHome.Visibility = ViewStates.Invisible;

                    // The generic FindViewById casts the result itself. The buttons below use
                    // explicit casts, which behave the same when the view type matches.
                    checBoxdisclaration = view.FindViewById<CheckBox>(Resource.Id.checBoxdisclaration);

                    btndisagree = (Button)view.FindViewById(Resource.Id.btndisagree);
                    btnagreee = (Button)view.FindViewById(Resource.Id.btnagreee);

                    tv_content_disclaimer = (TextView)view.FindViewById(Resource.Id.tv_content_disclaimer);

                    // The font is loaded from the app's assets by file name each time the view is
                    // built. If the asset is missing this throws, and the catch skips everything
                    // after it in this block, including the agree, disagree, replay and pause
                    // handlers.
                    Android.Graphics.Typeface font = Android.Graphics.Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, "pfhandbookprolight.otf");
                    // Both branches are identical, so the checkbox looks and behaves the same for
                    // every agent code.
                    if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
                    {
                        checBoxdisclaration.Typeface = font;
                        checBoxdisclaration.Enabled = true;
                    }
                    else
                    {
                        checBoxdisclaration.Typeface = font;
                        checBoxdisclaration.Enabled = true;
                    }

                    // Agree and disagree belong to the freshly inflated view, so each new view
                    // gets exactly one subscription per button.
                    btndisagree.Click += btndisagree_Click;
                    btnagreee.Click += btnagreee_Click;

                    // llactionbar is shared by all screens. This screen makes it visible so the
                    // replay and pause images on it can be tapped.
                    CommonVariables.llactionbar.Visibility = ViewStates.Visible;

                    // Replay and pause live on the shared action bar and are subscribed again
                    // every time this view is built. btnagreee_Click and OnDestroy are the two
                    // places that remove them.
                    btnReplay.Click += btnReplay_Click;
                    btnPause.Click += btnPause_Click;
                    // The side menu stays disabled while the script plays. It is enabled again by
                    // pausing, by the end of the script, or by UnlockControls after a playback
                    // failure.
                    CommonVariables.showmenu.Enabled = false;
                    // Agree and disagree start disabled and are enabled only when the last track
                    // completes, as handled in _player_Completion.
                    btndisagree.Enabled = false;
                    btnagreee.Enabled = false;
                    // ChangeCaption also sets the button texts and stores the disclaimer text in
                    // writscriptotp, so it must run after the buttons are found.
                    ChangeCaption();


                }
                catch (Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory?.ToString() + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Dratalix_Err_Log.txt", "Disclaimer/OnCreateView/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException?.ToString() + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                    }
                    catch
                    {
                        global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, "OnCreateView - " + ex.Message, global::Android.Widget.ToastLength.Long).Show();
                    }
                }
                //Actionbar Change

                //Get Audio Tracks
                try
                {
                    // The request carries product, channel, screen and language. GetScriptSequence
                    // answers with an ArrayList of entries whose order PlayAudioAsPerProduct later
                    // relies on by fixed index.
                    Bralerio.AppServices.Info.AudioScriptInputInfo audioInfo =new Bralerio.AppServices.Info. AudioScriptInputInfo();

                    // Combo plans use the combo product ID and screen 15. All other plans use the
                    // proposal's product ID and screen 6.
                    if (CommonVariables.ISCombo)
                    {
                        CommonVariables.ScreenID = 15;
                        audioInfo.ProductID = CommonVariables.PraposalDetailResultInfoComboPlan.comboprodid;
                    }
                    else
                    {
                        CommonVariables.ScreenID = 6;
                        audioInfo.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
                    }

                    // ChanID is read from userManagementResultInfo. LangID is the selected
                    // language, which also drives the text choice in ChangeCaption and the index
                    // layout in PlayAudioAsPerProduct, so audio and text follow the same language.
                    audioInfo.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
                    audioInfo.ScreenID = CommonVariables.ScreenID;
                    audioInfo.LangID = CommonVariables.LangID;
                    // If this call throws, the catch is reached before tracks is replaced on the
                    // next lines. tracks then keeps whatever it held before, possibly a list from
                    // an earlier screen, and playback starts from that list.
                    ArrayList scriptSequence = CommonFunctions.GetScriptSequence(Activity, audioInfo);
                    string audiopath = string.Empty;
                    // Each script entry is treated as a file name under the app's private Mp3
                    // folder, for example FilesDir + "/Mp3/" + name.
                    audiopath = Activity.FilesDir.ToString() + "/Mp3/";
                    // A fresh empty list is assigned before the loop. If scriptSequence is null,
                    // the foreach throws and tracks stays empty. PlayAudioAsPerProduct then skips
                    // its work because Count is 0, tracks[0] throws below, and the catch there
                    // unlocks the controls.
                    CommonVariables.tracks = new ArrayList();
                    StringBuilder str = new StringBuilder();
                    foreach (var item in scriptSequence)
                    {
                        // The builder is cleared after each use so the paths never run together.
                        CommonVariables.tracks.Add(str.Append(audiopath).Append(item.ToString()).ToString());
                        str.Clear();
                    }

                }
                catch (Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory?.ToString() + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Dratalix_Err_Log.txt", "Disclaimer/OnCreateView/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException?.ToString() + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                    }
                    catch
                    {
                        global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, "OnCreateView - " + ex.Message, global::Android.Widget.ToastLength.Long).Show();
                    }
                }

                // Must run after tracks is built and before playback starts, because playback
                // reads tracks[0] from the reordered list.
                PlayAudioAsPerProduct();

                try
                {

                    // Audio starts only when bitmapPicture is null. Otherwise no player is created
                    // and the buttons stay disabled until Replay completes a full pass.
                    if (CommonVariables.bitmapPicture == null)
                    {

                        // If the track list is empty or the first track cannot be played, the
                        // catch below logs it and unlocks agree and disagree as after the last track.
                        global::Android.Net.Uri u = global::Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                        // Reset on a newly created player leaves it in the idle state that
                        // SetDataSource requires.
                        CommonVariables._player = new MediaPlayer();
                        CommonVariables._player.Reset();
                        // A file that cannot be opened throws here or in Prepare. Either way
                        // control jumps to the catch below, which logs the failure and unlocks
                        // agree and disagree.
                        CommonVariables._player.SetDataSource(Activity, u);
                        // When appVolumeStatus is false, audio goes to the alarm stream rather
                        // than the default media stream. This must be set before Prepare to take
                        // effect.
                        if (CommonVariables.appVolumeStatus == false) CommonVariables._player.SetAudioStreamType(Stream.Alarm);
                        // Prepare is synchronous and blocks the calling thread until the file is
                        // ready, so Start can follow directly without waiting for a Prepared
                        // event.
                        CommonVariables._player.Prepare();
                        CommonVariables._player.Start();
                        // flagPlayPause 1 means playing. _player_Completion advances only while it
                        // is 1, and pause toggles it between 1 and 0.
                        CommonVariables.flagPlayPause = 1;
                        // The handler is attached after Start. A very short first track could in
                        // principle end before it is attached.
                        CommonVariables._player.Completion += _player_Completion;
                    }

                }
                catch (Exception ex)
                {
                    try
                    {
                        // The (Audio) tag separates playback failures from the earlier stages of
                        // OnCreateView, which all log under the same plain prefix.
                        System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory?.ToString() + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Dratalix_Err_Log.txt", "Disclaimer/OnCreateView(Audio)/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException?.ToString() + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                    }
                    catch
                    {
                        global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, "OnCreateView - " + ex.Message, global::Android.Widget.ToastLength.Long).Show();
                    }
                    UnlockControls();
                }

                // These calls run outside any try block, so an exception from them leaves
                // OnCreateView and reaches the framework. The combo variant is chosen by the same
                // ISCombo flag that picked the product ID and screen for the audio.
                if (CommonVariables.ISCombo)
                {
                    CommonFunctions.ComboPropdetail(Activity);
                }
                else
                {
                    CommonFunctions.propdetail(Activity); //Call propsaldetail View 
                }


            }
            // Inflate is not guarded, so if control reaches this return, view holds the inflated
            // layout.
            return view;
        }


        /// <summary>
        /// Works only on CommonVariables.tracks and the proposal details. It returns nothing and
        /// reports no failure, so callers learn the result only by reading tracks afterwards.
        /// </summary>
        private void PlayAudioAsPerProduct()
        {
            try
            {

                // Rewrites CommonVariables.tracks in place, from the full screen script into the
                // ordered subset for this language, agent and plan type. The fixed indices assume
                // the script sequence has at least 22 entries for LangID 1 and 14 for the others
                // under agent 002651. A shorter list throws, is swallowed below, and leaves the
                // full unfiltered list playing.
                if (CommonVariables.tracks.Count > 0)  //playing audio files as per product ID  
                {
                    // The new order is built in a separate list and swapped in only at the end. An
                    // index that is out of range part way through therefore leaves tracks as it
                    // was, not half rewritten.
                    ArrayList arrListTracks = new ArrayList();
                    // The three branches differ because each language's script sequence places the
                    // same passages at different indices. The common closing track is tracks[20]
                    // for LangID 1, tracks[11] for LangID 3, and tracks[12] for all other
                    // languages.
                    if (CommonVariables.LangID == 1)
                    {
                        // Agent 002651 hears two opening tracks, then a block chosen by plan type,
                        // then the closing track. For example, a unit linked plan under LangID 1
                        // plays indices 10, 12, 15, 16, 13, 17, 18, 19, 11 and 20, which is ten
                        // tracks.
                        if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
                        {
                            arrListTracks.Add(CommonVariables.tracks[10]);
                            arrListTracks.Add(CommonVariables.tracks[12]);

                            // PlanType is compared in lower case against exact literal strings. A
                            // plan type matching neither list adds only the two opening tracks
                            // plus the closing one. These lists must stay identical to the ones in
                            // ChangeCaption so the audio matches the text on screen.
                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                // For a traditional or non-linked plan under LangID 1 the full
                                // order is 10, 12, 13, 14, 21, 18, 19, 11 and then 20, which is
                                // nine tracks. Index 21 is the highest one read anywhere, which
                                // sets the minimum script length for this language.
                                arrListTracks.Add(CommonVariables.tracks[13]);
                                arrListTracks.Add(CommonVariables.tracks[14]);
                                arrListTracks.Add(CommonVariables.tracks[21]);
                                arrListTracks.Add(CommonVariables.tracks[18]);
                                arrListTracks.Add(CommonVariables.tracks[19]);
                                arrListTracks.Add(CommonVariables.tracks[11]);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                // The unit linked block shares tracks 13, 18, 19 and 11 with the
                                // block above, but in different places. It adds 15 and 16 in front
                                // and 17 in the middle.
                                arrListTracks.Add(CommonVariables.tracks[15]);
                                arrListTracks.Add(CommonVariables.tracks[16]);
                                arrListTracks.Add(CommonVariables.tracks[13]);
                                arrListTracks.Add(CommonVariables.tracks[17]);
                                arrListTracks.Add(CommonVariables.tracks[18]);
                                arrListTracks.Add(CommonVariables.tracks[19]);
                                arrListTracks.Add(CommonVariables.tracks[11]);
                            }

                        }
                        else
                        {
                            // Other agents under LangID 1 hear the first ten script entries in
                            // their original order, followed by tracks[20], so eleven tracks in
                            // all. Entries 10 to 19 and 21 are skipped.
                            arrListTracks.Add(CommonVariables.tracks[0]);
                            arrListTracks.Add(CommonVariables.tracks[1]);
                            arrListTracks.Add(CommonVariables.tracks[2]);
                            arrListTracks.Add(CommonVariables.tracks[3]);
                            arrListTracks.Add(CommonVariables.tracks[4]);
                            arrListTracks.Add(CommonVariables.tracks[5]);
                            arrListTracks.Add(CommonVariables.tracks[6]);
                            arrListTracks.Add(CommonVariables.tracks[7]);
                            arrListTracks.Add(CommonVariables.tracks[8]);
                            arrListTracks.Add(CommonVariables.tracks[9]);
                        }
                        arrListTracks.Add(CommonVariables.tracks[20]);
                    }
                    else if (CommonVariables.LangID == 3)
                    {
                        // Same structure as LangID 1 with shifted indices. A unit linked plan
                        // plays 1, 3, 6, 7, 4, 8, 9, 10, 2 and then the closing 11. The
                        // traditional block reads up to index 12.
                        if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
                        {
                            arrListTracks.Add(CommonVariables.tracks[1]);
                            arrListTracks.Add(CommonVariables.tracks[3]);

                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                arrListTracks.Add(CommonVariables.tracks[4]);
                                arrListTracks.Add(CommonVariables.tracks[5]);
                                arrListTracks.Add(CommonVariables.tracks[12]);
                                arrListTracks.Add(CommonVariables.tracks[9]);
                                arrListTracks.Add(CommonVariables.tracks[10]);
                                arrListTracks.Add(CommonVariables.tracks[2]);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                arrListTracks.Add(CommonVariables.tracks[6]);
                                arrListTracks.Add(CommonVariables.tracks[7]);
                                arrListTracks.Add(CommonVariables.tracks[4]);
                                arrListTracks.Add(CommonVariables.tracks[8]);
                                arrListTracks.Add(CommonVariables.tracks[9]);
                                arrListTracks.Add(CommonVariables.tracks[10]);
                                arrListTracks.Add(CommonVariables.tracks[2]);

                            }

                        }
                        else
                        {
                            // Other agents under LangID 3 hear only tracks[0] and the closing
                            // tracks[11], two tracks in all. A script shorter than twelve entries
                            // throws on the closing index, and the full list is kept.
                            arrListTracks.Add(CommonVariables.tracks[0]);
                        }
                        arrListTracks.Add(CommonVariables.tracks[11]);
                    }
                    else
                    {
                        // All remaining languages share one index layout. A traditional plan plays
                        // 2, 4, 5, 6, 13, 10, 11, 3 and then 12, so this block reads up to index
                        // 13.
                        if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
                        {
                            arrListTracks.Add(CommonVariables.tracks[2]);
                            arrListTracks.Add(CommonVariables.tracks[4]);

                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                arrListTracks.Add(CommonVariables.tracks[5]);
                                arrListTracks.Add(CommonVariables.tracks[6]);
                                arrListTracks.Add(CommonVariables.tracks[13]);
                                arrListTracks.Add(CommonVariables.tracks[10]);
                                arrListTracks.Add(CommonVariables.tracks[11]);
                                arrListTracks.Add(CommonVariables.tracks[3]);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                arrListTracks.Add(CommonVariables.tracks[7]);
                                arrListTracks.Add(CommonVariables.tracks[8]);
                                arrListTracks.Add(CommonVariables.tracks[5]);
                                arrListTracks.Add(CommonVariables.tracks[9]);
                                arrListTracks.Add(CommonVariables.tracks[10]);
                                arrListTracks.Add(CommonVariables.tracks[11]);
                                arrListTracks.Add(CommonVariables.tracks[3]);

                            }
                        }
                        else
                        {
                            // Other agents in these languages hear tracks[0], tracks[1] and the
                            // closing tracks[12], three tracks in all.
                            arrListTracks.Add(CommonVariables.tracks[0]);
                            arrListTracks.Add(CommonVariables.tracks[1]);
                        }

                        arrListTracks.Add(CommonVariables.tracks[12]);

                    }

                    // From here tracks[0] is the first track of the filtered list. Both the
                    // initial play in OnCreateView and Replay start from it.
                    CommonVariables.tracks = arrListTracks;
                }

            }
            catch (Exception ex)
            {
                // Any failure is swallowed with nothing logged, and tracks keeps its previous
                // contents.
                ex.ToString();
            }
        }

        /// <summary>
        /// Delegates the switch and the player restart to CommonFunctions.langChange, then
        /// refreshes the text. It is not wired up in this file, and langhead is never assigned
        /// here, so the highlight line would throw if reached.
        /// </summary>
        void langChange_Click(object sender, EventArgs e)
        {

            try
            {
                // Receives the current position, the track list and the controls it may change.
                // mCompleted is an int passed by value, so any change to the position inside that
                // call is not seen by this fragment's counter. The bool result only decides the
                // highlight.
                if (CommonFunctions.langChange(Activity, mCompleted, CommonVariables.tracks, btnPause, btndisagree, btnagreee, langChange))
                {

                    langhead.SetBackgroundColor(Color.ParseColor("#b2b2b2"));
                }

                // Runs whether or not the switch reported success, so the text always follows
                // whatever LangID is current.
                ChangeCaption();
                if (CommonVariables._player != null)
                {
                    // Adds the completion handler to whatever player now exists. If that player
                    // already had it attached, each track end would advance twice.
                    CommonVariables._player.Completion += _player_Completion;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory?.ToString() + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Dratalix_Err_Log.txt", "Disclaimer/langChange_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException?.ToString() + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, "langChange_Click - " + ex.Message, global::Android.Widget.ToastLength.Long).Show();
                }
            }

        }


        /// <summary>
        /// Toggles between play and pause. While paused the side menu is enabled, and it is
        /// disabled again on resume so the menu cannot be used during playback.
        /// </summary>
        void btnPause_Click(object sender, EventArgs e)
        {
            try
            {
                // Headphones block both pause and resume, so the disclaimer must be heard on the
                // device speaker.
                if (CommonVariables.headphones)
                {
                    // When headphones are flagged, the alert is shown and the method returns
                    // without touching the player, flagPlayPause or the icon.
                    CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PCVC process");
                    return;
                }

                // A flagPlayPause value other than 1 or 0 matches neither branch below, so the tap
                // has no effect.
                if (CommonVariables._player != null)
                {
                    if (CommonVariables.flagPlayPause == 1)
                    {
                        // Pausing does not raise Completion, so mCompleted still points past the
                        // current track. Start later resumes the same file from where it stopped.
                        CommonVariables._player.Pause();
                        CommonVariables.flagPlayPause = 0;
                        // The icon shows play while paused and pause while playing. It is the only
                        // visible sign of the current flagPlayPause value.
                        btnPause.SetImageResource(Resource.Drawable.play);
                        CommonVariables.showmenu.Enabled = true;
                    }
                    else if (CommonVariables.flagPlayPause == 0)
                    {
                        // Resuming sets flagPlayPause back to 1, which lets _player_Completion
                        // advance again when this track ends. If the track ended while paused,
                        // that completion was ignored.
                        btnPause.SetImageResource(Resource.Drawable.pause);
                        CommonVariables._player.Start();
                        CommonVariables.flagPlayPause = 1;
                        CommonVariables.showmenu.Enabled = false;
                    }
                }

            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory?.ToString() + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Dratalix_Err_Log.txt", "Disclaimer/btnPause_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException?.ToString() + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, "btnPause_Click - " + ex.Message, global::Android.Widget.ToastLength.Long).Show();
                }
            }
        }

        /// <summary>
        /// Restarts the whole filtered script from tracks[0] on a new player and disables agree and
        /// disagree until it finishes again.
        /// </summary>
        void btnReplay_Click(object sender, EventArgs e)
        {
            try
            {
                // The same headphone rule as pause. When it blocks, nothing is reset and any
                // playback in progress continues.
                if (CommonVariables.headphones)
                {
                    CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PCVC process");
                    return;
                }

                // audiopause is cleared as in OnCreateView, so a replay starts from the same
                // shared state as a fresh screen.
                CommonVariables.audiopause = "";
                // Set to 1 before the new player exists, so a replay pressed while paused still
                // lets Completion advance through the new pass.
                CommonVariables.flagPlayPause = 1;
                CommonVariables.showmenu.Enabled = false;
                btnPause.SetImageResource(Resource.Drawable.pause);
                // Resetting the counter is needed because _player_Completion uses it as the
                // next-track index.
                mCompleted = 0;

                if (CommonVariables._player != null)
                {
                    // The old player is released rather than reused, which also drops its
                    // Completion subscription.
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }

                // If tracks is empty this throws before the buttons are disabled, and the catch
                // only logs. Agree and disagree then keep their previous state, while the side
                // menu stays disabled from the lines above.
                global::Android.Net.Uri u = global::Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[0])));
                // A new player starts in the idle state, so SetDataSource can be called on it
                // directly.
                CommonVariables._player = new MediaPlayer();
                CommonVariables._player.SetDataSource(Activity, u);
                if (CommonVariables.appVolumeStatus == false) CommonVariables._player.SetAudioStreamType(Stream.Alarm);
                // The gate closes again for the new pass. Only the end-of-script branch or a
                // playback failure opens it, so a replay always requires another full listen.
                btndisagree.Enabled = false;
                btnagreee.Enabled = false;
                CommonVariables.showmenu.Enabled = false;
                CommonVariables._player.Prepare();
                CommonVariables._player.Start();
                // Subscribed only on the new player, and the old one was released, so each pass
                // has exactly one handler attached.
                CommonVariables._player.Completion += _player_Completion;

            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory?.ToString() + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Dratalix_Err_Log.txt", "Disclaimer/btnReplay_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException?.ToString() + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, "btnReplay_Click - " + ex.Message, global::Android.Widget.ToastLength.Long).Show();
                }
            }
        }

        /// <summary>
        /// Not subscribed anywhere in this file. Playback uses synchronous Prepare and then Start
        /// instead.
        /// </summary>
        void _player_Prepared(object sender, EventArgs e)
        {
            // Starts whichever player CommonVariables._player refers to when it runs, which is not
            // necessarily the sender of the event.
            CommonVariables._player.Start();
        }

        /// <summary>
        /// Runs each time a track ends. It advances only while flagPlayPause is 1, then either
        /// starts the next path in tracks on the same player or, after the last path, releases the
        /// player and opens the gate. With flagPlayPause at 0 the event is ignored and mCompleted
        /// stays as it was.
        /// </summary>
        void _player_Completion(object sender, EventArgs e)
        {
            if (CommonVariables.flagPlayPause == 1)
            {
                mCompleted += 1;
                // The loop body always leaves on its first pass, by break or return, so it never
                // repeats. When headphones are flagged it is skipped entirely, playback stops
                // after the current track, and mCompleted has already been advanced.
                while (!CommonVariables.headphones)
                {
                    // Reset returns the single shared player to its idle state so SetDataSource
                    // can be called again. SetDataSource throws on a player that has already been
                    // prepared.
                    CommonVariables._player.Reset();
                    // mCompleted counts finished tracks and is also the index of the next one.
                    // With 12 tracks, finishing track 0 gives mCompleted 1 and plays tracks[1].
                    // After tracks[11] ends it becomes 12, which falls through to the release
                    // branch.
                    if (mCompleted < CommonVariables.tracks.Count)
                    {
                        // Convert.ToString turns the stored path object into a string, and
                        // Uri.FromFile builds a file URI for it. The file is not opened until
                        // SetDataSource.
                        global::Android.Net.Uri u = global::Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[mCompleted])));


                        // When no URI is produced, the loop is left with nothing started and no
                        // unlock, so the gate stays closed until Replay.
                        if (u == null)
                        {
                            break;
                        }
                        // A track that cannot be opened, prepared or started is logged, and no
                        // further Completion will fire for it; agree and disagree then unlock as
                        // after the last track.
                        try
                        {
                            // The player was Reset above, so SetDataSource is allowed here. The
                            // stream type choice is repeated for each track, matching how the
                            // first track was started.
                            CommonVariables._player.SetDataSource(Activity, u);
                            if (CommonVariables.appVolumeStatus == false) CommonVariables._player.SetAudioStreamType(Stream.Alarm);
                            CommonVariables._player.Prepare();
                            CommonVariables._player.Start();
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                // Entries from this handler carry the Player_Prepared label in the
                                // log, which sets them apart from failures of the first track in
                                // OnCreateView.
                                System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory?.ToString() + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Dratalix_Err_Log.txt", "Disclaimer/Player_Prepared/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException?.ToString() + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                            }
                            catch
                            {
                                global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, "Player_Prepared - " + ex.Message, global::Android.Widget.ToastLength.Long).Show();
                            }
                            UnlockControls();
                        }
                        // Each completion starts exactly one track. The next track's Completion
                        // event drives the following step, so no loop is needed.
                        break;
                    }
                    else
                    {
                        // This is always true inside this else branch, so the second branch below
                        // is never reached.
                        if (mCompleted >= CommonVariables.tracks.Count)
                        {
                            // End of script. Releasing the player and nulling the shared reference
                            // means pause does nothing afterwards. Agree and disagree are enabled
                            // only here, so the agent must hear the whole script first.
                            mCompleted = 0;
                            // Release is called on the player whose track just ended. The method
                            // returns right after, so nothing touches the released object here
                            // again.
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


        }


        /// <summary>
        /// Not subscribed anywhere in this file.
        /// </summary>
        void image_Click(object sender, EventArgs e)
        {
            // Replaces the fragment in content_frame with a new camera preview. The transaction
            // does not use AddToBackStack, so Back does not return to this screen.
            FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
            CameraPreview child = new CameraPreview();
            fragmentTransaction.Replace(Resource.Id.content_frame, child);
            fragmentTransaction.Commit();
        }

        /// <summary>
        /// Proceeds only when the declaration box is ticked and Checkgps passes. When the GPS check
        /// fails it returns with no message shown here.
        /// </summary>
        void btnagreee_Click(object sender, EventArgs e)
        {
            if (this.checBoxdisclaration.Checked)
            {
                // Checkgps gets the activity and its result alone decides whether to continue. The
                // checkbox is tested first, so the GPS check never runs with the box unticked.
                if (!CommonFunctions.Checkgps(Activity))
                {
                    return;
                }
                try
                {
                    // If this upload throws, the catch skips the rest of the block. The agent then
                    // stays on this screen with agree still enabled and the replay and pause
                    // handlers still attached.
                    CommonFunctions.UploadUsageLog(this.Activity, PCVCLogEnum.UserAgreedDisclaimerAndContinue, "");
                    // Agree is disabled and the replay and pause handlers are removed before
                    // moving on, so a double tap or a late audio control cannot act on this screen
                    // while the next screen loads.
                    btnagreee.Enabled = false;

                    btnReplay.Click -= btnReplay_Click;
                    btnPause.Click -= btnPause_Click;
                    // Called last, after this screen's audio controls are detached, so the next
                    // screen starts with no handlers from this fragment on the shared action bar.
                    CommonFunctions.ScreenSequence(Activity);

                }
                catch (Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory?.ToString() + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Dratalix_Err_Log.txt", "Disclaimer/btnagreee_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException?.ToString() + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                    }
                    catch
                    {
                        global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, "btnagreee_Click - " + ex.Message, global::Android.Widget.ToastLength.Long).Show();
                    }
                }
            }
            else
            {
                // Click handlers already run on the UI thread, where RunOnUiThread runs the
                // delegate at once, so the alert appears during this tap.
                this.Activity.RunOnUiThread(delegate
                {
                    CommonFunctions.ShowAlert(this.Activity, "Pre Issuance Verification", "Please tick the checkbox for confirmation");
                });
            }
        }

        /// <summary>
        /// Disable is the first step so a second tap cannot queue another transaction. The usage
        /// log is sent after the commit.
        /// </summary>
        void btndisagree_Click(object sender, EventArgs e)
        {
            btndisagree.Enabled = false;
            // No AddToBackStack here either, so Back from the disagree screen does not restore
            // this one. This handler does not touch the shared player.
            FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
            TM_DisagreeScr child = new TM_DisagreeScr();
            fragmentTransaction.Replace(Resource.Id.content_frame, child);
            fragmentTransaction.Commit();
            // The usage log is sent after the commit, so the screen change is requested even if
            // the upload throws, though no catch is present here.
            CommonFunctions.UploadUsageLog(this.Activity, PCVCLogEnum.UserDisagreeDisclaimerForCancel, "");
        }

        /// <summary>
        /// Picks the disclaimer text by language, then by agent, then by plan type. For agent
        /// 002651 with a plan type outside all three lists the text is left unchanged. A LangID
        /// outside 1 to 12 also leaves it unchanged.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                var productID = CommonVariables.praposalDetailResultInfo.ProductID;
                var agentcode = CommonVariables.praposalDetailResultInfo.AgentCode;
                var planType = CommonVariables.praposalDetailResultInfo.PlanType;
                // Every case has the same shape. Agent 002651 picks one of three plan-specific
                // strings, and any other agent gets the language's general string. For example,
                // LangID 6 with agent 002651 and PlanType "A Unit Linked LIP" lowercases to "a
                // unit linked lip" and shows Hindi_pre_lip.
                switch (CommonVariables.LangID)
                {
                    case 1:
                        // agentcode is compared with ==, so a null or differently padded code
                        // takes the else branch and shows the general text.
                        if (agentcode == "002651")
                        {
                            // ToLower throws when PlanType is null. The catch then skips the
                            // button captions, the header title and writscriptotp as well, not
                            // just the text choice.
                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.English_pre_lip);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.English_pre_par);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.English_pre_nonpar);
                            }

                        }
                        else
                        {
                            // Agents other than 002651 get the general text whatever the plan
                            // type. PlanType is never lowercased on this path, so a null value
                            // does not throw here.
                            this.tv_content_disclaimer.SetText(Resource.String.English_pre);
                        }
                        break;
                    case 2: //"ta-IN":
                        if (agentcode == "002651")
                        {
                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Tamil_pre_lip);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Tamil_pre_par);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Tamil_pre_nonpar);
                            }
                        }
                        else
                        {
                            this.tv_content_disclaimer.SetText(Resource.String.Tamil_pre);
                        }
                        break;


                    // LangID 3 uses the Telugu strings. Its audio, however, uses the separate
                    // LangID 3 index layout in PlayAudioAsPerProduct, not the layout shared by the
                    // other non-English languages.
                    case 3: //te-IN
                        if (agentcode == "002651")
                        {
                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Telugu_pre_lip);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Telugu_pre_par);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Telugu_pre_nonpar);
                            }

                        }
                        else
                        {
                            this.tv_content_disclaimer.SetText(Resource.String.Telugu_pre);
                        }
                        break;

                    case 4: // ml-IN
                        if (agentcode == "002651")
                        {
                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Malayalam_pre_lip);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Malayalam_pre_par);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Malayalam_pre_nonpar);
                            }

                        }
                        else
                        {
                            this.tv_content_disclaimer.SetText(Resource.String.Malayalam_pre);
                        }
                        break;

                    // The same three-way choice. Note that the resource names differ in spelling
                    // between the plan-specific strings and the general one, and both are used as
                    // they stand.
                    case 5: //as-IN
                        if (agentcode == "002651")
                        {
                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Asmese_pre_lip);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Asmese_pre_par);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Asmese_pre_nonpar);
                            }
                        }
                        else
                        {
                            this.tv_content_disclaimer.SetText(Resource.String.Asmamese_pre);
                        }
                        break;

                    case 6: //Hindi
                        if (agentcode == "002651")
                        {
                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Hindi_pre_lip);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Hindi_pre_par);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Hindi_pre_nonpar);
                            }
                        }
                        else
                        {
                            this.tv_content_disclaimer.SetText(Resource.String.Hindi_pre);
                        }
                        break;

                    case 7: //Bengali
                        if (agentcode == "002651")
                        {
                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Bengali_pre_lip);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Bengali_pre_par);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Bengali_pre_nonpar);
                            }
                        }
                        else
                        {
                            this.tv_content_disclaimer.SetText(Resource.String.Bengali_pre);
                        }
                        break;

                    // Case 8 follows the same three-way choice, using the GeoOrgian_pre resource
                    // family.
                    case 8:
                        if (agentcode == "002651")
                        {
                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.GeoOrgian_pre_lip);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.GeoOrgian_pre_par);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.GeoOrgian_pre_nonpar);
                            }
                        }
                        else
                        {
                            this.tv_content_disclaimer.SetText(Resource.String.GeoOrgian_pre);
                        }
                        break;

                    case 9: //Punjabi
                        if (agentcode == "002651")
                        {
                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Punjabi_pre_lip);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Punjabi_pre_par);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Punjabi_pre_nonpar);
                            }
                        }
                        else
                        {
                            this.tv_content_disclaimer.SetText(Resource.String.Punjabi_pre);
                        }
                        break;

                    case 10: //Marathi
                        if (agentcode == "002651")
                        {
                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Marathi_pre_lip);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Marathi_pre_par);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Marathi_pre_nonpar);
                            }
                        }
                        else
                        {
                            this.tv_content_disclaimer.SetText(Resource.String.Marathi_pre);
                        }
                        break;

                    case 11: // Kannada
                        if (agentcode == "002651")
                        {
                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Kannada_pre_lip);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Kannada_pre_par);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Kannada_pre_nonpar);
                            }
                        }
                        else
                        {
                            this.tv_content_disclaimer.SetText(Resource.String.Kannada_pre);
                        }
                        break;
                    case 12: // Gujarati
                        if (agentcode == "002651")
                        {
                            if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Gujarati_pre_lip);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Gujarati_pre_par);
                            }
                            else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                            {
                                this.tv_content_disclaimer.SetText(Resource.String.Gujarati_pre_nonpar);
                            }
                        }
                        else
                        {
                            this.tv_content_disclaimer.SetText(Resource.String.Gujarati_pre);
                        }
                        break;
                }
                // The shown disclaimer text is kept in a shared variable for use elsewhere, so it
                // must be set after the switch.
                CommonVariables.writscriptotp = tv_content_disclaimer.Text.ToString();
                // The header is a shared view on the activity. It is set to a fixed English string
                // whatever the LangID.
                CommonVariables.txt_header_title.Text = "Disclaimer";
                // Captions may contain HTML markup. It is rendered and flattened to plain text,
                // and a null caption goes through CheckForNull first.
                btndisagree.Text = Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.btndisagree)).ToString();

                btnagreee.Text = Html.FromHtml(ExtentionMethods.CheckForNull(CommonVariables.CaptionMasterResultInfo.btnagree)).ToString();

                // For agent 002651 this caption is only written to the console. It is not shown on
                // screen.
                if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
                {
                    string msg = CommonVariables.CaptionMasterResultInfo.CommonForAllVerifiedDetails;
                    System.Console.WriteLine("My Message");
                    System.Console.WriteLine(msg);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory?.ToString() + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Dratalix_Err_Log.txt", "Disclaimer/ChangeCaption/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException?.ToString() + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, "ChangeCaption - " + ex.Message, global::Android.Widget.ToastLength.Long).Show();
                }
            }

        }

        // When a track cannot be played, the controls unlock as after the last one.
        void UnlockControls()
        {
            // Opens the same gate as the end-of-script branch, but leaves _player and mCompleted
            // as they are, so a later Replay still starts from tracks[0].
            btndisagree.Enabled = true;
            btnagreee.Enabled = true;
            CommonVariables.showmenu.Enabled = true;
        }

        /// <summary>
        /// Unsubscribes the audio controls, which live on the activity's action bar and outlive
        /// this fragment, so later taps do not reach this fragment. If the view was never built the
        /// buttons are null, the throw is logged, and base.OnDestroy is skipped.
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                // Removing a handler that btnagreee_Click has already removed does nothing, so
                // both paths can run in turn without error.
                btnPause.Click -= btnPause_Click;
                btnReplay.Click -= btnReplay_Click;
                base.OnDestroy();

            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory?.ToString() + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Dratalix_Err_Log.txt", "Disclaimer/OnDestroy/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException?.ToString() + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, "OnDestroy - " + ex.Message, global::Android.Widget.ToastLength.Long).Show();
                }
            }
        }
    }
}
