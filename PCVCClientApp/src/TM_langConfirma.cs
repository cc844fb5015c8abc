/*
 * Builds the fragment where the user picks a language and confirms details before going on.
 * OnCreateView resets shared screen state in CommonVariables, loads captions and audio for the
 * current language and fills a two-item spinner; spn_ItemSelected switches the language or offers
 * to open RESTDemo. btnstart_Click checks the network, the checkbox and the language state before
 * running the OTP request on a worker thread. ChangeCaption must run after the views are found,
 * because it writes the loaded caption text into them.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Threading;
using Android.Content.PM;
using Android.Net;
using Android.Content;
using System.Collections;
using Bralerio.AppServices.Info;
using Android.Media;
using System.Security.Policy;
using Plugin.Clipboard;
using Android.Locations;
using Android.Provider;
using Android.Util;
using Android.Graphics;

namespace PCVCClientApp
{
    public class TM_langConfirma : Fragment
    {
        Spinner spn;
        /// <summary>
        /// Fixed spinner entries; an entry's index is its spinner position, so SetSelection(i)
        /// depends on this order.
        /// </summary>
        public string[] data = new string[2];
        ArrayAdapter adapter;
        View view;
        /// <summary>
        /// Maps each spinner label in data to its language id. spn_ItemSelected uses it to turn the
        /// selected text back into an id.
        /// </summary>
        public Hashtable mtable;
        /// <summary>
        /// Holds the label most recently selected in the spinner.
        /// </summary>
        string keyvalue = "";
        TextView langSelConf;
        TextView PreLogVeriDesc;
        TextView Langchoice;
        TextView MobNoVeriMsg;
        Button btnstart;
        CheckBox PraopNameConfirmMsg;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Releases any player left in CommonVariables and clears the reference. A failure here
            // is ignored so the screen still builds.
            try
            {
                if (CommonVariables._player != null)
                {
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch(Exception) { }
            View view = inflater.Inflate(Resource.Layout.langConfirma, container, false);

            // Resets the shared sequence, screen and language before anything below reads LangID.
            CommonVariables.seqID = 1; CommonVariables.ScreenID = 1; CommonVariables.LangID = (int)CommonEnum.Language.English;

            LanguageResultInfo languageResultInfo = new LanguageResultInfo();
            mtable = new Hashtable();
            CommonFunctions cf = new CommonFunctions();
            languageResultInfo = cf.GetLanguage(this.Activity);

            // Takes the first downloaded language from the list, but only while LangID is still 0.
            foreach (LanguageInfo x in languageResultInfo.LaugageList)
            {
                if (CommonVariables.LangID == 0 && x.IsDownloaded == true)
                {
                    CommonVariables.LangID = x.LangID;
                    break;
                }
            }
            try
            {
                // mtable is created fresh on each OnCreateView, so these two Add calls cannot hit
                // a duplicate key.
                if (languageResultInfo != null)
                {
                    data[0] = "English";
                    mtable.Add("English", (int)CommonEnum.Language.English);
                    data[1] = "Hindi";
                    mtable.Add("Hindi", (int)CommonEnum.Language.Hindi);
                }
            }
            catch (Exception e)
            {
            }

            AudioMasterInputInfo AudioMasterInputInfo = new AudioMasterInputInfo();
            AudioMasterInputInfo.langId = CommonVariables.LangID;
            // Field and caption data are loaded before ChangeCaption, which reads
            // CaptionMasterResultInfo, and before the audio master for the same LangID.
            cf.FillField(this.Activity);
            cf.FillCaption(CommonVariables.LangID, this.Activity);
            cf.FillAudioMaster(this.Activity, AudioMasterInputInfo);
            CommonVariables.UploadResult = new UploadResultInfo();
            CommonVariables.UploadResult.otptrigcount = "0";
            PraopNameConfirmMsg = view.FindViewById<CheckBox>(PCVCClientApp.Resource.Id.chkListenName);
            langSelConf = view.FindViewById<TextView>(Resource.Id.txtSelectLanguage);
            PreLogVeriDesc = view.FindViewById<TextView>(Resource.Id.txtSelfDec);
            Langchoice = view.FindViewById<TextView>(Resource.Id.textView11);
            MobNoVeriMsg = view.FindViewById<TextView>(Resource.Id.txtConfirmNumber);
            btnstart = view.FindViewById<Button>(Resource.Id.btnStart);

            ChangeCaption();
            btnstart.Click += btnstart_Click;
            adapter = new ArrayAdapter(this.Activity, Resource.Layout.MyLanSpinner, data);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spn = view.FindViewById<Spinner>(Resource.Id.languagespinner);
            spn.Adapter = adapter;
            spn.ItemSelected += spn_ItemSelected;

            // Moves the spinner to the current language. The language's name from the list is
            // stored in Langhead and then matched against data. For example, Langhead "Hindi"
            // matches data[1], so position 1 is selected.
            if (CommonVariables.LangID != 0)
            {
                foreach (LanguageInfo x in languageResultInfo.LaugageList)
                {
                    if (x.LangID == CommonVariables.LangID)
                    {
                        CommonVariables.Langhead = x.LangName;
                    }
                }
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i].Equals(CommonVariables.Langhead))
                    {
                        spn.SetSelection(i);
                    }
                }
            }

            // Adds 10dp of left padding to the checkbox, converted to pixels and rounded. For
            // example, density 2.0 gives 10*2.0+0.5 = 20.5, which truncates to 20 px.
            float dp = this.Activity.Resources.DisplayMetrics.Density;
            PraopNameConfirmMsg.SetPadding(PraopNameConfirmMsg.PaddingLeft + (int)(10 * dp + 0.5f), PraopNameConfirmMsg.PaddingTop, PraopNameConfirmMsg.PaddingRight, PraopNameConfirmMsg.PaddingBottom);
            return view;
        }

        private void spn_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // A label missing from mtable gives null, and the (int) cast then throws. The
                // catch below ends the handler silently.
                keyvalue = spn.SelectedItem.ToString();
                int val = (int)mtable[keyvalue];
                CommonFunctions.getlangstatus(val, this.Activity);
                // The check runs after getlangstatus, so it sees whatever that call leaves in
                // downloadlangdate. A non-empty value switches the language at once.
                if (CommonVariables.downloadlangdate != null && CommonVariables.downloadlangdate != "")
                {
                    // LangID is set before captions and audio are reloaded, because both reads
                    // below use it.
                    CommonVariables.LangID = val;
                    CommonFunctions cf = new CommonFunctions();
                    AudioMasterInputInfo AudioMasterInputInfo = new AudioMasterInputInfo();
                    AudioMasterInputInfo.langId = CommonVariables.LangID;
                    cf.FillCaption(CommonVariables.LangID, this.Activity);
                    cf.FillAudioMaster(this.Activity, AudioMasterInputInfo);
                    ChangeCaption();
                }
                else
                {
                    var alert = new AlertDialog.Builder(this.Activity).Create();
                    alert.SetTitle("Change Language");
                    alert.SetMessage("Content Not Downloaded For Selected Language. Do you want to download");
                    // Yes makes the new language current and replaces the container's contents
                    // with RESTDemo.
                    alert.SetButton("Yes", (c, ev) =>
                    {
                        CommonVariables.LangID = val;
                        FragmentTransaction transaction = FragmentManager.BeginTransaction();
                        RESTDemo fragment = new RESTDemo();
                        transaction.SetCustomAnimations(Resource.Animation.slide_up, Resource.Animation.slide_down);
                        transaction.Replace(Resource.Id.container, fragment, "RESTDemo");
                        transaction.Commit();
                    });
                    // No keeps LangID unchanged and moves the spinner back to the current
                    // language. It uses the same name lookup as OnCreateView.
                    alert.SetButton2("No", (c, ev) =>
                    {
                        LanguageResultInfo languageResultInfo = new LanguageResultInfo();
                        CommonFunctions cf = new CommonFunctions();
                        languageResultInfo = cf.GetLanguage(this.Activity);

                        if (CommonVariables.LangID != 0)
                        {
                            foreach (LanguageInfo x in languageResultInfo.LaugageList)
                            {
                                if (x.LangID == CommonVariables.LangID)
                                {
                                    CommonVariables.Langhead = x.LangName;
                                }
                            }
                            for (int i = 0; i < data.Length; i++)
                            {
                                if (data[i].Equals(CommonVariables.Langhead))
                                {
                                    spn.SetSelection(i);
                                }
                            }
                        }
                        alert.Dismiss();
                    });
                    // The dialog cannot be cancelled, so the user has to choose Yes or No.
                    alert.SetCancelable(false);
                    alert.Show();
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Continues only when the network is connected and the checkbox is ticked. Otherwise it
        /// shows an alert and re-enables the button.
        /// </summary>
        private void btnstart_Click(object sender, EventArgs e)
        {
            if (CommonFunctions.isNetworkConnected(this.Activity))
            {
                if (PraopNameConfirmMsg.Checked == true)
                {
                    // The language's download state picks the path. If downloaded, the OTP flow
                    // runs; if not, RESTDemo takes over the container.
                    if (CommonFunctions.DownloadLangDate(CommonVariables.LangID, this.Activity).IsDownloaded)
                    {
                        // The button is disabled before the background work starts. This path does
                        // not enable it again.
                        btnstart.Enabled = false;
                        Android.App.ProgressDialog mdialog = Android.App.ProgressDialog.Show(this.Activity, "", "Please Wait it may take few minutes depending on network...", true);
                        // GetOTP runs off the UI thread. The dialog is dismissed and
                        // ScreenSequence is called through RunOnUiThread, which queues them in
                        // that order after GetOTP returns. The usage log upload then runs on the
                        // worker thread.
                        new Thread(new ThreadStart(delegate
                        {
                            CommonFunctions.GetOTP(this.Activity);
                            this.Activity.RunOnUiThread(() =>
                            {
                                mdialog.Dismiss();
                            });
                            this.Activity.RunOnUiThread(() =>
                            {
                                CommonFunctions.ScreenSequence(this.Activity);
                            });

                            CommonFunctions.UploadUsageLog(this.Activity, PCVCLogEnum.ConfirmPersonalDetail, "");
                        }
                        )).Start();
                    }
                    else
                    {
                        // The transaction is begun here, but it is configured and committed inside
                        // RunOnUiThread.
                        FragmentTransaction transaction = FragmentManager.BeginTransaction();
                        this.Activity.RunOnUiThread(() =>
                        {
                            transaction.SetCustomAnimations(Resource.Animation.slide_up, Resource.Animation.slide_down).Replace(Resource.Id.container, new RESTDemo(), "RESTDemo").Commit();
                        });
                    }

                    // Langhead is set from LangID on both paths, right after the work above is
                    // started or queued.
                    if (CommonVariables.LangID == (int)CommonEnum.Language.English)
                    {
                        CommonVariables.Langhead = "English";
                    }

                    if (CommonVariables.LangID == (int)CommonEnum.Language.Hindi)
                    {
                        CommonVariables.Langhead = "Hindi";
                    }
                }
                else
                {
                    // Re-enabling the button lets the user try again after ticking the checkbox.
                    btnstart.Enabled = true;
                    CommonFunctions.ShowAlert(this.Activity, "Alert", "Please tick the checkbox for confirmation");
                }
            }
            else
            {
                btnstart.Enabled = true;
                CommonFunctions.ShowAlert(this.Activity, "Alert", "Please check the internet connection on your device");
            }
        }

        /// <summary>
        /// Fills every text view from the caption data for the current language. Each
        /// Html.FromHtml(...).ToString() call removes markup and keeps plain text.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                // Clears the shared header title that sits outside this fragment's view.
                CommonVariables.txt_header_title.Text = "";
                // Fills the placeholders from the proposal details. For example, "<ProposerName>"
                // becomes ProposerName, and "<ApplicationNumber>" becomes its Convert.ToString
                // form. The local variable has the same name as the checkbox field, so the lines
                // below use this. to reach the field.
                string PraopNameConfirmMsg = CommonVariables.CaptionMasterResultInfo.PraopNameConfirmMsg.Replace("<ProposerName>", CommonVariables.praposalDetailResultInfo.ProposerName).Replace("<ApplicationNumber>", Convert.ToString(CommonVariables.praposalDetailResultInfo.ApplicationNumber));
                this.PraopNameConfirmMsg.Text = Android.Text.Html.FromHtml(PraopNameConfirmMsg).ToString();
                this.langSelConf.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.langSelConf).ToString();
                this.PreLogVeriDesc.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PreLogVeriDesc).ToString();
                this.Langchoice.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.Langchoice).ToString();
                this.MobNoVeriMsg.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.MobNoVeriMsg).ToString();
                this.btnstart.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.Start).ToString();
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }
        }
    }
}
