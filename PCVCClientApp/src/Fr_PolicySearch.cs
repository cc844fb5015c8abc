/*
 * Looks up an application or combo plan for verification, checks the agent's entries against it,
 * and starts the narrated verification for the chosen language. OnCreateView wires the views and
 * restores shared state. btnProceed_Click validates the input and, on a worker thread, picks the
 * single or combo path and the local store or the server through offline, offlinecombo,
 * getPraposal and getComboPraposal. btnsearch_Click later runs SetLanguage and then btnstart_Click
 * on another worker thread. The lookups publish their record into CommonVariables and report
 * problems through the msg field, which UI callbacks show and then clear. Proceed enables the
 * proposer checkbox once a record is found, and Start will not run until that checkbox is ticked,
 * so the two buttons are meant to be used in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Bralerio.AppServices.Info;
using System.Collections;
using System.Json;
using Android.Text;
using Bralerio.AppServices.BridgeFactory;
using PCVCClientApp.Class;

namespace PCVCClientApp
{
    /// <summary>
    /// Search screen for one application or combo plan. It resolves the record from the local store
    /// first and the server second, checks the entered mobile number and date of birth against it,
    /// asks the agent to confirm the proposer, sets the narration language and then starts the
    /// verification flow. Most state is shared through CommonVariables, so the order in which
    /// fields are set there matters to the screens that follow.
    /// </summary>
    public class Fr_PolicySearch : Android.App.Fragment
    {
        /// <summary>
        /// Holds the message to show after a background lookup. Worker threads write it and UI
        /// callbacks read it, then reset it to "". An empty string means there is nothing to
        /// report.
        /// </summary>
        private string msg = "";
        /// <summary>
        /// Application number for the current record. It is set when an incomplete application is
        /// resumed in OnCreateView, or from the number part of a suggestion picked in
        /// et_customer_name_ItemClick. GetPropasalList and GetHeirarchyResult copy it into the
        /// proposal objects they build, so it must be set before either runs if those objects are
        /// to carry a number.
        /// </summary>
        public string AppNo = "";
        /// <summary>
        /// Name put into the confirmation caption by ChangeCaption when there is no proposal or no
        /// proposer name. et_customer_name_ItemClick replaces it with the trimmed name part of a
        /// picked "name-appno" suggestion.
        /// </summary>
        public string UserName = "(Customer Name)";
        /// <summary>
        /// The only id for which DialogFragment returns a date picker. Any other id gets null.
        /// </summary>
        const int DATE_DIALOG_ID = 0;
        /// <summary>
        /// Date most recently passed to OnDateSet. DialogFragment also uses it to seed the picker,
        /// so the picker opens on the last chosen date. Until OnDateSet runs it holds DateTime's
        /// default value.
        /// </summary>
        private DateTime date;
        private TextView txtappno, dateDisplay;
        /// <summary>
        /// Holds the application or combo number typed by the agent. The lookups read it trimmed
        /// and upper-cased, the combo test in btnProceed_Click reads its prefix and length, and its
        /// TextChanged handler resets the name field on every edit.
        /// </summary>
        private TextView txtAgentNO;
        /// <summary>
        /// Mobile number entered by the agent. IsValid requires exactly ten digits unless the
        /// stored number starts with "L", and the local paths compare it, trimmed, with the stored
        /// record's number.
        /// </summary>
        private TextView txtMobNo;
        /// <summary>
        /// Date of birth as text. DateSelect_OnClick writes it as unpadded year-month-day, and that
        /// exact text is compared with the stored dates and sent encrypted to the server lookups.
        /// </summary>
        private TextView txtDOB;
        /// <summary>
        /// Calendar icon. Tapping it opens the date picker through DateSelect_OnClick.
        /// </summary>
        private ImageView calicon;
        ISharedPreferences preferences;
        /// <summary>
        /// The Start button. btnsearch_Click disables it while a run is under way, and many paths
        /// enable it again: ShowAlert, the failure handlers of every lookup, OnResume and the end
        /// of the worker in btnsearch_Click.
        /// </summary>
        Button btnsearch;

        /// <summary>
        /// Feeds the language spinner from the data array. It is built after data is filled, so the
        /// spinner's positions match data's indices.
        /// </summary>
        ArrayAdapter adapter;
        /// <summary>
        /// Suggestion adapters built from the logged-in user's AgentList in OnCreateView.
        /// et_agent_name_ItemClick later replaces CustomerAdapter with the application numbers
        /// returned for a chosen agent.
        /// </summary>
        ArrayAdapter AgentAdapter;
        ArrayAdapter CustomerAdapter;
        /// <summary>
        /// Agent code taken either from the resumed incomplete record's agent detail or from the
        /// first part of a picked agent suggestion.
        /// </summary>
        public string AgentCode;
        /// <summary>
        /// Language spinner. Its selected label is the key looked up in mtable, and
        /// spn_ItemSelected runs whenever the selection changes, including changes made in code
        /// through SetSelection.
        /// </summary>
        Spinner spn;
        /// <summary>
        /// Maps a language name, as shown in the spinner, to its language ID. spn_ItemSelected
        /// casts the stored value back to int.
        /// </summary>
        public Hashtable mtable;
        TextView langSelConf;
        TextView PreLogVeriDesc;
        TextView Langchoice;
        TextView MobNoVeriMsg;
        Button btnstart;
        /// <summary>
        /// Proceed button. Its handler validates the input and resolves the application before
        /// Start can be used.
        /// </summary>
        Button btnProceed;
        /// <summary>
        /// Proposer confirmation checkbox. It starts disabled and is enabled after a successful
        /// lookup, when an incomplete application is resumed, or when a customer suggestion is
        /// picked. btnsearch_Click and btnstart_Click both require it to be ticked.
        /// </summary>
        CheckBox PraopNameConfirmMsg;
        /// <summary>
        /// Spinner labels, in the same order as the language list, so a spinner position is also an
        /// index into this array. It is replaced in OnCreateView once the language list loads.
        /// </summary>
        public string[] data = new string[2];
        /// <summary>
        /// Caption beside the checkbox, holding the proposer name. The Proceed success paths and
        /// et_customer_name_ItemClick split this text on ',' and replace the segment after the
        /// first comma with the bold proposer name, so they expect at least one comma in the
        /// caption produced by ChangeCaption.
        /// </summary>
        TextView PraopNameConfirmMsgtxt;
        List<UserList> userlist;
        public ArrayList Hagent;
        public ArrayList Hcustomer;
        /// <summary>
        /// Looked up with the same view id as txtappno, so writing through either field changes the
        /// same text on screen.
        /// </summary>
        private TextView et_customer_name = null;
        /// <summary>
        /// Label most recently read from the spinner, used as the key into mtable.
        /// </summary>
        private string keyvalue = "";
        private LinearLayout llactionbar;
        /// <summary>
        /// Input method manager used to hide the soft keyboard after a lookup and before
        /// verification starts. It is set in OnCreateView, so the handlers that use it depend on
        /// that having run first.
        /// </summary>
        InputMethodManager imm;
        private string getvalue;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The shared action bar is hidden while this screen is shown.
            View view = inflater.Inflate(Resource.Layout.Fr_PolicySearch, container, false);
            CommonVariables.llactionbar.Visibility = Android.Views.ViewStates.Gone;
            txtappno = view.FindViewById<TextView>(Resource.Id.txtappno);
            txtAgentNO = view.FindViewById<TextView>(Resource.Id.txtAgentNO);
            // InputFilterAllCaps upper-cases letters as they are typed. The prefix tests in
            // IsValid and btnProceed_Click still call ToUpper themselves, so text set in code,
            // such as an argument or the iAgent number, is treated the same way.
            txtAgentNO.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterAllCaps() });


            // When the fragment is opened with an application number, that number goes into the
            // application-number field. It is also stored globally, because IsValid reads
            // CommonVariables.ApplictionNo before btnProceed_Click has copied the field into it.
            if (Arguments != null)
            {
                // GetString with a default gives an empty string when the key is missing, so both
                // the field and the global number are set to "" rather than left null.
                string ApplicationNumber = Arguments.GetString("ApplicationNumber", string.Empty);
                txtAgentNO.Text = ApplicationNumber;
                CommonVariables.ApplictionNo = ApplicationNumber;

            }
            PraopNameConfirmMsg = view.FindViewById<CheckBox>(Resource.Id.PraopNameConfirmMsg);
            PraopNameConfirmMsgtxt = view.FindViewById<TextView>(Resource.Id.PraopNameConfirmMsgtxt);
            // Same id as txtappno, so et_customer_name and txtappno refer to one view from here
            // on.
            et_customer_name = view.FindViewById<TextView>(Resource.Id.txtappno);
            txtMobNo = view.FindViewById<TextView>(Resource.Id.txtMobileNo);
            txtDOB = view.FindViewById<TextView>(Resource.Id.txtDOB);
            calicon = view.FindViewById<ImageView>(Resource.Id.calicon);
            calicon.Click += DateSelect_OnClick;

            // One typeface from the app's assets is applied to the declaration label, the
            // checkbox, its caption text and the text fields below.
            Typeface font = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "pfhandbookprolight.otf");
            var lblCustomerDeclaration = view.FindViewById<TextView>(Resource.Id.lblCustomerConfirmation);
            lblCustomerDeclaration.Typeface = font;
            txtappno.Typeface = font;
            txtAgentNO.Typeface = font;
            PraopNameConfirmMsg.Typeface = font;
            PraopNameConfirmMsgtxt.Typeface = font;
            et_customer_name.Typeface = font;

            btnsearch = view.FindViewById<Button>(Resource.Id.btnsearch);
            btnProceed = view.FindViewById<Button>(Resource.Id.btnProceed);
            // Proceed runs validation and the lookup. btnsearch is the Start button, which begins
            // verification once the checkbox is ticked.
            btnProceed.Click += btnProceed_Click;
            btnsearch.Click += btnsearch_Click;
            btnsearch.Enabled = true;
            // The checkbox stays disabled until a lookup succeeds, a suggestion is picked, or an
            // incomplete application is resumed below.
            PraopNameConfirmMsg.Enabled = false;

            // Any edit to the application number resets the name field. It shows the stored
            // incomplete policy holder if there is one, and is blank otherwise. This makes the
            // agent re-run Proceed for a different application.
            txtAgentNO.TextChanged += (sender, e) =>
            {
                // Null, empty and whitespace all count as no resumed application, so in that case
                // the name field is simply cleared.
                if (!string.IsNullOrWhiteSpace(Convert.ToString(CommonVariables.IncompleteAppno)))
                {
                    txtappno.Text = CommonVariables.IncompletePolicyHolder;
                }
                else
                {
                    txtappno.Text = string.Empty;
                }
            };

            // Download state is checked for language IDs 1 and 2. Only language 1 decides the
            // audio-downloaded flag.
            DownloadLangDate downloadlang = CommonFunctions.DownloadLangDate((int)CommonEnum.Language.English, Activity);
            DownloadLangDate downloadlang1 = CommonFunctions.DownloadLangDate((int)CommonEnum.Language.Hindi, Activity);


            if (downloadlang.IsDownloaded)
            {
                CommonVariables.IsAudioDownloaded = true;
            }
            else
            {
                CommonVariables.IsAudioDownloaded = false;
            }

            // Marks the verification status as "S" every time the screen is built.
            CommonVariables.Pcvcstat = "S";
            // Resuming an incomplete application: the agent code and the proposer confirmation
            // text are restored from the saved incomplete record, and the confirmation checkbox is
            // enabled without a new search.
            if (!string.IsNullOrWhiteSpace(Convert.ToString(CommonVariables.IncompleteAppno)))
            {
                // AppNo takes the resumed number, so the suggestion and hierarchy calls that read
                // AppNo use it.
                AppNo = Convert.ToString(CommonVariables.IncompleteAppno);
                txtappno.Text = CommonVariables.IncompletePolicyHolder;
                string UserCustomerName = string.Empty;
                string PraopNameConfirmMsg1 = string.Empty;
                // IncompleteAgentDetail is either "code-name" or a bare code. Only the part before
                // the first '-' is kept as the agent code.
                if (CommonVariables.IncompleteAgentDetail.Contains('-'))
                {
                    // For "M001-Agent One" the agent code becomes "M001". In this branch the
                    // application-number field keeps whatever it already holds.
                    AgentCode = CommonVariables.IncompleteAgentDetail.Split('-')[0];
                }
                else
                {
                    // The chained assignment puts the bare code into both AgentCode and the
                    // application-number field. Setting the field raises its TextChanged handler,
                    // which puts the stored policy holder back into the name field.
                    AgentCode = txtAgentNO.Text = CommonVariables.IncompleteAgentDetail;
                }
                PraopNameConfirmMsg.Enabled = true;
                // Start stays usable here, but btnsearch_Click still refuses to run until the
                // checkbox is ticked.
                btnsearch.Enabled = true;

                // When the holder text contains '-', only the part of the proposer name before its
                // first '-' goes into the <InsuredName> placeholder. For "Name-APP1" that is
                // "Name". CommonVariables.praposalDetailResultInfo must already be filled, or this
                // throws.
                if (CommonVariables.IncompletePolicyHolder.Contains('-'))
                {
                    UserCustomerName = CommonVariables.praposalDetailResultInfo.ProposerName.Split(new Char[] { '-' })[0];
                    PraopNameConfirmMsg1 = CommonVariables.CaptionMasterResultInfo.PraopNameConfirmMsg.Replace("<InsuredName>", UserCustomerName);
                    // Html.FromHtml(...).ToString() keeps only the text, so tags such as bold
                    // markers in the caption are removed and entities are turned into characters
                    // before the caption is shown.
                    PraopNameConfirmMsgtxt.Text = Android.Text.Html.FromHtml(PraopNameConfirmMsg1).ToString();
                }
                else
                {
                    // Without a '-' in the holder text, the whole ProposerName goes into the
                    // placeholder.
                    string propname = CommonVariables.praposalDetailResultInfo.ProposerName;
                    PraopNameConfirmMsg1 = CommonVariables.CaptionMasterResultInfo.PraopNameConfirmMsg.Replace("<InsuredName>", propname);
                    PraopNameConfirmMsgtxt.Text = Android.Text.Html.FromHtml(PraopNameConfirmMsg1).ToString();
                }

            }

            // When opened from the iAgent app, the search starts at once with the application
            // number passed in. The Start button stays disabled until that search finishes.
            if (CommonVariables.isCallFromiAgent)
            {
                // Setting the text raises the TextChanged handler, so the name field is reset
                // before the search runs.
                txtAgentNO.Text = CommonVariables.iAApplicationNo;
                btnsearch.Enabled = false;
                // The search runs on a worker thread, as Proceed's does, so that its network and
                // database work does not hold up the screen.
                new System.Threading.Thread(new System.Threading.ThreadStart(delegate
                {
                    // The boolean result is not used. The outcome is reported only through msg,
                    // and on success the record is already in
                    // CommonVariables.praposalDetailResultInfo and saved locally by getPraposal.
                    getPraposal();

                    // Only a non-empty msg raises an alert. It is cleared on the UI thread after
                    // the alert is shown, so later callbacks start with nothing to report.
                    if (msg != "")
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                            msg = "";
                        });
                    }
                })).Start();

            }

            // Kept in a field for the keyboard-hiding calls in the Proceed callbacks,
            // et_customer_name_ItemClick and btnstart_Click.
            imm = (InputMethodManager)this.Activity.GetSystemService(Context.InputMethodService);

            // Any narration player left over from an earlier run is released, so that audio does
            // not keep playing and the player is not held while a new verification starts.
            try
            {
                if (CommonVariables._player != null)
                {
                    // The reference is cleared after Release so that the next run creates a new
                    // player. If Release throws, the empty catch swallows the exception and the
                    // reference is left as it was.
                    CommonVariables._player.Release();
                    CommonVariables._player = null;
                }
            }
            catch (Exception ex)
            {

            }
            // Every new search begins at the first screen and sequence, with language 1 as the
            // default.
            CommonVariables.seqID = 1;
            CommonVariables.ScreenID = 1;
            // Language 1 becomes the default for this screen. The spinner is moved to it further
            // down, and the ItemSelected raised by that move reloads captions for it.
            CommonVariables.LangID = (int)CommonEnum.Language.English;
            Hagent = new ArrayList();
            Hcustomer = new ArrayList();
            // The sample list is replaced just below by the logged-in user's agent list. Only its
            // length sizes the arrays built from it.
            userlist = new List<UserList>
                        {
                            new UserList{ ID = 1, Desc = "Sample Agent One-M001", UserCode = "M001"},
                            new UserList { ID = 2, Desc = "Sample Agent Two-M002",UserCode = "M002"},
                            new UserList{ ID = 3, Desc = "Sample Agent Three-M003", UserCode = "M003"}
                        };

            int x = 0;
            string[] agent = new string[userlist.Count];
            string[] customer = new string[userlist.Count];
            // Each Desc is copied into both arrays by position. Both arrays are replaced right
            // after the loop.
            foreach (var u in userlist)
            {
                agent[x] = u.Desc;
                customer[x] = u.Desc;
                x = x + 1;
            }

            // The agent and customer suggestion arrays both refer to the same AgentList array.
            agent = customer = CommonVariables.userManagementResultInfo.AgentList;
            AgentAdapter = new ArrayAdapter(Activity, Android.Resource.Layout.SimpleDropDownItem1Line, agent);
            var et_agent_name = view.FindViewById<TextView>(Resource.Id.txtAgentNO);

            CustomerAdapter = new ArrayAdapter(Activity, Android.Resource.Layout.SimpleDropDownItem1Line, customer);
            // Looked up again by the same id, so et_customer_name still refers to the txtappno
            // view.
            et_customer_name = view.FindViewById<TextView>(Resource.Id.txtappno);

            LanguageResultInfo resultLang = new LanguageResultInfo();
            mtable = new Hashtable();
            CommonFunctions common = new CommonFunctions();
            // The language list read here feeds the default-language choice, the spinner labels
            // and the name-to-ID table.
            resultLang = common.GetLanguage(Activity);

            // A language is chosen from the list only when no language ID is set. In that case the
            // first downloaded language is used.
            foreach (LanguageInfo lang in resultLang.LaugageList)
            {
                if (CommonVariables.LangID == 0 && lang.IsDownloaded == true)
                {
                    CommonVariables.LangID = lang.LangID;
                    break;
                }
            }

            try
            {
                // Each language name goes into both data and mtable. If a name appears twice,
                // Hashtable.Add throws, and the empty catch leaves data only partly filled.
                if (resultLang != null)
                {
                    data = new string[resultLang.LaugageList.Count];
                    for (int i = 0; i < resultLang.LaugageList.Count; i++)
                    {
                        data[i] = resultLang.LaugageList[i].LangName;
                        // Example: a list of ("Alpha", 4) and ("Beta", 7) gives data {"Alpha",
                        // "Beta"} and mtable Alpha→4, Beta→7. Spinner position 1 then shows
                        // "Beta", and spn_ItemSelected maps it to ID 7.
                        mtable.Add(resultLang.LaugageList[i].LangName, resultLang.LaugageList[i].LangID);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            // A fresh upload record is created for each visit to this screen. Its OTP trigger
            // count starts as the text "0", which btnstart_Click parses and increments each time
            // the local flow starts.
            CommonVariables.UploadResult = new UploadResultInfo();
            CommonVariables.UploadResult.otptrigcount = "0";

            // The adapter is built after data is filled. If the language list failed to load, the
            // spinner shows the default two-slot array, which holds nulls.
            adapter = new ArrayAdapter(Activity, Android.Resource.Layout.SimpleSpinnerDropDownItem, data);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spn = view.FindViewById<Spinner>(Resource.Id.spinner1);
            spn.Adapter = adapter;



            // The handler is attached before SetSelection below. Selecting the stored language
            // therefore also raises ItemSelected, which reloads captions for that language.
            spn.ItemSelected += spn_ItemSelected;

            // The spinner is moved to the current language. Langhead keeps the matched name for
            // later screens.
            if (CommonVariables.LangID != 0)
            {
                // If several entries share the current ID, the last one wins, because the loop
                // does not stop at the first match.
                foreach (LanguageInfo lang in resultLang.LaugageList)
                {
                    if (lang.LangID == CommonVariables.LangID)
                    {
                        CommonVariables.Langhead = lang.LangName;
                    }
                }
                // The spinner is matched by exact label text. If no label equals Langhead,
                // SetSelection is not called and the spinner keeps its first item.
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i].Equals(CommonVariables.Langhead))
                    {
                        // SetSelection with a new position raises ItemSelected, which calls
                        // spn_ItemSelected for the stored language.
                        spn.SetSelection(i);
                    }
                }
            }

            return view;
        }


        /// <summary>
        /// Opens the date picker for the date of birth. The chosen date is written as
        /// year-month-day with no zero padding, for example 7 March 1985 becomes "1985-3-7".
        /// GetPraposalResult writes server dates in the same form, so the two strings can be
        /// compared as plain text.
        /// </summary>
        private void DateSelect_OnClick(object sender, EventArgs eventArgs)
        {
            // DatePickerFragment calls this delegate with the chosen date. The local variable
            // named date shadows the field, so the date field used by DialogFragment is not
            // changed here.
            DatePickerFragment frag = DatePickerFragment.NewInstance(delegate (DateTime time)
            {
                var date = time.Year.ToString() + "-" + time.Month.ToString() + "-" + time.Day.ToString();
                txtDOB.Text = date;
            });
            // The picker is shown through the fragment manager under the picker's own TAG.
            frag.Show(base.FragmentManager, DatePickerFragment.TAG);
        }

        /// <summary>
        /// Suggestion entries have the form "name-code". Index 1, after the first '-', is sent as
        /// the agent code for the proposal lookup. An entry with no '-' throws
        /// IndexOutOfRangeException.
        /// </summary>
        private async void et_agent_name_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            TextView selectedAgent = (TextView)sender;
            string[] splitadata = selectedAgent.Text.Split('-');
            ProgressDialog progressDialog = ProgressDialog.Show(Activity, "", "please wait...", true);
            // The part after the first '-' is sent to the server, while AgentCode below keeps the
            // part before it. For "Agent One-M001" the call receives "M001" and AgentCode becomes
            // "Agent One".
            string[] result = await GetPropasalList(splitadata[1].ToString());
            AgentCode = splitadata[0].ToString();
            // The returned numbers replace the customer suggestion adapter. If the lookup failed,
            // this is a single empty entry.
            CustomerAdapter = new ArrayAdapter(Activity, Android.Resource.Layout.SimpleDropDownItem1Line, result);
            progressDialog.Dismiss();
        }

        /// <summary>
        /// Fetches the application numbers for an agent on a worker thread. Every failure returns a
        /// one-element array holding "": no network, no response, a status other than success, or a
        /// parse error. An empty result is therefore never an empty array.
        /// </summary>
        public Task<string[]> GetPropasalList(string AgentCode)
        {
            return Task.Run(() =>
            {
                UserManagementInputInfo inputInfo = new UserManagementInputInfo();
                UserManagementResultInfo userManagementResultInfo = new UserManagementResultInfo();
                PraposalDetailResultInfo praposalDetailResultInfo = new PraposalDetailResultInfo();
                praposalDetailResultInfo.ApplicationNumber = AppNo;
                // The network check runs before any URL is built. Without a connection the method
                // returns at once, with no retry and no log line.
                if (CommonFunctions.isNetworkConnected(Activity))
                {
                    string strJson = string.Empty;
                    string URL = CommonFunctions.GetBASEURL() + "/getproposallist?";

                    Class.Encry encrypt = new Class.Encry();
                    string appversion = Application.Context.PackageManager
                                                           .GetPackageInfo(Application.Context.PackageName, 0)
                                                           .VersionName;
                    // Each value is encrypted first and then URL-encoded. Encrypted output can
                    // contain characters such as '+', '/' and '=' that would otherwise break the
                    // query string. LoginID is encoded with the single-argument form.
                    strJson = "agentcode=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(AgentCode), "utf-8") +
                      "&appnum=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(CommonVariables.userManagementResultInfo.UserCode), "utf-8")
                    + "&usercode=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(CommonVariables.userManagementResultInfo.UserCode), "utf-8") +
                  "&channeltype=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(CommonVariables.userManagementResultInfo.ChannelType), "utf-8") + "&LoginID=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(CommonVariables.LoginID));
                    // For agent "M001" the URL becomes the base address plus
                    // "/getproposallist?agentcode=" and the encoded ciphertext of "M001", followed
                    // by the other fields. appnum and usercode carry the same encrypted user code.
                    URL = URL + strJson;

                    JsonValue json = null;
                    bool bRetFlag = true;
                    int attempts = 0;
                    bool bRetFlag1 = true;

                    // Up to 10 attempts. The loop stops at the first call that does not throw,
                    // even if that call returns null. If all 10 throw, json stays null and the
                    // flag is false.
                    for (int i = 1; i <= 10; i++)
                    {
                        try
                        {
                            attempts = i;
                            // The fetch runs synchronously on the pool thread started by Task.Run.
                            // Failed attempts follow one another with no delay between them.
                            json = CommonFunctions.FetchUpdateDispositionList(URL);
                            bRetFlag1 = true;
                            break;
                        }
                        catch { bRetFlag1 = false; }
                    }
                    // bRetFlag starts true, so after this it always equals bRetFlag1.
                    if (bRetFlag)
                    {
                        bRetFlag = bRetFlag1;
                    }

                    // A retry summary is appended to a text file in the shared Downloads folder.
                    // Logging errors are swallowed so that they never stop the lookup.
                    try
                    {
                        System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Log.txt",
                          "Method:getproposallist Flag: " + bRetFlag1.ToString() + " Attempts: " + attempts.ToString() + System.Environment.NewLine);
                    }
                    catch (Exception ex) { }
                    if (json != null)
                    {
                        try
                        {
                            // The status may arrive wrapped in single or double quotes, so both
                            // are stripped before the case-insensitive compare with "success".
                            if ((json["status"]).ToString().Trim('\'').Replace("\"", "").ToLower() == "success")
                            {
                                // The list is parsed again from its text form and cast to
                                // JsonArray. A value that is not an array throws
                                // InvalidCastException, and the catch below turns that into the
                                // one-element "" result.
                                JsonArray jsonArray = (JsonArray)JsonValue.Parse(json["proposalDetailsList"].ToString());

                                // One slot per entry. A successful reply with an empty list gives
                                // a zero-length array. Only the failure paths return the
                                // one-element array.
                                string[] strings = new string[jsonArray.Count];

                                int x = 0;
                                foreach (JsonValue item in jsonArray)
                                {
                                    // Quotes are stripped the same way from each appnum.
                                    strings[x] = Convert.ToString(item["appnum"].ToString().Trim('\'').Replace("\"", ""));


                                    x = x + 1;
                                }
                                return strings;
                            }
                            else
                            {
                                return new string[] { "" };
                            }

                        }
                        catch (Exception)
                        {
                            return new string[] { "" };
                        }
                    }
                    else
                    {
                        return new string[] { "" };
                    }

                }
                else
                {
                    return new string[] { "" };
                }
            });
        }

        /// <summary>
        /// Checks the input fields before any lookup and returns false if any check fails. Every
        /// failure shows its own alert, so one tap can show several dialogs. Applications whose
        /// stored number starts with "L" skip the mobile-number checks.
        /// </summary>
        public bool IsValid()
        {
            bool bResult = true;
            if (CommonVariables.ApplictionNo.ToUpper().StartsWith("L"))
            {
                if (txtAgentNO.Text == "")
                {
                    ShowAlert("Policy Search", "Please enter Application number.");
                    bResult = false;
                }
                else
                {
                    if (!txtAgentNO.Text.ToUpper().StartsWith("W") && !txtAgentNO.Text.ToUpper().StartsWith("A") && !txtAgentNO.Text.ToUpper().StartsWith("B") && !txtAgentNO.Text.ToUpper().StartsWith("E") && !txtAgentNO.Text.ToUpper().StartsWith("I") && txtAgentNO.Text.ToUpper().Length > 10)
                    {
                        ShowAlert("Policy Search", "Please enter valid 10 character Application number.");
                        bResult = false;
                    }
                }

                // For numbers starting with "L", only the application number and the date of birth
                // are checked.
                if (txtDOB.Text == "")
                {
                    ShowAlert("Policy Search", "Please select date of birth.");
                    bResult = false;
                }
            }
            else
            {
                if (txtAgentNO.Text == "")
                {
                    ShowAlert("Policy Search", "Please enter Application number.");
                    bResult = false;
                }
                else
                {
                    if (!txtAgentNO.Text.ToUpper().StartsWith("W") && !txtAgentNO.Text.ToUpper().StartsWith("A") && !txtAgentNO.Text.ToUpper().StartsWith("B") && !txtAgentNO.Text.ToUpper().StartsWith("E") && !txtAgentNO.Text.ToUpper().StartsWith("I") && txtAgentNO.Text.ToUpper().Length > 10)
                    {
                        ShowAlert("Policy Search", "Please enter valid 10 character Application number.");
                        bResult = false;
                    }
                }

                // The empty test and the format test are exclusive branches, so one bad mobile
                // entry raises one alert, not two.
                if (txtMobNo.Text == "")
                {
                    ShowAlert("Policy Search", "Please enter mobile number.");
                    bResult = false;
                }
                else if (txtMobNo.Text.Length != 10 || !TextUtils.IsDigitsOnly(txtMobNo.Text))
                {
                    ShowAlert("Policy Search", "Please enter valid 10 digit mobile number.");
                    bResult = false;
                }
                if (txtDOB.Text == "")
                {
                    ShowAlert("Policy Search", "Please select date of birth.");
                    bResult = false;
                }
            }

            return bResult;
        }
        /// <summary>
        /// Handles the Proceed button. It validates the input and then resolves the application on
        /// a background thread, so the database and network calls do not block the UI. Every result
        /// path dismisses the progress dialog and updates views through RunOnUiThread.
        /// </summary>
        private void btnProceed_Click(object sender, EventArgs e)
        {
            DBPlatformInfo platformInfo = null;
            Bralerio.AppServices.UIService.IPCVCUIService iuseruiservice = null;
            // The number is copied here so that IsValid sees the current field value.
            CommonVariables.ApplictionNo = txtAgentNO.Text;
            // When validation fails, nothing runs beyond the alerts: no dialog is shown and no
            // thread is started.
            if (IsValid())
            {
                ProgressDialog progressDialog = ProgressDialog.Show(Activity, "", "please wait...", true);
                try
                {
                    new System.Threading.Thread(new System.Threading.ThreadStart(delegate
                    {
                      try
                      {
                        bool isComboAppNo = false;
                        // Any number starting with EAS, EMS, EAC or EMC is a combo, whatever its
                        // length. For example "EAS1234" is a combo, "W1234567890" (11 characters)
                        // is a combo by length, and "W123456789" (10 characters) is a single
                        // application. Numbers with any other prefix are always single.
                        if (txtAgentNO.Text.ToUpper().StartsWith("EAS") ||
                            txtAgentNO.Text.ToUpper().StartsWith("EMS") ||
                            txtAgentNO.Text.ToUpper().StartsWith("EAC") ||
                            txtAgentNO.Text.ToUpper().StartsWith("EMC"))
                        {
                            isComboAppNo = true;
                        }
                        else if (txtAgentNO.Text.ToUpper().StartsWith("W") ||
                            txtAgentNO.Text.ToUpper().StartsWith("A") ||
                            txtAgentNO.Text.ToUpper().StartsWith("B") ||
                            txtAgentNO.Text.ToUpper().StartsWith("E") ||
                            txtAgentNO.Text.ToUpper().StartsWith("I"))
                        {
                            // Among numbers starting with W, A, B, E or I, more than 10 characters
                            // marks a combo, and 10 or fewer means a single application.
                            if (txtAgentNO.Text.ToUpper().Length > 10)
                            {
                                isComboAppNo = true;
                            }
                        }
                        else
                        {
                            isComboAppNo = false;
                        }


                        if (!isComboAppNo)
                        {
                            // ISCombo is set before the lookup, so the screens that follow know
                            // which of the two record shapes in CommonVariables is the current
                            // one.
                            CommonVariables.ISCombo = false;
                            // Single-application path: the local store is checked before the
                            // server. A local hit works without a network.
                            platformInfo = CommonFunctions.GetPCLConnection(Activity);
                            // The service is created over the local database connection from
                            // GetPCLConnection, and every local read and save on this path goes
                            // through it.
                            iuseruiservice = PCVCCLientAppBridgeFactory.GetUserManagementUIService(platformInfo);
                            var result = new PraposalDetailResultInfo();
                            // The key is trimmed and upper-cased, matching the ApplicationNumber
                            // that GetPraposalResult stores and that getPraposal saves.
                            result = iuseruiservice.GetPropDataByAppNo(txtAgentNO.Text.Trim().ToUpper());

                            if (result != null)
                            {
                                // IsOffline tells btnstart_Click to start from the local data
                                // without the server update check.
                                CommonVariables.IsOffline = true;
                                // The status row is read with ToUpper().Trim(), which gives the
                                // same key as Trim().ToUpper(). If no status row exists and
                                // GetOfflineData returns null, reading its fields throws, and the
                                // outer catch shows the generic retry message.
                                var offText = iuseruiservice.GetOfflineData(txtAgentNO.Text.ToUpper().Trim());
                                // The download-status checks run in order, and the first match
                                // ends the search. Downloaded, complete and synced means already
                                // completed. Downloaded and complete but not synced means already
                                // downloaded. Downloaded by another user code, compared trimmed
                                // and without case, is also reported as already downloaded.
                                if (offText.IsDownloaded == "Y" && offText.IsComplete == "Y" && offText.IsSync == "Y")
                                {
                                    // Each early exit posts its alert to the UI thread and then
                                    // returns from the worker delegate, so no later check and no
                                    // call to offline runs.
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }
                                        this.ShowAlert("Policy Search", "Application already Completed.");
                                    });
                                    return;
                                }

                                if (offText.IsDownloaded == "Y" && offText.IsComplete == "Y" && offText.IsSync == "N")
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }
                                        this.ShowAlert("Policy Search", "Application already Downloaded.");
                                    });
                                    return;
                                }

                                // This check is reached only when the row is downloaded but not
                                // complete. User codes are compared after trimming and
                                // upper-casing, so "m001 " and "M001" count as the same user and
                                // the search goes on.
                                if (offText.IsDownloaded == "Y" && offText.UserCode.Trim().ToUpper() != CommonVariables.userManagementResultInfo.UserCode.Trim().ToUpper())
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }
                                        this.ShowAlert("Policy Search", "Application already Downloaded.");
                                    });
                                    return;
                                }

                                // The mobile number must match the stored one exactly after
                                // trimming. Spaces inside the number or a country code make it
                                // fail.
                                if (result.Mobileno.Trim() != txtMobNo.Text.Trim())
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }

                                        CommonFunctions.ShowAlert(Activity, "Policy Search", "Please enter valid mobile number.");
                                    });
                                    return;
                                }
                                // For a joint-life application ("T") the owner's date of birth is
                                // checked. Otherwise the insured's date of birth is checked. Both
                                // are compared as the unpadded "yyyy-M-d" text from the date
                                // picker.
                                if (result.isjointli.ToUpper().Trim() == "T")
                                {
                                    if (result.ownerdob.Trim() != txtDOB.Text.Trim())
                                    {
                                        Activity.RunOnUiThread(() =>
                                        {
                                            if (progressDialog != null)
                                            {
                                                progressDialog.Dismiss();
                                            }
                                            CommonFunctions.ShowAlert(Activity, "Policy Search", "Please select valid date of birth.");
                                        });
                                        return;
                                    }

                                }
                                else
                                {
                                    if (result.insureddob.Trim() != txtDOB.Text.Trim())
                                    {
                                        Activity.RunOnUiThread(() =>
                                        {
                                            if (progressDialog != null)
                                            {
                                                progressDialog.Dismiss();
                                            }
                                            CommonFunctions.ShowAlert(Activity, "Policy Search", "Please select valid date of birth.");
                                        });
                                        return;
                                    }

                                }

                                // offline() installs the local record as the current proposal and
                                // loads its screen sequence. A false result means an exception was
                                // already logged and msg was set.
                                if (offline(result))
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        // The name field shows InsuredName, while the proposer
                                        // name goes into the caption in bold below.
                                        et_customer_name.Text = CommonVariables.praposalDetailResultInfo.InsuredName;
                                        // This call is already running on the UI thread, and
                                        // RunOnUiThread then runs its action at once, so the
                                        // checkbox is enabled before the caption is rewritten.
                                        Activity.RunOnUiThread((() =>
                                        {
                                            PraopNameConfirmMsg.Enabled = true;

                                        }));
                                        var UserCustomerName = PraopNameConfirmMsgtxt.Text.Split(',');
                                        var PraopNameConfirmMsgHtml = PraopNameConfirmMsgtxt.Text.Replace(UserCustomerName[1].ToString(), "<b>" + CommonVariables.praposalDetailResultInfo.ProposerName + "</b>");
                                        PraopNameConfirmMsgtxt.Text = Android.Text.Html.FromHtml(PraopNameConfirmMsgHtml).ToString();

                                        // Clearing the incomplete marker stops the text-change
                                        // handler and ChangeCaption from restoring the old resumed
                                        // application.
                                        CommonVariables.IncompleteAppno = null;

                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }

                                        //Enable Button Search
                                        btnsearch.Enabled = true;

                                        if (msg != "")
                                        {
                                            Activity.RunOnUiThread(() =>
                                            {
                                                CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                                            });
                                        }
                                        // The nested alert reads msg before this line clears it,
                                        // because RunOnUiThread called from the UI thread runs its
                                        // action at once.
                                        msg = "";
                                        // The keyboard is hidden from both text fields once the
                                        // record is shown, so the caption and the checkbox are
                                        // visible.
                                        imm.HideSoftInputFromWindow(txtappno.WindowToken, 0);
                                        imm.HideSoftInputFromWindow(txtMobNo.WindowToken, 0);
                                    });



                                }
                                else
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }

                                        if (msg != "")
                                        {
                                            CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                                        }
                                        else
                                        {
                                            // Fallback message when the lookup failed without its
                                            // own message.
                                            msg = "Enter valid Appn No / Mobile No / Insured DOB";
                                            CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                                        }
                                        this.btnsearch.Enabled = true;
                                        msg = "";
                                        // The name field is blanked so that a failed lookup leaves
                                        // no name from an earlier search on screen.
                                        et_customer_name.Text = "";
                                        // The caption is rebuilt so that no name from an earlier
                                        // search stays in the confirmation text.
                                        this.ChangeCaption();
                                    });

                                }

                            }
                            else
                            {
                                // No local record, so the single application is fetched from the
                                // server. getPraposal also saves it locally for later offline use.
                                CommonVariables.IsOffline = false;
                                // getPraposal makes its network call on this same worker thread,
                                // so the progress dialog stays up through all of its retries.
                                if (getPraposal())
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        et_customer_name.Text = CommonVariables.praposalDetailResultInfo.InsuredName;
                                        Activity.RunOnUiThread((() =>
                                        {
                                            PraopNameConfirmMsg.Enabled = true;

                                        }));
                                        // Same caption rewrite as on the local path, using the
                                        // proposer name just fetched from the server.
                                        var UserCustomerName = PraopNameConfirmMsgtxt.Text.Split(',');
                                        var PraopNameConfirmMsgHtml = PraopNameConfirmMsgtxt.Text.Replace(UserCustomerName[1].ToString(), "<b>" + CommonVariables.praposalDetailResultInfo.ProposerName + "</b>");
                                        PraopNameConfirmMsgtxt.Text = Android.Text.Html.FromHtml(PraopNameConfirmMsgHtml).ToString();
                                        // As on the local path, the resumed-application marker is
                                        // cleared once a new record is loaded.
                                        CommonVariables.IncompleteAppno = null;

                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }

                                        //Enable Button Search
                                        btnsearch.Enabled = true;

                                        if (msg != "")
                                        {
                                            Activity.RunOnUiThread(() =>
                                            {
                                                CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                                            });
                                        }
                                        msg = "";
                                        imm.HideSoftInputFromWindow(txtappno.WindowToken, 0);
                                        imm.HideSoftInputFromWindow(txtMobNo.WindowToken, 0);
                                    });

                                }
                                else
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }

                                        if (msg != "")
                                        {
                                            CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                                        }
                                        else
                                        {
                                            msg = "Enter valid Appn No / Mobile No / Insured DOB";
                                            CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                                        }
                                        this.btnsearch.Enabled = true;
                                        msg = "";
                                        et_customer_name.Text = "";
                                        this.ChangeCaption();
                                    });

                                }
                            }
                        }
                        else
                        {
                            // Combo path: the local combo record is rebuilt from the stored row
                            // field by field. Its stored appldetails JSON text is deserialized
                            // into the list of plans.
                            CommonVariables.ISCombo = true;

                            platformInfo = CommonFunctions.GetPCLConnection(Activity);
                            iuseruiservice = PCVCCLientAppBridgeFactory.GetUserManagementUIService(platformInfo);
                            PraposalDetailResultInfoComboPlan praposalDetailResultInfoComboPlan = null;
                            // The combo row is looked up by the trimmed, upper-cased number, in
                            // the same way as the single path looks up its application.
                            var comboData = iuseruiservice.GetComboPropDataByComboId(txtAgentNO.Text.Trim().ToUpper());
                            if (comboData != null)
                            {
                                // The combo object is built only when a row exists. Otherwise it
                                // stays null, and that selects the server branch further down.
                                praposalDetailResultInfoComboPlan = new PraposalDetailResultInfoComboPlan();
                                praposalDetailResultInfoComboPlan.appldetails = new List<Appldetail>();
                                praposalDetailResultInfoComboPlan.address = comboData.address;
                                praposalDetailResultInfoComboPlan.agentcode = comboData.agentcode;
                                praposalDetailResultInfoComboPlan.agentname = comboData.agentname;
                                praposalDetailResultInfoComboPlan.allowusagelogs = comboData.allowusagelogs;
                                praposalDetailResultInfoComboPlan.alternatenumber = comboData.alternatenumber;
                                praposalDetailResultInfoComboPlan.apptype = comboData.apptype;
                                praposalDetailResultInfoComboPlan.autopay = comboData.autopay;
                                praposalDetailResultInfoComboPlan.bankname = comboData.bankname;
                                praposalDetailResultInfoComboPlan.brokername = comboData.brokername;
                                praposalDetailResultInfoComboPlan.chanelid = comboData.chanelid;
                                praposalDetailResultInfoComboPlan.city = comboData.city;
                                praposalDetailResultInfoComboPlan.comboid = comboData.comboid;
                                praposalDetailResultInfoComboPlan.comboname = comboData.comboname;
                                praposalDetailResultInfoComboPlan.comboprodid = comboData.comboprodid;
                                praposalDetailResultInfoComboPlan.combotype = comboData.combotype;
                                praposalDetailResultInfoComboPlan.commuaddr = comboData.commuaddr;
                                praposalDetailResultInfoComboPlan.emailid = comboData.emailid;
                                praposalDetailResultInfoComboPlan.isCompl = comboData.isCompl;
                                praposalDetailResultInfoComboPlan.isjointli = comboData.isjointli;
                                praposalDetailResultInfoComboPlan.mobileno = comboData.mobileno;
                                praposalDetailResultInfoComboPlan.mode = comboData.mode;
                                praposalDetailResultInfoComboPlan.pincode = comboData.pincode;
                                praposalDetailResultInfoComboPlan.proposername = comboData.proposername;
                                praposalDetailResultInfoComboPlan.refno = comboData.refno;
                                praposalDetailResultInfoComboPlan.ridername = comboData.ridername;
                                praposalDetailResultInfoComboPlan.state = comboData.state;
                                praposalDetailResultInfoComboPlan.version = comboData.version;

                                // The stored appldetails text must be the JSON that
                                // getComboPraposal serializes from the plan list. A null or
                                // malformed value throws here and reaches the outer catch with its
                                // generic message.
                                praposalDetailResultInfoComboPlan.appldetails = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Appldetail>>(comboData.appldetails);
                            }

                            // The same download-status checks run as on the single path. The combo
                            // path adds two more: the owning user code must match, and the record
                            // must not be marked complete (isCompl == 1).
                            if (praposalDetailResultInfoComboPlan != null)
                            {
                                // IsOffline is set before the status checks, so it stays true even
                                // when a check below stops the search.
                                CommonVariables.IsOffline = true;
                                var offText = iuseruiservice.GetOfflineData(txtAgentNO.Text.ToUpper().Trim());
                                if (offText.IsDownloaded == "Y" && offText.IsComplete == "Y" && offText.IsSync == "Y")
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }
                                        this.ShowAlert("Policy Search", "Application already Completed.");
                                    });
                                    return;
                                }

                                if (offText.IsDownloaded == "Y" && offText.IsComplete == "Y" && offText.IsSync == "N")
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }
                                        this.ShowAlert("Policy Search", "Application already Downloaded.");
                                    });
                                    return;
                                }

                                if (offText.IsDownloaded == "Y" && offText.UserCode.Trim().ToUpper() != CommonVariables.userManagementResultInfo.UserCode.Trim().ToUpper())
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }
                                        this.ShowAlert("Policy Search", "Application already Downloaded.");
                                    });
                                    return;
                                }

                                // The stored combo's own UserCode must match the logged-in user
                                // even when the status row is not marked downloaded. A stored
                                // "M002" matches a logged-in "m002", because both sides are
                                // trimmed and upper-cased.
                                if (comboData.UserCode.Trim().ToUpper() != CommonVariables.userManagementResultInfo.UserCode.Trim().ToUpper())
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }

                                        CommonFunctions.ShowAlert(Activity, "Policy Search", "Verification cannot be done as it is already Completed/Disputed.");
                                    });
                                    return;
                                }

                                // The combo header's mobile number is compared with the field
                                // exactly, after trimming both, as on the single path.
                                if (praposalDetailResultInfoComboPlan.mobileno.Trim() != txtMobNo.Text.Trim())
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }

                                        CommonFunctions.ShowAlert(Activity, "Policy Search", "Please enter valid mobile number.");
                                    });
                                    return;
                                }
                                if (praposalDetailResultInfoComboPlan.isjointli.ToUpper().Trim() == "T")
                                {
                                    // Combo dates of birth are read from the first plan in
                                    // appldetails. An empty list throws here.
                                    if (praposalDetailResultInfoComboPlan.appldetails[0].ownerdob.Trim() != txtDOB.Text.Trim())
                                    {
                                        Activity.RunOnUiThread(() =>
                                        {
                                            if (progressDialog != null)
                                            {
                                                progressDialog.Dismiss();
                                            }
                                            CommonFunctions.ShowAlert(Activity, "Policy Search", "Please select valid date of birth.");
                                        });
                                        return;
                                    }

                                }
                                else
                                {
                                    if (praposalDetailResultInfoComboPlan.appldetails[0].insureddob.Trim() != txtDOB.Text.Trim())
                                    {
                                        Activity.RunOnUiThread(() =>
                                        {
                                            if (progressDialog != null)
                                            {
                                                progressDialog.Dismiss();
                                            }
                                            CommonFunctions.ShowAlert(Activity, "Policy Search", "Please select valid date of birth.");
                                        });
                                        return;
                                    }

                                }


                                // isCompl == 1 marks a combo record that is already completed or
                                // disputed, so verification stops.
                                if (praposalDetailResultInfoComboPlan.isCompl == 1)
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }

                                        CommonFunctions.ShowAlert(Activity, "Policy Search", "Verification cannot be done as it is already Completed/Disputed.");
                                    });
                                    return;
                                }

                                // offlinecombo makes the stored combo the current one and loads
                                // the screen sequence for its comboprodid. A false result means it
                                // has already logged the error and set msg.
                                if (offlinecombo(praposalDetailResultInfoComboPlan))
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        // The name field shows the life insured of the first plan
                                        // in the combo.
                                        et_customer_name.Text = CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].lifeinsured;
                                        Activity.RunOnUiThread((() =>
                                        {
                                            PraopNameConfirmMsg.Enabled = true;
                                        }));
                                        var UserCustomerName = PraopNameConfirmMsgtxt.Text.Split(',');
                                        // The caption takes the combo's proposername in bold,
                                        // while the name field shows the first plan's life
                                        // insured.
                                        var PraopNameConfirmMsgHtml = PraopNameConfirmMsgtxt.Text.Replace(UserCustomerName[1].ToString(), "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.proposername + "</b>");
                                        PraopNameConfirmMsgtxt.Text = Android.Text.Html.FromHtml(PraopNameConfirmMsgHtml).ToString();
                                        CommonVariables.IncompleteAppno = null;

                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }

                                        //Enable Button Search
                                        btnsearch.Enabled = true;

                                        if (msg != "")
                                        {
                                            Activity.RunOnUiThread(() =>
                                            {
                                                CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                                            });
                                        }
                                        msg = "";

                                        imm.HideSoftInputFromWindow(txtappno.WindowToken, 0);
                                        imm.HideSoftInputFromWindow(txtMobNo.WindowToken, 0);
                                    });

                                }
                                else
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }

                                        if (msg != "")
                                        {
                                            CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                                        }
                                        else
                                        {
                                            msg = "Enter valid Appn No / Mobile No / Insured DOB";
                                            CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                                        }
                                        this.btnsearch.Enabled = true;
                                        msg = "";
                                        et_customer_name.Text = "";
                                        this.ChangeCaption();
                                    });

                                }

                            }
                            else
                            {
                                // IsOffline false makes btnstart_Click run the server update check
                                // before starting, instead of the local OTP path.
                                CommonVariables.IsOffline = false;
                                // No local combo record, so the combo is fetched from the server
                                // and then saved locally by getComboPraposal.
                                if (getComboPraposal())
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        // The plan list must hold at least one plan here.
                                        // GetComboPraposalResult builds it in the order of the
                                        // server array.
                                        et_customer_name.Text = CommonVariables.PraposalDetailResultInfoComboPlan.appldetails[0].lifeinsured;
                                        Activity.RunOnUiThread((() =>
                                        {
                                            PraopNameConfirmMsg.Enabled = true;

                                        }));
                                        var UserCustomerName = PraopNameConfirmMsgtxt.Text.Split(',');
                                        var PraopNameConfirmMsgHtml = PraopNameConfirmMsgtxt.Text.Replace(UserCustomerName[1].ToString(), "<b>" + CommonVariables.PraposalDetailResultInfoComboPlan.proposername + "</b>");
                                        PraopNameConfirmMsgtxt.Text = Android.Text.Html.FromHtml(PraopNameConfirmMsgHtml).ToString();
                                        CommonVariables.IncompleteAppno = null;

                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }

                                        //Enable Button Search
                                        btnsearch.Enabled = true;

                                        if (msg != "")
                                        {
                                            Activity.RunOnUiThread(() =>
                                            {
                                                CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                                            });
                                        }
                                        msg = "";
                                        imm.HideSoftInputFromWindow(txtappno.WindowToken, 0);
                                        imm.HideSoftInputFromWindow(txtMobNo.WindowToken, 0);
                                    });

                                }
                                else
                                {
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }

                                        if (msg != "")
                                        {
                                            CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                                        }
                                        else
                                        {
                                            msg = "Enter valid Appn No / Mobile No / Insured DOB";
                                            CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                                        }
                                        this.btnsearch.Enabled = true;
                                        msg = "";
                                        et_customer_name.Text = "";
                                        this.ChangeCaption();
                                    });

                                }
                            }
                        }
                      }
                      catch (Exception ex)
                      {
                        // Any exception on the worker thread ends here, including a null status
                        // row, a missing first plan or a failed deserialization. The dialog is
                        // dismissed and a generic message is shown, and msg is left as it was.
                        Activity.RunOnUiThread(() =>
                        {
                            if (progressDialog != null)
                            {
                                progressDialog.Dismiss();
                            }
                            this.ShowAlert("Policy Search", "Unable to process your request. Please try again");
                        });
                      }

                    })).Start();
                }
                catch (Exception ex)
                {
                    // Exceptions thrown inside the worker never reach this block, because the
                    // catch inside the delegate handles them. Only a failure to create or start
                    // the thread does, and in that case msg may be empty.
                    if (progressDialog != null)
                    {
                        progressDialog.Dismiss();
                    }
                    this.ShowAlert("Policy Search", this.msg);
                }
            }
        }
        /// <summary>
        /// Suggestion entries here have the form "name-appno". The number after the first '-'
        /// becomes AppNo and the name before it is put into the confirmation caption. Any exception
        /// is ignored.
        /// </summary>
        private void et_customer_name_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                imm.HideSoftInputFromWindow(txtappno.WindowToken, 0);

                TextView selectedAgent = (TextView)sender;
                string[] splitadata = selectedAgent.Text.Split('-');
                // For "Customer One-APP123", AppNo becomes "APP123" and UserName becomes "Customer
                // One". An entry without '-' throws here, and the empty catch leaves both values
                // unchanged.
                AppNo = splitadata[1].ToString().Trim();
                UserName = splitadata[0].ToString().Trim();
                Activity.RunOnUiThread((() =>
                {
                    PraopNameConfirmMsg.Enabled = true;

                }));
                // This is the same caption rewrite as in btnProceed_Click, but with UserName. If
                // the caption has no ',', index 1 throws, and the empty catch leaves the caption
                // as it was.
                var UserCustomerName = PraopNameConfirmMsgtxt.Text.Split(',');
                var PraopNameConfirmMsgHtml = PraopNameConfirmMsgtxt.Text.Replace(UserCustomerName[1].ToString(), "<b>" + UserName + "</b>");
                PraopNameConfirmMsgtxt.Text = Android.Text.Html.FromHtml(PraopNameConfirmMsgHtml).ToString();

            }
            catch (Exception) { }
        }

        private DatePickerDialog DialogFragment(int id)
        {
            if (id == DATE_DIALOG_ID)
                return new DatePickerDialog(Activity, OnDateSet, date.Year, date.Month - 1, date.Day);
            return null;
        }

        /// <summary>
        /// Rejects today and any later date. Only earlier dates are written, formatted as
        /// dd-MMM-yyyy.
        /// </summary>
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // The chosen date is kept even when it is rejected below, so the next DialogFragment
            // call opens on it.
            date = e.Date;

            if (date >= DateTime.Now)
            {
                CommonFunctions.ShowAlert(Activity, "", "Date of birth cannot be greater than the current date");
            }
            else
            {
                // Example: 7 March 1985 is written "07-Mar-1985". The month abbreviation comes
                // from the current culture.
                dateDisplay.Text = date.ToString("dd-MMM-yyyy");
            }
        }

        /// <summary>
        /// Loads the field, caption and audio data for the current language. It returns true only
        /// when components are missing and the error log upload got a response. In that case it
        /// sends the agent to the download screen and the caller must not start verification. Any
        /// other outcome returns false.
        /// </summary>
        private bool SetLanguage()
        {
            bool bResult = false;
            try
            {
                CommonFunctions commonFunc = new CommonFunctions();
                AudioMasterInputInfo audioMasterInputInfo = new AudioMasterInputInfo();
                audioMasterInputInfo.langId = CommonVariables.LangID;
                // FillField, FillCaption and FillAudioMaster load the shared field, caption and
                // audio tables for LangID. Only the caption and audio loaders report missing
                // items.
                commonFunc.FillField(Activity);
                string captionError = commonFunc.FillCaption(CommonVariables.LangID, Activity);
                string audioError = commonFunc.FillAudioMaster(Activity, audioMasterInputInfo);
                // Each loader returns a comma-separated list with a trailing comma. That comma is
                // trimmed before splitting. An empty error string splits into one empty entry.
                captionError = captionError.TrimEnd(',');
                audioError = audioError.TrimEnd(',');
                // Example: "a1, a2," is trimmed to "a1, a2" and becomes {"a1", "a2"}, and an empty
                // string becomes {""}.
                string[] audioErrorList = Array.ConvertAll<string, string>(audioError.Split(','), p => p.Trim());
                string[] captionErrorList = Array.ConvertAll<string, string>(captionError.Split(','), p => p.Trim());

                // Both lists are built before this test, so a run with caption errors but no audio
                // errors still sends {""} as the audio list.
                if (captionError != "" || audioError != "")
                {
                    // UploadErrorLog returns its bool wrapped in a JsonValue, and the cast unwraps
                    // it to true or false.
                    if ((bool)UploadErrorLog(captionErrorList, audioErrorList, audioMasterInputInfo))
                    {
                        // The alert is posted to the UI thread, because this method runs on the
                        // worker thread started by btnsearch_Click.
                        Activity.RunOnUiThread((() =>
                        {
                            CommonFunctions.ShowAlert(Activity, "Download", "Some of the language component missing, please re-download.");
                        }));
                        // langId was copied from LangID at the start, so LangID keeps the language
                        // whose items were missing when the download screen opens.
                        CommonVariables.LangID = audioMasterInputInfo.langId;
                        FragmentTransaction trans = FragmentManager.BeginTransaction();
                        RESTDemo RESTDemo = new RESTDemo();
                        Bundle arg = new Bundle();
                        arg.PutBoolean("IsPolicySearch", true);
                        RESTDemo.Arguments = arg;
                        trans.SetCustomAnimations(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
                        trans.Replace(Resource.Id.RestDemoframeLayout, RESTDemo, "RESTDemo");
                        trans.Commit();
                        bResult = true;
                        return bResult;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bResult;
        }

        /// <summary>
        /// Posts the missing caption and audio items, with device and user details, to the server.
        /// It returns true when any response task was obtained, even before that response is known
        /// to succeed.
        /// </summary>
        private static JsonValue UploadErrorLog(string[] CaptionError, string[] AudionError, AudioMasterInputInfo audioMasterInputInfo)
        {
            bool bResult = false;
            Task<JsonValue> response = null;
            bool bRetFlag = true;
            int attempts = 0;
            bool bRetFlag1 = true;
            try
            {
                // The payload is serialized to JSON text. It holds both error lists, the user
                // code, the device model, the OS release and the language ID as text.
                string strJson = Newtonsoft.Json.JsonConvert.SerializeObject(new ErrorLogListInfo
                {
                    script = CaptionError,
                    audio = AudionError,
                    userid = CommonVariables.userManagementResultInfo.UserCode,
                    devicemodel = Build.Model,
                    osversion = Build.VERSION.Release,
                    lang = Convert.ToString(audioMasterInputInfo.langId)
                });

                // Up to 10 attempts, stopping at the first call that does not throw.
                for (int i = 1; i <= 10; i++)
                {
                    try
                    {
                        attempts = i;
                        // The first call that returns a task without throwing ends the retry loop
                        // at once. Up to 10 calls are made back to back.
                        response = CommonFunctions.POST(CommonFunctions.GetBASEURL() + "/uploaderrorlog?ErrorLogObj=", strJson);
                        bRetFlag1 = true;
                        break;
                    }
                    catch { bRetFlag1 = false; }
                }
                if (bRetFlag)
                {
                    bRetFlag = bRetFlag1;
                }

                try
                {
                    // The retry summary for this upload is logged under the name "downloadlang".
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Log.txt",
                      "Method:downloadlang Flag: " + bRetFlag1.ToString() + " Attempts: " + attempts.ToString() + System.Environment.NewLine);
                }
                catch { }

                if (response != null)
                {
                    bResult = true;
                    return bResult;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bResult;
        }

        /// <summary>
        /// Start button. It requires the proposer checkbox, passing GPS checks and no headphones.
        /// It then loads the language data and starts the verification on a background thread.
        /// </summary>
        private void btnsearch_Click(object sender, EventArgs e)
        {
            if (PraopNameConfirmMsg.Checked)
            {
                // When the GPS check fails, the method returns before the button is disabled, so
                // the button stays usable.
                if (!CommonFunctions.Checkgps(Activity))
                {
                    return;
                }
                // The headphone state is read from a shared flag. The button has not been disabled
                // yet, so this exit leaves it enabled.
                if (CommonVariables.headphones == true)
                {
                    CommonFunctions.ShowAlert(Activity, "", "Headphones are not allowed during the PCVC process");
                    return;
                }

                // The button is disabled at once so a second tap cannot start a second run. Every
                // exit path below enables it again.
                btnsearch.Enabled = false;
                msg = "";
                if (txtappno.Text == "")
                {
                    ShowAlert("Policy Search", "Please enter all fields");
                    btnsearch.Enabled = true;
                    return;
                }

                if (txtappno.Text == "")
                {
                    ShowAlert("Policy Search", "Please enter valid Application No");
                    btnsearch.Enabled = true;
                    return;
                }


                ProgressDialog progressDialog = ProgressDialog.Show(Activity, "", "Please Wait it may take few minutes depending on network...", true);
                // Language loading and the verification start both run off the UI thread, because
                // both can make network calls with retries.
                new System.Threading.Thread(new System.Threading.ThreadStart(delegate
                {
                    try
                    {
                        // Verification starts only when SetLanguage did not redirect to the
                        // download screen.
                        if (!SetLanguage())
                        {
                            // btnstart_Click is called directly on this worker thread, with a null
                            // sender and null arguments. It makes its own network checks and posts
                            // all navigation to the UI thread.
                            btnstart_Click(null, null);
                            // The resumed-application marker is cleared once verification has been
                            // started, so returning to this screen does not restore the old
                            // application.
                            CommonVariables.IncompleteAppno = null;
                        }

                        if (progressDialog != null)
                        {
                            progressDialog.Dismiss();
                            Activity.RunOnUiThread(() =>
                            {
                                btnsearch.Enabled = true;
                            });
                        }
                        // msg can be set by code that runs during SetLanguage or btnstart_Click.
                        // Any text in it is shown here but not cleared.
                        if (msg != "")
                        {
                            Activity.RunOnUiThread((() =>
                            {
                                CommonFunctions.ShowAlert(Activity, "Policy Search", msg);
                            }));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions rethrown by SetLanguage or btnstart_Click end here, and their
                        // raw message is shown to the agent.
                        if (progressDialog != null)
                        {
                            progressDialog.Dismiss();
                        }
                        Activity.RunOnUiThread((() =>
                        {
                            btnsearch.Enabled = true;
                            CommonFunctions.ShowAlert(Activity, "Policy Search", ex.Message);
                        }));
                    }

                })).Start();
            }
            else
            {
                // This handler already runs on the UI thread, so the two posts simply re-enable
                // the button and show the checkbox prompt.
                Activity.RunOnUiThread((() =>
                {
                    this.btnsearch.Enabled = true;
                }));
                Activity.RunOnUiThread((() =>
                {
                    CommonFunctions.ShowAlert(Activity, "Pre Issuance Verification", "Please tick the checkbox for confirmation");
                }));
            }
        }
        /// <summary>
        /// Enables the button again after returning from another screen. Without this it could stay
        /// disabled from an unfinished run.
        /// </summary>
        public override void OnResume()
        {
            this.btnsearch.Enabled = true;
            base.OnResume();
        }
        /// <summary>
        /// Fetches the combo from the server. On success it saves the combo, with its plans as
        /// JSON, to the local store and loads the screen sequence for the combo product. On failure
        /// it makes sure msg is set and focuses the name field.
        /// </summary>
        public bool getComboPraposal()
        {
            bool bRetResult = false;
            try
            {
                ScreenSequencInputInfo screenSequenceReqObj = new ScreenSequencInputInfo();
                // Both device types request the "M" screen sequence.
                if (CommonFunctions.IsTabletDevice(Activity))
                {
                    screenSequenceReqObj.MobileType = "M";
                }
                else
                {
                    screenSequenceReqObj.MobileType = "M";
                }

                // GetComboPraposalResult publishes the combo into CommonVariables before it
                // returns true, so the lines below read the fresh server copy.
                bRetResult = GetComboPraposalResult();
                if (bRetResult)
                {
                    var iuseruiservice = Bralerio.AppServices.BridgeFactory.PCVCCLientAppBridgeFactory.GetUserManagementUIService(CommonFunctions.GetPCLConnection(Activity));
                    // The screen sequence is chosen by the combo's own product ID, not by the
                    // product of any single plan.
                    screenSequenceReqObj.ProdID = CommonVariables.PraposalDetailResultInfoComboPlan.comboprodid;
                    // The plans are stored as JSON text. btnProceed_Click deserializes the same
                    // text when it finds this combo locally on a later search.
                    string strComboObj = Newtonsoft.Json.JsonConvert.SerializeObject(CommonVariables.PraposalDetailResultInfoComboPlan.appldetails);
                    iuseruiservice.SaveComboPropData(CommonVariables.PraposalDetailResultInfoComboPlan, strComboObj);
                    CommonVariables.screenSequencResultInfo = iuseruiservice.GetScreenSequence(screenSequenceReqObj);
                }
                else
                {
                    // GetComboPraposalResult sets msg itself for no network, a server refusal and
                    // an exception. An empty msg here means the fetch got no JSON back at all.
                    if (msg == "")
                    {
                        msg = "No response received from server, Please try again";
                        Activity.RunOnUiThread((() =>
                        {
                            this.btnsearch.Enabled = true;
                        }));
                    }
                    Activity.RunOnUiThread((() =>
                    {
                        this.txtappno.RequestFocus();
                    }));
                    Activity.RunOnUiThread((() =>
                    {
                        this.btnsearch.Enabled = true;
                    }));

                    return bRetResult;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // The error goes to a separate error log next to the retry log. If even that
                    // write fails, a short toast shows the message instead.
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Err_Log.txt",
                         "Method : getComboPraposal  Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch (Exception e)
                {
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "getComboPraposal - " + ex.Message, Android.Widget.ToastLength.Short).Show();
                }
                this.msg = "Unable to process your request. Please try again";
                Activity.RunOnUiThread((() =>
                {
                    this.btnsearch.Enabled = true;
                }));
                return bRetResult;
            }
            finally
            {

            }
            return bRetResult;
        }


        /// <summary>
        /// Fetches the single application from the server. On success it saves the proposal and an
        /// offline status row and loads the screen sequence. On failure it sets msg if the fetch
        /// did not set one already.
        /// </summary>
        public bool getPraposal()
        {
            bool bRetResult = false;
            try
            {
                ScreenSequencInputInfo screenSequenceReqObj = new ScreenSequencInputInfo();
                if (CommonFunctions.IsTabletDevice(Activity))
                {
                    screenSequenceReqObj.MobileType = "M";
                }
                else
                {
                    screenSequenceReqObj.MobileType = "M";
                }


                // GetPraposalResult sends the number, mobile number and date of birth to the
                // server. On success it has already published praposalDetailResultInfo, which the
                // lines below extend and save.
                bRetResult = GetPraposalResult();

                if (bRetResult)
                {

                    var iuseruiservice = Bralerio.AppServices.BridgeFactory.PCVCCLientAppBridgeFactory.GetUserManagementUIService(CommonFunctions.GetPCLConnection(Activity));
                    screenSequenceReqObj.ProdID = CommonVariables.praposalDetailResultInfo.ProductID;
                    // AgentDetail is set to the trimmed, upper-cased number typed on this screen.
                    CommonVariables.praposalDetailResultInfo.AgentDetail = txtAgentNO.Text.Trim().ToUpper();
                    // The policy holder is stored as "owner-applicationnumber". The '-' check on
                    // IncompletePolicyHolder in OnCreateView and ChangeCaption relies on this
                    // form.
                    CommonVariables.praposalDetailResultInfo.PolicyHolder = CommonVariables.praposalDetailResultInfo.OwnerName + "-" + CommonVariables.praposalDetailResultInfo.ApplicationNumber;
                    // For owner "OWNER" and number "W123", the stored holder is "OWNER-W123". The
                    // proposal is saved locally, so the next Proceed for this number takes the
                    // local path in btnProceed_Click.
                    iuseruiservice.SavePropDataMaster(CommonVariables.praposalDetailResultInfo);
                    // "0" marks a non-combo application. The offline row starts with every flag
                    // "N", so the status checks in btnProceed_Click let the same user proceed.
                    SaveOfflineData("0", txtAgentNO.Text.Trim().ToUpper());
                    // The sequence is loaded after saving, keyed by the product ID from the server
                    // record.
                    CommonVariables.screenSequencResultInfo = iuseruiservice.GetScreenSequence(screenSequenceReqObj);

                }
                else
                {
                    if (msg == "")
                    {
                        // An empty msg means GetPraposalResult got no reply. Every other failure
                        // has already set its own message.
                        msg = "No response received from server, Please try again";
                        Activity.RunOnUiThread((() =>
                        {
                            this.btnsearch.Enabled = true;
                        }));
                    }
                    Activity.RunOnUiThread((() =>
                    {
                        this.txtappno.RequestFocus();
                    }));
                    Activity.RunOnUiThread((() =>
                    {
                        this.btnsearch.Enabled = true;
                    }));

                    return bRetResult;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Each entry starts with the current time, so separate failures can be told
                    // apart in the error log.
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Err_Log.txt",
                        "Date : " + DateTime.Now.ToString() +
                        "Method : getPraposal Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch (Exception e)
                {
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "getPraposal - " + ex.Message, Android.Widget.ToastLength.Short).Show();
                }
                this.msg = "Unable to process your request. Please try again";
                Activity.RunOnUiThread((() =>
                {
                    this.btnsearch.Enabled = true;
                }));
                return bRetResult;
            }
            finally
            {

            }
            return bRetResult;
        }

        /// <summary>
        /// Writes one offline status row for the application and the current user. All timestamps
        /// are now, formatted yyyy-MM-dd HH:mm:ss, and the language is English. It returns the
        /// result of the save.
        /// </summary>
        private bool SaveOfflineData(string ISCombo, string ApplNumb)
        {
            #region Save SavePropOffline
            List<OfflineDispositionListInfo> LSTOfflineData = new List<OfflineDispositionListInfo>();
            OfflineDispositionListInfo OfflineData = new OfflineDispositionListInfo();
            OfflineData.UserCode = CommonVariables.userManagementResultInfo.UserCode;
            OfflineData.ApplNumb = ApplNumb;
            OfflineData.IsSync = "N";
            OfflineData.Syncedon = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            OfflineData.IsComplete = "N";
            OfflineData.Completedon = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            OfflineData.DispositionData = "";
            OfflineData.IsDownloaded = "N";
            OfflineData.Downloadedon = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            OfflineData.LANG = "English";
            OfflineData.Combo = ISCombo;
            LSTOfflineData.Add(OfflineData);
            // SaveDisposition takes a list, so the single row is wrapped in a one-item list.
            return CommonFunctions.SaveDisposition(Activity, LSTOfflineData);
            #endregion
        }


        /// <summary>
        /// Makes a locally stored proposal the current one. The OTP comes from its refno, and the
        /// address and usage log are recorded before the screen sequence for its product is loaded.
        /// On any exception it logs the error, sets msg and returns false.
        /// </summary>
        public bool offline(PraposalDetailResultInfo propdata)
        {
            bool bRetResult = false;
            try
            {
                ScreenSequencInputInfo screenSequenceReqObj = new ScreenSequencInputInfo();
                if (CommonFunctions.IsTabletDevice(Activity))
                {
                    screenSequenceReqObj.MobileType = "M";
                }
                else
                {
                    screenSequenceReqObj.MobileType = "M";
                }

                var iuseruiservice = Bralerio.AppServices.BridgeFactory.PCVCCLientAppBridgeFactory.GetUserManagementUIService(CommonFunctions.GetPCLConnection(Activity));
                screenSequenceReqObj.ProdID = propdata.ProductID;
                // The stored refno replaces any earlier CommonVariables.OTP. btnstart_Click starts
                // the local flow only when this value is not null.
                CommonVariables.OTP = propdata.refno;
                CommonVariables.address = CommonFunctions.GeoAddress();
                CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.OCR, msg);

                CommonVariables.praposalDetailResultInfo = new PraposalDetailResultInfo();
                // The object passed in replaces the new instance created on the line above, so the
                // global field refers to the caller's object.
                CommonVariables.praposalDetailResultInfo = propdata;

                // The sequence is read from the local store and replaces any sequence left over
                // from an earlier search.
                CommonVariables.screenSequencResultInfo = iuseruiservice.GetScreenSequence(screenSequenceReqObj);
                bRetResult = true;
                return bRetResult;
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Err_Log.txt",
                         "Method : offline  Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch (Exception e)
                {
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "offline - " + ex.Message, Android.Widget.ToastLength.Short).Show();
                }
                this.msg = "Unable to process your request. Please try again";
                Activity.RunOnUiThread((() =>
                {
                    this.btnsearch.Enabled = true;
                }));
                return bRetResult;
            }
            finally
            {

            }
        }
        /// <summary>
        /// Function for combo plan.
        /// </summary>
        public bool offlinecombo(PraposalDetailResultInfoComboPlan propdata)
        {
            bool bRetResult = false;
            try
            {
                ScreenSequencInputInfo screenSequenceReqObj = new ScreenSequencInputInfo();
                if (CommonFunctions.IsTabletDevice(Activity))
                {
                    screenSequenceReqObj.MobileType = "M";
                }
                else
                {
                    screenSequenceReqObj.MobileType = "M";
                }

                var iuseruiservice = Bralerio.AppServices.BridgeFactory.PCVCCLientAppBridgeFactory.GetUserManagementUIService(CommonFunctions.GetPCLConnection(Activity));
                // Same steps as offline, but for the combo record: the product ID is comboprodid,
                // and the record goes into PraposalDetailResultInfoComboPlan.
                // praposalDetailResultInfo keeps whatever it held before.
                screenSequenceReqObj.ProdID = propdata.comboprodid;
                CommonVariables.OTP = propdata.refno;
                CommonVariables.address = CommonFunctions.GeoAddress();
                CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.OCR, msg);

                CommonVariables.PraposalDetailResultInfoComboPlan = new PraposalDetailResultInfoComboPlan();
                // The combo passed in replaces the new instance created on the line above.
                CommonVariables.PraposalDetailResultInfoComboPlan = propdata;

                CommonVariables.screenSequencResultInfo = iuseruiservice.GetScreenSequence(screenSequenceReqObj);
                bRetResult = true;
                return bRetResult;
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Err_Log.txt",
                         "Method : offlinecombo  Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch (Exception e)
                {
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "offlinecombo - " + ex.Message, Android.Widget.ToastLength.Short).Show();
                }
                this.msg = "Unable to process your request. Please try again";
                Activity.RunOnUiThread((() =>
                {
                    this.btnsearch.Enabled = true;
                }));
                return bRetResult;
            }
            finally
            {

            }
        }

        /// <summary>
        /// Shows a modal alert with a Close button. It must run on the UI thread. The Start button
        /// is enabled again first, so every validation failure leaves it usable.
        /// </summary>
        private void ShowAlert(string title, string message)
        {
            Activity.RunOnUiThread((() =>
            {
                this.btnsearch.Enabled = true;

            }));
            // The dialog is created from a builder and then given its title, message and one
            // button before it is shown.
            AlertDialog alertDlg = new AlertDialog.Builder(Activity).Create();
            alertDlg.SetTitle(title);
            alertDlg.SetMessage(message);
            // Tapping a button on an AlertDialog closes it by default, so an empty handler is
            // enough for Close.
            alertDlg.SetButton("Close", (s, ev) => { return; });
            alertDlg.Show();
        }

        /// <summary>
        /// Switching language reloads captions only when that language's content has a download
        /// date. Otherwise the agent is offered a download. Choosing No moves the spinner back to
        /// the current language, and that move raises this handler again.
        /// </summary>
        private void spn_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            int val;
            try
            {
                // SelectedItem is the label string from data. Its text is the key into mtable.
                keyvalue = spn.SelectedItem.ToString();
                // A label that is not in mtable gives null, and unboxing null to int throws. The
                // empty catch then leaves the language unchanged without telling the agent.
                val = (int)mtable[keyvalue];
                // The check below reads CommonVariables.downloadlangdate right after getlangstatus
                // runs for this ID, so that shared value decides which branch is taken.
                CommonFunctions.getlangstatus(val, base.Activity);
                if (CommonVariables.downloadlangdate != null && CommonVariables.downloadlangdate != "")
                {
                    CommonVariables.LangID = val;
                    AudioMasterInputInfo audioMasterInputInfo = new AudioMasterInputInfo();
                    audioMasterInputInfo.langId = CommonVariables.LangID;
                    CommonFunctions commonFunc = new CommonFunctions();
                    // Only captions are reloaded here. Fields and audio are loaded by SetLanguage
                    // when Start is tapped.
                    commonFunc.FillCaption(CommonVariables.LangID, Activity);

                    // ChangeCaption applies the freshly loaded captions to the checkbox text and
                    // the Start button.
                    ChangeCaption();

                }
                else
                {

                    AlertDialog alertDialog = new AlertDialog.Builder(Activity).Create();
                    alertDialog.SetTitle("Change Language");
                    alertDialog.SetMessage("Content Not Downloaded For Selected Language. Do you want to download");
                    // Yes replaces this screen with the download screen in the shared frame.
                    alertDialog.SetButton("Yes", (s, ev) =>
                    {
                        // LangID is set before the download screen opens, so the download screen
                        // fetches the selected language.
                        CommonVariables.LangID = val;
                        FragmentTransaction trans = FragmentManager.BeginTransaction();
                        RESTDemo RESTDemo = new RESTDemo();
                        Bundle arg = new Bundle();
                        arg.PutBoolean("IsPolicySearch", true);
                        RESTDemo.Arguments = arg;
                        trans.SetCustomAnimations(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
                        trans.Replace(Resource.Id.RestDemoframeLayout, RESTDemo, "RESTDemo");
                        trans.Commit();

                    });
                    alertDialog.SetButton2("No", (s, ev) =>
                    {
                        Bralerio.AppServices.Info.LanguageResultInfo resultLang = new Bralerio.AppServices.Info.LanguageResultInfo();
                        CommonFunctions comfunc = new CommonFunctions();
                        // The language list is read again here, not taken from data or mtable, to
                        // find the current language's name.
                        resultLang = comfunc.GetLanguage(Activity);
                        if (CommonVariables.LangID != 0)
                        {
                            foreach (LanguageInfo lang in resultLang.LaugageList)
                            {

                                if (lang.LangID == CommonVariables.LangID)
                                {
                                    CommonVariables.Langhead = lang.LangName;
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
                        alertDialog.Dismiss();
                    });
                    // The dialog cannot be closed with Back or by tapping outside it, so the agent
                    // must answer Yes or No.
                    alertDialog.SetCancelable(false);
                    alertDialog.Show();
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Starts the verification flow. Offline records skip the server and start the screen
        /// sequence directly when an OTP reference is present. Online records first ask the server
        /// whether newer language data exists, and send the agent to download it when it does.
        /// </summary>
        void btnstart_Click(object sender, EventArgs e)
        {
            try
            {
                imm.HideSoftInputFromWindow(txtappno.WindowToken, 0);
                imm.HideSoftInputFromWindow(txtAgentNO.WindowToken, 0);
                imm.HideSoftInputFromWindow(et_customer_name.WindowToken, 0);

                // IsOffline was set by btnProceed_Click. It is true for a record found in the
                // local store and false for one fetched from the server.
                if (CommonVariables.IsOffline)
                {
                    // On the local path, a null OTP only logs a failed pre-login. Nothing starts
                    // and no alert is shown.
                    if (CommonVariables.OTP != null)
                    {
                        // The OTP send time is stored as MM/dd/yyyy HH:mm:ss. Date separators that
                        // some cultures render as '-' are forced to '/'. The trigger count goes up
                        // by one from the "0" set in OnCreateView.
                        CommonVariables.UploadResult.otpsentdttm = Convert.ToString(DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss"));

                        // Example: 5 March 2020 at 14:02:09 gives "03/05/2020 14:02:09". If the
                        // culture renders the separator as '-', the text "03-05-2020 14:02:09" is
                        // turned into the slash form here.
                        if (CommonVariables.UploadResult.otpsentdttm.Contains("-"))
                        {
                            CommonVariables.UploadResult.otpsentdttm = CommonVariables.UploadResult.otpsentdttm.Replace("-", "/");

                        }
                        // Example: "0" becomes "1", and "1" becomes "2". A non-numeric value would
                        // make Convert.ToInt32 throw.
                        CommonVariables.UploadResult.otptrigcount = Convert.ToString(Convert.ToInt32(CommonVariables.UploadResult.otptrigcount) + 1);
                        // Pre-login success is logged before the sequence starts, and post-login
                        // after it has been posted.
                        CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.PRE_LOGIN, "Success");
                        Activity.RunOnUiThread(() =>
                        {
                            // ScreenSequence is posted to the UI thread from this worker thread,
                            // so the POST_LOGIN log below can run before the sequence has started.
                            CommonFunctions.ScreenSequence(Activity);
                        });

                        CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.POST_LOGIN, "");
                    }

                    else
                    {
                        CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.PRE_LOGIN, "Failed");
                    }

                }
                else
                {

                    // The server path needs a connection for the update check. The else branch at
                    // the end covers its absence.
                    if (CommonFunctions.isNetworkConnected(Activity))
                    {

                        if (PraopNameConfirmMsg.Checked)
                        {

                            // DownloadLangDate reports whether the current language has been
                            // downloaded, and when it was last downloaded.
                            DownloadLangDate downloadlang = CommonFunctions.DownloadLangDate(CommonVariables.LangID, Activity);
                            string getlastdownloadURL = "";
                            JsonValue lastdownloaddatevalue = null;
                            bool bRetFlag = true;
                            int attempts = 0;
                            bool bRetFlag1 = true;
                            // Without a download for the current language, the agent is sent
                            // straight to the download screen by the else branch below, with no
                            // alert.
                            if (downloadlang.IsDownloaded == true)
                            {
                                // The last download time goes into the query as dd-MMM-yyyy
                                // HH:mm:ss with spaces encoded as %20. For example, "05-Mar-2020
                                // 14:02:09" becomes "05-Mar-2020%2014:02:09".
                                getlastdownloadURL = CommonFunctions.GetBASEURL()
                                  + "/isupdateavilable?langid=" + CommonVariables.LangID + "&date=" + downloadlang.LastDownloadDate.ToString("dd-MMM-yyyy HH:mm:ss").Replace(" ", "%20"); ;

                                for (int i = 1; i <= 10; i++)
                                {
                                    try
                                    {
                                        attempts = i;
                                        // Fetchasync is called synchronously here, with up to 10
                                        // attempts back to back. The first call that does not
                                        // throw ends the loop.
                                        lastdownloaddatevalue = CommonFunctions.Fetchasync(getlastdownloadURL);
                                        bRetFlag1 = true;
                                        break;
                                    }
                                    catch { bRetFlag1 = false; }
                                }
                                if (bRetFlag)
                                {
                                    bRetFlag = bRetFlag1;
                                }


                                try
                                {
                                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Log.txt",
                                      "Method:isupdateavilable Flag: " + bRetFlag1.ToString() + " Attempts: " + attempts.ToString() + System.Environment.NewLine);
                                }
                                catch (Exception ex) { }

                                // The reply "false" means no newer language data, so verification
                                // starts. Any other reply, including null after failed retries,
                                // leads to the download screen.
                                if ((string)lastdownloaddatevalue == "false")
                                {
                                    // An OTP is requested for agent code "002651" and for
                                    // application numbers starting with "E".
                                    if (CommonVariables.praposalDetailResultInfo.AgentCode == "002651" || CommonVariables.ApplictionNo.ToUpper().StartsWith("E"))
                                    {
                                        CommonFunctions.GetOTP(Activity);
                                    }
                                    else if (CommonVariables.ApplictionNo.ToUpper().StartsWith("L"))
                                    {
                                    }
                                    // Start times are recorded from both the server clock and the
                                    // device clock.
                                    CommonVariables.starttimeserver = CommonFunctions.getServerDateTime();
                                    // The device start time uses the same MM/dd/yyyy HH:mm:ss
                                    // pattern as the OTP send time, but without the '-' to '/'
                                    // replacement.
                                    CommonVariables.starttimedevice = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
                                    Activity.RunOnUiThread(() =>
                                    {
                                        CommonFunctions.ScreenSequence(Activity);
                                    });

                                    CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.POST_LOGIN, "");
                                }
                                else
                                {
                                    // The alert and the navigation are posted separately. The
                                    // transaction is created on this thread and committed inside
                                    // RunOnUiThread.
                                    Activity.RunOnUiThread((() =>
                                    {
                                        CommonFunctions.ShowAlert(Activity, "Download", "New language components are available on server. kindly download the latest language data.");
                                    }));
                                    FragmentTransaction trans = this.FragmentManager.BeginTransaction();
                                    Activity.RunOnUiThread((() =>
                                    {
                                        trans.SetCustomAnimations(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight).Replace(Resource.Id.RestDemoframeLayout, new RESTDemo(), "RESTDemo").Commit();
                                    }));
                                }

                            }
                            else
                            {
                                // With no recorded download, the download screen opens directly,
                                // with no alert.
                                FragmentTransaction trans = this.FragmentManager.BeginTransaction();
                                Activity.RunOnUiThread((() =>
                                {
                                    trans.SetCustomAnimations(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight).Replace(Resource.Id.RestDemoframeLayout, new RESTDemo(), "RESTDemo").Commit();
                                }));
                            }
                            // Only language IDs 1, 2 and 3 set Langhead here. Other IDs keep the
                            // earlier value.
                            if (CommonVariables.LangID == (int)CommonEnum.Language.English)
                            {
                                CommonVariables.Langhead = "English";
                            }
                            if (CommonVariables.LangID == (int)CommonEnum.Language.Hindi)
                            {
                                CommonVariables.Langhead = "Hindi";
                            }
                            if (CommonVariables.LangID == 3)
                            {
                                CommonVariables.Langhead = "Tamil";
                            }



                        }
                        else
                        {
                            // When the checkbox is not ticked, the button is enabled again and the
                            // same prompt as in btnsearch_Click is shown.
                            Activity.RunOnUiThread((() =>
                            {
                                this.btnsearch.Enabled = true;

                            }));
                            Activity.RunOnUiThread((() =>
                            {
                                CommonFunctions.ShowAlert(Activity, "Pre Issuance Verification", "Please tick the checkbox for confirmation");
                            }));
                        }
                    }
                    else
                    {
                        // Without a connection the server path cannot start, so the button is
                        // enabled again and the agent is asked to check the network.
                        Activity.RunOnUiThread((() =>
                        {
                            this.btnsearch.Enabled = true;

                        }));
                        Activity.RunOnUiThread((() =>
                        {
                            CommonFunctions.ShowAlert(Activity, "Alert", "Please check the internet connection on your device");
                        }));
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Rebuilds the confirmation caption and the Start button text for the current language.
        /// The proposer name goes into the &lt;InsuredName&gt; placeholder. UserName is used when
        /// no proposal or proposer name is set, and its starting value is "(Customer Name)". A
        /// resumed incomplete application overrides the caption. Exceptions are ignored.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {

                string PraopNameConfirmMsg = "";
                // If CaptionMasterResultInfo is null, this line throws, and the catch leaves all
                // text as it was.
                PraopNameConfirmMsg = CommonVariables.CaptionMasterResultInfo.PraopNameConfirmMsg;

                string PraopNameConfirm = "";

                if (CommonVariables.praposalDetailResultInfo != null)
                {
                    if (!string.IsNullOrEmpty(CommonVariables.praposalDetailResultInfo.ProposerName))
                    {
                        // Example: the caption "I, <InsuredName>, confirm" with proposer "NAME"
                        // becomes "I, NAME, confirm". The commas survive, and the Proceed success
                        // paths rely on them when they split the caption.
                        PraopNameConfirm = PraopNameConfirmMsg.Replace("<InsuredName>", CommonVariables.praposalDetailResultInfo.ProposerName);
                    }
                    else
                    {
                        PraopNameConfirm = PraopNameConfirmMsg.Replace("<InsuredName>", UserName);
                    }
                }
                else
                {
                    PraopNameConfirm = PraopNameConfirmMsg.Replace("<InsuredName>", UserName);
                }

                PraopNameConfirmMsgtxt.Text = Android.Text.Html.FromHtml(PraopNameConfirm).ToString();

                // The Start button label also comes from the caption table, so it changes with the
                // language.
                btnsearch.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.Start).ToString();

                // The shared header title is reset on every caption change.
                CommonVariables.txt_header_title.Text = "Application Search";

                // This block runs last, so for a resumed application its text replaces the caption
                // built above.
                if (!string.IsNullOrWhiteSpace(Convert.ToString(CommonVariables.IncompleteAppno)))
                {
                    string UserCustomerName = string.Empty;
                    string PraopNameConfirmMsg1 = string.Empty;

                    if (CommonVariables.IncompletePolicyHolder.Contains('-'))
                    {
                        // Same split as in OnCreateView: "NAME-W123" gives "NAME".
                        UserCustomerName = CommonVariables.praposalDetailResultInfo.ProposerName.Split(new Char[] { '-' })[0];
                        PraopNameConfirmMsg1 = CommonVariables.CaptionMasterResultInfo.PraopNameConfirmMsg.Replace("<InsuredName>", UserCustomerName);
                        PraopNameConfirmMsgtxt.Text = Android.Text.Html.FromHtml(PraopNameConfirmMsg1).ToString();
                    }
                    else
                    {
                        string propname = CommonVariables.praposalDetailResultInfo.ProposerName;
                        PraopNameConfirmMsg1 = CommonVariables.CaptionMasterResultInfo.PraopNameConfirmMsg.Replace("<InsuredName>", propname);
                        PraopNameConfirmMsgtxt.Text = Android.Text.Html.FromHtml(PraopNameConfirmMsg1).ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                (ex.Message).ToString();
            }
        }
        /// <summary>
        /// Calls getApplDetailsD2C with the application number, mobile number and date of birth,
        /// each encrypted. The server sends every field encrypted, so each field is decrypted one
        /// by one. Success stores the result globally. A failed status sets msg to the decrypted
        /// server message. No network sets msg to a connectivity message.
        /// </summary>
        public bool GetPraposalResult()
        {
            try
            {
                System.Json.JsonValue json = null;
                bool bRetFlag = true;
                int attempts = 0;
                bool bRetFlag1 = true;
                UserManagementInputInfo inputInfo = new UserManagementInputInfo();
                UserManagementResultInfo userManagementResultInfo = new UserManagementResultInfo();
                PraposalDetailResultInfo result = new PraposalDetailResultInfo();
                // The number on the result is the trimmed, upper-cased field text. This is the
                // same key btnProceed_Click uses for the local lookup once the record has been
                // saved.
                result.ApplicationNumber = txtAgentNO.Text.Trim().ToUpper();
                if (CommonFunctions.isNetworkConnected(Activity))
                {
                    string URL = string.Empty;
                    string strJson = string.Empty;

                    URL = CommonFunctions.GetBASEURL() + "/getApplDetailsD2C?";

                    Class.Encry encrypt = new Class.Encry();
                    string appversion = Application.Context.PackageManager
                                                           .GetPackageInfo(Application.Context.PackageName, 0)
                                                           .VersionName;
                    strJson = "appnum=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(txtAgentNO.Text.Trim().ToUpper()), "utf-8") + "&mobile=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(txtMobNo.Text), "utf-8")
                        + "&birthdate=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(txtDOB.Text), "utf-8")
                        + "&agentcode=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(CommonVariables.LoginID), "utf-8")
                        + "&LoginID=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(CommonVariables.LoginID))
                        ;
                    // The query sends appnum, mobile, birthdate, agentcode and LoginID, each
                    // encrypted and encoded. agentcode carries the login ID, not the proposal's
                    // agent.
                    URL = URL + strJson;

                    for (int i = 1; i <= 10; i++)
                    {
                        try
                        {
                            attempts = i;
                            // Same back-to-back retry as in GetPropasalList. A null reply after
                            // the loop leads to a false return without setting msg.
                            json = CommonFunctions.FetchUpdateDispositionList(URL);
                            bRetFlag1 = true;
                            break;
                        }
                        catch { bRetFlag1 = false; }
                    }
                    if (bRetFlag)
                    {
                        bRetFlag = bRetFlag1;
                    }

                    try
                    {
                        System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Log.txt",
                          "Method:getApplDetailsD2C Flag: " + bRetFlag1.ToString() + " Attempts: " + attempts.ToString() + System.Environment.NewLine);
                    }
                    catch (Exception ex) { }
                    if (json != null)
                    {

                        // Here the status is decrypted before it is compared, whereas
                        // getproposallist compares its status as plain text.
                        if (encrypt.Decrypt((string)json["status"]).ToLower() == "success")
                        {
                            // The server sends a single owner name, and it fills both OwnerName
                            // and ProposerName. The caption's proposer is therefore the owner.
                            result.OwnerName = new Class.Encry().Decrypt((string)json["ownername"]);
                            result.ProposerName = new Class.Encry().Decrypt((string)json["ownername"]);
                            result.EmailID = new Class.Encry().Decrypt((string)json["emailid"]);
                            // This decrypted mobile number is the one btnProceed_Click compares
                            // with the field on later local lookups of this application.
                            result.Mobileno = new Class.Encry().Decrypt((string)json["mobileno"]);
                            result.proposerIncome = new Class.Encry().Decrypt((string)json["custannuincome"]);
                            result.occupation = new Class.Encry().Decrypt((string)json["prop_occupation"]);
                            result.PlanName = new Class.Encry().Decrypt((string)json["planname"]);
                            result.PlanType = new Class.Encry().Decrypt((string)json["plantype"]);
                            result.PremiumAmt = new Class.Encry().Decrypt((string)json["premiumamt"]);
                            result.Frequency = new Class.Encry().Decrypt((string)json["frequency"]);
                            result.PolicyTerm = new Class.Encry().Decrypt((string)json["policyterm"]);
                            result.PremiumPayTerm = new Class.Encry().Decrypt((string)json["premiumpayterm"]);
                            result.SumAssured = new Class.Encry().Decrypt((string)json["sumassured"]);
                            result.Maturity4 = new Class.Encry().Decrypt((string)json["maturity4"]);
                            result.Maturity8 = new Class.Encry().Decrypt((string)json["maturity8"]);
                            result.MaturityULIP = new Class.Encry().Decrypt((string)json["maturityulip"]);
                            result.DeathBenifit = new Class.Encry().Decrypt((string)json["deathbenifit"]);
                            var InsDOB = new Class.Encry().Decrypt((string)json["insureddob"]).Split(' ')[0];
                            // Server dates arrive as d/M/yyyy, for example "07/03/1985", possibly
                            // followed by a time part, which is dropped. They are rewritten without
                            // zero padding ("1985-3-7") to match the text from the date picker. A
                            // date in any other form throws, and the outer catch handles it.
                            DateTime dtdob = new DateTime(int.Parse(InsDOB.Split('/')[2]), int.Parse(InsDOB.Split('/')[1]), int.Parse(InsDOB.Split('/')[0]));
                            var dt = dtdob.Year.ToString() + "-" + dtdob.Month.ToString() + "-" + dtdob.Day.ToString();
                            result.insureddob = dt.Trim();

                            // The owner's date goes through the same conversion. If either date
                            // fails to parse, the whole lookup fails through the outer catch.
                            var ownDOB = new Class.Encry().Decrypt((string)json["ownerdob"]).Split(' ')[0];
                            DateTime dtdob1 = new DateTime(int.Parse(ownDOB.Split('/')[2]), int.Parse(ownDOB.Split('/')[1]), int.Parse(ownDOB.Split('/')[0]));
                            var dt1 = dtdob1.Year.ToString() + "-" + dtdob1.Month.ToString() + "-" + dtdob1.Day.ToString();
                            result.ownerdob = dt1.Trim();
                            result.AnnuityOpt = new Class.Encry().Decrypt((string)json["annuityopt"]);
                            result.AnnuityAmt = new Class.Encry().Decrypt((string)json["annuityamt"]);
                            result.BrokerName = new Class.Encry().Decrypt((string)json["brokername"]);
                            result.BankName = new Class.Encry().Decrypt((string)json["bankname"]);
                            // ProductID and ChanID are parsed as integers. A non-numeric value
                            // throws and ends in the outer catch.
                            result.ProductID = Convert.ToInt32(new Class.Encry().Decrypt((string)json["productid"]));
                            result.FrequencyMode = new Class.Encry().Decrypt((string)json["frequencymode"]);
                            result.SingleFrequency = new Class.Encry().Decrypt((string)json["singleFrequency"]);
                            result.AllowUsageLogs = new Class.Encry().Decrypt((string)json["allowusagelogs"]);
                            result.AgentCode = new Class.Encry().Decrypt((string)json["agentcode"]);
                            result.AgentName = new Class.Encry().Decrypt((string)json["agentname"]);
                            result.ChanID = Convert.ToInt32(new Class.Encry().Decrypt((string)json["chanelid"]));
                            result.address = new Class.Encry().Decrypt((string)json["address"]);
                            result.city = new Class.Encry().Decrypt((string)json["city"]);
                            result.alternatenumber = new Class.Encry().Decrypt((string)json["alternatenumber"]);
                            result.pincode = new Class.Encry().Decrypt((string)json["pincode"]);
                            result.State = new Class.Encry().Decrypt((string)json["state"]);
                            result.nomineename = new Class.Encry().Decrypt((string)json["nomineename"]);
                            result.purpsofinsure = new Class.Encry().Decrypt((string)json["purpsofinsure"]);
                            result.mode = new Class.Encry().Decrypt((string)json["mode"]);
                            result.InsuredName = new Class.Encry().Decrypt((string)json["insuredname"]);
                            // Records fetched from the server start as not complete.
                            result.IsCompl = 0;
                            try
                            {
                                // The OTP reference is optional. If reading it fails, the error is
                                // logged and msg is set, but the lookup still succeeds.
                                if (json["generalInfo"] != null)
                                {
                                    // refno is read without decryption, unlike the other fields,
                                    // and it replaces any earlier CommonVariables.OTP.
                                    CommonVariables.OTP = (string)json["generalInfo"]["refno"];
                                }
                            }
                            catch (Exception ex)
                            {
                                try
                                {
                                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Err_Log.txt",
                                    "Method : GetPraposalResult-1  Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                                }
                                catch (Exception e)
                                {
                                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "GetPraposalResult - " + ex.Message, Android.Widget.ToastLength.Short).Show();
                                }
                                this.msg = "Unable to process your request. Please try again";
                                Activity.RunOnUiThread((() =>
                                {
                                    this.btnsearch.Enabled = true;
                                }));
                            }



                            // The result is published only after every field is filled, so other
                            // screens never see a half-filled proposal.
                            CommonVariables.praposalDetailResultInfo = result;
                            // The address is read and the usage log is sent only after the
                            // proposal has been published.
                            CommonVariables.address = CommonFunctions.GeoAddress();
                            CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.OCR, msg);
                            return true;
                        }
                        else
                        {
                            try
                            {
                                if (json["generalInfo"] != null)
                                {
                                    // Even when the lookup is refused, the OTP reference is kept
                                    // if the server sent one.
                                    CommonVariables.OTP = (string)json["generalInfo"]["refno"];
                                }
                            }
                            catch (Exception ex)
                            {
                                try
                                {
                                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Err_Log.txt",
                                    "Method : GetPraposalResult-2  Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                                }
                                catch (Exception e)
                                {
                                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "GetPraposalResult - " + ex.Message, Android.Widget.ToastLength.Short).Show();
                                }
                                this.msg = "Unable to process your request. Please try again";
                                Activity.RunOnUiThread((() =>
                                {
                                    this.btnsearch.Enabled = true;
                                }));
                            }

                            // The decrypted refusal text replaces any msg set by the handler
                            // above, so the agent sees the server's message.
                            msg = new Class.Encry().Decrypt((string)json["message"]);
                            return false;
                        }

                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    // No network sets msg, so getPraposal does not replace it with its no-response
                    // message.
                    msg = "Please check the internet connection on your device";
                    return false;
                }

            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Err_Log.txt",
                        "Method : GetPraposalResult-3  Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch (Exception e)
                {
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "GetPraposalResult - " + ex.Message, Android.Widget.ToastLength.Short).Show();
                }
                // msg is set to the generic message, and getPraposal passes it on unchanged
                // because it is not empty.
                msg = "Unable to process your request. Please try again";
                Activity.RunOnUiThread((() =>
                {
                    this.btnsearch.Enabled = true;
                }));
                return false;
            }
        }

        /// <summary>
        /// Combo form of GetPraposalResult. It reads the combo header from comboDetails and builds
        /// one Appldetail per entry in comboDetails.appldetails, converting the dates the same way.
        /// A combo is never marked complete when it comes from the server.
        /// </summary>
        public bool GetComboPraposalResult()
        {
            try
            {

                UserManagementInputInfo inputInfo = new UserManagementInputInfo();
                UserManagementResultInfo userManagementResultInfo = new UserManagementResultInfo();
                PraposalDetailResultInfoComboPlan result = new PraposalDetailResultInfoComboPlan();
                if (CommonFunctions.isNetworkConnected(Activity))
                {
                    #region Get Combo Praposal
                    string URL = string.Empty;
                    string strJson = string.Empty;

                    URL = CommonFunctions.GetBASEURL() + "/getcombodetails?";

                    Class.Encry encrypt = new Class.Encry();
                    string appversion = Application.Context.PackageManager
                                                           .GetPackageInfo(Application.Context.PackageName, 0)
                                                           .VersionName;
                    System.Json.JsonValue json = null;
                    bool bRetFlag = true;
                    int attempts = 0;
                    bool bRetFlag1 = true;
                    // Same fields as the single lookup, except that the number is sent as comboid
                    // and an encrypted "0" is added as isoffline. LoginID and isoffline use the
                    // single-argument Encode.
                    strJson = "comboid=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(txtAgentNO.Text.Trim().ToUpper()), "utf-8") + "&mobile=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(txtMobNo.Text), "utf-8")
                        + "&birthdate=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(txtDOB.Text), "utf-8")
                        + "&agentcode=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(CommonVariables.LoginID), "utf-8")
                        + "&LoginID=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(CommonVariables.LoginID))
                        + "&isoffline=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt("0"));
                    URL = URL + strJson;

                    for (int i = 1; i <= 10; i++)
                    {
                        try
                        {
                            attempts = i;
                            json = CommonFunctions.FetchUpdateDispositionList(URL);
                            bRetFlag1 = true;
                            break;
                        }
                        catch { bRetFlag1 = false; }
                    }
                    if (bRetFlag)
                    {
                        bRetFlag = bRetFlag1;
                    }

                    try
                    {
                        System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Log.txt",
                          "Method:getcombodetails Flag: " + bRetFlag1.ToString() + " Attempts: " + attempts.ToString() + System.Environment.NewLine);
                    }
                    catch (Exception ex) { }
                    if (json != null)
                    {
                        if (encrypt.Decrypt((string)json["status"]).ToLower() == "success")
                        {

                            // Every header field is read from the comboDetails object. A missing
                            // key makes the indexer throw, and the outer catch reports the generic
                            // error.
                            result.comboid = new Class.Encry().Decrypt((string)json["comboDetails"]["comboid"]);
                            result.comboname = new Class.Encry().Decrypt((string)json["comboDetails"]["comboname"]);
                            result.combotype = new Class.Encry().Decrypt((string)json["comboDetails"]["combotype"]);
                            // comboprodid is parsed as an int because it selects the screen
                            // sequence. chanelid stays text here, unlike ChanID on the single
                            // path.
                            result.comboprodid = Convert.ToInt32(new Class.Encry().Decrypt((string)json["comboDetails"]["comboprodid"]));
                            result.city = new Class.Encry().Decrypt((string)json["comboDetails"]["city"]);
                            result.state = new Class.Encry().Decrypt((string)json["comboDetails"]["state"]);
                            result.pincode = new Class.Encry().Decrypt((string)json["comboDetails"]["pincode"]);
                            result.address = new Class.Encry().Decrypt((string)json["comboDetails"]["address"]);
                            result.emailid = new Class.Encry().Decrypt((string)json["comboDetails"]["emailid"]);
                            result.mobileno = new Class.Encry().Decrypt((string)json["comboDetails"]["mobileno"]);
                            // custannuincome and prop_occupation map to proposerIncome and
                            // occupation, as on the single path.
                            result.proposerIncome = new Class.Encry().Decrypt((string)json["comboDetails"]["custannuincome"]);
                            result.occupation = new Class.Encry().Decrypt((string)json["comboDetails"]["prop_occupation"]);
                            result.proposername = new Class.Encry().Decrypt((string)json["comboDetails"]["proposername"]);
                            result.allowusagelogs = new Class.Encry().Decrypt((string)json["comboDetails"]["allowusagelogs"]);
                            result.agentcode = new Class.Encry().Decrypt((string)json["comboDetails"]["agentcode"]);
                            result.agentname = new Class.Encry().Decrypt((string)json["comboDetails"]["agentname"]);
                            result.chanelid = new Class.Encry().Decrypt((string)json["comboDetails"]["chanelid"]);
                            result.alternatenumber = new Class.Encry().Decrypt((string)json["comboDetails"]["alternatenumber"]);
                            result.mode = new Class.Encry().Decrypt((string)json["comboDetails"]["mode"]);
                            result.commuaddr = new Class.Encry().Decrypt((string)json["comboDetails"]["commuaddr"]);
                            result.brokername = new Class.Encry().Decrypt((string)json["comboDetails"]["brokername"]);
                            result.bankname = new Class.Encry().Decrypt((string)json["comboDetails"]["bankname"]);
                            result.version = new Class.Encry().Decrypt((string)json["comboDetails"]["version"]);
                            result.apptype = new Class.Encry().Decrypt((string)json["comboDetails"]["apptype"]);
                            result.ridername = new Class.Encry().Decrypt((string)json["comboDetails"]["ridername"]);
                            result.isCompl = 0;
                            // The plan array is read from comboDetails, and each element below
                            // becomes one Appldetail.
                            JsonValue appdetailsarr = json["comboDetails"]["appldetails"];

                            result.appldetails = new List<Appldetail>();
                            // Plan order follows the server array. Other code reads the first plan
                            // for dates of birth and the life insured.
                            foreach (JsonValue jsonappdetailsvalue in appdetailsarr)
                            {
                                Appldetail appdetailobj = new Appldetail();
                                appdetailobj.planname = new Class.Encry().Decrypt((string)jsonappdetailsvalue["planname"]);
                                appdetailobj.plantype = new Class.Encry().Decrypt((string)jsonappdetailsvalue["plantype"]);
                                appdetailobj.premiumamt = new Class.Encry().Decrypt((string)jsonappdetailsvalue["premiumamt"]);
                                appdetailobj.frequency = new Class.Encry().Decrypt((string)jsonappdetailsvalue["frequency"]);
                                appdetailobj.policyterm = new Class.Encry().Decrypt((string)jsonappdetailsvalue["policyterm"]);
                                appdetailobj.premiumpayterm = new Class.Encry().Decrypt((string)jsonappdetailsvalue["premiumpayterm"]);
                                appdetailobj.sumassured = new Class.Encry().Decrypt((string)jsonappdetailsvalue["sumassured"]);
                                appdetailobj.maturity4 = new Class.Encry().Decrypt((string)jsonappdetailsvalue["maturity4"]);
                                appdetailobj.maturity8 = new Class.Encry().Decrypt((string)jsonappdetailsvalue["maturity8"]);
                                appdetailobj.maturityulip = new Class.Encry().Decrypt((string)jsonappdetailsvalue["maturityulip"]);
                                appdetailobj.deathbenifit = new Class.Encry().Decrypt((string)jsonappdetailsvalue["deathbenifit"]);
                                appdetailobj.annuityopt = new Class.Encry().Decrypt((string)jsonappdetailsvalue["annuityopt"]);
                                appdetailobj.annuityamt = new Class.Encry().Decrypt((string)jsonappdetailsvalue["annuityamt"]);
                                appdetailobj.annuityfreq = new Class.Encry().Decrypt((string)jsonappdetailsvalue["annuityfreq"]);
                                appdetailobj.frequencymode = new Class.Encry().Decrypt((string)jsonappdetailsvalue["frequencymode"]);
                                appdetailobj.singlefrequency = new Class.Encry().Decrypt((string)jsonappdetailsvalue["singlefrequency"]);
                                appdetailobj.applicationNumber = new Class.Encry().Decrypt((string)jsonappdetailsvalue["appnum"]);
                                appdetailobj.policyowner = new Class.Encry().Decrypt((string)jsonappdetailsvalue["policyowner"]);
                                appdetailobj.lifeinsured = new Class.Encry().Decrypt((string)jsonappdetailsvalue["lifeinsured"]);
                                var InsDOB = new Class.Encry().Decrypt((string)jsonappdetailsvalue["insureddob"]).Split(' ')[0];
                                DateTime dtdob = new DateTime(int.Parse(InsDOB.Split('/')[2]), int.Parse(InsDOB.Split('/')[1]), int.Parse(InsDOB.Split('/')[0]));
                                var dt = dtdob.Year.ToString() + "-" + dtdob.Month.ToString() + "-" + dtdob.Day.ToString();
                                appdetailobj.insureddob = dt.Trim();

                                var ownDOB = new Class.Encry().Decrypt((string)jsonappdetailsvalue["ownerdob"]).Split(' ')[0];
                                DateTime dtdob1 = new DateTime(int.Parse(ownDOB.Split('/')[2]), int.Parse(ownDOB.Split('/')[1]), int.Parse(ownDOB.Split('/')[0]));
                                var dt1 = dtdob1.Year.ToString() + "-" + dtdob1.Month.ToString() + "-" + dtdob1.Day.ToString();
                                appdetailobj.ownerdob = dt1.Trim();
                                appdetailobj.nomineename = new Class.Encry().Decrypt((string)jsonappdetailsvalue["nomineename"]);
                                appdetailobj.nomineeowner = new Class.Encry().Decrypt((string)jsonappdetailsvalue["nomineeowner"]);
                                appdetailobj.purpsofinsure = new Class.Encry().Decrypt((string)jsonappdetailsvalue["purpsofinsure"]);


                                result.appldetails.Add(appdetailobj);

                            }

                            // The combo is published only after the whole plan list has been
                            // built.
                            CommonVariables.PraposalDetailResultInfoComboPlan = result;
                            CommonVariables.address = CommonFunctions.GeoAddress();
                            CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.OCR, msg);
                            return true;
                        }
                        else
                        {
                            try
                            {
                                if (json["generalInfo"] != null)
                                {
                                    CommonVariables.OTP = (string)json["generalInfo"]["refno"];
                                }
                            }
                            catch (Exception ex)
                            {
                                try
                                {
                                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Err_Log.txt",
                                    "Method : GetComboPraposalResult Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                                }
                                catch (Exception e)
                                {
                                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "GetComboPraposalResult - " + ex.Message, Android.Widget.ToastLength.Short).Show();
                                }
                                this.msg = "Unable to process your request. Please try again";
                                Activity.RunOnUiThread((() =>
                                {
                                    this.btnsearch.Enabled = true;
                                }));
                            }
                            msg = new Class.Encry().Decrypt((string)json["message"]);
                            return false;
                        }
                    }
                    else
                    {
                        // A null reply sets no msg, so getComboPraposal supplies its no-response
                        // message.
                        return false;
                    }


                    #endregion
                }
                else
                {
                    msg = "Please check the internet connection on your device";
                    return false;

                }
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Err_Log.txt",
                    "Method : GetComboPraposalResult-2  Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch (Exception e)
                {
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "GetComboPraposalResult - " + ex.Message, Android.Widget.ToastLength.Short).Show();
                }
                msg = "Unable to process your request. Please try again";
                Activity.RunOnUiThread((() =>
                {
                    this.btnsearch.Enabled = true;
                }));
                return false;
            }
        }


        /// <summary>
        /// Calls getheirarchy for the current user code. On success the proposal is replaced with
        /// one that only has the application number and IsCompl set. The OTP reference is taken
        /// from generalInfo when present.
        /// </summary>
        public bool GetHeirarchyResult()
        {
            try
            {
                UserManagementInputInfo inputInfo = new UserManagementInputInfo();
                UserManagementResultInfo userManagementResultInfo = new UserManagementResultInfo();
                PraposalDetailResultInfo result = new PraposalDetailResultInfo();
                // Only the number from AppNo and IsCompl are set on this result. Every other
                // proposal field keeps its default value.
                result.ApplicationNumber = AppNo;
                if (CommonFunctions.isNetworkConnected(Activity))
                {
                    string URL = string.Empty;
                    string strJson = string.Empty;
                    JsonValue json = null;
                    bool bRetFlag = true;
                    int attempts = 0;
                    bool bRetFlag1 = true;
                    URL = CommonFunctions.GetBASEURL()
                        + "/getheirarchy?";

                    Class.Encry encrypt = new Class.Encry();
                    string appversion = Application.Context.PackageManager
                                                               .GetPackageInfo(Application.Context.PackageName, 0)
                                                               .VersionName;
                    // Only the encrypted user code is sent to this endpoint.
                    strJson = "usercode=" + Java.Net.URLEncoder.Encode(encrypt.Encrypt(CommonVariables.userManagementResultInfo.UserCode), "utf-8");
                    URL = URL + strJson;

                    for (int i = 1; i <= 10; i++)
                    {
                        try
                        {
                            attempts = i;
                            json = CommonFunctions.FetchUpdateDispositionList(URL);
                            bRetFlag1 = true;
                            break;
                        }
                        catch { bRetFlag1 = false; }
                    }
                    if (bRetFlag)
                    {
                        bRetFlag = bRetFlag1;
                    }

                    try
                    {
                        System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Log.txt",
                          "Method:getheirarchy Flag: " + bRetFlag1.ToString() + " Attempts: " + attempts.ToString() + System.Environment.NewLine);
                    }
                    catch (Exception ex) { }
                    if (json != null)
                    {
                        if (encrypt.Decrypt((string)json["status"]).ToLower() == "success")
                        {
                            result.IsCompl = 0;
                            try
                            {
                                if (json["generalInfo"] != null)
                                {
                                    CommonVariables.OTP = (string)json["generalInfo"]["refno"];
                                }
                            }
                            catch (Exception ex)
                            {
                                try
                                {
                                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Err_Log.txt",
                                    "Method : GetHeirarchyResult-1  Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                                }
                                catch (Exception e)
                                {
                                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "GetHeirarchyResult - " + ex.Message, Android.Widget.ToastLength.Short).Show();
                                }
                                this.msg = "Unable to process your request. Please try again";
                                Activity.RunOnUiThread((() =>
                                {
                                    this.btnsearch.Enabled = true;
                                }));
                            }

                            // This replaces any proposal already loaded, including one found by
                            // Proceed.
                            CommonVariables.praposalDetailResultInfo = result;
                            CommonFunctions.UploadUsageLog(Activity, PCVCLogEnum.OCR, msg);
                            return true;
                        }
                        else
                        {
                            try
                            {
                                if (json["generalInfo"] != null)
                                {
                                    CommonVariables.OTP = (string)json["generalInfo"]["refno"];
                                }
                            }
                            catch (Exception ex)
                            {
                                try
                                {
                                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Err_Log.txt",
                                    "Method : GetHeirarchyResult-2  Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                                }
                                catch (Exception e)
                                {
                                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "GetHeirarchyResult - " + ex.Message, Android.Widget.ToastLength.Short).Show();
                                }
                                this.msg = "Unable to process your request. Please try again";
                                Activity.RunOnUiThread((() =>
                                {
                                    this.btnsearch.Enabled = true;
                                }));
                            }

                            msg = new Class.Encry().Decrypt((string)json["message"]);
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }



                }
                else
                {
                    msg = "Please check the internet connection on your device";
                    return false;

                }
            }
            catch (Exception ex)
            {
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + Android.OS.Environment.DirectoryDownloads + Java.IO.File.Separator + "Insta_Err_Log.txt",
                       "Method : GetHeirarchyResult-3  Error: " + ex.Message + System.Environment.NewLine + "InnerException: " + ex.InnerException + System.Environment.NewLine + "StackTrace: " + ex.StackTrace);
                }
                catch (Exception e)
                {
                    Android.Widget.Toast.MakeText(Android.App.Application.Context, "GetHeirarchyResult - " + ex.Message, Android.Widget.ToastLength.Short).Show();
                }
                msg = "Unable to process your request. Please try again";
                return false;
            }
        }
    }
}
