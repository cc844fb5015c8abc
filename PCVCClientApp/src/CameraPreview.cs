/*
 * Records a short front-camera video inside an Android fragment, shows a filled-in verification
 * script above it, and checks the recording for a face and a minimum length before passing it on.
 * OnCreateView builds the script from shared proposal data and registers the fragment as the
 * surface callback, so SurfaceCreated then opens the camera and prepares a MediaRecorder that
 * writes Video.mp4 in the app's files folder. A tap on the surface starts recording and a
 * one-second countdown; at a threshold the countdown enables the buttons, and at zero it stops
 * recording and scans one frame per second for a face on a worker thread. Continue runs the same
 * scan if the countdown is still going, requires 30 seconds of video, then stores the Base64 video
 * and its length in CommonVariables.UploadResult and swaps in TM_Thankyou. Camera and recorder
 * live in fields that shutdown releases and nulls, and OnPause, SurfaceDestroyed and both stop
 * paths call it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.IO;
using Java.Lang;
using Java.Net;
using static Android.Graphics.Bitmap;
using System.Timers;
using System.Net.Http;
using Newtonsoft.Json;
using Android.Provider;
using Debug = System.Diagnostics.Debug;

namespace PCVCClientApp
{
    /// <summary>
    /// The fragment is its own surface-holder callback, so the recorder is built only once the
    /// preview surface exists. It is also its own JPEG picture callback for the still-photo path in
    /// OnPictureTaken.
    /// </summary>
    public class CameraPreview : Android.App.Fragment, Android.Hardware.Camera.IPictureCallback, Android.Views.ISurfaceHolderCallback

    {
        /// <summary>
        /// Camera index that OnPictureTaken adds one to when it reopens the next camera; after
        /// reopening it is set back to defaultCameraId.
        /// </summary>
        int cameraCurrentlyLocked;
        MediaRecorder mMediaRecorder;
        public static int orientation;
        View view;
        string CameraType;
        Preview mPreview;
        ISurfaceHolder mHolder;
        /// <summary>
        /// Static, so one camera handle is shared by every CameraPreview instance. A reshoot
        /// creates a fresh fragment, and initRecorder opens a camera only when this is null, which
        /// is why shutdown must null it.
        /// </summary>
        static Android.Hardware.Camera mCamera;
        /// <summary>
        /// Seconds left in the countdown. It starts at videoduration, goes down by one per timer
        /// tick, and is read on both the timer thread and the UI thread.
        /// </summary>
        int _countSeconds;
        /// <summary>
        /// Index of the camera that initRecorder opens. It ends up as the last front-facing index
        /// found, and stays 0 when no front camera exists.
        /// </summary>
        int defaultCameraId;
        Button btn_Reshoot;
        Button btn_continue;
        Button btn_Replay;
        TextView tv_heading;
        TextView tv_caption1;
        TextView tv_validation;
        TextView tv_count;
        TextView tv_lable1;
        TextView tv_lable2;
        TextView tv_value1;
        TextView tv_value2;
        LinearLayout ll_Table;
        /// <summary>
        /// Guards SurfaceCreated so the recorder is built once per visible period. initRecorder
        /// sets it and OnPause clears it.
        /// </summary>
        bool mInitSuccesful;
        SurfaceView mSurfaceView;
        ProgressBar prob;
        int numberOfCameras;
        MediaPlayer mMediaPlayer;
        RelativeLayout rl;
        int orientaion;
        LinearLayout llbtn;
        LinearLayout ll_img;
        ImageView btnReplay;
        ImageView btnPause;
        ImageView btnHome;
        TextView tv_proceed_with_text;
        System.Timers.Timer _timer;
        /// <summary>
        /// Full path of the recorded MP4, set in initRecorder. The stop paths, continue and replay
        /// all read the file from here, so none of them can work before the recorder has been
        /// prepared.
        /// </summary>
        string internalStoragePathnew = string.Empty;
        /// <summary>
        /// Countdown length in seconds, 150 or 90. It also sets the recorder's maximum duration and
        /// is the denominator of the progress bar.
        /// </summary>
        int videoduration = 0;
        /// <summary>
        /// True once the countdown has passed its threshold while recording is still running. It is
        /// false again after the countdown reaches zero or after continue accepts the video, and it
        /// decides which branch btn_continue_Click takes.
        /// </summary>
        bool videobreakflag;
        /// <summary>
        /// The body only forwards to the base class; any exception goes to the shared error log.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
            }
            catch (System.Exception ex)
            {
                try
                {
                    // Appends the message, inner exception and stack trace to Insta_Err_Log.txt in
                    // the Downloads folder of external storage. If that write fails as well, the
                    // nested catch shows a long toast instead, and every handler in this class
                    // follows this two-step pattern.
                    System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "CameraPreview/OnCreate/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    global::Android.Widget.Toast.MakeText(Android.App.Application.Context, "OnCreate - " + ex.Message, ToastLength.Long).Show();
                }
            }
        }
        /// <summary>
        /// Wires the views and builds the script text. Any failure after the first block is logged
        /// and the view is still returned, possibly with the text and button captions unset.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // Gives the shared menu back on entry. The reshoot and replay paths disable it, and
            // this runs again for each new instance.
            CommonVariables.showmenu.Enabled = true;
            view = inflater.Inflate(Resource.Layout.Fragment_camera_preview, container, false);
            btn_continue = view.FindViewById<Button>(Resource.Id.btn_Continue_Camera);
            tv_proceed_with_text = view.FindViewById<TextView>(Resource.Id.tv_proceed_with_text_camera);
            tv_validation = view.FindViewById<TextView>(Resource.Id.tv_verifiedDetails);
            btn_Reshoot = view.FindViewById<Button>(Resource.Id.btn_Reshoot);
            // The typeface is loaded from an asset and applied to the script, the prompt and the
            // countdown label.
            Typeface font = Typeface.CreateFromAsset(global::Android.App.Application.Context.Assets, "pfhandbookprolight.otf");
            // The footer belongs to the Activity's layout, not to this fragment's view, so its
            // buttons are shared with other screens. Here Home, Pause and Replay are hidden until
            // replay becomes possible.
            View footerView = Activity.FindViewById(Resource.Id.ll_footer);
            btnReplay = footerView.FindViewById<ImageView>(Resource.Id.btn_Replay_footer);
            btnHome = footerView.FindViewById<ImageView>(Resource.Id.btn_Home_footer);
            btnHome.Visibility = ViewStates.Invisible;
            btnPause = footerView.FindViewById<ImageView>(Resource.Id.btn_Pause_footer);
            mSurfaceView = (SurfaceView)view.FindViewById(Resource.Id.surface_camera);
            prob = (ProgressBar)view.FindViewById(Resource.Id.progressbar);
            tv_count = (TextView)view.FindViewById(Resource.Id.tv_samp);

            // Asks the surface to be laid out again before its holder is used.
            mSurfaceView.RequestLayout();
            btnPause.Visibility = ViewStates.Invisible;
            btnReplay.Visibility = ViewStates.Invisible;
            btnReplay.Click += btn_Replay_Click;
            btn_continue.Click += btn_continue_Click;
            btn_Reshoot.Click += btn_Reshoot_Click;
            CommonVariables.txt_header_title.Text = "Capture Video";
            tv_validation.Typeface = font;
            tv_proceed_with_text.Typeface = font;
            tv_count.Typeface = font;
            CommonFunctions.Prop1PCVCLogDetail(Activity);//Prop 1 Log Entry
            mSurfaceView.Click += mSurfaceView_Click;
            // Registering this fragment on the holder is what triggers SurfaceCreated, and through
            // it initRecorder, once the surface is ready.
            mHolder = mSurfaceView.Holder;
            mHolder.AddCallback(this);
            mHolder.SetType(SurfaceType.PushBuffers);
            // Both buttons stay disabled until the countdown reaches its threshold or zero, so a
            // video can't be confirmed or discarded before recording has run a while.
            btn_continue.Enabled = false;
            btn_Reshoot.Enabled = false;
            try
            {
                // The agent code picks the recording length: 150 seconds for 002651 and 90 for
                // every other code. The label shows the starting count before the first tick.
                if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
                {
                    videoduration = 150;
                    tv_count.Text = "150";
                }
                else
                {
                    videoduration = 90;
                    tv_count.Text = "90";
                }

                // Builds the verification script. A caption template is chosen from
                // CaptionMasterResultInfo by agent code and plan type, then each <placeholder> is
                // replaced with the matching proposal value wrapped in <b> tags. A placeholder
                // that is not in the chosen template is simply left unchanged by Replace.
                string validationfornonTORRELIA = string.Empty;
                // Combo plans read from PraposalDetailResultInfoComboPlan and take applicant
                // fields from appldetails[0]. An empty appldetails list throws here and ends in
                // the catch below.
                if (CommonVariables.ISCombo)
                {
                    if (CommonVariables.PraposalDetailResultInfoComboPlan.agentcode == "002651")
                    {
                        // Joins two caption templates with a line break before the placeholders
                        // are filled in.
                        validationfornonTORRELIA = CommonVariables.CaptionMasterResultInfo.VerifiedDetailshdfc + "\r\n<br/>" + CommonVariables.CaptionMasterResultInfo.CommonForAllVerifiedDetails;
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Customer name>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].policyowner + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Product name>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.comboname + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<policy term>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].policyterm + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<premium amount>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].premiumamt + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<premium payment term>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].premiumpayterm + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<payment mode>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].frequency + "</b>");
                        // Html.FromHtml parses the tags, and ToString keeps only the plain text,
                        // so the label shows the values without bold styling.
                        tv_validation.Text = Html.FromHtml(validationfornonTORRELIA).ToString();
                    }
                    else if (CommonVariables.praposalDetailResultInfo.AgentCode == "001226")
                    {
                        validationfornonTORRELIA = CommonVariables.CaptionMasterResultInfo.VerifiedDetailsDraraTia;
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Customer name>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].policyowner + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Product name>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.comboname + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<policy term>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].policyterm + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<premium amount>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].premiumamt + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<premium payment term>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].premiumpayterm + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<payment mode>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].frequency + "</b>");
                        tv_validation.Text = Html.FromHtml(validationfornonTORRELIA).ToString();
                    }
                    else
                    {
                        // The general template uses a different placeholder set (<PlanName>,
                        // <ProposerName>, <MobileNumber>) from the agent-specific ones above.
                        validationfornonTORRELIA = CommonVariables.CaptionMasterResultInfo.VerifiedDetails;
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<PlanName>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.comboname + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<ProposerName>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.proposername + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<PlanName>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.comboname + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<MobileNumber>", "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.mobileno + "</b>");
                        tv_validation.Text = Html.FromHtml(validationfornonTORRELIA).ToString();
                    }
                }
                else
                {
                    // Single plans read from praposalDetailResultInfo. For agent 002651 the
                    // template also depends on the plan type.
                    if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
                    {
                        // Plan types are compared as exact lowercase strings, so any change in
                        // spacing or punctuation falls through to the default template. A null
                        // PlanType throws and ends in the catch.
                        if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan")
                        {
                            validationfornonTORRELIA = CommonVariables.CaptionMasterResultInfo.VerifiedDetailsTorreliaParNew;
                        }
                        else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" ||
CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan" ||
CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" ||
    CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating life individual pure risk premium plan")
                        {
                            validationfornonTORRELIA = CommonVariables.CaptionMasterResultInfo.VerifiedDetailsTorreliaNonParNew;
                        }
                        else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                        {
                            validationfornonTORRELIA = CommonVariables.CaptionMasterResultInfo.VerifiedDetailsTorreliaUlipNew;
                        }
                        else
                        {
                            // The default for an unmatched plan type is the same two-part caption
                            // used for combo plans with this agent code.
                            validationfornonTORRELIA = CommonVariables.CaptionMasterResultInfo.VerifiedDetailshdfc + "\r\n<br/>" + CommonVariables.CaptionMasterResultInfo.CommonForAllVerifiedDetails;
                        }
                        // These replacements run on whichever template the plan-type checks above
                        // selected.
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Customer name>", "<b>" + CommonVariables.praposalDetailResultInfo.OwnerName + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Product name>", "<b>" + CommonVariables.praposalDetailResultInfo.PlanName + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Insured Name>", "<b>" + CommonVariables.praposalDetailResultInfo.InsuredName + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<policy term>", "<b>" + CommonVariables.praposalDetailResultInfo.PolicyTerm + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<premium amount>", "<b>" + CommonVariables.praposalDetailResultInfo.PremiumAmt + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<premium payment term>", "<b>" + CommonVariables.praposalDetailResultInfo.PremiumPayTerm + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<payment mode>", "<b>" + CommonVariables.praposalDetailResultInfo.Frequency + "</b>");
                        // The alternate number is shown only when both numbers are non-blank and
                        // differ after trimming and lowercasing. For example, Mobileno " 98 " with
                        // alternatenumber "98" counts as the same number, so Mobileno is used.
                        if (!string.IsNullOrWhiteSpace(CommonVariables.praposalDetailResultInfo.Mobileno) && !string.IsNullOrWhiteSpace(CommonVariables.praposalDetailResultInfo.alternatenumber) && !CommonVariables.praposalDetailResultInfo.Mobileno.Trim().ToLower().Equals(CommonVariables.praposalDetailResultInfo.alternatenumber.Trim().ToLower()))
                        {
                            validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Insured Mobile No>", "<b>" + CommonVariables.praposalDetailResultInfo.alternatenumber + "</b>");
                        }
                        else
                        {
                            validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Insured Mobile No>", "<b>" + CommonVariables.praposalDetailResultInfo.Mobileno + "</b>");
                        }
                        // A trailing <br/> is appended before parsing, which adds a newline at the
                        // end of the displayed text.
                        tv_validation.Text = Html.FromHtml(validationfornonTORRELIA + "<br/>").ToString();
                    }
                    else if (CommonVariables.praposalDetailResultInfo.AgentCode == "001226")
                    {

                        validationfornonTORRELIA = CommonVariables.CaptionMasterResultInfo.VerifiedDetailsDraraTia;
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Customer name>", "<b>" + CommonVariables.praposalDetailResultInfo.OwnerName + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Product name>", "<b>" + CommonVariables.praposalDetailResultInfo.PlanName + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Insured Name>", "<b>" + CommonVariables.praposalDetailResultInfo.InsuredName + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<policy term>", "<b>" + CommonVariables.praposalDetailResultInfo.PolicyTerm + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<premium amount>", "<b>" + CommonVariables.praposalDetailResultInfo.PremiumAmt + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<premium payment term>", "<b>" + CommonVariables.praposalDetailResultInfo.PremiumPayTerm + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<payment mode>", "<b>" + CommonVariables.praposalDetailResultInfo.Frequency + "</b>");
                        tv_validation.Text = Html.FromHtml(validationfornonTORRELIA + "<br/>").ToString();
                    }
                    else if (CommonVariables.praposalDetailResultInfo.AgentCode == "001222")
                    {
                        // This template has its own placeholders, such as <prop occupation>, and
                        // fills only four of them.
                        validationfornonTORRELIA = CommonVariables.CaptionMasterResultInfo.VerifiedDetailsAllaTro;
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Customer name>", "<b>" + CommonVariables.praposalDetailResultInfo.OwnerName + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<prop occupation>", "<b>" + CommonVariables.praposalDetailResultInfo.occupation + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<premium amount>", "<b>" + CommonVariables.praposalDetailResultInfo.PremiumAmt + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<premium payment term>", "<b>" + CommonVariables.praposalDetailResultInfo.PremiumPayTerm + "</b>");
                        tv_validation.Text = Html.FromHtml(validationfornonTORRELIA + "<br/>").ToString();
                    }
                    else
                    {
                        // For every other agent code, term plans and unmatched plan types both
                        // fall back to the general VerifiedDetails template.
                        if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional participating life insurance plan")
                        {
                            validationfornonTORRELIA = CommonVariables.CaptionMasterResultInfo.VerifiedDetailsNonTorreliaParNew;
                        }
                        else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional non participating health insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating life insurance plan" ||
CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked non-participating endowment plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating individual life insurance savings plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "non- linked, non - par pension plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non-linked, non-participating, general annuity plan")
                        {
                            validationfornonTORRELIA = CommonVariables.CaptionMasterResultInfo.VerifiedDetailsNonTorreliaNonParNew;
                        }
                        else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a traditional term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non linked non participating term insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a non participating pure term plan")
                        {
                            validationfornonTORRELIA = CommonVariables.CaptionMasterResultInfo.VerifiedDetails;
                        }
                        else if (CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked life insurance plan" || CommonVariables.praposalDetailResultInfo.PlanType.ToLower() == "a unit linked lip")
                        {
                            validationfornonTORRELIA = CommonVariables.CaptionMasterResultInfo.VerifiedDetailsNonTorreliaUlipNew;
                        }
                        else
                        {
                            validationfornonTORRELIA = CommonVariables.CaptionMasterResultInfo.VerifiedDetails;
                        }
                        // All placeholder kinds used by the various templates are replaced here,
                        // because the template chosen above may be any of them.
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Customer name>", "<b>" + CommonVariables.praposalDetailResultInfo.OwnerName + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Product name>", "<b>" + CommonVariables.praposalDetailResultInfo.PlanName + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Insured Name>", "<b>" + CommonVariables.praposalDetailResultInfo.InsuredName + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<policy term>", "<b>" + CommonVariables.praposalDetailResultInfo.PolicyTerm + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<premium amount>", "<b>" + CommonVariables.praposalDetailResultInfo.PremiumAmt + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<premium payment term>", "<b>" + CommonVariables.praposalDetailResultInfo.PremiumPayTerm + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<payment mode>", "<b>" + CommonVariables.praposalDetailResultInfo.Frequency + "</b>");
                        // Unlike the 002651 branch, this one uses alternatenumber without
                        // comparing it to Mobileno.
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<Insured Mobile No>", "<b>" + CommonVariables.praposalDetailResultInfo.alternatenumber + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<ProposerName>", "<b>" + CommonVariables.praposalDetailResultInfo.ProposerName + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<PlanName>", "<b>" + CommonVariables.praposalDetailResultInfo.PlanName + "</b>");
                        validationfornonTORRELIA = validationfornonTORRELIA.Replace("<MobileNumber>", "<b>" + CommonVariables.praposalDetailResultInfo.Mobileno + "</b>");
                        tv_validation.Text = Html.FromHtml(validationfornonTORRELIA).ToString();
                    }
                }
                // Stores the plain text exactly as displayed, so other screens can read the script
                // that was shown.
                CommonVariables.writscriptvid = tv_validation.Text.ToString();
                // Button captions come from the caption master, upper-cased and passed through the
                // HTML parser to drop any markup.
                btn_continue.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnyes.ToUpper()).ToString();
                btn_Reshoot.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnNo.ToUpper()).ToString();
                tv_validation.Typeface = font;
            }
            catch (System.Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "CameraPreview/OnCreate/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    global::Android.Widget.Toast.MakeText(Android.App.Application.Context, "OnCreateView - " + ex.Message, ToastLength.Long).Show();
                }
            }
            return view;
        }
        /// <summary>
        /// Takes a still photo. Passing this fragment as the last argument makes the JPEG data
        /// arrive in OnPictureTaken.
        /// </summary>
        void preview_Click(object sender, EventArgs e)
        {
            mCamera.TakePicture(null, null, null, this);
        }
        /// <summary>
        /// Starts over by replacing this fragment with a fresh CameraPreview. The new instance
        /// rebuilds its views, countdown and recorder from scratch.
        /// </summary>
        private void btn_Reshoot_Click(object sender, EventArgs e)
        {
            CommonVariables.showmenu.Enabled = false;
            // Remove followed by Replace in one transaction detaches this instance before the new
            // one takes the container.
            FragmentManager.BeginTransaction().Remove(this).Replace(Resource.Id.relativeLayoutcontainer, new CameraPreview(), "CameraPreview").Commit();
        }
        /// <summary>
        /// Has two branches. When the countdown is still running, the recording is stopped and
        /// checked for a face first. After the countdown has finished, that check has already
        /// passed, so only the length rule and the Next/Replay dialog remain.
        /// </summary>
        private void btn_continue_Click(object sender, EventArgs e)
        {
            try
            {
                // True means the user pressed continue after the threshold but before zero, so
                // recording is still in progress.
                if (videobreakflag == true)
                {
                    ProgressDialog progress_dialog = null;
                    // Called from the click handler on the UI thread, so RunOnUiThread runs this
                    // at once and progress_dialog is set before the worker thread starts.
                    Activity.RunOnUiThread(() =>
                    {
                        progress_dialog = ProgressDialog.Show(Activity, "", "Please wait it may take few minutes ...", true);
                    });
                    // Frame extraction and face detection are slow, so they run on a plain thread.
                    // Every view change goes back through RunOnUiThread.
                    new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                    {

                        // The timer is stopped first so no later tick can reach zero and start a
                        // second stop-and-scan pass.
                        _timer.Stop();
                        try
                        {
                            Activity.RunOnUiThread(() =>
                            {
                                btn_continue.Enabled = true;
                                btn_Reshoot.Enabled = true;
                                CommonVariables.showmenu.Enabled = true;
                                btnReplay.Visibility = ViewStates.Visible;
                            });
                            // Frees the recorder and camera before the file is opened for reading
                            // below.
                            shutdown();
                        }
                        catch (System.Exception ex)
                        {
                            try
                            {
                                System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "CameraPreview/btn_continue_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                            }
                            catch
                            {
                                global::Android.Widget.Toast.MakeText(Android.App.Application.Context, "btn_continue_Click - " + ex.Message, ToastLength.Long).Show();
                            }
                        }

                        Java.IO.File file = new Java.IO.File(internalStoragePathnew);
                        global::Android.Net.Uri fileUri = global::Android.Net.Uri.FromFile(file);

                        // The retriever stays open here because the UI callback reads the duration
                        // from it again.
                        var retriever = new Android.Media.MediaMetadataRetriever();
                        retriever.SetDataSource(file.AbsolutePath);

                        MediaPlayer mediaplayer;
                        // The player is created only to read the clip length in milliseconds and
                        // is released straight away.
                        mediaplayer = MediaPlayer.Create(Activity, fileUri);
                        List<Bitmap> frames = new List<Bitmap>();
                        int timemilisec = mediaplayer.Duration;
                        mediaplayer.Release();

                        Bitmap bitmapsclae = null;
                        // Samples one frame per second, in microseconds, starting at 1 s and
                        // stopping before the clip end. For example, a 3500 ms clip gives
                        // 3,500,000 µs, so frames are taken at 1, 2 and 3 s. A clip shorter than
                        // one second yields no frames, and therefore no face.
                        for (int i = 1000000; i < timemilisec * 1000; i += 1000000)
                        {
                            // ClosestSync returns the nearest key frame, so neighbouring samples
                            // can be the same image; a null result is skipped below.
                            bitmapsclae = retriever.GetFrameAtTime(i, Android.Media.Option.ClosestSync);
                            frames.Add(bitmapsclae);
                        }


                        byte[] byteArray = null;
                        bool Isfacefound = false;
                        foreach (var bitmaptmp in frames)
                        {
                            if (bitmaptmp != null)
                            {
                                // The matrix is created but not applied to the frame.
                                Matrix mtx = new Matrix();

                                using (MemoryStream stream = new MemoryStream())
                                {
                                    // The JPEG round trip at quality 55 is how the frame is
                                    // re-decoded as an RGB_565 bitmap, the only pixel format
                                    // Android's FaceDetector accepts.
                                    bitmaptmp.Compress(Bitmap.CompressFormat.Jpeg, 55, stream);
                                    byteArray = stream.ToArray();
                                }
                                BitmapFactory.Options options = new BitmapFactory.Options();
                                options.InPreferredConfig = Bitmap.Config.Rgb565;
                                options.InScaled = true;
                                options.InDither = true;
                                Bitmap Myresultant = BitmapFactory.DecodeByteArray(byteArray, 0, byteArray.Length, options);
                                // The detector is sized to this frame and set to find at most 5
                                // faces. The result array must have the same length.
                                Android.Media.FaceDetector detector = new Android.Media.FaceDetector(Myresultant.Width, Myresultant.Height, 5);
                                Android.Media.FaceDetector.Face[] faces = new Android.Media.FaceDetector.Face[5];
                                var faceinframe = detector.FindFaces(Myresultant, faces);
                                // The scan stops at the first frame with any face, so a clip
                                // passes as soon as one sampled second shows a face.
                                if (faceinframe > 0)
                                {
                                    Isfacefound = true;
                                    break;
                                }
                            }
                        }
                        // Posted after the show call in the queue, so the dialog exists by the
                        // time it is dismissed here.
                        Activity.RunOnUiThread(() =>
                        {
                            frames = null;
                            byteArray = null;
                            progress_dialog.Dismiss();
                            if (Isfacefound == true)
                            {
                                // Duration is read again from the file metadata before the retriever
                                // is released; the 30000 ms minimum applies here.
                                string timeInString = retriever.ExtractMetadata(Android.Media.MetadataKey.Duration);
                                long timeInMillisec = long.Parse(timeInString);
                                retriever.Release();
                                if (timeInMillisec >= 30000)
                                {
                                    // Clearing the flag means a later continue tap goes straight
                                    // to the dialog branch instead of trying to stop the recorder
                                    // again.
                                    videobreakflag = false;
                                    AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                                    AlertDialog alertDialog = alert.Create();
                                    alertDialog.SetTitle("Capture Video");
                                    // The dialog can't be cancelled, so the user must choose Next
                                    // or Replay.
                                    alertDialog.SetMessage("Procced further with the below provided option");
                                    alertDialog.SetButton("Next", (s, ev) =>
                                    {
                                        //convert file into byte[]
                                        byte[] byt = convert(fileUri.Path);
                                        // The whole file is read into memory and Base64-encoded.
                                        // The next screen finds the video and its length in these
                                        // two shared fields.
                                        CommonVariables.UploadResult.propimge2 = System.Convert.ToBase64String(byt);
                                        CommonVariables.UploadResult.videoMillisec = timeInMillisec;
                                        var transaction = FragmentManager.BeginTransaction();
                                        transaction.Remove(this);
                                        transaction.Replace(Resource.Id.relativeLayoutcontainer, new TM_Thankyou(), "ThankYouFragment").Commit();
                                    });
                                    // Replay plays the clip back on the preview surface; the
                                    // dialog is closed, and continue is re-enabled when playback
                                    // completes.
                                    alertDialog.SetButton2("Replay", (s, ev) =>
                                    {
                                        btn_Replay_Click(null, null);
                                        alertDialog.Dismiss();
                                    });
                                    alertDialog.SetCancelable(false);
                                    alertDialog.Show();
                                }
                                else
                                {
                                    // A clip that has a face but is under the minimum length is
                                    // thrown away by swapping in a fresh CameraPreview.
                                    CommonFunctions.ShowAlert(Activity, "Video capture", "Please recaptured the video.");
                                    CommonVariables.showmenu.Enabled = false;
                                    FragmentManager.BeginTransaction().Remove(this).Replace(Resource.Id.relativeLayoutcontainer, new CameraPreview(), "CameraPreview").Commit();

                                    return;
                                }
                            }
                            else
                            {
                                // With no face in any sampled frame, the retriever is released,
                                // the user is told, and the screen is rebuilt through
                                // btn_Reshoot_Click.
                                retriever.Release();
                                CommonFunctions.ShowAlert(Activity, "Face Detection", "Face not detected in video please reshoot again");
                                btn_Reshoot_Click(null, null);
                                btn_continue.Enabled = true;
                                return;
                            }
                        });
                    })).Start();
                }
                else
                {
                    // Reached after the countdown has ended and the timer's face check has already
                    // passed, so only the length check is left.
                    AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                    AlertDialog alertDialog = alert.Create();
                    alertDialog.SetTitle("Capture Video");
                    alertDialog.SetMessage("Procced further with the below provided option");
                    alertDialog.SetButton("Next", (s, ev) =>
                    {
                        //convert file into byte[]
                        Java.IO.File file = new Java.IO.File(internalStoragePathnew);
                        global::Android.Net.Uri fileUri = global::Android.Net.Uri.FromFile(file);
                        // The file is read before the duration check, so even a clip that is too
                        // short is fully loaded here.
                        byte[] byt = convert(fileUri.Path);
                        var retriever = new Android.Media.MediaMetadataRetriever();
                        retriever.SetDataSource(file.AbsolutePath);
                        string timeInString = retriever.ExtractMetadata(Android.Media.MetadataKey.Duration);
                        long timeInMillisec = long.Parse(timeInString);
                        retriever.Release();
                        // Same 30-second minimum as in the face-checked branch. The countdown
                        // thresholds sit just above it: 150−105 = 45 s and 90−59 = 31 s recorded.
                        if (timeInMillisec >= 30000)
                        {
                            CommonVariables.UploadResult.propimge2 = System.Convert.ToBase64String(byt);
                            CommonVariables.UploadResult.videoMillisec = timeInMillisec;
                            var transaction = FragmentManager.BeginTransaction();
                            transaction.Remove(this);
                            transaction.Replace(Resource.Id.relativeLayoutcontainer, new TM_Thankyou(), "ThankYouFragment").Commit();
                        }
                        else
                        {
                            CommonFunctions.ShowAlert(Activity, "Video capture", "Please recaptured the video.");
                            CommonVariables.showmenu.Enabled = false;
                            FragmentManager.BeginTransaction().Remove(this).Replace(Resource.Id.relativeLayoutcontainer, new CameraPreview(), "CameraPreview").Commit();
                        }
                    });
                    alertDialog.SetButton2("Replay", (s, ev) =>
                    {
                        btn_Replay_Click(null, null);
                        alertDialog.Dismiss();
                    });
                    alertDialog.SetCancelable(false);
                    alertDialog.Show();
                }
            }
            catch (System.Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "CameraPreview/btn_continue_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    global::Android.Widget.Toast.MakeText(Android.App.Application.Context, "btn_continue_Click - " + ex.Message, ToastLength.Long).Show();
                }
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread about once per second. The countdown is decremented here,
        /// and every view change is posted to the UI thread.
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _countSeconds--;
            Activity.RunOnUiThread(() =>
            {
                // Remaining time as a percentage with integer division. For example, 45 of 90
                // gives 4500/90 = 50, and 89 of 90 gives 8900/90 = 98.
                prob.Progress = ((_countSeconds * 100) / videoduration);
                tv_count.Text = _countSeconds.ToString();
                // The threshold counts remaining seconds and depends on the same agent code that
                // set videoduration.
                if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
                {
                    //if videoduration reaches to 1min45 seconds then continue button will be enabled
                    if (_countSeconds == 105)
                    {
                        btn_continue.Enabled = true;
                        btn_Reshoot.Enabled = true;
                        videobreakflag = true;
                    }
                }
                else
                //if videoduration reaches to 59 seconds then continue button will be enabled
                if (_countSeconds == 59)
                    {
                        btn_continue.Enabled = true;
                        btn_Reshoot.Enabled = true;
                        videobreakflag = true;
                    }
            });
            // Checked on the timer thread after the UI update has been posted. Reaching zero runs
            // the same stop-and-scan work as an early continue, and then leaves confirmation to
            // the user.
            if (_countSeconds == 0)
            {
                // Cleared so the next continue tap uses the dialog-only branch, because this path
                // does the face check itself.
                videobreakflag = false;
                ProgressDialog progress_dialog = null;
                // Posted from the timer thread, so the show call is queued before the worker
                // thread below can post its dismiss.
                Activity.RunOnUiThread(() =>
                {
                    progress_dialog = ProgressDialog.Show(Activity, "", "Please wait it may take few minutes ...", true);
                });
                new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                {
                    // Stops further ticks, which would otherwise push the count below zero.
                    _timer.Stop();
                    try
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            btn_continue.Enabled = true;
                            btn_Reshoot.Enabled = true;
                            CommonVariables.showmenu.Enabled = true;
                            btnReplay.Visibility = ViewStates.Visible;
                        });
                        // The recorder and camera are freed before the file is read. Reaching zero
                        // also matches SetMaxDuration, so the recorder has hit its limit at about
                        // the same time.
                        shutdown();
                    }
                    catch (System.Exception ex)
                    {
                        try
                        {
                            System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "CameraPreview/timer_Elapsed /Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                        }
                        catch
                        {
                            global::Android.Widget.Toast.MakeText(Android.App.Application.Context, "timer_Elapsed - " + ex.Message, ToastLength.Long).Show();
                        }
                    }
                    Java.IO.File file = new Java.IO.File(internalStoragePathnew);
                    global::Android.Net.Uri fileUri = global::Android.Net.Uri.FromFile(file);

                    var retriever = new Android.Media.MediaMetadataRetriever();
                    retriever.SetDataSource(file.AbsolutePath);

                    MediaPlayer mediaplayer;
                    mediaplayer = MediaPlayer.Create(Activity, fileUri);
                    List<Bitmap> frames = new List<Bitmap>();
                    int timemilisec = mediaplayer.Duration;
                    mediaplayer.Release();

                    Bitmap bitmapsclae = null;
                    // One frame per second, as in btn_continue_Click. The largest clip is 150,000
                    // ms, so the loop bound of 150,000,000 µs stays within int range.
                    for (int i = 1000000; i < timemilisec * 1000; i += 1000000)
                    {
                        bitmapsclae = retriever.GetFrameAtTime(i, Android.Media.Option.ClosestSync);
                        frames.Add(bitmapsclae);
                    }
                    // Released here because this path does not need the duration again.
                    retriever.Release();

                    byte[] byteArray = null;
                    bool Isfacefound = false;
                    foreach (var bitmaptmp in frames)
                    {
                        if (bitmaptmp != null)
                        {
                            Matrix mtx = new Matrix();

                            using (MemoryStream stream = new MemoryStream())
                            {
                                // Re-encoded and decoded as RGB_565 because FaceDetector requires
                                // that format.
                                bitmaptmp.Compress(Bitmap.CompressFormat.Jpeg, 55, stream);
                                byteArray = stream.ToArray();
                            }
                            BitmapFactory.Options options = new BitmapFactory.Options();
                            options.InPreferredConfig = Bitmap.Config.Rgb565;
                            options.InScaled = true;
                            options.InDither = true;
                            Bitmap Myresultant = BitmapFactory.DecodeByteArray(byteArray, 0, byteArray.Length, options);
                            Android.Media.FaceDetector detector = new Android.Media.FaceDetector(Myresultant.Width, Myresultant.Height, 5);
                            Android.Media.FaceDetector.Face[] faces = new Android.Media.FaceDetector.Face[5];
                            var faceinframe = detector.FindFaces(Myresultant, faces);
                            if (faceinframe > 0)
                            {
                                Isfacefound = true;
                                break;
                            }
                        }
                    }
                    Activity.RunOnUiThread(() =>
                    {
                        frames = null;
                        byteArray = null;
                        progress_dialog.Dismiss();
                        // A face only unlocks continue. Pressing it then opens the Next/Replay
                        // dialog with the length check.
                        if (Isfacefound == true)
                        {
                            btn_continue.Enabled = true;
                            btn_continue.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            // No face found: the fragment is replaced through btn_Reshoot_Click
                            // for a new attempt.
                            CommonFunctions.ShowAlert(Activity, "Face Detection", "Face not detected in video please reshoot again");
                            btn_Reshoot_Click(null, null);
                            btn_continue.Enabled = true;
                            return;
                        }
                    });
                })).Start();
            }
        }
        /// <summary>
        /// Reads the whole file at path into a byte array in 1024-byte chunks, closing the stream
        /// afterwards.
        /// </summary>
        public byte[] convert(string path)
        {
            // The stream is closed in finally, even when a read throws. The while loop copies up
            // to 1024 bytes at a time until Read returns -1.
            FileInputStream fs = new FileInputStream(path);
            try
            {
                ByteArrayOutputStream bos = new ByteArrayOutputStream();
                var b1 = new byte[1024];
                int readNum;
                while ((readNum = fs.Read(b1)) != -1)
                {
                    bos.Write(b1, 0, readNum);
                }
                return bos.ToByteArray();
            }
            finally
            {
                fs.Close();
            }
        }
        /// <summary>
        /// Plays the recorded file on the preview surface. Continue, footer Replay and the menu
        /// stay disabled until playback ends.
        /// </summary>
        private void btn_Replay_Click(object sender, EventArgs e)
        {
            try
            {
                // The music stream is set to its maximum volume with no flags, so no volume panel
                // is shown.
                AudioManager manager = (AudioManager)Activity.GetSystemService(Context.AudioService);
                var maxVolume = manager.GetStreamMaxVolume(Android.Media.Stream.Music);
                manager.SetStreamVolume(Android.Media.Stream.Music, maxVolume, 0);
                CommonVariables.showmenu.Enabled = false;
                btn_continue.Enabled = false;
                btnReplay.Enabled = false;

                // The Uri is built from the same path the recorder wrote to, so replay always
                // shows the latest recording.
                global::Android.Net.Uri fileUri = Android.Net.Uri.FromFile(new Java.IO.File(internalStoragePathnew));//Getting file from internal storage
                if (fileUri != null)
                {
                    //Setting up Surfaceview to play video
                    mHolder = mSurfaceView.Holder;
                    mHolder.AddCallback(this);
                    mHolder.SetType(SurfaceType.PushBuffers);
                    // An earlier player is released before a new one is made, so each replay
                    // starts from the beginning.
                    if (mMediaPlayer != null)
                    {
                        mMediaPlayer.Release();
                        mMediaPlayer.Dispose();
                        mMediaPlayer = null;
                    }
                    // Passing the holder makes the player draw on the same SurfaceView the camera
                    // preview used.
                    mMediaPlayer = MediaPlayer.Create(Activity, fileUri, mHolder);//Creating mediaplayer
                    mMediaPlayer.Start();
                    // Each new player gets its own Completion handler, which re-enables the
                    // controls when the clip ends.
                    mMediaPlayer.Completion += mMediaPlayer_Completion;

                }
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Error("Psc Camera Video replay", ex.Message.ToString());
                try
                {
                    System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "CameraPreview/btn_Replay_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    global::Android.Widget.Toast.MakeText(Android.App.Application.Context, "btn_Replay_Click - " + ex.Message, ToastLength.Long).Show();
                }
            }
        }
        //Event for play then show all option
        private void mMediaPlayer_Completion(object sender, EventArgs e)
        {
            // Playback has finished, so continue, replay and the menu can be used again.
            CommonVariables.showmenu.Enabled = true;
            btn_continue.Enabled = true;
            btnReplay.Enabled = true;
        }

        /// <summary>
        /// Starts recording and the countdown. The surface is disabled first, so a second tap can't
        /// start the recorder again.
        /// </summary>
        private void mSurfaceView_Click(object sender, EventArgs e)
        {
            try
            {
                // The menu stays disabled while recording, so the user can't leave in the middle
                // of a take.
                CommonVariables.showmenu.Enabled = false;
                mSurfaceView.Enabled = false;
                mSurfaceView.SetBackgroundDrawable(null);
                mSurfaceView.Enabled = false;
                try
                {
                    // A failure to start recording is logged, the screen is given back for
                    // another tap and the countdown below does not start.
                    mMediaRecorder.Start();
                }
                catch (System.Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "CameraPreview/mSurfaceView_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                    }
                    catch
                    {
                        global::Android.Widget.Toast.MakeText(Android.App.Application.Context, "mSurfaceView_Click - " + ex.Message, ToastLength.Long).Show();
                    }
                    mSurfaceView.Enabled = true;
                    CommonVariables.showmenu.Enabled = true;
                    return;
                }
                // A new timer is made for each recording. Its Elapsed events come from the thread
                // pool, which is why _timer_Elapsed posts its UI work.
                _timer = new System.Timers.Timer();
                _timer.Interval = 1000; // 1 seconds
                _timer.Elapsed += new System.Timers.ElapsedEventHandler(_timer_Elapsed);
                // The count starts at the full duration, so the first tick shows 89 for a
                // 90-second take.
                _countSeconds = videoduration;
                _timer.Enabled = true;
            }
            catch (System.Exception ex)
            {
                mSurfaceView.Enabled = true;
                try
                {
                    System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "CameraPreview/mSurfaceView_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    global::Android.Widget.Toast.MakeText(Android.App.Application.Context, "mSurfaceView_Click - " + ex.Message, ToastLength.Long).Show();
                }
            }
        }

        /// <summary>
        /// Opens the camera and builds the recorder. Each part is skipped when its field is already
        /// set, so a repeat call after a partial failure only fills in what is missing.
        /// </summary>
        void initRecorder(Android.Views.Surface surface)
        {
            // Only when no camera is held. The static field may still hold another instance's
            // camera until shutdown nulls it.
            if (mCamera == null)
            {
                numberOfCameras = Android.Hardware.Camera.NumberOfCameras;
                Android.Hardware.Camera.CameraInfo cameraInfo = new Android.Hardware.Camera.CameraInfo();

                // Every camera index is checked, and defaultCameraId keeps the last front-facing
                // one.
                for (int i = 0; i < numberOfCameras; i++)
                {
                    Android.Hardware.Camera.GetCameraInfo(i, cameraInfo);
                    if (cameraInfo.Facing == Android.Hardware.CameraFacing.Front)
                    {

                        defaultCameraId = i;

                    }
                }

                mCamera = Android.Hardware.Camera.Open(defaultCameraId);
                // cameraInfo was last filled for the final index in the loop, so this is that
                // camera's sensor orientation.
                orientaion = cameraInfo.Orientation;
                setCameraDisplayOrientation(Activity, defaultCameraId, mCamera);
                // Unlocking hands the camera to MediaRecorder, which can't use a locked camera;
                // shutdown locks it back before release.
                mCamera.Unlock();
            }
            if (mMediaRecorder == null)
            {
                // MediaRecorder setters must follow its state order: sources, then output format,
                // then encoders and sizes, then output file and Prepare. Moving a call out of this
                // order makes it throw.
                mMediaRecorder = new MediaRecorder();
                mMediaRecorder.SetPreviewDisplay(mSurfaceView.Holder.Surface);
                mMediaRecorder.SetCamera(mCamera);
                mMediaRecorder.SetVideoSource(VideoSource.Camera);
                mMediaRecorder.SetAudioSource(AudioSource.Mic);
                mMediaRecorder.SetOutputFormat(OutputFormat.Mpeg4);
                mMediaRecorder.SetVideoEncoder(VideoEncoder.H264);
                mMediaRecorder.SetAudioEncoder(AudioEncoder.Aac);
                // Caps the recording at the countdown length in milliseconds, for example 90 ×
                // 1000 = 90,000 ms.
                mMediaRecorder.SetMaxDuration(videoduration * 1000);
                mMediaRecorder.SetAudioEncodingBitRate(64000);
                // A small 320×240 frame keeps the file, and the Base64 string made from it on
                // continue, small.
                mMediaRecorder.SetVideoSize(320, 240);

                // The hint only tags the file's rotation, 270 for the front camera and 90
                // otherwise; it does not change the stored frames.
                if (CommonFunctions.IsFrontcamera())
                {
                    mMediaRecorder.SetOrientationHint(270);
                }
                else
                {
                    mMediaRecorder.SetOrientationHint(90);
                }

                // A fixed name, so each take overwrites the previous one in the app's private
                // files folder.
                internalStoragePathnew = Activity.FilesDir + "/"+ "Video.mp4";
                mMediaRecorder.SetOutputFile(internalStoragePathnew);
                try
                {
                    // Only IllegalStateException is caught here. Other exceptions propagate to
                    // SurfaceCreated, which catches only Java IOException.
                    mMediaRecorder.Prepare();
                }
                catch (Java.Lang.IllegalStateException ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "CameraPreview/initRecorder/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);

                    }
                    catch
                    {
                        global::Android.Widget.Toast.MakeText(Android.App.Application.Context, "initRecorder - " + ex.Message, ToastLength.Long).Show();
                    }
                }
                // Set after the Prepare attempt whether or not it succeeded, so SurfaceCreated
                // will not rebuild the recorder until OnPause clears the flag.
                mInitSuccesful = true;
            }
        }
        /// <summary>
        /// Size and format changes need no action; the recorder keeps its setup.
        /// </summary>
        public void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height)
        {
        }
        /// <summary>
        /// Builds the recorder the first time the surface appears after creation or resume.
        /// </summary>
        public void SurfaceCreated(ISurfaceHolder holder)
        {
            try
            {
                if (!mInitSuccesful)
                {
                    initRecorder(mHolder.Surface);
                }
            }
            catch (Java.IO.IOException ex)
            {
                try
                {
                    System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "CameraPreview/SurfaceCreated/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    global::Android.Widget.Toast.MakeText(Android.App.Application.Context, "SurfaceCreated - " + ex.Message, ToastLength.Long).Show();
                }
            }
        }

        /// <summary>
        /// Releases recorder and camera in that order. Each failure is logged and does not stop the
        /// rest, and both fields are nulled afterwards, so calling it twice is harmless.
        /// </summary>
        void shutdown()
        {
            if (mMediaRecorder != null)
            {
                try
                {
                    // Reset returns the recorder to its idle state before Release frees it.
                    mMediaRecorder.Reset();   // clear recorder configuration
                    mMediaRecorder.Release(); // release the recorder object
                }
                catch (System.Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "CameraPreview/shutdown/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                    }
                    catch
                    {
                        global::Android.Widget.Toast.MakeText(Android.App.Application.Context, "shutdown - " + ex.Message, ToastLength.Long).Show();
                    }
                }
            }
            // Nulled outside the try so initRecorder builds a fresh recorder even when release
            // failed.
            mMediaRecorder = null;

            if (mCamera != null)
            {
                try
                {
                    // The preview is stopped before the camera is locked and released.
                    mCamera.StopPreview();
                    mCamera.Lock();           // take camera access back from MediaRecorder
                    mCamera.Release();
                }
                catch (System.Exception ex)
                {
                    try
                    {
                        System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "CameraPreview/shutdown/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                    }
                    catch
                    {
                        global::Android.Widget.Toast.MakeText(Android.App.Application.Context, "shutdown - " + ex.Message, ToastLength.Long).Show();
                    }
                }
            }
            // Clearing the static handle lets any CameraPreview instance open the camera again.
            mCamera = null;
        }

        public override void OnResume()
        {
            base.OnResume();
        }
        /// <summary>
        /// Leaving the screen frees the camera for other apps, and clearing the flag makes the next
        /// SurfaceCreated rebuild the recorder.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            mInitSuccesful = false;
            shutdown();
        }

        /// <summary>
        /// The surface is going away, so recorder and camera are freed. This can follow OnPause,
        /// which shutdown allows.
        /// </summary>
        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            shutdown();
        }

        /// <summary>
        /// Handles a still photo. It decodes the JPEG, scales and rotates it, stores a URL-encoded
        /// Base64 PNG in CommonVariables.bytearray and branches on how many faces it finds.
        /// </summary>
        public void OnPictureTaken(byte[] data, Android.Hardware.Camera camera)
        {
            try
            {
                // RGB_565 is decoded because FaceDetector accepts only that format, and scaling is
                // off so the bitmap keeps the JPEG's pixel size.
                BitmapFactory.Options options = new BitmapFactory.Options();
                options.InPreferredConfig = Bitmap.Config.Rgb565;
                options.InScaled = false;
                options.InDither = false;
                CommonVariables.bitmapPicture = BitmapFactory.DecodeByteArray(data, 0, data.Length, options);
                Matrix mtx = new Matrix();
                // 270 degrees for the front camera and 90 for the back, matching the recorder's
                // orientation hint.
                if (CommonFunctions.IsFrontcamera())
                {
                    mtx.PostRotate(270);
                }
                else
                {
                    mtx.PostRotate(90);
                }
                // Rotating Bitmap
                Bitmap scaledBMP = Bitmap.CreateScaledBitmap(CommonVariables.bitmapPicture, 100
                    , 100, true);
                // Scaled to 100×100 first, then rotated; rotating a square keeps it 100×100.
                CommonVariables.bitmapPicture = Bitmap.CreateBitmap(scaledBMP, 0, 0, scaledBMP.Width,
                    scaledBMP.Height, mtx, true);
                Bitmap bitmap = CommonVariables.bitmapPicture;
                var transaction = FragmentManager.BeginTransaction();
                if (bitmap != null)
                {

                    int bitmapwidth = bitmap.Width;
                    int bitmapheight = bitmap.Height;
                    // Max 5 faces, with a result array of the same length.
                    Android.Media.FaceDetector detector = new Android.Media.FaceDetector(bitmapwidth, bitmapheight, 5);
                    Android.Media.FaceDetector.Face[] faces = new Android.Media.FaceDetector.Face[5];
                    byte[] byteArray = null;
                    if (bitmap != null)
                    {
                        MemoryStream streamImg = new MemoryStream();
                        // PNG is lossless, so the quality argument 0 has no effect.
                        bitmap.Compress(Bitmap.CompressFormat.Png, 0, streamImg);
                        byteArray = streamImg.ToArray();
                    }
                    // URL-encoding escapes the '+', '/' and '=' characters that Base64 can
                    // contain.
                    CommonVariables.bytearray = Java.Net.URLEncoder.Encode(Convert.ToBase64String(byteArray), "utf-8");

                    int numoffaces = detector.FindFaces(bitmap, faces);
                    PointF midpoint = new PointF();
                    System.Console.WriteLine("Number of faces found: " + numoffaces);

                    if (numoffaces > 0)
                    {
                        // More than one face: the surface is re-enabled and the camera at the next
                        // index is opened, for example index 1 of 2 when the current value is 0.
                        if (numoffaces > 1)
                        {
                            mSurfaceView.Enabled = true;
                            CommonFunctions.ShowAlert(Activity, "More than a single face detected in the photo", "please take the photo again");
                            Android.Hardware.Camera tmpcamera = mCamera;
                            // The modulo wraps the index, so with 2 cameras, 1 + 1 becomes 0.
                            mCamera = Android.Hardware.Camera.Open((cameraCurrentlyLocked + 1) % numberOfCameras);
                            mCamera.SetDisplayOrientation(90);
                            cameraCurrentlyLocked = defaultCameraId;
                            mPreview.PreviewCamera = mCamera;
                        }
                        else
                        {
                            // Exactly one face: the photo is accepted and the buttons change to
                            // Retake and Continue.
                            BitmapDrawable ob = new BitmapDrawable(Bitmap.CreateScaledBitmap(CommonVariables.bitmapPicture, 400, 400, true));
                            Activity.RunOnUiThread(() =>
                            {
                                btn_Replay.Visibility = ViewStates.Visible;
                                btn_Reshoot.Visibility = ViewStates.Visible;
                                btn_Replay.SetBackgroundResource(Resource.Drawable.RoundButton);
                                btn_Reshoot.Text = "Retake";
                                btn_Replay.Text = "Continue";
                            });
                        }

                    }
                    else
                    {
                        // No face: the current camera is released, the next one is opened, and the
                        // screen is rebuilt through btn_Reshoot_Click.
                        CommonFunctions.ShowAlert(Activity, "Face not detected", "Retake photo by holding the camera in front of your face and under proper light conditions.");
                        if (mCamera != null)
                        {
                            mSurfaceView.Enabled = true;
                            mCamera.SetDisplayOrientation(90);
                            mPreview.PreviewCamera = null;
                            mCamera.Release();
                            mCamera = null;
                        }

                        mCamera = Android.Hardware.Camera.Open((cameraCurrentlyLocked + 1) % numberOfCameras);
                        mCamera.SetDisplayOrientation(90);
                        cameraCurrentlyLocked = defaultCameraId;
                        mPreview.PreviewCamera = mCamera;
                        btn_Reshoot_Click(null, null);
                    }
                }
            }
            catch (System.Exception ex)
            {
                mSurfaceView.Enabled = true;
                Android.Util.Log.Error("OnPictureTaken", ex.Message.ToString());
                try
                {
                    System.IO.File.AppendAllText(global::Android.OS.Environment.ExternalStorageDirectory + global::Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + global::Java.IO.File.Separator + "Insta_Err_Log.txt", "CameraPreview/OnPictureTaken/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch
                {
                    global::Android.Widget.Toast.MakeText(Android.App.Application.Context, "OnPictureTaken - " + ex.Message, ToastLength.Long).Show();
                }
            }
        }

        /// <summary>
        /// Turns the camera sensor orientation and the current display rotation into the display
        /// orientation for the preview.
        /// </summary>
        public void setCameraDisplayOrientation(Activity activity, int cameraId, Android.Hardware.Camera camera)
        {
            Android.Hardware.Camera.CameraInfo info = new
                       Android.Hardware.Camera.CameraInfo();
            Android.Hardware.Camera.GetCameraInfo(cameraId, info);
            // The display rotation is mapped to degrees; a value outside the four cases leaves 0.
            SurfaceOrientation rotation = activity.WindowManager.DefaultDisplay.
                       Rotation;
            int degrees = 0;
            switch (rotation)
            {
                case SurfaceOrientation.Rotation0: degrees = 0; break;
                case SurfaceOrientation.Rotation90: degrees = 90; break;
                case SurfaceOrientation.Rotation180: degrees = 180; break;
                case SurfaceOrientation.Rotation270: degrees = 270; break;
            }

            int result;
            if (info.Facing == Android.Hardware.CameraFacing.Front)
            {
                // Front camera example: sensor 270 and display rotation 0 give (270 + 0) % 360 =
                // 270, and the mirror step then gives (360 − 270) % 360 = 90.
                result = (info.Orientation + degrees) % 360;
                result = (360 - result) % 360; // compensate the mirror
            }
            else
            {
                // Back camera example: sensor 90 and display rotation 90 give (90 − 90 + 360) %
                // 360 = 0. The +360 keeps the result non-negative before the modulo.
                result = (info.Orientation - degrees + 360) % 360;
            }
            mCamera.SetDisplayOrientation(result);
        }
    }
}
