/*
 * Shows the agent-photo confirmation screen: it fills captions and agent details from shared
 * CommonVariables and runs a one-second countdown whose start comes from TM_Thankyou.Count. If the
 * countdown reaches zero, the timer thread records this screen as the upload disposition with
 * status "0", uploads, and swaps in TM_DisagreeScr. A tap with the checkbox ticked stops the
 * timer, disables the capture button and opens the camera preview dialog or, when a picture
 * already exists, ExitPCVC. The disabled button is how the tick path learns a capture already
 * began. BitmapHelpers decodes an image file downsampled toward a requested size and rotated
 * upright for one EXIF orientation.
 */
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.App;
using Android.Content;
using Android.Net;
using System;
using Android.Provider;
using System.Timers;
using Java.IO;
using Android.Media;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Hardware;
using Android.Views.InputMethods;
using Android.Runtime;
using Bralerio.AppServices.Info;
using Newtonsoft.Json;

namespace PCVCClientApp
{
    /// <summary>
    /// Fragment for the capture screen; its views are bound in OnCreateView, and both the tick
    /// handler and the click handler read them, so they rely on that inflation having run.
    /// </summary>
    public class Fa_AgentCapture : Android.App.Fragment
    {
        #region Camera Overlay variable

        /// <summary>
        /// Public static, so the values outlive this fragment and other code can read them; _dir is
        /// set by CreateDirectoryForPictures.
        /// </summary>
        public  static File _file;
        public  static File _dir;
        public  static Bitmap bitmap;

        //Declaration for Timer
        System.Timers.Timer _timer;
        /// <summary>
        /// Seconds left, decremented once per tick on the timer's thread.
        /// </summary>
        int _countSeconds;
        /// <summary>
        /// String form of the seconds left, rewritten on every tick and public static so other code
        /// can read the current value.
        /// </summary>
        public static string Count;
       View view;
        #endregion


        //Header
        TextView txtPCVCAgentName, txtAgentCod, txtTimeRemain;
        TextView CoundownLbl;
        TextView agentnameVal, agencodeVal, actimeVal;
        TextView txtcapture;
        /// <summary>
        /// Bound to the same view as btn_Agent_Capture; its Enabled flag is what OnTimedEvent
        /// checks after uploading.
        /// </summary>
        LinearLayout btnCapturePhoto;
        CheckBox txtPCVCConfirmMsg;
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
                    // Errors are appended to a log file under Download, which AppendAllText
                    // creates if absent; if that write itself throws, the inner catch shows the
                    // message as a toast instead.
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + File.Separator + "Download" + File.Separator + "Insta_Err_Log.txt", "Fa_AgentCapture/OnCreate/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch { Toast.MakeText(Android.App.Application.Context, "OnCreate - " + ex.Message, ToastLength.Long).Show(); }
            }
        }

        //Intialisation
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                view = inflater.Inflate(Resource.Layout.Fa_AgentCapture, container, false);
                // Hides the shared action bar while this screen is shown.
                CommonVariables.llactionbar.Visibility = ViewStates.Gone;

                LinearLayout btn_Agent_Capture = view.FindViewById<LinearLayout>(Resource.Id.btn_ACapture_Layout);

                txtPCVCAgentName = view.FindViewById<TextView>(Resource.Id.txtPCVCAgentName);
                txtAgentCod = view.FindViewById<TextView>(Resource.Id.txtAgentCod);
                txtPCVCConfirmMsg = view.FindViewById<CheckBox>(Resource.Id.txtPCVCConfirmMsg);
                txtTimeRemain = view.FindViewById<TextView>(Resource.Id.txtTimeRemain);
                txtcapture = view.FindViewById<TextView>(Resource.Id.txtcapture);
                agentnameVal = view.FindViewById<TextView>(Resource.Id.agentname);
                agencodeVal = view.FindViewById<TextView>(Resource.Id.examagentname);
                btnCapturePhoto = view.FindViewById<LinearLayout>(Resource.Id.btn_ACapture_Layout);
                CoundownLbl = view.FindViewById<TextView>(Resource.Id.coundownlbl);

                float dp = Activity.Resources.DisplayMetrics.Density;
                // Adds 10 dp of left padding converted to pixels with rounding; at density 2.0, 10
                // * 2.0 + 0.5 = 20.5, cast to 20 px.
                txtPCVCConfirmMsg.SetPadding(txtPCVCConfirmMsg.PaddingLeft + (int)(10 * dp + 0.5f), txtPCVCConfirmMsg.PaddingTop, txtPCVCConfirmMsg.PaddingRight, txtPCVCConfirmMsg.PaddingBottom);

                // One typeface from the app assets is shared by all eight text views below.
                Typeface textstyle = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "pfhandbookprolight.otf");
                txtPCVCAgentName.Typeface = textstyle;
                txtAgentCod.Typeface = textstyle;
                txtPCVCConfirmMsg.Typeface = textstyle;
                txtTimeRemain.Typeface = textstyle;
                txtcapture.Typeface = textstyle;
                agentnameVal.Typeface = textstyle;
                agencodeVal.Typeface = textstyle;
                CoundownLbl.Typeface = textstyle;


                // Do my setup
                btn_Agent_Capture.Click += btncapturephoto_Click;

                // ChangeCaption writes into the views found above, so it must run after them.
                ChangeCaption();

                //Declaring Timer
                _timer = new System.Timers.Timer();
                // The Elapsed handler is attached before the timer is enabled; if int.Parse throws
                // on a non-numeric count, Enabled is never set and the error goes to the log.
                _timer.Interval = 1000;
                _timer.Elapsed += OnTimedEvent;
                _countSeconds = int.Parse(TM_Thankyou.Count);//coundown sec
                _timer.Enabled = true;

            }
            catch (Exception ex) {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + File.Separator + "Download" + File.Separator + "Insta_Err_Log.txt", "Fa_AgentCapture/OnCreateView/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch { Toast.MakeText(Android.App.Application.Context, "OnCreateView - "+ex.Message, ToastLength.Long).Show(); }
            }

            return view;
        }

        /// <summary>
        /// The countdown ends with the screen, so no tick runs on a removed screen.
        /// </summary>
        public override void OnDestroy()
        {
            if (_timer != null) { _timer.Stop(); _timer.Dispose(); }
            base.OnDestroy();
        }

        private async void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            try
            {
                _countSeconds--;
                Count = _countSeconds.ToString();
                // Elapsed fires on a thread-pool thread, so the label is only changed through the
                // UI thread.
                this.Activity.RunOnUiThread(() =>//to modify ui thread
                {
                    CoundownLbl.Text = Count + " Sec";

                });

                // With a start count of "30", the thirtieth tick brings the counter to 0 and takes
                // this branch.
                if (_countSeconds == 0)
                {
                    CommonVariables.UploadResult.disposition = "Agent Capture Screen";
                    CommonVariables.UploadResult.dispstat ="0";

                    // The timer is stopped only after this awaited upload returns.
                    await CommonFunctions.CallUpload(Activity, CommonVariables.IsOffline);

                    //To stop timer
                    _timer.Stop();
                    // A capture tapped while the upload ran has already moved on (and disabled
                    // the button); the declined screen is then not shown over it.
                    if (!btnCapturePhoto.Enabled) return;
                    // Replaces whatever occupies content_frame with the declined screen, using a
                    // fade in and out.
                    FragmentManager.BeginTransaction()
                              .SetCustomAnimations(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out)
                              .Replace(Resource.Id.content_frame, new TM_DisagreeScr())
                              .Commit();

                }
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + File.Separator + "Download" + File.Separator + "Insta_Err_Log.txt", "Fa_AgentCapture/OnTimedEvent/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch { Toast.MakeText(Android.App.Application.Context, "OnTimedEvent - " + ex.Message, ToastLength.Long).Show(); }
            }
        }

        //Function for Clicking Photo
        private void btncapturephoto_Click(object sender, EventArgs e)
        {
            try
            {
                // When the GPS check fails, the method returns before touching the timer, so the
                // countdown keeps running.
                if(!CommonFunctions.Checkgps(this.Activity))
                {
                    return;
                }

                // The timer is stopped before the checkbox test, so even an unticked tap, which
                // only shows the alert, ends the countdown.
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer.Dispose();
                    _timer.Close();
                }

                if (txtPCVCConfirmMsg.Checked == true)
                {
                    // Disabled before navigating, which blocks repeat taps and tells OnTimedEvent
                    // not to show its screen.
                    btnCapturePhoto.Enabled = false;
                    if (CommonVariables.bitmapPicture == null)
                    {
                        // Tells the camera preview dialog which photo it is taking.
                        CommonVariables.photo = "Agent";
                        FragmentTransaction transaction = FragmentManager.BeginTransaction();
                        DialogCamaraPreview dialog = new DialogCamaraPreview();
                        dialog.Show(transaction, "Dialog");
                    }
                    else
                    {
                        var transaction = FragmentManager.BeginTransaction();
                        transaction.Replace(Resource.Id.content_frame, new ExitPCVC());
                        transaction.Commit();
                    }
                    // The usage log is sent for either branch, but only when the checkbox was
                    // ticked.
                    CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.Screen_AgentCapture_ClickOn, "");

                }
                else
                {
                    CommonFunctions.ShowAlert(this.Activity, "", "Please tick the checkbox for confirmation");
                }
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + File.Separator + "Download" + File.Separator + "Insta_Err_Log.txt", "Fa_AgentCapture/btncapturephoto_Click/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch { Toast.MakeText(Android.App.Application.Context, "btncapturephoto_Click - " + ex.Message, ToastLength.Long).Show(); }
            }
        }

        //Function for Creating Directory
        private void CreateDirectoryForPictures()
        {
            try
            {
                // Points at a PCVC folder inside the public Pictures directory; Mkdirs also
                // creates any missing parent folders.
                _dir = new File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), "PCVC");
                if (!_dir.Exists())
                {
                    _dir.Mkdirs();
                }
            }
            catch (Exception ex) {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + File.Separator + "Download" + File.Separator + "Insta_Err_Log.txt", "Fa_AgentCapture/CreateDirectoryForPictures/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch { Toast.MakeText(Android.App.Application.Context, "CreateDirectoryForPictures - " + ex.Message, ToastLength.Long).Show(); }
            }
        }

        //Function for Assigning Values
        public void ChangeCaption()
        {
            try {
                // Clears the shared header title while this screen is shown.
                CommonVariables.txt_header_title.Text = "";
                // Html.FromHtml turns each caption's markup into plain text before it is shown.
                txtPCVCAgentName.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PCVCAgentName).ToString();
                txtAgentCod.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.AgentCode).ToString();
                txtPCVCConfirmMsg.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PCVCConfirmMsg).ToString();
                txtTimeRemain.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.TimeRemain).ToString();
                txtcapture.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.CapturePhoto).ToString();
                // Agent name and code are shown as stored, without HTML parsing.
                agentnameVal.Text = CommonVariables.userManagementResultInfo.UserName;
                agencodeVal.Text = CommonVariables.userManagementResultInfo.UserCode;
            }
            catch (Exception ex) {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + File.Separator + "Download" + File.Separator + "Insta_Err_Log.txt", "Fa_AgentCapture/ChangeCaption/Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch { Toast.MakeText(Android.App.Application.Context, "ChangeCaption - " + ex.Message, ToastLength.Long).Show(); }
            }
        }


    }
    /// <summary>
    /// Static holder for the bitmap extension method.
    /// </summary>
    public static class BitmapHelpers
    {
        /// <summary>
        /// Extension on a file path; decodes the image reduced toward width by height and returns
        /// the resulting bitmap.
        /// </summary>
        public static Bitmap LoadAndResizeBitmap(this string fileName, int width, int height)
        {
            // First we get the the dimensions of the file on disk            
            BitmapFactory.Options options = new BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };
            // With InJustDecodeBounds set, this decode fills only OutWidth and OutHeight and
            // returns no pixels.
            BitmapFactory.DecodeFile(fileName, options);
            // Next we calculate the ratio that we need to resize the image by
            // in order to fit the requested dimensions.
            int outHeight = options.OutHeight;
            int outWidth = options.OutWidth;
            int inSampleSize = 1;

            if (outHeight > height || outWidth > width)
            {
                // The divisor follows the shorter side; a 4000x3000 file requested at 1000x750
                // gives 3000 / 750 = 4, so the second decode yields about 1000x750.
                inSampleSize = outWidth > outHeight
                                   ? outHeight / height
                                   : outWidth / width;
            }
            // Now we will load the image and have BitmapFactory resize it for us.
            options.InSampleSize = inSampleSize;
            // The second decode reads real pixels, downsampled by InSampleSize.
            options.InJustDecodeBounds = false;
            Bitmap resizedBitmap = BitmapFactory.DecodeFile(fileName, options);

            Matrix mtx = new Matrix();
            // Only the EXIF value "6" triggers a turn; "1", a missing tag or any other value
            // leaves the bitmap as decoded.
            switch (new ExifInterface(fileName).GetAttribute(ExifInterface.TagOrientation))
            {
                case "6"://ORIENTATION_ROTATE_90 
                    mtx.PreRotate(90);
                    // Creates a rotated copy turned 90 degrees, so its width and height are
                    // swapped relative to the decoded image.
                    resizedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, mtx, false);
                    mtx.Dispose();
                    mtx = null;
                    break;
                case "1"://ORIENTATION_NORMAL
                    break;
            }
            return resizedBitmap;
        }
    }

}
