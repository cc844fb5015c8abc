/*
 * Shows a non-cancelable alert dialog that previews the photo held in
 * CommonVariables.bitmapPicture, laid out for the agent or for a client depending on
 * CommonVariables.photo. OnCreateDialog builds the view and, when a picture exists, records a file
 * path named after the application number, copies the image bytes into the matching upload slot
 * and logs usage. OnShow enables the two buttons only if the "ImageCapture" preference is set,
 * then clears it and styles the buttons. OnClick either proceeds, logging through Reguest and
 * moving on, or reopens ImageCameraPreview for a retake, as tapping the image also does. State is
 * shared through static CommonVariables fields.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;


namespace PCVCClientApp
{
    /// <summary>
    /// The fragment is its own listener for both dialog buttons and for the show event, so OnClick
    /// and OnShow receive the events of the dialog built in OnCreateDialog.
    /// </summary>
    public class DialogCamaraPreview : DialogFragment, IDialogInterfaceOnClickListener, IDialogInterfaceOnShowListener
    {

        /// <summary>
        /// view holds whichever layout was inflated (agent or client); img shows the preview and
        /// reopens the camera when tapped.
        /// </summary>
        View view;
        ImageView img;
        Button btnyes, btnNo;
        Button proceedButton;
        Button retakeButton;


        /// <summary>
        /// ScreenName keeps a copy of CommonVariables.photo taken in OnCreateDialog; OnClick nulls
        /// CommonVariables.photo before testing ScreenName, so the copy is what still tells the
        /// agent case apart.
        /// </summary>
        string ScreenName;
        TextView PhotoCaptMsg, CaptPhotoProceed;

        /// <summary>
        /// Static, so every instance shares it; each transaction started here overwrites it.
        /// </summary>
        public static FragmentTransaction fragmentTx;
        private ISharedPreferences prefs;
        private ISharedPreferencesEditor Editor;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        /// <summary>
        /// Retake path: dismisses the dialog and replaces mainFragment with a new
        /// ImageCameraPreview, the same steps the Positive button takes in OnClick.
        /// </summary>
        void img_Click(object sender, EventArgs e)
        {
            this.Dialog.Dismiss();

            fragmentTx = FragmentManager.BeginTransaction();
            var newFragment = new ImageCameraPreview();

            fragmentTx.Replace(Resource.Id.mainFragment, newFragment);

            fragmentTx.Hide(new DialogCamaraPreview());
            fragmentTx.Commit();

        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            AlertDialog.Builder dialog = new AlertDialog.Builder(Activity, AlertDialog.ThemeHoloLight);
            Typeface font = Typeface.CreateFromAsset(Application.Context.Assets, "pfhandbookprolight.otf");
            // The agent layout also shows the agent name and code; the client layout has only the
            // two message views.
            if (CommonVariables.photo == "Agent")
            {
                try
                {
                    view = this.Activity.LayoutInflater.Inflate(Resource.Layout.CameraPreviewAgentLayout, null);
                    TextView Photoagent = (TextView)view.FindViewById(Resource.Id.tvPhoto);
                    TextView Photoagent2 = (TextView)view.FindViewById(Resource.Id.tvPhoto2);
                    PhotoCaptMsg = (TextView)view.FindViewById(Resource.Id.txtPhotoCapnMsg);
                    CaptPhotoProceed = (TextView)view.FindViewById(Resource.Id.txtCapturePhotoProceed);
                    // The PhotoOf caption is parsed as HTML and flattened to text, then wrapped
                    // with the user name in bold tags and parsed again so the markup renders; the
                    // second string colors UserCode red after the AgentCode caption.
                    var htmlString = "<b>" + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PhotoOf).ToString() + " <b>" + CommonVariables.userManagementResultInfo.UserName + "</b>";
                    Photoagent.SetText(Html.FromHtml(htmlString), TextView.BufferType.Spannable);
                    htmlString = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.AgentCode) + " : <font color='#e31e24'>" + CommonVariables.userManagementResultInfo.UserCode + "</font>";
                    Photoagent2.SetText(Html.FromHtml(htmlString), TextView.BufferType.Spannable);
                    Photoagent.Typeface = font;

                    Photoagent2.Typeface = font;
                    PhotoCaptMsg.Typeface = font;
                    CaptPhotoProceed.Typeface = font;

                }
                catch (Exception ex)
                {
                    // Exceptions while filling the agent texts are caught, so the dialog is still
                    // built with whatever was set before the failure.
                    var message = ex.Message.ToString();
                }
            }
            else
            {
                view = this.Activity.LayoutInflater.Inflate(Resource.Layout.CameraPreviewclientLayout, null);
                CaptPhotoProceed = (TextView)view.FindViewById(Resource.Id.txtCapturePhotoProceed);
                PhotoCaptMsg = (TextView)view.FindViewById(Resource.Id.txtPhotoCapnMsg);
                CaptPhotoProceed.Typeface = font;
                PhotoCaptMsg.Typeface = font;
            }
            // Both branches assign view, so the preview image is looked up on whichever layout was
            // inflated.
            img = (ImageView)view.FindViewById(Resource.Id.imgCameraPreview);

            img.Click += img_Click;
            // Title is the captureImg caption in bold black with a trailing period.
            string msg = "<b><font color='#000000'>" + Html.FromHtml(CommonVariables.CaptionMasterResultInfo.captureImg) + ".</font></b>";

            dialog.SetTitle(Html.FromHtml(msg));
            dialog.SetView(view);

            // Non-cancelable here and again on the created dialog, together with touch-outside
            // disabled, so the user has to pick a button.
            dialog.SetCancelable(false);
            // Captions are upper-cased before HTML parsing; passing this sends both button clicks
            // to OnClick.
            dialog.SetNegativeButton(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnyes.ToUpper()).ToString(), this);

            dialog.SetPositiveButton(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnNo.ToUpper()).ToString(), this);
            // Files sit at the external storage root as "<applicationNumber>_ImgOne.png" etc.; for
            // example application number 12345 gives path + "/12345_ImgOne.png". Combo plans take
            // the number from the first appldetails entry, others from praposalDetailResultInfo.
            var path = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
            var filename = "";
            ScreenName = CommonVariables.photo;
            // Nothing is recorded when no bitmap exists; OnClick then reports "Please capture the
            // photo" on proceed.
            if (CommonVariables.bitmapPicture != null)
            {
                img.SetImageBitmap(CommonVariables.bitmapPicture);

                // First client: path to clientPhotoOne, bytes to propimge1, and the bitmap also
                // becomes ProfilePic.
                if (ScreenName == "ClientOne")
                {
                    if (CommonVariables.ISCombo == true)
                    {
                        filename = System.IO.Path.Combine(path, CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].applicationNumber.ToString() + "_ImgOne.png");
                    }
                    else
                    {
                        filename = System.IO.Path.Combine(path, CommonVariables.praposalDetailResultInfo.ApplicationNumber.ToString() + "_ImgOne.png");
                    }

                    CommonVariables.clientPhotoOne = filename;
                    CommonVariables.UploadResult.propimge1 = CommonVariables.bytearray;
                    CommonVariables.ProfilePic = CommonVariables.bitmapPicture;

                    CommonFunctions.UploadUsageLog(this.Activity, Bralerio.AppServices.Info.PCVCLogEnum.CaptureImageScreen);
                }
                else if (ScreenName == "ClientTwo")
                {
                    if (CommonVariables.ISCombo == true)
                    {
                        filename = System.IO.Path.Combine(path, CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].applicationNumber.ToString() + "_ImgTwo.png");
                    }
                    else
                    {
                        filename = System.IO.Path.Combine(path, CommonVariables.praposalDetailResultInfo.ApplicationNumber.ToString() + "_ImgTwo.png");
                    }
                    CommonVariables.clientPhotoOne = filename;
                    CommonVariables.UploadResult.propimge3 = CommonVariables.bytearray;
                    CommonVariables.ProfilePic = CommonVariables.bitmapPicture;

                    CommonFunctions.UploadUsageLog(this.Activity, Bralerio.AppServices.Info.PCVCLogEnum.Prop2CaptureImage);
                }
                else if (ScreenName == "Agent")
                {
                    if (CommonVariables.ISCombo == true)
                    {
                        filename = System.IO.Path.Combine(path, CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].applicationNumber.ToString() + "_ImgAgent.png");
                    }
                    else
                    {
                        filename = System.IO.Path.Combine(path, CommonVariables.praposalDetailResultInfo.ApplicationNumber.ToString() + "_ImgAgent.png");
                    }
                    CommonVariables.clientPhotoTwo = filename;
                    CommonVariables.UploadResult.agenimge = CommonVariables.bytearray;
                    CommonFunctions.UploadUsageLog(this.Activity, Bralerio.AppServices.Info.PCVCLogEnum.AgentImageCaptureScreen);
                }
                else
                {
                    if (CommonVariables.ISCombo == true)
                    {
                        filename = System.IO.Path.Combine(path, CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].applicationNumber.ToString() + "_ImgTwo.png");
                    }
                    else
                    {
                        filename = System.IO.Path.Combine(path, CommonVariables.praposalDetailResultInfo.ApplicationNumber.ToString() + "_ImgTwo.png");
                    }
                    CommonVariables.clientPhotoOne = filename;

                    CommonFunctions.UploadUsageLog(this.Activity, Bralerio.AppServices.Info.PCVCLogEnum.AgentImageCaptureScreen);
                }



            }
            AlertDialog alertdialog = dialog.Create();
            alertdialog.SetCanceledOnTouchOutside(false);
            alertdialog.SetCancelable(false);
            alertdialog.Window.SetBackgroundDrawable(new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Gray));

            // The buttons are fetched and styled in OnShow because AlertDialog creates them only
            // once the dialog is shown.
            alertdialog.SetOnShowListener(this);
            // Must run after the branches above, which assign PhotoCaptMsg and CaptPhotoProceed.
            ChangeCaption();

            return alertdialog;
        }
        /// <summary>
        /// Alert text gathered during OnClick; reset at the start of each click and shown only when
        /// non-empty.
        /// </summary>
        string msg = "";
        public void OnShow(IDialogInterface dialog)
        {
            // The Negative slot carries the "yes" caption and the proceed action, and the Positive
            // slot carries the "no" caption and the retake action. That is why proceedButton holds
            // the Negative button and retakeButton holds the Positive one.
            proceedButton = ((AlertDialog)dialog).GetButton((int)DialogButtonType.Negative);
            retakeButton = ((AlertDialog)dialog).GetButton((int)DialogButtonType.Positive);
            // Private preference file "PCVC" holds the one-shot "ImageCapture" flag.
            prefs = Application.Context.GetSharedPreferences("PCVC", FileCreationMode.Private);

            // The flag is consumed: when true both buttons are enabled and it is reset to false,
            // so a later showing without a fresh capture starts with both buttons disabled.
            if (prefs.GetBoolean("ImageCapture", false))
            {
                proceedButton.Enabled = true;
                retakeButton.Enabled = true;
                Editor = prefs.Edit();
                Editor.PutBoolean("ImageCapture", false);
                Editor.Apply();
            }
            else
            {
                proceedButton.Enabled = false;
                retakeButton.Enabled = false;

            }
            // SetBackgroundResource runs after SetBackgroundColor and replaces the color
            // background with the rounded drawable.
            proceedButton.SetTypeface(null, TypefaceStyle.Bold);
            proceedButton.SetTextSize(ComplexUnitType.Dip, 22);
            proceedButton.SetTextColor(Color.ParseColor("#ffffff"));
            proceedButton.SetBackgroundColor(Color.ParseColor("#c7222a"));
            proceedButton.SetBackgroundResource(Resource.Drawable.roundstyle);


            retakeButton.SetTextSize(ComplexUnitType.Dip, 22);
            retakeButton.SetTypeface(null, TypefaceStyle.Bold);
            retakeButton.SetTextColor(Color.ParseColor("#c7222a"));
            retakeButton.SetBackgroundColor(Color.ParseColor("#FFFFFF"));
            retakeButton.SetBackgroundResource(Resource.Drawable.roundstylewhite);
            // The title divider id is resolved by name in the "android" package at runtime, then
            // the divider is colored black.
            int titleDividerId = Resources.GetIdentifier("titleDivider", "id", "android");
            View titleDivider = ((AlertDialog)dialog).Window.DecorView.FindViewById(titleDividerId);
            titleDivider.SetBackgroundColor(Color.ParseColor("#000000"));

        }
        /// <summary>
        /// Sends the capture log for the current screen; any name other than "Agent" or
        /// "ClientOne", ClientTwo included, goes to Prop2PCVCLogDetail.
        /// </summary>
        private void Reguest()
        {
            switch (ScreenName)
            {
                case "Agent":
                    CommonFunctions.AgentPCVCLogDetail(this.Activity);
                    break;
                case "ClientOne":
                    CommonFunctions.Prop1PCVCLogDetail(this.Activity);
                    break;
                default:
                    CommonFunctions.Prop2PCVCLogDetail(this.Activity);
                    break;
            }

        }
        /// <summary>
        /// which is the DialogButtonType of the pressed button; Negative is proceed, Positive is
        /// retake.
        /// </summary>
        public void OnClick(IDialogInterface dialog, int which)
        {
            try
            {
                msg = "";
                if (which == (int)DialogButtonType.Negative)
                {
                    // Darker red text marks the proceed button as pressed.
                    proceedButton.SetTextColor(Color.ParseColor("#8B151B"));
                    if (CommonVariables.bitmapPicture == null)
                    {
                        msg = "Please capture the photo";
                    }
                    else
                    {
                        // The bitmap is cleared before logging and navigating so the next preview
                        // starts without a picture; ScreenName still holds the screen after photo
                        // is nulled.
                        CommonVariables.bitmapPicture = null;
                        Reguest();
                        CommonVariables.photo = null;
                        // The agent photo ends the flow with a slide to ExitPCVC; client photos go
                        // to ScreenSequence for the next screen.
                        if (ScreenName == "Agent")
                        {
                            DialogCamaraPreview.fragmentTx = FragmentManager.BeginTransaction();

                            DialogCamaraPreview.fragmentTx.SetCustomAnimations(Resource.Animation.SlideInRight, Resource.Animation.SlideOutLeft);

                            DialogCamaraPreview.fragmentTx.Replace(Resource.Id.mainFragment, new ExitPCVC());
                            DialogCamaraPreview.fragmentTx.Commit();

                        }
                        else
                        {
                            CommonFunctions.ScreenSequence(this.Activity);
                        }


                        this.Dialog.Dismiss();
                    }
                    // photo is cleared on proceed whether or not a picture existed.
                    CommonVariables.photo = null;

                }
                else if (which == (int)DialogButtonType.Positive)
                {

                    // Retake: replaces mainFragment with ImageCameraPreview; the unqualified
                    // fragmentTx below is this same static field.
                    DialogCamaraPreview.fragmentTx = FragmentManager.BeginTransaction();

                    var newFragment = new ImageCameraPreview();
                    fragmentTx.Replace(Resource.Id.mainFragment, newFragment);

                    fragmentTx.Hide(new DialogCamaraPreview());
                    fragmentTx.Commit();

                }

                // Only the missing-picture case sets msg, so the alert appears only then.
                if (msg != "") { CommonFunctions.ShowAlert(this.Activity, "", msg); }
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Fills the two message views from the caption master data as plain text; any exception,
        /// such as an unset view or caption, is caught so OnCreateDialog still returns the dialog.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                PhotoCaptMsg.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PhotoCaptMsg).ToString();
                CaptPhotoProceed.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.CaptPhotoProceed).ToString();
            }
            catch (Exception ex)
            {
                var message = ex.Message.ToString();
            }
        }
    }
}
