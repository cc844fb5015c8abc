using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using System;
using System.Threading;
using Android.Content.PM;
using Android.Widget;
using System.Json;
using Java.Net;
using PCVCClientApp.Class;
using PCVCClientApp.Models;
using Bralerio.AppServices.UIService;
using Bralerio.AppServices.Info;
using Bralerio.AppServices.BridgeFactory;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using Android.Webkit;
using PCVCClientApp.Views;
using Android.Graphics;
using AndroidX.AppCompat.App;
using Google.Android.Material.TextField;
using Android.Views.InputMethods;
using Android.Util;
using Java.Interop;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace PCVCClientApp
{
    [Activity(Label = "GARLEZO InstaVerify", Theme = "@style/MyTheme",
        WindowSoftInputMode = SoftInput.AdjustPan, ScreenOrientation = ScreenOrientation.Portrait, Exported = false)]
    public class LoginActivity : AppCompatActivity
    {

        private static TextInputEditText txtUserName, txtPassword;
        private TextView txt_application, txt_aggery, txt_Version;
        private Button btnLogin;
        private ISharedPreferences preferences;
        string msg = "";
        string version = "";
        string message = "";

        UserManagementResultInfo userManagementResultInfo;

        string DeviceID;

        bool ActivityFlag = false;
        InputMethodManager imm;
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                SetContentView(Resource.Layout.login);

                Typeface textFont = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "pfhandbookprolight.otf");
                LoadPage();
                txtUserName = FindViewById<TextInputEditText>(Resource.Id.txt_user_name);
                txtUserName.SetFilters(new Android.Text.IInputFilter[] {
                    new Android.Text.InputFilterAllCaps()
                });
                txtPassword = FindViewById<TextInputEditText>(Resource.Id.inputPassword);
                txt_Version = FindViewById<TextView>(Resource.Id.txt_ver);
                txt_Version.Typeface = textFont;
                txt_Version.Text = CommonVariables.LoginScreenVersion;
                txt_application = FindViewById<TextView>(Resource.Id.txt_app);
                txt_application.Typeface = textFont;
                txt_aggery = FindViewById<TextView>(Resource.Id.txt_agreement);
                txt_aggery.Typeface = textFont;
                txtUserName.Typeface = textFont;
                txtPassword.Typeface = textFont;
                imm = (InputMethodManager)GetSystemService(Activity.InputMethodService);
                txtUserName.Text = "";
                txtPassword.Text = "";
                DeviceID = Android.Provider.Settings.Secure.GetString(ApplicationContext.ContentResolver, Android.Provider.Settings.Secure.AndroidId);

                if (!CommonVariables.appVolumeStatus)
                {
                    Receiver receiver = new Receiver();
                    IntentFilter filter = new IntentFilter("android.intent.action.HEADSET_PLUG");
                    Intent intent = new Intent(this, typeof(Receiver));
                    RegisterReceiver(receiver, filter);
                    SendBroadcast(intent);
                }

                btnLogin = FindViewById<Button>(Resource.Id.btnLogin);
                btnLogin.Click += btnLogin_Click_Manual;

                if (!CommonFunctions.Checkgps(this))
                {
                    AlertDialog.Builder alert = new AlertDialog.Builder(this);
                    alert.Create();
                    alert.SetTitle("Alert");
                    alert.SetMessage("Please enable GPS / Location services on your device");
                    alert.SetPositiveButton("Settings", (s, ev) =>
                    {
                        Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                        intent.SetFlags(ActivityFlags.NewTask);
                        StartActivity(intent);
                        // ok pressed
                    });
                    alert.SetNegativeButton("Close", (s, ev) =>
                    {
                        alert.Dispose();
                        // cancel pressed
                    });
                    alert.Show();
                    alert.SetCancelable(false);
                    return;
                }
                CommonVariables.Langhead = "English";
                CommonVariables.BASEURL = string.Empty;
                Class.Encry encry_iAgent = new Class.Encry();

                if (CommonVariables.CallFromOIBApp)
                {
                    FindViewById<LinearLayout>(Resource.Id.llLoginSecond).Visibility = ViewStates.Gone;
                    txt_application.Visibility = ViewStates.Gone;
                    txt_aggery.Visibility = ViewStates.Gone;
                    txt_Version.Visibility = ViewStates.Gone;
                    FindViewById<LinearLayout>(Resource.Id.llLogin).SetBackgroundResource(Resource.Drawable.header);
                    if (CommonFunctions.isNetworkConnected(this))
                    {
                        txtUserName.Text = encry_iAgent.Decrypt3DES(CommonVariables.oIBInfo.SSO_EUN, string.Empty);
                        txtPassword.Text = encry_iAgent.Decrypt3DES(CommonVariables.oIBInfo.SSO_EPD, string.Empty);
                        CommonVariables.oIBInfo.SSO_EAT = encry_iAgent.Decrypt3DES(CommonVariables.oIBInfo.SSO_EAT, string.Empty);
                        FindViewById(Resource.Id.btnLogin).PerformClick();
                    }
                    else if (CommonVariables.oIBInfo.SSO_M == "EUC")
                    {
                        txtUserName.Text = encry_iAgent.Decrypt3DES(CommonVariables.oIBInfo.SSO_EUN, string.Empty);
                        txtPassword.Text = encry_iAgent.Decrypt3DES(CommonVariables.oIBInfo.SSO_EPD, string.Empty);
                        FindViewById(Resource.Id.btnLogin).PerformClick();
                    }
                    else if (CommonFunctions.IsEAppInstalled(CommonVariables.ParentAppPackageName, this))
                    {
                        Intent i = new Intent();
                        var act = CommonVariables.ParentAppPackageName + "." + CommonVariables.ParentActivityName;
                        i.SetComponent(new ComponentName(CommonVariables.ParentAppPackageName, act));
                        Bundle extras = new Bundle();
                        extras.PutString("SSO_EAT", CommonVariables.oIBInfo.SSO_EAT);
                        i.PutExtras(extras);

                        StartActivityForResult(i, 1);
                        Finish();
                    }
                    else
                    {
                        StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + CommonVariables.ParentAppPackageName)).AddFlags(ActivityFlags.NewTask));

                    }
                }
                else
                {
                    CommonVariables.oIBInfo.SSO_EAT = "";
                }
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
            }

        }

        void btnLogin_Click_Manual(object sender, System.EventArgs e)
        {

            btnLogin_Click(this);
           
        }

        private void LoadPage()
        {
            var ssoData = CommonVariables.SSO_STR;
            if (ssoData != null && ssoData != "")
            {
                var webView = (WebView)FindViewById(Resource.Id.wv_main);
                webView.Settings.JavaScriptEnabled = true;
#if DEBUG
                WebView.SetWebContentsDebuggingEnabled(true);
#endif
                webView.AddJavascriptInterface(new LandingPageJStoCS(this), "home");
                webView.SetWebChromeClient(new WebChromeClient());

                DataModel dataModel = new DataModel();

                dataModel.encrdata = ssoData;
                dataModel.key = "<SSO_KEY>";
                dataModel.iv = "<SSO_IV>";


                Desc de = new Desc();
                de.Model = dataModel;
                string str = de.GenerateString();
                webView.LoadDataWithBaseURL("file:///android_asset/", str, "text/html", "UTF-8", null);
            }

        }

        void btnlogout_Click(object sender, System.EventArgs e)
        {
            Finish();
        }

        private void menu_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            if (e.Item.TitleFormatted.ToString() == "Incomplete PCVC")
            {
                CommonFunctions.OpenFAQ(this);

            }
            else if (e.Item.TitleFormatted.ToString() == "Prefered Language")
            {

            }
            else if (e.Item.TitleFormatted.ToString() == "Download")
            {
                CommonFunctions.copypdf(this);
            }
        }

        public void loginclick(Activity act)
        {

            try
            {
                if (!CommonFunctions.Checkgps(this))
                {
                    RunOnUiThread(() =>
                    {
                        AlertDialog.Builder alert = new AlertDialog.Builder(act);
                        alert.Create();
                        alert.SetTitle("Alert");
                        alert.SetMessage("Please enable GPS / Location services on your device");
                        alert.SetPositiveButton("Settings", (s, ev) =>
                        {
                            Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                            intent.SetFlags(ActivityFlags.NewTask);
                            StartActivity(intent);
                            // ok pressed
                        });
                        alert.SetNegativeButton("Close", (s, ev) =>
                        {
                            alert.Dispose();
                            // cancel pressed
                        });
                        alert.Show();
                        alert.SetCancelable(false);
                    });
                    return;
                }
                if (CommonVariables.headphones)
                {
                    msg = "Headphones are not allowed during the PIVC process";
                    RunOnUiThread(() => btnLogin.Enabled = true);
                    return;
                }
                if (txtPassword.Text.ToUpper() == "" || txtUserName.Text.ToUpper() == "")
                {
                    msg = "Please enter the correct username and password";
                    return;
                }
                if (!CommonFunctions.Isfrontcamera())
                {
                    msg = "Front camera not detected on your device; please use a device with a working front camera";
                    return;
                }
                // user DLL access

                IPCVCUIService uiService = null;

                UserManagementInputInfo userManagementInputInfo = new UserManagementInputInfo();
                userManagementInputInfo.UserCode = txtUserName.Text;
                userManagementInputInfo.Password = txtPassword.Text;
                uiService = PCVCCLientAppBridgeFactory.GetUserManagementUIService(CommonFunctions.GetPCLConnection(act));

                uiService.DeleteOldData(txtUserName.Text.Trim());

                UserManagementResultInfo userConfiguration = new UserManagementResultInfo();



                userConfiguration = uiService.ValidateUser(userManagementInputInfo);

                if (userConfiguration != null)
                {
                    if (userConfiguration.LastDownloadDate != null && userConfiguration.LastDownloadDate != "")
                    {
                        DateTime date1 = Convert.ToDateTime(userConfiguration.LastDownloadDate);
                        string date = date1.Month + "/" + date1.Day + "/" + date1.Year + " " + date1.Hour + ":" + date1.Minute + ":" + date1.Second;
                        CommonVariables.downloadDate = "&lastdate=" + date1.ToString("MM/dd/yyyy HH:mm:ss");
                        if (CommonVariables.downloadDate.Contains("-"))
                        {
                            CommonVariables.downloadDate = CommonVariables.downloadDate.Replace("-", "/");
                        }
                    }
                }
                if (userConfiguration != null)
                {
                    if (CommonFunctions.isNetworkConnected(this))
                    {
                        if (Getuserdetail(act))
                        {
                            CommonVariables.userManagementResultInfo.Query = "Update";
                            CommonVariables.userManagementResultInfo.IsDownloaded = userConfiguration.IsDownloaded;
                            CommonVariables.userManagementResultInfo.LastDownloadDate = userConfiguration.LastDownloadDate;
                            CommonVariables.userManagementResultInfo.SaveFlag = "Save";
                            uiService.SaveUserMaster(CommonVariables.userManagementResultInfo);
                            if (!ActivityFlag)
                            {
                                if (message == "A new version of Application is available, Please Update.")
                                {
                                    StartActivity(typeof(Update));
                                }
                                else
                                {
                                   StartActivity(typeof(FragmentManager));
                                }
                            }
                        }
                        else
                        {
                            RunOnUiThread(() => btnLogin.Enabled = true);

                        }
                    }
                    else
                    {

                        if (userConfiguration != null && userConfiguration.UserCode.Trim() == txtUserName.Text.Trim() && userConfiguration.Password.Trim() == txtPassword.Text.Trim())
                        {
                            CommonVariables.status = "success";
                            CommonVariables.OTPUserCode = userConfiguration.UserCode;
                            CommonVariables.ChannelID = userConfiguration.ChanID;
                            userConfiguration.IsDownloaded = false;
                            CommonVariables.isDownload = userConfiguration.IsDownloaded;
                            CommonVariables.userManagementResultInfo = userConfiguration;
                            CommonFunctions.getServerDateTime();
                            CommonVariables.userManagementResultInfo.Query = "Update";
                            CommonVariables.userManagementResultInfo.IsDownloaded = userConfiguration.IsDownloaded;
                            CommonVariables.userManagementResultInfo.LastDownloadDate = userConfiguration.LastDownloadDate;
                            CommonVariables.userManagementResultInfo.SaveFlag = "Save";
                            uiService.SaveUserMaster(CommonVariables.userManagementResultInfo);

                            if (!ActivityFlag)
                            {
                                if (message == "A new version of Application is available, Please Update.")
                                {
                                    StartActivity(typeof(Update));
                                }
                                else
                                {
                                    StartActivity(typeof(FragmentManager));
                                }
                            }
                        }
                        else
                        {
                            if (CommonVariables.CallFromOIBApp)
                                msg = "invalid user name or password for offline login. Try again from the master app.";
                            else
                                msg = "invalid user name or password for offline login.";
                        }
                    }
                }
                else if (CommonFunctions.isNetworkConnected(this))
                {
                    if (Getuserdetail(act))
                    {
                        CommonVariables.userManagementResultInfo.Query = "Insert";
                        CommonVariables.userManagementResultInfo.IsDownloaded = false;
                        CommonVariables.userManagementResultInfo.LastDownloadDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        var time1 = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        CommonVariables.userManagementResultInfo.SaveFlag = "Save";
                        uiService.SaveUserMaster(CommonVariables.userManagementResultInfo);


                        if (!ActivityFlag)
                        {
                            if (message == "A new version of Application is available, Please Update.")
                            {
                                act.StartActivity(typeof(Update));
                            }
                            else
                            {
                                act.StartActivity(typeof(FragmentManager));
                            }
                        }

                    }
                }
                else
                {
                    msg = "please connect to the internet and login again.";
                }


            }


            catch (Exception ex)

            {

                msg = "Unable to process your request. Please try again.\n " + ex.Message + "\n Stack Trace: \n" + ex.StackTrace;
            }

        }

        private void btnLogin_Click(Context context)
        {
            Activity act = (Activity)context;
            ProgressDialog progressDialog = ProgressDialog.Show(context, "", "Login is in Progress it may take few minutes depending on network...", true);
            try
            {
                msg = "";


                var thread = new Thread(delegate ()
                {
                    CommonVariables.isDownload = false;
                    CommonVariables.downloadDate = null;
                    loginclick(act);
                    if (progressDialog != null)
                    {
                        act.RunOnUiThread(() =>
                        {

                            progressDialog.Dismiss();
                        });
                    }


                    if (msg != "")
                    {
                        act.RunOnUiThread(() =>
                        {
                            CommonFunctions.ShowAlert(act, "Login", msg);
                        });
                    }

                    CommonVariables.LoginID = txtUserName.Text;
                    act.RunOnUiThread(() =>
                    {
                        txtUserName.Text = string.Empty;
                    });
                    act.RunOnUiThread(() =>
                    {
                        txtPassword.Text = string.Empty;
                    });

                    act.RunOnUiThread(() =>
                    {
                        txtUserName.RequestFocus();
                    });
                    if (ActivityFlag)
                    {
                        act.RunOnUiThread(() =>
                        {
                            ChecVersion();
                        });
                    }
                });
                thread.Start();
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    act.RunOnUiThread(() =>
                    {
                        progressDialog.Dismiss();
                    });
                }
            }
        }

        public void ChecVersion()
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.Create();
            alert.SetTitle("");
            msg = " Hey! Time for an upgrade. We have improved and will keep doing so. Download the newest version from the Playstore and continue selling in an instant. After all - that's what it is for !!";
            alert.SetMessage(msg);
            alert.SetPositiveButton("Ok", (s, d) =>
            {
                Finish();
            });
            alert.Create().Show();
        }

        public bool Getuserdetail(Activity act)
        {
            bool flag = false;
            JsonValue result = null;
            int attempt = 0;
            try
            {

                string URL = "";
                if (CommonVariables.isCallFromiAgent)
                {
                    URL = CommonFunctions.GetBASEURL() + "/getuserdetails?" + "usercode=" + URLEncoder.Encode(txtUserName.Text, "utf-8") + "&sessionid=" + URLEncoder.Encode(CommonVariables.iASessionID, "utf-8") + "&appltype=" + 1;
                }
                else
                {
                    string version = act.PackageManager.GetPackageInfo(act.PackageName, 0).VersionName;
                    string[] newstr1 = version.Split('.');
                    version = newstr1[0] + newstr1[1];
                    version = newstr1[0] + "." + newstr1[1] + "." + newstr1[2];
                    Encry enc = new Encry();
                    var SSO_EUN = enc.Encrypt3DES(txtUserName.Text, CommonVariables.RENVIRELServiceKey);
                    if (CommonVariables.CallFromOIBApp)
                        URL = CommonFunctions.GetBASEURL() + "/validateUserDesEncry?" + "usercode=" + URLEncoder.Encode(enc.Encrypt(txtUserName.Text), "utf-8") +
                            "&password=" + URLEncoder.Encode(enc.Encrypt(txtPassword.Text), "utf-8") + "&lastdate="
                            + "&userSessionId=" + URLEncoder.Encode(CommonVariables.iASessionID, "utf-8") + "&apptype=" +
                           URLEncoder.Encode(enc.Encrypt(CommonVariables.AppType), "utf-8")
                   + "&device_id=" + DeviceID + "&version=" + Android.OS.Build.VERSION.Release + "&build_version_code=" + URLEncoder.Encode(enc.Encrypt(version), "utf-8") +
                    "&accessToken=" + URLEncoder.Encode(CommonVariables.oIBInfo.SSO_EAT, "utf-8") +
                            "&userCodeDesEncry=" + URLEncoder.Encode(SSO_EUN, "utf-8");
                    else
                        URL = CommonFunctions.GetBASEURL() + "/validateUser?" + "usercode=" + URLEncoder.Encode(enc.Encrypt(txtUserName.Text), "utf-8") +
                            "&password=" + URLEncoder.Encode(enc.Encrypt(txtPassword.Text), "utf-8") + "&lastdate="
                            + "&userSessionId=" + URLEncoder.Encode(CommonVariables.iASessionID, "utf-8") + "&apptype=" +
                           URLEncoder.Encode(enc.Encrypt(CommonVariables.AppType), "utf-8")
                   + "&device_id=" + DeviceID + "&version=" + Android.OS.Build.VERSION.Release + "&build_version_code=" + URLEncoder.Encode(enc.Encrypt(version), "utf-8");
                }
                bool testResult = true;
                for (int i = 1; i <= 10; i++)
                {
                    try
                    {
                        attempt = i;
                        result = CommonFunctions.FetchDownloadListAsync(URL);
                        testResult = true;
                        break;
                    }
                    catch
                    {
                        testResult = false;
                    }
                }
                try
                {
                    System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory?.ToString() + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + "Insta_Log.txt", "Method: " + (CommonVariables.CallFromOIBApp ? "validateUserDesEncry" : "validateUser") + " Flag: " + testResult.ToString() + " Attempts: " + attempt.ToString() + System.Environment.NewLine);
                }
                catch { }
                if (result != null)
                {
                    CommonVariables.status = (string)result["status"];

                    if ((string)result["status"] == "success")
                    {
                        CommonVariables.SSO_STR = null;
                        UserManagementResultInfo uinfo = new UserManagementResultInfo();

                        message = (string)result["message"];
                        uinfo.UserID = (int)result["userid"];
                        uinfo.UserCode = (string)result["joincond"];
                        CommonVariables.OTPUserCode = (string)result["userCode"];
                        uinfo.UserName = (string)result["userName"];
                        uinfo.ChannelType = (string)result["cchanneltype"];
                        CommonVariables.iASessionID = (string)result["sessionId"];
                        uinfo.ChanID = 1;
                        JsonArray ja = (JsonArray)JsonValue.Parse(result["agentLists"].ToString());
                        String[] strArry = new String[ja.Count];
                        int i = 0;
                        foreach (JsonValue val in ja)
                        {
                            strArry[i] = Convert.ToString(val["advname"].ToString().Trim('\'').Replace("\"", ""));
                            i++;
                        }

                        uinfo.AgentList = strArry;
                        version = (string)result["version"];
                        CommonVariables.ChannelID = uinfo.ChanID;
                        uinfo.IsDownloaded = false;
                        CommonVariables.isDownload = (bool)result["availabledownload"];
                        uinfo.Password = txtPassword.Text;
                        CommonVariables.userManagementResultInfo = uinfo;
                        flag = true;

                        CommonFunctions.getServerDateTime();
                        CommonVariables.userManagementResultInfo = uinfo;
                        flag = true;
                    }
                    else
                    {
                        message = (string)result["message"];
                        if ((string)result["message"] == "A new version of Application is available, Please Update.")
                        {
                            act.StartActivity(typeof(Update));
                        }
                        msg = (string)result["message"];
                        flag = false;
                    }

                    if (msg == null)
                    {
                        msg = "No response received from server. Please try again";
                    }
                }

                if (version != null)
                {
                    if (version != string.Empty || version != "")
                    {
                        string apkversion = this.PackageManager.GetPackageInfo(this.PackageName, 0).VersionName;
                        System.Version serverVersion = new System.Version(version.Trim());
                        System.Version apkVersion = new System.Version(apkversion.Trim());
                        if (serverVersion > apkVersion)
                        {
                            ActivityFlag = true;
                            if (CommonVariables.iASessionID != null && CommonVariables.iASessionID != "")
                            {
                                CommonFunctions.LogOut(this);
                            }
                        }
                        else
                        {
                            ActivityFlag = false;
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                msg = "Unable to process your request. Please try again";
                flag = false;
            }
            return flag;
        }

        public class agentLists
        {
            public string advname { get; set; }
        }
        public class RootObject
        {
            public List<agentLists> advname { get; set; }
        }

        private int ConvertPixelsToDp(float pixelValue)
        {
            return (int)((pixelValue) / Resources.DisplayMetrics.Density);
        }


        private void updatedialog()
        {
            DisplayMetrics displayMetrics = Resources.DisplayMetrics;
            int width = displayMetrics.WidthPixels;
            int height = displayMetrics.HeightPixels;

            var alertdialog = new AlertDialog.Builder(this);
            var dialogview = LayoutInflater.Inflate(Resource.Layout.update, null);

            alertdialog.SetPositiveButton("  Update  ", (EventHandler<DialogClickEventArgs>)null);
            alertdialog.SetTitle("New Version Of Application is avaliable");
            alertdialog.SetView(dialogview);

            var alert = alertdialog.Create();
            alert.SetCanceledOnTouchOutside(false);
            alert.SetCancelable(false);
            alert.Show();

            alert.Window.SetLayout(width - 10, height - 10);

            var btnpositive = alert.GetButton((int)DialogButtonType.Positive);
            btnpositive.SetTypeface(null, TypefaceStyle.Bold);
            btnpositive.SetTextColor(Color.ParseColor("#ffffff"));
            btnpositive.SetBackgroundColor(Color.ParseColor("#6B9E39"));

            btnpositive.SetWidth(dialogview.Width / 2 - 10);
            btnpositive.TextSize = 20;

        }


        public override void OnBackPressed()
        {
            try
            {
                CommonVariables.CallFromOIBApp = false;
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.Create();
                alert.SetTitle("Login");
                alert.SetMessage("Are you sure you want to exit ?");

                alert.SetPositiveButton("Yes", (s, ev) =>
                {
                    Finish();
                    // ok pressed
                });

                alert.SetNegativeButton("No", (s, ev) =>
                {
                    // cancel pressed
                });
                alert.SetCancelable(false);
                alert.Show();
            }
            catch (Exception ex)
            {
            }
        }

        void ShowAlert(string title, string message)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.Create();
            alert.SetTitle(title);
            alert.SetMessage(message);
            alert.SetNegativeButton("Close", (s, ev) =>
            {
                // cancel pressed
            });
            alert.Show();
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            hideSoftKeyboard(this);
            return false;
        }

        public static void hideSoftKeyboard(Activity activity)
        {
            try
            {
                InputMethodManager inputMethodManager = (InputMethodManager)activity.GetSystemService(Activity.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(activity.CurrentFocus.WindowToken, 0);
            }
            catch (Exception ex)
            {
            }
        }

        public class LandingPageJStoCS : Java.Lang.Object, Java.Lang.IRunnable
        {
            private Context _context;
            public LandingPageJStoCS(Context context)
            {
                _context = context;
            }

            [Android.Webkit.JavascriptInterface()]
            [Export("getdata")]
            public void getdata(String str)
            {
                if (str != "")
                {
                    string userId = string.Empty;
                    string password = string.Empty;
                    string source = string.Empty;


                    string[] strArry = str.Split('|');
                    userId = strArry[0];
                    password = strArry[1];
                    source = strArry[2];


                    Activity act = (Activity)(_context);
                    act.RunOnUiThread(() =>
                    {
                        txtUserName.Text = userId;
                    });
                    act.RunOnUiThread(() =>
                    {
                        txtPassword.Text = password;
                    });
                    LoginActivity login = (LoginActivity)act;
                    act.RunOnUiThread(() => login.btnLogin_Click(_context));
                }

            }

            public void Run()
            {
            }
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
