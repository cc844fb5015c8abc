/*
 * Runs a screen where the user records why they disagree, using three linked spinners for
 * disposition, category and description that are filled from a UI service. Picking a disposition
 * loads its categories, and picking a category loads its descriptions and caches them in
 * masterlistDesc. Picking a description then looks up its scale text in that cache. Submitting
 * checks all three spinners, fills the shared CommonVariables.UploadResult, awaits the upload and
 * shows a dialog that leads to the landing page. State is shared with the rest of the app through
 * static CommonVariables members such as the audio player, action bar, captions and status flags.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using Bralerio.AppServices.Info;
using Bralerio.AppServices.BridgeFactory;
using Bralerio.AppServices.UIService;
using Android.Content;
using Android.Content.Res;
using Android.Gms.Location;
using Android.Locations;
using Android.Util;
using Android.Views;
using System.IO;
using Android.Media;

namespace PCVCClientApp
{
    public class TM_DisagreeScr : Fragment
    {
        private string sLangCode = "";
        private TextView txtShortfall;
        private TextView langhead;
        private TextView KindlyDetail;
        private TextView RegretMsg;
        private TextView tv_critical;
        private TextView tv_full_discription;
        private View View;
        private Button btnubmit;
        private LinearLayout langChange;
        private ImageView btnReplay;
        private ImageView btnPause;
        /// <summary>
        /// Holds whichever adapter was built last, because BindDisposition, BindCategory and
        /// GetDescription each overwrite this field before assigning the adapter to their own
        /// spinner.
        /// </summary>
        private Android.Widget.ArrayAdapter adapter1;
        public string Description;
        /// <summary>
        /// Set by the disposition handler, then passed to the category and description lookups and
        /// uploaded as the failure reason.
        /// </summary>
        public string Disposition;
        /// <summary>
        /// Last non-empty description list returned by GetDescription, which the description
        /// handler searches to find the scale text for the chosen item.
        /// </summary>
        private DisagreeMasterResult masterlistDesc;
        private Spinner ddlDisposition;
        private Spinner ddlCategory;
        private Spinner ddlDescription;
        private string msg = "";
        /// <summary>
        /// Builds the view, hides the footer audio and language controls, applies captions, fills
        /// the disposition spinner and then attaches the three selection handlers.
        /// </summary>
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Releases any shared player left over from an earlier screen and clears the static
            // reference, so no audio keeps playing here; any exception from the release is
            // ignored.
            try
            {
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception)
            {

            }
            View = inflater.Inflate(Resource.Layout.TM_disagree, container, false);
            CommonVariables.llactionbar.Visibility = ViewStates.Visible;
            btnubmit = View.FindViewById<Button>(Resource.Id.btnupload);
            txtShortfall = View.FindViewById<TextView>(Resource.Id.txt_pcvc_shortfall);
            ddlDisposition = View.FindViewById<Spinner>(Resource.Id.ddldispos);
            ddlCategory = View.FindViewById<Spinner>(Resource.Id.ddlcat);
            ddlDescription = View.FindViewById<Spinner>(Resource.Id.ddldesc);
            tv_critical = View.FindViewById<TextView>(Resource.Id.txt_disagreeMultiline);
            KindlyDetail = View.FindViewById<TextView>(Resource.Id.lblKindlyDetail);
            RegretMsg = View.FindViewById<TextView>(Resource.Id.lblRegretMsg);
            btnubmit.Click += btnexit_Click;
            // The footer belongs to the hosting Activity rather than this fragment's inflated
            // layout, so it is looked up through Activity.
            View footerView = Activity.FindViewById(Resource.Id.footerMessage);
            btnReplay = (ImageView)footerView.FindViewById(Resource.Id.btnreply);
            btnPause = (ImageView)footerView.FindViewById(Resource.Id.btnpause_button);
            btnPause.Visibility = ViewStates.Invisible;
            btnReplay.Visibility = ViewStates.Invisible;
            langhead = (TextView)footerView.FindViewById(Resource.Id.langhead_txt);
            langhead.Visibility = ViewStates.Invisible;
            Typeface tf1 = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "pfhandbookprolight.otf");
            txtShortfall.Typeface = tf1;
            tv_critical.Typeface = tf1;
            KindlyDetail.Typeface = tf1;
            RegretMsg.Typeface = tf1;
            langhead.Typeface = tf1;
            // A status of "C" shows a failure alert on entry; the alert method later sets the
            // status back to "S" when it leaves this screen.
            if (CommonVariables.Pcvcstat == "C")
            {
                CommonFunctions.ShowAlert(Activity, "Disposition Failed", "Unable to complete PIVC for Application No : " + CommonVariables.praposalDetailResultInfo.ApplicationNumber + ";");
            }
            ChangeCaption(); // Changing caption
            BindDisposition();
            // Handlers are attached after BindDisposition has set the adapter; every handler
            // treats position 0 as the "--Select--" placeholder rather than a real choice.
            ddlDisposition.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(ddlDisposition_ItemSelected);
            ddlDescription.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(ddlDescription_ItemSelected);
            ddlCategory.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(ddlCategory_ItemSelected);
            return View;
        }

        /// <summary>
        /// Matches the selected text against DESCRIPTION in the cached list and shows the SCALE of
        /// the first match; for example, choosing position 2 with text "X" finds every entry whose
        /// DESCRIPTION is "X" and displays the first one's SCALE. With no match the scale text is
        /// left unchanged.
        /// </summary>
        private void ddlDescription_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (ddlDescription.SelectedItemPosition != 0)
            {
                DisagreeMasterResult masterResult = new DisagreeMasterResult();
                masterResult.DisagreeMasterResultInfo = masterlistDesc.DisagreeMasterResultInfo.FindAll
                (delegate (DisagreeMasterInfo p)
                {
                    return p.DESCRIPTION == ddlDescription.SelectedItem.ToString();
                });
                if (masterResult.DisagreeMasterResultInfo.Count != 0)
                {
                    tv_critical.Text = masterResult.DisagreeMasterResultInfo[0].SCALE;
                }
            }
        }


        /// <summary>
        /// Loads descriptions for the chosen category, using the Disposition field that was stored
        /// when a disposition was selected.
        /// </summary>
        private void ddlCategory_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if (ddlCategory.SelectedItemPosition != 0)
            {
                string Category = ddlCategory.SelectedItem.ToString();
                GetDescription(Category, Disposition);
            }
        }

        /// <summary>
        /// A real disposition stores its text, empties the description spinner and the scale, and
        /// rebuilds the categories so that nothing from the previous disposition stays visible; the
        /// placeholder clears the description and scale but leaves the category list as it is.
        /// </summary>
        private void ddlDisposition_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            if(ddlDisposition.SelectedItemPosition != 0)
            {
                Disposition = ddlDisposition.SelectedItem.ToString();
                ddlDescription.Adapter = null;
                BindCategory(Disposition);
                tv_critical.Text = "";
            }
            else
            {
                ddlDescription.Adapter = null;
                tv_critical.Text = "";
            }
        }

        /// <summary>
        /// Puts "--Select--" at index 0 and the service results after it, so the array has Count +
        /// 1 entries; with 3 results the spinner has 4 items, and positions 1 to 3 map to results 0
        /// to 2.
        /// </summary>
        public void BindDisposition()
        {
            DisagreeMasterResult masterResult = new DisagreeMasterResult();
            masterResult = PCVCCLientAppBridgeFactory.GetUserManagementUIService(CommonFunctions.GetPCLConnection(Activity)).FillDisposition();
            int i = 1;
            string[] Dispositions = new string[masterResult.DisagreeMasterResultInfo.Count + 1];
            Dispositions[0] = "--Select--";
            foreach (DisagreeMasterInfo mi in masterResult.DisagreeMasterResultInfo)
            {
                Dispositions[i] = mi.DISPOSITION;
                i++;
            }
            adapter1 = new Android.Widget.ArrayAdapter(Activity, Resource.Layout.my_spinner, Dispositions);
            adapter1.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            ddlDisposition.Adapter = adapter1;

        }

        /// <summary>
        /// Fills the category spinner for the given disposition in the same layout as
        /// BindDisposition, with the placeholder at index 0 and results from index 1.
        /// </summary>
        public void BindCategory(string Disposition)
        {
            DisagreeMasterResult masterResult = new DisagreeMasterResult();
            masterResult = PCVCCLientAppBridgeFactory.GetUserManagementUIService(CommonFunctions.GetPCLConnection(Activity)).FillCategory(Disposition);
            int i = 1;
            string[] Category = new string[masterResult.DisagreeMasterResultInfo.Count + 1];
            Category[0] = "--Select--";
            foreach (DisagreeMasterInfo mi in masterResult.DisagreeMasterResultInfo)
            {
                Category[i] = mi.CATEGORY;
                i++;
            }
            adapter1 = new Android.Widget.ArrayAdapter(Activity, Resource.Layout.my_spinner, Category);
            adapter1.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            ddlCategory.Adapter = adapter1;
        }

        /// <summary>
        /// Chooses one of two service calls depending on the agent code, builds the description
        /// list with the placeholder first, and updates masterlistDesc only when results are
        /// non-empty, so an empty result keeps the previous cache.
        /// </summary>
        public void GetDescription(string CATEGORY, string Disposition)
        {
            DisagreeMasterResult masterResult = new DisagreeMasterResult();
            IPCVCUIService uiService = null;
            uiService = PCVCCLientAppBridgeFactory.GetUserManagementUIService(CommonFunctions.GetPCLConnection(Activity));
            // An exact string match on this agent code selects the alternate description lookup;
            // every other agent uses FillDescription.
            if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651")
            {
                masterResult = uiService.FillDescriptionForTORRELIA(CATEGORY,Disposition);

            }
            else
            {

            masterResult = uiService.FillDescription(CATEGORY, Disposition);
            }
            int i = 1;
            string[] Description = new string[masterResult.DisagreeMasterResultInfo.Count + 1];
            Description[0] = "--Select--";
            foreach (DisagreeMasterInfo mi in masterResult.DisagreeMasterResultInfo)
            {
                Description[i] = mi.DESCRIPTION;
                i++;
            }
            adapter1 = new Android.Widget.ArrayAdapter(Activity, Resource.Layout.my_spinner, Description);
            adapter1.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            ddlDescription.Adapter = adapter1;
            if (masterResult.DisagreeMasterResultInfo.Count != 0)
            {
                masterlistDesc = masterResult;
            }
        }


        /// <summary>
        /// Toggles between English and Hindi. The switch takes effect only if
        /// CommonFunctions.DownloadLangDate reports content as downloaded, in which case it updates
        /// the global language id and header, reloads captions and reapplies them. Otherwise it
        /// pauses any shared player and shows a notice.
        /// </summary>
        private void langChange_Click(object sender, EventArgs e)
        {
            string lang = "";
            int downlodlang;
            if (CommonVariables.LangID == (int)CommonEnum.Language.English)
            {
                downlodlang = (int)CommonEnum.Language.Hindi;
                lang = "Hindi";
            }
            else
            {
                downlodlang = (int)CommonEnum.Language.English;
                lang = "English";
            }


            Bralerio.AppServices.Info.DownloadLangDate langdownload = CommonFunctions.DownloadLangDate(downlodlang, Activity);
            if (langdownload != null && langdownload.IsDownloaded == true)
            {
                langhead.SetBackgroundColor(Android.Graphics.Color.ParseColor("#b2b2b2"));
                // The global language is changed only after the download check succeeds, so a
                // failed check leaves the current language in place.
                CommonVariables.LangID = downlodlang;
                CommonVariables.Langhead = lang;

                CommonFunctions cm = new CommonFunctions();
                cm.FillCaption(CommonVariables.LangID, Activity);

                ChangeCaption();

            }
            else
            {
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Pause();
                }
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(Activity);
                Android.App.AlertDialog alertDialog = alert.Create();
                alertDialog.SetTitle("Change Language");
                alertDialog.SetMessage("Content Not Downloaded For Selected Language");
                alertDialog.SetButton("Ok", (s, ev) =>
                {
                    alertDialog.Dismiss();
                });

                alertDialog.SetCancelable(false);
                alertDialog.Show();

            }
        }

        /// <summary>
        /// Replaces the content of frameContainer with the language confirmation fragment, which
        /// removes this screen from that container.
        /// </summary>
        private void btnlanguage_Click(object sender, EventArgs e)
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();

            ft.Replace(Resource.Id.frameContainer, new TM_langConfirma());
            ft.Commit();
        }
        /// <summary>
        /// Wired to the submit button in OnCreateView. It checks disposition, then category, then
        /// description, and the first spinner still on its placeholder shows a message and stops;
        /// only when all three pass does it log usage and start the upload.
        /// </summary>
        private void btnexit_Click(object sender, EventArgs e)
        {
            string errormsg = "";
            if (ddlDisposition.SelectedItemPosition == 0)
            {
                errormsg = "Please select  Disposition option.";

                Activity.RunOnUiThread(() =>
                {
                    ShowDialog(errormsg);
                });
                return;
            }
            else if (ddlCategory.SelectedItemPosition == 0)
            {
                errormsg = "Please select  Category  option.";

                Activity.RunOnUiThread(() =>
                {
                    ShowDialog(errormsg);
                });
                return;
            }
            else if (ddlDescription.SelectedItemPosition == 0)
            {
                errormsg = "Please select  Description  option.";

                Activity.RunOnUiThread(() =>
                {
                    ShowDialog(errormsg);
                });
                return;
            }
            CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.SubmitSHORTFALLScreen, "");

            uploaddocument();

        }

        /// <summary>
        /// Leaves the screen after an upload. An empty message means success and goes straight to
        /// disposal and the landing page, while a non-empty message shows a dialog and does the
        /// same only when Ok is pressed; either way the status is then set to "S".
        /// </summary>
        private void alert(string msg)
        {
            if (msg != "")
            {
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(Activity);
                Android.App.AlertDialog alertDialog = alert.Create();
                alertDialog.SetTitle("Disposition Failed");
                alertDialog.SetMessage(msg);
                alertDialog.SetButton("Ok", (s, ev) =>
                {

                    CommonFunctions.DisposeObjects();
                    CommonFunctions.ShowLandingPage(Activity, "Exit");
                    CommonVariables.Pcvcstat = "S";
                });

                alertDialog.SetCancelable(false);
                alertDialog.Show();
            }
            else
            {
                CommonFunctions.DisposeObjects();
                CommonFunctions.ShowLandingPage(Activity, "Exit");
                CommonVariables.Pcvcstat = "S";
            }
        }

        /// <summary>
        /// Shows a validation message whose Ok button only dismisses the dialog, so the user stays
        /// on this screen; an empty message shows nothing.
        /// </summary>
        private void ShowDialog(string msg)
        {
            if (msg != "")
            {
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(Activity);
                Android.App.AlertDialog alertDialog = alert.Create();
                alertDialog.SetTitle("Disposition Failed");
                alertDialog.SetMessage(msg);
                alertDialog.SetButton("Ok", (s, ev) =>
                {

                    alertDialog.Dismiss();
                });

                alertDialog.SetCancelable(false);
                alertDialog.Show();
            }
        }
        /// <summary>
        /// Declared async void, so btnexit_Click returns without waiting for it. It shows a
        /// progress dialog, copies the user's choices into the shared UploadResult, awaits
        /// CallUpload, and then queues the result dialog and the progress dismissal on the UI
        /// thread.
        /// </summary>
        public async void uploaddocument()
        {
            Android.App.ProgressDialog progress;
            progress = Android.App.ProgressDialog.Show(Activity, "", "Updating Disposition it may take few minutes depending on network...", true);

            // A ScreenID of 2 selects the communication-detail disposition label; any other value
            // selects the policy-detail label.
            if (CommonVariables.ScreenID == 2)
            {

                CommonVariables.UploadResult.disposition = "Verify Communication Detail";
            }
            else
            {
                CommonVariables.UploadResult.disposition = "Verify Policy Detail";
            }
            CommonVariables.UploadResult.dispstat = "0";
            CommonVariables.UploadResult.cmnt = txtShortfall.Text;
            CommonVariables.UploadResult.dispositionfailedresion = Disposition;
            // btnexit_Click has already checked that both spinners are past position 0, so these
            // are the labels the user chose rather than the placeholder.
            CommonVariables.UploadResult.category = ddlCategory.SelectedItem.ToString();
            CommonVariables.UploadResult.discription = ddlDescription.SelectedItem.ToString();
            CommonVariables.UploadResult.scale = tv_critical.Text;
            // Combo plans upload the combo id as the application number; otherwise the proposal's
            // application number is used.
            if (CommonVariables.ISCombo)
            {
                CommonVariables.UploadResult.applnumb = CommonVariables.PraposalDetailResultInfoComboPlan.comboid;
            }
            else
            {
                CommonVariables.UploadResult.applnumb = CommonVariables.praposalDetailResultInfo.ApplicationNumber;
            }
            UpdateDispositionResultInfo resultStat = await CommonFunctions.CallUpload(Activity, CommonVariables.IsOffline);

            // The status is compared with "success" case-sensitively, and any other value,
            // including different casing, is handled as a failure whose Message is shown.
            if (resultStat.Status == "success")
            {
                Activity.RunOnUiThread(() => alert(""));

                Activity.RunOnUiThread(() =>
                {
                    if (progress != null)
                    {
                        progress.Dismiss();
                    }
                });
            }
            else
            {
                Activity.RunOnUiThread(() => alert(resultStat.Message));

                Activity.RunOnUiThread(() =>
                {
                    if (progress != null)
                    {
                        progress.Dismiss();
                    }
                });

            }

        }
        /// <summary>
        /// Applies caption texts from the shared caption data, converting each from HTML to plain
        /// text with Html.FromHtml(...).ToString(); any exception is swallowed, so a failing
        /// caption leaves the remaining texts as they were.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                // The header title is an Activity-level view held in CommonVariables, so this also
                // changes the header that other screens display.
                CommonVariables.txt_header_title.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.DispotionRemark).ToString();

                if (CommonVariables.CaptionMasterResultInfo != null)
                {
                    KindlyDetail.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.KindlyDetail).ToString();
                    RegretMsg.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.RegretMsg).ToString();
                    btnubmit.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnubmit).ToString();
                }
            }
            catch { }
        }
    }
}
