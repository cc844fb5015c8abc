/*
 * Runs the one-time-password step as a modal dialog that can't be cancelled by the back key or
 * outside taps. OnCreateDialog inflates the layout, fills captions, shows the dialog and wires
 * every handler, so it must run before any of them. Submit checks the entered code in one of two
 * ways. Offline, it compares it with CommonVariables.OTP. Online, yesClick sends it encrypted to
 * the server on a background thread and decrypts the reply. Either way, success logs the OTP,
 * records start times and moves to the next screen. Regenerating calls CommonFunctions.GetOTP off
 * the UI thread and stamps otpsentdttm; the static CommonVariables holds the state that all paths
 * share.
 */
using System;
using System.Linq;
using System.Runtime;
using System.Json;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using PCVCClientApp.Class;
using System.Threading;
using Bralerio.AppServices.Info;
using Android.Runtime;
using Android.Content;
using Android.OS;
using Android.App;
using Android.Views;
using Android.Graphics;
using Android.Media;
using Android.Provider;
using Android.Text;
using Java.IO;
using Android.Net;
using Android.Content.PM;
using System.IO;
using Android.Graphics.Drawables;
using Android.Net;

namespace PCVCClientApp
{
    /// <summary>
    /// Every field below is filled in OnCreateDialog; the handlers rely on it having run and don't
    /// check for null.
    /// </summary>
    public class DialogFrragmentOtp : DialogFragment
    {
        /// <summary>
        /// The inflated CustomOTPDialog layout, also read for its Width when sizing the buttons.
        /// </summary>
        View view;
         TextView txtotp;
        Button btnregenerate;
        Button btnubmit;
        Button btnCancel;
        Button negativeButton;
        Button positiveButton;
        Drawable errorIcon;
        Button yesBtn;
        Button noBtn;
        public Button submit;
        /// <summary>
        /// The AlertDialog that OnCreateDialog returns; handlers call its own Dismiss directly,
        /// which skips this fragment's Dismiss override.
        /// </summary>
        AlertDialog dialog = null;
        /// <summary>
        /// Index of the track that just finished in CommonVariables.tracks; _player_Completion
        /// advances it per completion and resets it to 0 after the last track.
        /// </summary>
        int mCompleted = 0;
        AudioManager amanager = null;
        static int orig_volume;
        int max_volume;
        string msg = "";
        /// <summary>
        /// OTPSentMsg and OTPConfirm get their text from ChangeCaption and their font in
        /// OnCreateDialog.
        /// </summary>
        Android.Widget.TextView OTPSentMsg;
        Android.Widget.TextView OTPConfirm;
        string[] tracks;
        
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        
        /// <summary>
        /// The dialog is shown here rather than only returned, because AlertDialog.GetButton
        /// returns null until the dialog has been shown; the yes and no buttons are styled and
        /// wired after Show.
        /// </summary>
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // Shared screen id, set again to the same value by submit_Click.
            CommonVariables.ScreenID = 2;
            // Request built from the channel, screen, language and product; ISCombo picks the
            // product source, the same switch yesClick and ChangeCaption use for the mobile
            // number.
            AudioScriptInputInfo audiodnloadrequest = new AudioScriptInputInfo();
            audiodnloadrequest.ChannelID = CommonVariables.userManagementResultInfo.ChanID;
            audiodnloadrequest.ScreenID = CommonVariables.ScreenID;
            audiodnloadrequest.LangID = CommonVariables.LangID;
            if (CommonVariables.ISCombo)
            {
                audiodnloadrequest.ProductID = CommonVariables.PraposalDetailResultInfoComboPlan.comboprodid;
            }
            else
            {
                audiodnloadrequest.ProductID = CommonVariables.praposalDetailResultInfo.ProductID;
            }
            
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity, AlertDialog.ThemeHoloLight);
            // Shown beside txtotp by yesClick when the entered code is too short.
            errorIcon = Resources.GetDrawable(Resource.Drawable.error);
            view = Activity.LayoutInflater.Inflate(Resource.Layout.CustomOTPDialog, null);
            // The Button with layout id btnOTPCancel becomes submit, and tapping it runs
            // submit_Click.
            submit = view.FindViewById<Button>(Resource.Id.btnOTPCancel);
            submit.SetBackgroundResource(Resource.Drawable.editborder);
            submit.Click += submit_Click;
          
            OTPSentMsg = view.FindViewById<Android.Widget.TextView>(Resource.Id.OTPMsg);
            OTPConfirm = view.FindViewById<Android.Widget.TextView>(Resource.Id.txtOTPConfirmation);
            btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);
            btnCancel.SetBackgroundResource(Resource.Drawable.btncustomOTP);
            // Uses Touch rather than Click, so BtnCancel_Touch handles press and release itself.
            btnCancel.Touch += BtnCancel_Touch;
            txtotp = view.FindViewById<TextView>(Resource.Id.txtotp);
            // A touch anywhere on the root view hides the soft keyboard opened for txtotp.
            view.SetOnTouchListener(new ViewClickListener(Activity, txtotp));
            btnregenerate = view.FindViewById<Button>(Resource.Id.btnregenerate);
            btnregenerate.SetBackgroundResource(Resource.Drawable.btncustomOTP);
            btnregenerate.Touch += Btnregenerate_Touch;
            // Offline, the code is checked locally against CommonVariables.OTP, so the regenerate
            // button is hidden.
            if (CommonVariables.IsOffline)
            {
                btnregenerate.Visibility = ViewStates.Gone;
            }
            // Font loaded from the app's assets and applied to the two messages and the input.
            Android.Graphics.Typeface tf2 = Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "pfhandbookprolight.otf");

            OTPSentMsg.Typeface = tf2;
            OTPConfirm.Typeface = tf2;
            txtotp.Typeface = tf2;

            // Together with the two dialog calls after Create, this stops the back key and outside
            // taps from closing the dialog; only the handlers' Dismiss calls close it.
            builder.SetCancelable(false);
            // The caption is first reduced to plain text by FromHtml, then wrapped in bold black
            // markup with a trailing period and parsed again. For example, a caption "Enter OTP"
            // becomes a bold "Enter OTP." title.
            string title = "<b><font color='#000000'>" + Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.OTP).ToString() + ".</font></b>";
            builder.SetTitle(Android.Text.Html.FromHtml(title));
            builder.SetView(view);
            // The buttons OnCreateDialog reads below (yes: disagree, no: regenerate); their Click handlers are attached there.
            builder.SetPositiveButton(Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnyes).ToString(), (s, e) => { });
            builder.SetNegativeButton(Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnNo).ToString(), (s, e) => { });
            // Create the Dialog here
            dialog = builder.Create();
            dialog.SetCanceledOnTouchOutside(false);
            dialog.SetCancelable(false);
            dialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Gray));
            // Must come before GetButton below, which would otherwise return null.
            dialog.Show();
             // Looks up the platform's title divider by its resource name and colors it black.
             var titleDividerId = Resources.GetIdentifier("titleDivider", "id", "android");
             dialog.Window.DecorView.FindViewById(titleDividerId).SetBackgroundColor(Android.Graphics.Color.ParseColor("#000000"));
            yesBtn = dialog.GetButton((int)DialogButtonType.Positive);
            noBtn = dialog.GetButton((int)DialogButtonType.Negative);
            // Yes and no start disabled; _player_Completion enables them after the last track
            // finishes, and the no handler re-enables its button after regeneration.
            yesBtn.Enabled = false;
            noBtn.Enabled = false;
            btnregenerate.Enabled = true;
            yesBtn.SetTypeface(null, TypefaceStyle.Bold);
            yesBtn.SetTextColor(Android.Graphics.Color.ParseColor("#ffffff"));
            yesBtn.SetBackgroundColor(Android.Graphics.Color.ParseColor("#c7222a"));
            // Half the view width minus 10 pixels; regenerate and no get the same width.
            yesBtn.SetWidth(view.Width / 2 - 10);
            yesBtn.TextSize = 20;
            noBtn.SetTypeface(null, TypefaceStyle.Bold);
            noBtn.SetTextColor(Android.Graphics.Color.ParseColor("#ffffff"));
            noBtn.SetBackgroundColor(Android.Graphics.Color.ParseColor("#c7222a"));
            noBtn.TextSize = 20;

            int widthbtn = view.Width / 2 - 10;
            noBtn.SetWidth(view.Width / 2 - 10);
            btnregenerate.SetWidth(widthbtn);
        

            // Yes swaps frame_content for TM_DisagreeScr with the enter/exit animations, closes
            // the dialog and logs AgreePlayEnd.
            yesBtn.Click += delegate (object sender, EventArgs args)
            {
                FragmentManager.BeginTransaction().SetCustomAnimations(Resource.Animation.enter, Resource.Animation.exit).Replace(Resource.Id.frame_content, new TM_DisagreeScr()).Commit();
                dialog.Dismiss();
                CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.AgreePlayEnd, "");
            };
            // No is disabled while a new code is requested so it can't be tapped again
            // mid-request; the old input is cleared first.
            noBtn.Click += delegate (object sender, EventArgs args)
            {
                noBtn.Enabled = false;
                txtotp.Text = string.Empty;
                ProgressDialog progress = null;
                progress = ProgressDialog.Show(Activity, "", "Regenerate OTP is in progress it may take few minutes depending on network...", true);
                // GetOTP runs off the UI thread; view changes are posted back through
                // RunOnUiThread.
                Thread t = new Thread(() =>
                {

                    CommonFunctions.GetOTP(Activity);
                    // In a .NET format string, "/" becomes the current culture's date separator,
                    // so a culture using "-" yields "MM-dd-yyyy HH:mm:ss"; the next step turns it
                    // back into "MM/dd/yyyy HH:mm:ss".
                    CommonVariables.UploadResult.otpsentdttm = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
                    if (CommonVariables.UploadResult.otpsentdttm.Contains("-"))
                    {
                        CommonVariables.UploadResult.otpsentdttm = CommonVariables.UploadResult.otpsentdttm.Replace("-", "/");
                    }
                    Activity.RunOnUiThread(() => { progress.Hide(); });
                    progress.Dismiss();
                    // Runs only after GetOTP returns, so the button stays disabled for the whole
                    // request.
                    Activity.RunOnUiThread(() => { noBtn.Enabled = true; });

                });
                t.Start();

            };
            ChangeCaption();
            return dialog;
        }
        /// <summary>
        /// Down only switches the text color and consumes the event. Up restores the color and,
        /// when online, clears the input and requests a new code on a background thread. Every
        /// non-Down event then toggles Pressed and ends with Handled true.
        /// </summary>
        void Btnregenerate_Touch(object sender, View.TouchEventArgs e)
        {
            try
            {
                if (e.Event.Action == MotionEventActions.Down)
                {
                    btnregenerate.SetTextColor(Android.Graphics.Color.ParseColor("#8B151B"));
                    e.Handled = true;
                    return;
                }
                else
                {
                    if (e.Event.Action == MotionEventActions.Up)
                    {
                        btnregenerate.SetTextColor(Android.Graphics.Color.ParseColor("#C7222A"));
                        if (CommonFunctions.isNetworkConnected(Activity))
                        {
                            btnregenerate.Enabled = true;
                            txtotp.Text = string.Empty;
                            Android.App.ProgressDialog spinner = ProgressDialog.Show(Activity, "", "Please Wait...", true);
                            Thread t = new Thread(() =>
                            {
                                CommonFunctions.GetOTP(Activity);
                                // InvariantCulture keeps "/" separators on any device, unlike the
                                // no button's path, which patches "-" afterwards.
                                CommonVariables.UploadResult.otpsentdttm = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                                Activity.RunOnUiThread(() => { spinner.Hide(); });
                                spinner.Dismiss();
                            });
                            t.Start();
                            // Posted right after the thread starts, so the "sent" alert appears
                            // before GetOTP has finished.
                            Activity.RunOnUiThread(() =>
                            {
                                CommonFunctions.ShowAlert(Activity, "OTP", "OTP has been sent");
                            });
                        }
                        e.Handled = false;

                    }
                }
                btnregenerate.Pressed = !btnregenerate.Pressed;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Up closes the dialog and sets seqID to 1, where submit sets 2. The pressed color is
        /// applied on every event and is not restored here.
        /// </summary>
        void BtnCancel_Touch(object sender, View.TouchEventArgs e)
        {
            try
            {
                btnCancel.SetTextColor(Android.Graphics.Color.ParseColor("#8B151B"));
                if (e.Event.Action == MotionEventActions.Down)
                {
                    btnCancel.SetTextColor(Android.Graphics.Color.ParseColor("#8B151B"));
                    e.Handled = true;
                    return;
                }
                else
                {
                    if (e.Event.Action == MotionEventActions.Up)
                    {
                        dialog.Dismiss();
                        CommonVariables.seqID = 1;
                        e.Handled = false;
                      
                    }
                }
                btnCancel.Pressed = !btnCancel.Pressed;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Same effect as the Up path of BtnCancel_Touch: color change, dismiss, seqID set to 1.
        /// </summary>
        void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                btnCancel.SetTextColor(Android.Graphics.Color.ParseColor("#8B151B"));
                dialog.Dismiss();
                CommonVariables.seqID = 1;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Sets screen 2 and sequence 2, then hides the keyboard, ignoring any failure. Offline,
        /// the code is checked locally. Online, yesClick runs only when a network is connected;
        /// otherwise an alert is shown.
        /// </summary>
        void submit_Click(object sender, EventArgs e)
        {
            CommonVariables.ScreenID = 2;
            CommonVariables.seqID = 2;
            try
            {
                InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(txtotp.WindowToken, 0);
            }
            catch (Exception ex)
            {
            }

            if (CommonVariables.IsOffline)
            {
                // Both sides are trimmed, so a stored 4821 matches an input of " 4821 ".
                if (CommonVariables.OTP.ToString().Trim() == txtotp.Text.Trim())
                {
                    // The success steps match yesClick's success path: OTP log, server and device
                    // start times, next screen on the UI thread, dismiss, then the OTPValidate
                    // usage log.
                    CommonFunctions.OTPPCVCLogDetail(Activity);
                    CommonVariables.starttimeserver = CommonFunctions.getServerDateTime();
                    CommonVariables.starttimedevice = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
                    Activity.RunOnUiThread(() =>
                    {
                        CommonFunctions.ScreenSequence(Activity);
                    });

                    dialog.Dismiss();
                    CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.OTPValidate, "");
                }
                else
                {
                    // A wrong code clears the input and shows an alert; the dialog stays open for
                    // another try.
                    Activity.RunOnUiThread(() =>
                    {
                        txtotp.Text = "";

                    });
                    Activity.RunOnUiThread(() =>
                    {
                        CommonFunctions.ShowAlert(Activity, "OTP", "Invalid OTP has been entered; please enter valid OTP");
                    });

                }
            }
            else
            {
                if (CommonFunctions.isNetworkConnected(Activity))
                {
                    yesClick();
                }
                else
                {
                    Activity.RunOnUiThread(() =>
                    {
                        CommonFunctions.ShowAlert(Activity, "Alert", "Please check the internet connection on your device");
                    });
                }
            }

        }
        /// <summary>
        /// Checks the code online. The input must be longer than one character. The request URL is
        /// built from the encrypted values and fetched on a background thread. The reply's "refno"
        /// decides success or failure, and all UI changes go through RunOnUiThread.
        /// </summary>
        public void yesClick()
        {
            // Reset before each attempt; the check at the end runs at once on the calling thread,
            // not after the background request.
            msg = "";

            // Length counts raw characters: "7" gets the error icon, "72" goes to the server.
            if (txtotp.Text.Length > 1)
            {
                ProgressDialog progress = null;
                progress = ProgressDialog.Show(Activity, "", "Please Wait it may take few minutes depending on network...", true);
                Thread t = new Thread(() =>
                {
                    // Each query value is encrypted with Encry and then URL-encoded as UTF-8, so
                    // the encrypted text survives in the query string.
                    Encry encry = new Encry();
                    string URL = string.Empty;
                    JsonValue jsonResult = null;
                    int attempts = 0;
                    // Overwritten on every attempt, so after the loop it reports how the last
                    // attempt ended.
                    bool fetched = true;
                    if (CommonVariables.ISCombo)
                    {
                        URL = CommonFunctions.GetBASEURL() + "/regenerateotp?userid="
                                  + Java.Net.URLEncoder.Encode(encry.Encrypt(CommonVariables.OTPUserCode), "utf-8")
                                 + "&mobno=" + Java.Net.URLEncoder.Encode(encry.Encrypt(CommonVariables.PraposalDetailResultInfoComboPlan.mobileno), "utf-8")
                                   + "&otp=" + Java.Net.URLEncoder.Encode(encry.Encrypt(txtotp.Text.Trim()), "utf-8")
                                   + "&mailid=" + Java.Net.URLEncoder.Encode(encry.Encrypt(CommonVariables.PraposalDetailResultInfoComboPlan.emailid), "utf-8");
                    }
                    else
                    {
                        URL = CommonFunctions.GetBASEURL() + "/regenerateotp?userid="
                                        + Java.Net.URLEncoder.Encode(encry.Encrypt(CommonVariables.OTPUserCode), "utf-8")
                                       + "&mobno=" + Java.Net.URLEncoder.Encode(encry.Encrypt(CommonVariables.praposalDetailResultInfo.Mobileno), "utf-8")
                                         + "&otp=" + Java.Net.URLEncoder.Encode(encry.Encrypt(txtotp.Text.Trim()), "utf-8")
                                         + "&mailid=" + Java.Net.URLEncoder.Encode(encry.Encrypt(CommonVariables.praposalDetailResultInfo.EmailID), "utf-8");

                    }
                    // A throwing fetch goes on to the next attempt; the first fetch that doesn't
                    // throw breaks out, even if it returned null. Example: attempts 1 and 2 throw
                    // and 3 succeeds, giving fetched true and attempts 3. If all 10 throw, the
                    // result is fetched false, attempts 10 and jsonResult null.
                    for (int attempt = 1; attempt <= 10; attempt++)
                    {
                        try
                        {
                            attempts = attempt;
                            jsonResult = CommonFunctions.FetchUpdateDispositionList(URL);
                            fetched = true;
                        }
                        catch
                        {
                            fetched = false;
                            continue;
                        }
                        // Reached only after a fetch that didn't throw, since the catch continues
                        // past it.
                        break;
                    }
                    try
                    {
                        // Appends one line to Download/Insta_Log.txt under external storage,
                        // creating the file if missing; any failure is swallowed so logging never
                        // stops the check.
                        System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory?.ToString() + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt", "Method:downloadlang Flag: " + fetched.ToString() + " Attempts: " + attempts.ToString() + System.Environment.NewLine);
                    }
                    catch
                    {
                    }
                    // The progress dialog closes before the result is examined, whatever the
                    // outcome.
                    progress.Dismiss();

                    // Null when every attempt threw or the fetch returned null; that case logs
                    // ErrorLog "Failed" and shows a retry alert.
                    if (jsonResult != null)
                    {
                        try
                        {
                            // refno is a comma-separated string and only its first part is
                            // decrypted; for "A,B" only "A" is checked.
                            string referer = (string)jsonResult["refno"];
                            string[] refe = referer.Split(',');
                            if (referer == null)
                                referer = "";
                            Encry decry = new Encry();
                            string result = decry.Decrypt(refe[0]);
                            // Exact, case-sensitive match on "success"; any other decrypted value
                            // counts as a wrong code, clearing the input and asking the user to
                            // retry or regenerate.
                            if (result == "success")
                            {
                                CommonFunctions.OTPPCVCLogDetail(Activity);
                                CommonVariables.starttimeserver = CommonFunctions.getServerDateTime();
                                CommonVariables.starttimedevice = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
                                Activity.RunOnUiThread(() =>
                                {
                                    CommonFunctions.ScreenSequence(Activity);
                                });

                                dialog.Dismiss();
                                CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.OTPValidate, "");


                            }
                            else
                            {
                                Activity.RunOnUiThread(() =>
                                {
                                    txtotp.Text = "";

                                });
                                Activity.RunOnUiThread(() =>
                                {
                                    CommonFunctions.ShowAlert(Activity, "OTP", "Invalid OTP has been entered; please enter valid OTP or regenerate OTP");
                                });
                            }
                           
                        }

                        catch (Java.Lang.IndexOutOfBoundsException ex)
                        {
                            Activity.RunOnUiThread(() => { progress.Dismiss(); });
                            Activity.RunOnUiThread(() =>
                            {
                                CommonFunctions.ShowAlert(Activity, "OTP", "Unable to process your request. Please try again");
                            });

                        }
                        catch (Exception ex)
                        {
                            Activity.RunOnUiThread(() => { progress.Dismiss(); });
                            Activity.RunOnUiThread(() =>
                            {
                                CommonFunctions.ShowAlert(Activity, "OTP", "Unable to process your request. Please try again");
                            });

                        }
                    }
                    else
                    {
                        CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.ErrorLog, "Failed");
                        Activity.RunOnUiThread(() =>
                        {
                            CommonFunctions.ShowAlert(Activity, "OTP", "Unable to process your request. Please try again");
                           
                        });
                    }
                });
                t.Start();

            }
            else
            {
                // Too short: the error and errorIcon are set on txtotp and no request is made.
                Activity.RunOnUiThread(() =>
                {
                    txtotp.SetError("Please enter a valid OTP number", errorIcon);
                });

            }
            if (msg != "")
            {
                CommonFunctions.ShowAlert(Activity, "Login", msg);
            }

        }
        public override void OnStart()
        {
            base.OnStart();
        }
        /// <summary>
        /// Disables the button first and re-enables it only when a network is connected. The
        /// timestamp uses Convert.ToString, so its format follows the device culture, unlike the
        /// other two regenerate paths. Exceptions are swallowed.
        /// </summary>
        private void btnregenerate_Click(object sender, EventArgs e)
        {
            btnregenerate.Enabled = false;
            try
            {
                if (CommonFunctions.isNetworkConnected(Activity))
                {
                    btnregenerate.Enabled = true;
                    txtotp.Text = string.Empty;
                    ProgressDialog progress = null;
                    progress = ProgressDialog.Show(Activity, "", "Please Wait...", true);
                    Thread t = new Thread(() =>
                    {
                        CommonFunctions.GetOTP(Activity);
                        CommonVariables.UploadResult.otpsentdttm = Convert.ToString(DateTime.Now);
                        Activity.RunOnUiThread(() => { progress.Hide(); });
                        progress.Dismiss();

                    });
                    t.Start();
                   
                    Activity.RunOnUiThread(() =>
                    {
                        CommonFunctions.ShowAlert(Activity, "OTP", "OTP has been sent");
                    });

                }

            }
            catch (Exception ex)
            {
            }

        }
        /// <summary>
        /// Runs when a track ends, but only while flagPlayPause is 1. The while loop never repeats;
        /// every path ends in break, so it serves as a block to leave early. With headphones
        /// flagged, nothing else happens.
        /// </summary>
        void _player_Completion(object sender, EventArgs e)
        {
            try
            {
                if (CommonVariables.flagPlayPause == 1)
                {
                    while (true)
                    {

                        if (CommonVariables.headphones == true)
                        {

                            break;

                        }

                        // With 3 tracks, completions move mCompleted to 1 and 2, which play
                        // tracks[1] and tracks[2]. The third completion reaches 3, releases the
                        // player and enables the buttons. So tracks[0] is whatever started
                        // playback first.
                        mCompleted++;
                        // Reset returns the player to its idle state so SetDataSource can load the
                        // next file.
                        CommonVariables._player.Reset();
                        if (mCompleted < CommonVariables.tracks.Count)
                        {
                            // Each entry is turned into a file path string and then into a file
                            // Uri.
                            Android.Net.Uri uri = Android.Net.Uri.FromFile(new Java.IO.File(Convert.ToString(CommonVariables.tracks[mCompleted])));
                            if (uri == null)
                            {
                                break;
                            }
                            CommonVariables._player.SetDataSource(Activity, uri);
                            // When appVolumeStatus is false, playback goes to the music stream.
                            if (CommonVariables.appVolumeStatus == false)
                            {
                                CommonVariables._player.SetAudioStreamType(Android.Media.Stream.Music);
                            }

                            // A failed Prepare or Start is caught and dropped, and the remaining
                            // tracks then don't advance.
                            try
                            {
                                CommonVariables._player.Prepare();
                                CommonVariables._player.Start();
                            }
                            catch (Exception ex)
                            {
                                string message = ex.Message.ToString();
                            }

                            break;

                        }

                        if (mCompleted >= CommonVariables.tracks.Count)
                        {
                            mCompleted = 0;

                            // The player is released and the shared reference set to null, so
                            // anything reusing CommonVariables._player has to create a new one.
                            CommonVariables._player.Release();
                            CommonVariables._player = null;
                            // Only the end of the last track enables the menu, the yes and no
                            // buttons and regenerate.
                            CommonVariables.showmenu.Enabled = true;    //activity enables the menu button
                            yesBtn.Enabled = true;
                            noBtn.Enabled = true;
                            btnregenerate.Enabled = true;
                            break;
                        }

                        mCompleted = 0;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {

                string message = ex.Message.ToString();
            }
        }
        void btnubmit_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Hides the keyboard using the activity's root window token before the fragment is
        /// dismissed; the handlers' dialog.Dismiss calls go to the AlertDialog and don't pass
        /// through here.
        /// </summary>
        public override void Dismiss()
        {
            InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(Activity.Window.DecorView.RootView.WindowToken, 0);
            base.Dismiss();
        }
        /// <summary>
        /// Gives both buttons of the AlertDialog it receives 22sp bold white text on a blue
        /// background and disables them, unlike the red 20-size styling OnCreateDialog applies.
        /// </summary>
        public void OnShow(IDialogInterface dialog)
        {
            negativeButton = ((AlertDialog)dialog).GetButton((int)DialogButtonType.Negative);
            positiveButton = ((AlertDialog)dialog).GetButton((int)DialogButtonType.Positive);
            negativeButton.SetTypeface(null, TypefaceStyle.Bold);
            negativeButton.SetTextSize(Android.Util.ComplexUnitType.Sp, 22);
            negativeButton.SetTextColor(Android.Graphics.Color.ParseColor("#ffffff"));
            negativeButton.SetBackgroundColor(Android.Graphics.Color.ParseColor("#1272A9"));
            positiveButton.SetTextSize(Android.Util.ComplexUnitType.Sp, 22);
            positiveButton.SetTypeface(null, TypefaceStyle.Bold);
            positiveButton.SetTextColor(Android.Graphics.Color.ParseColor("#ffffff"));
            positiveButton.SetBackgroundColor(Android.Graphics.Color.ParseColor("#1272A9"));
            negativeButton.Enabled = false;
            positiveButton.Enabled = false;

        }
        /// <summary>
        /// Touch listener that hides the keyboard of one given text view; OnCreateDialog attaches
        /// it to the dialog's root view.
        /// </summary>
        public class ViewClickListener : Java.Lang.Object, View.IOnTouchListener
        {
            Context mContext;
            TextView mEdittext;

            public ViewClickListener(Context context, TextView edittext)
            {
                mEdittext = edittext;
                mContext = context;
            }

            /// <summary>
            /// Returns true, so the root view treats every touch that reaches it as consumed.
            /// </summary>
            public bool OnTouch(View v, MotionEvent e)
            {
                InputMethodManager imm = (InputMethodManager)mContext.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(mEdittext.WindowToken, 0);
                return true;
            }
        }
        /// <summary>
        /// Fills the messages and button captions from CaptionMasterResultInfo, reducing each to
        /// plain text through FromHtml. The sent message gets a space and the mobile number from
        /// the combo plan or the proposal. Button captions are uppercased before parsing. Any
        /// exception stops the remaining assignments: if btnCancel's caption throws, submit and
        /// regenerate keep their layout text.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                if (CommonVariables.ISCombo)
                {
                    OTPSentMsg.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.OTPSentMsg).ToString() + " " + Android.Text.Html.FromHtml(CommonVariables.PraposalDetailResultInfoComboPlan.mobileno).ToString();
                }
                else
                {
                    OTPSentMsg.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.OTPSentMsg).ToString() + " " + Android.Text.Html.FromHtml(CommonVariables.praposalDetailResultInfo.Mobileno).ToString();
                }
                OTPConfirm.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.OTPConfirm).ToString();
                btnCancel.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnCancel.ToUpper()).ToString();
                submit.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnubmit.ToUpper()).ToString();
                btnregenerate.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnregenerate.ToUpper()).ToString();
            }
            catch (Exception ex)
            {
                string message = ex.Message.ToString();
            }

        }
    }
}
