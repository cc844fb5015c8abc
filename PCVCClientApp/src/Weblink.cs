/*
 * Shows a screen where the user enters an application number and either asks the server to send a
 * link for it or fetches two links to display and copy. OnCreateView inflates the layout, stores
 * the views in fields and wires the click handlers, which later read and write those same fields.
 * Both request handlers show a progress dialog and make the call on a new thread. The request is
 * JSON placed in a key parameter after the base URL. Every dialog dismissal, alert and view change
 * is posted back to the UI thread. The copy handlers put the text currently shown in a link view
 * onto the clipboard.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Graphics;
using System.Threading;
using Newtonsoft.Json.Linq;
using System;
using Plugin.Clipboard;
using System.Json;
using Java.Net;

namespace PCVCClientApp
{
    /// <summary>
    /// The view fields are assigned only in OnCreateView, and the click handlers use them, so they
    /// depend on the view having been created first.
    /// </summary>
    public class WebLink : Fragment
    {
        /// <summary>
        /// The send button and the fetch button start the two server requests.
        /// </summary>
        Button btnSendLink, btnGetLink;

        /// <summary>
        /// Each of these shows either a returned link or the server's errorMessage, and its current
        /// text is what the matching copy icon puts on the clipboard.
        /// </summary>
        TextView txtNormalLink, txtRoLink;
        /// <summary>
        /// These sections are made visible when a GetLink reply arrives, and nothing in this class
        /// hides them again.
        /// </summary>
        LinearLayout linearNormalLink, linearRoLink;
        /// <summary>
        /// Copy icons, set visible only when the text beside them holds a link.
        /// </summary>
        ImageView imgNormalLink, imgRoLink;
        /// <summary>
        /// The application number box, read by both request handlers on their worker threads.
        /// </summary>
        EditText txtSearch;
        /// <summary>
        /// Nothing is set up here beyond the base call; all view work happens in OnCreateView.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The header text view lives in shared CommonVariables, so this changes a title held
            // outside this fragment's own layout each time the view is built.
            CommonVariables.txt_header_title.Text = "Web Link";
            // attachToRoot is false because the view is returned from here rather than added to
            // container directly.
            View view = inflater.Inflate(Resource.Layout.LayoutSendLink, container, false);

            btnSendLink = view.FindViewById<Button>(Resource.Id.btnSendLink);
            // The box found by this id is the one both handlers read as the application number.
            txtSearch = view.FindViewById<EditText>(Resource.Id.txtagentcode);
            // The filter upper-cases typed application numbers; the handlers still call ToUpper on
            // the text so pasted text matches as well.
            txtSearch.SetFilters(new IInputFilter[] { new InputFilterAllCaps() });
            // Handlers are attached to the views of this inflation; a new inflation creates new
            // views and wires them again.
            btnSendLink.Click += btnSendLink_Click;

            btnGetLink = view.FindViewById<Button>(Resource.Id.btnGetLink);
            btnGetLink.Click += btnGetLink_Click;

            linearNormalLink = view.FindViewById<LinearLayout>(Resource.Id.linearNormalLink);
            txtNormalLink = view.FindViewById<TextView>(Resource.Id.txtNormalLink);
            imgNormalLink = view.FindViewById<ImageView>(Resource.Id.imgNormalLink);
            // Tapping the icon copies the normal link shown in txtNormalLink.
            imgNormalLink.Click += btnCopyNormalLink_Click;

            linearRoLink = view.FindViewById<LinearLayout>(Resource.Id.linearRoLink);
            txtRoLink = view.FindViewById<TextView>(Resource.Id.txtRoLink);
            imgRoLink = view.FindViewById<ImageView>(Resource.Id.imgRoLink);
            // Tapping the icon copies the RO link shown in txtRoLink.
            imgRoLink.Click += btnCopyRoLink_Click;

            return view;
        }

        /// <summary>
        /// Sends the verification link for the entered application number. The network call runs on
        /// a worker thread and every UI change is posted back through RunOnUiThread.
        /// </summary>
        private void btnSendLink_Click(object sender, System.EventArgs e)
        {
            // msg is captured by the UI-thread lambdas below and assigned there.
            string msg = string.Empty;
            try
            {
                // The dialog is created on the UI thread before the worker starts, and each branch
                // of the worker posts a Dismiss for it.
                ProgressDialog progressDialog = ProgressDialog.Show(Activity, "", "please wait...", true);

                // The surrounding catch covers only showing the dialog and starting the thread; an
                // exception thrown inside this delegate is raised on the worker thread and is not
                // handled by that catch.
                new Thread(new ThreadStart(delegate
                 {
                     // Without a connection, no request is built, and the dialog is dismissed with
                     // a connection alert.
                     if (CommonFunctions.isNetworkConnected(Activity))
                     {
                         string tempJson = string.Empty;
                         // The JSON built below is appended directly after key=.
                         string newURL = CommonFunctions.GetBASEURL() + "/sendLink?key=";
                         PCVCClientApp.Class.Encry encry = new PCVCClientApp.Class.Encry();
                         // Each field is encrypted first and then URL-encoded, because encrypted
                         // text may hold characters such as '+' or '/' that would break the query
                         // string. The JSON is sent as the key parameter in the URL.
                         string appNum = encry.Encrypt(txtSearch.Text.Trim().ToUpper());
                         // The request type and source name are fixed values, and the agent code
                         // comes from the logged-in ID; each is encrypted like the application
                         // number.
                         string requestType = encry.Encrypt("0");
                         string fromapp = encry.Encrypt("Insta_App");
                         string agentCode = encry.Encrypt(CommonVariables.LoginID);

                         string encodedsearch = URLEncoder.Encode(appNum, "utf-8");
                         string encodedtype = URLEncoder.Encode(requestType, "utf-8");
                         string encodedfromapp = URLEncoder.Encode(fromapp, "utf-8");
                         string encodedagentcode = URLEncoder.Encode(agentCode, "utf-8");

                         // json stays null unless a call returns a value; flagResp reflects only
                         // the last attempt made.
                         JsonValue json = null;
                         bool done = true;
                         int attempts = 0;
                         bool flagResp = true;

                         // Example: with encoded values A, B, C and D, the URL ends in
                         // /sendLink?key={"REQ":{"appnum":"A","type":"B","fromapp":"C","agentcode":"D"}}.
                         // URL-encoding also escapes any quote inside a value, so the values
                         // cannot end their JSON strings early.
                         tempJson = "{\"REQ\":{\"appnum\":\"" + encodedsearch + "\"," +
                               "\"type\":\"" + encodedtype + "\"," +
                               "\"fromapp\":\"" + encodedfromapp + "\"," +
                               "\"agentcode\":\"" + encodedagentcode + "\"}}";

                         newURL = newURL + tempJson;

                         // Up to 10 attempts with no delay between them; a call that throws moves
                         // on to the next attempt, and the first call that returns ends the loop.
                         // attempts records how many were made.
                         for (int i = 1; i <= 10; i++)
                         {
                             try
                             {
                                 attempts = i;
                                 // A call that returns null still ends the loop, and the null
                                 // reply is then handled as no response.
                                 json = CommonFunctions.FetchUpdateDispositionList(newURL);
                                 flagResp = true;
                             }
                             catch
                             {
                                 flagResp = false;
                                 // continue skips the break below, so only a throwing call leads
                                 // to another attempt.
                                 continue;
                             }
                             break;
                         }
                         // done starts true, so it simply takes the result of the last attempt.
                         if (done)
                         {
                             done = flagResp;
                         }
                         // The log goes to the public Download folder; if that write fails it is
                         // ignored so the reply is still shown.
                         try
                         {
                             string filename = "Insta_Log.txt";
                             // Example line: after two throws and a third call that returns, the
                             // log gets "Method:sendLink Flag: True Attempts: 3".
                             System.IO.File.AppendAllText(Android.OS.Environment.ExternalStorageDirectory + Java.IO.File.Separator + "Download" + Java.IO.File.Separator + filename, "Method:sendLink Flag: " + flagResp + " Attempts: " + attempts + System.Environment.NewLine);
                         }
                         catch { }
                         // A null json covers both ten failed attempts and a call that returned
                         // null.
                         if (json != null)
                         {
                             // Both status and message arrive encrypted. Success and failure show
                             // the same decrypted message and differ only in the branch taken; an
                             // empty message shows no alert.
                             if(encry.Decrypt(json["status"]).ToLower()=="success")
                             {
                                 // Decrypting the message happens inside the posted lambda, on the
                                 // UI thread.
                                 Activity.RunOnUiThread(() =>
                                 {
                                     if (progressDialog != null)
                                     {
                                         progressDialog.Dismiss();
                                     }
                                     // A new Encry instance is used here instead of the worker's
                                     // encry.
                                     msg = new PCVCClientApp.Class.Encry().Decrypt(json["message"]);
                                     if (msg != "")
                                     {
                                         CommonFunctions.ShowAlert(Activity, "Web Link", msg);
                                     }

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
                                     msg = new PCVCClientApp.Class.Encry().Decrypt(json["message"]);
                                     if (msg != "")
                                     {
                                         CommonFunctions.ShowAlert(Activity, "Web Link", msg);
                                     }

                                 });
                             }
                         }
                         else
                         {
                             // With no reply, focus goes back to the input so the user can retry.
                             Activity.RunOnUiThread(() =>
                             {
                                 if (progressDialog != null)
                                 {
                                     progressDialog.Dismiss();
                                 }
                                 CommonFunctions.ShowAlert(Activity, "Web Link", "No response received from server, Please try again");
                                 txtSearch.RequestFocus();
                             });

                         }
                     }
                     else
                     {
                         // Same dismissal and alert as in GetLink's connection check.
                         Activity.RunOnUiThread(() =>
                         {
                             if (progressDialog != null)
                             {
                                 progressDialog.Dismiss();
                             }
                             CommonFunctions.ShowAlert(Activity, "Web Link", "Please check the internet connection on your device");
                         });
                     }
                 })).Start();
            }
            catch (Exception)
            {
                // Reached only if showing the dialog or starting the thread throws, so the
                // worker's own results never arrive here.
                Activity.RunOnUiThread(() =>
                {
                    CommonFunctions.ShowAlert(Activity, "Web Link", "Download failed please try again later.");

                });
            }

        }

        /// <summary>
        /// Fetches the normal and RO links for the entered number and shows each, or the server's
        /// error text, in its own section. The request and UI threading follow the same pattern as
        /// btnSendLink_Click.
        /// </summary>
        private void btnGetLink_Click(object sender, System.EventArgs e)
        {
            try
            {
                // An empty application number stops the request before any dialog or thread is
                // created.
                if (!txtSearch.Text.Trim().ToUpper().Equals(""))
                {
                    try
                    {
                        // The dialog is dismissed by whichever posted UI update runs first.
                        ProgressDialog progressDialog = ProgressDialog.Show(Activity, "", "please wait...", true);

                        new Thread(new ThreadStart(delegate
                        {
                            // Without a connection, no request is made, and the dialog is
                            // dismissed with the connection alert.
                            if (CommonFunctions.isNetworkConnected(Activity))
                            {
                                string tempJson = string.Empty;
                                JsonValue json = null;
                                string newURL = CommonFunctions.GetBASEURL() + "/agentChatbotlist?key=";
                                // Unlike sendLink, the number is sent without encryption or URL
                                // encoding, and there is a single attempt with no retry.
                                string appNum = txtSearch.Text.Trim().ToUpper();

                                // Example: typing "ab12 " sends {"REQ":{"appnum":"AB12"}} after
                                // key= in the URL.
                                tempJson = "{\"REQ\":{\"appnum\":\"" + appNum + "\"}}";
                                newURL = newURL + tempJson;

                                try
                                {
                                    // A throwing call is swallowed, so json stays null and the
                                    // user sees the no-response alert.
                                    json = CommonFunctions.FetchUpdateDispositionList(newURL);
                                }
                                catch (Exception)
                                {
                                }

                                // The two links are checked independently, so one section can show
                                // a link while the other shows the server's errorMessage. Dismiss
                                // may be posted twice; the second call finds the dialog already
                                // dismissed.
                                if (json != null)
                                {
                                    // The reply is cast to JsonObject to test for the key; a key
                                    // present with a null value takes the error branch.
                                    if (((JsonObject)json).ContainsKey("webinstalink") && json["webinstalink"] != null)
                                    {
                                        Activity.RunOnUiThread(() =>
                                        {
                                            if (progressDialog != null)
                                            {
                                                // Dismissing here and again in the RO branch is
                                                // harmless, as the later call finds the dialog
                                                // already closed.
                                                progressDialog.Dismiss();
                                            }
                                            // Quoting characters are trimmed from the raw JSON
                                            // value before it is shown and copied.
                                            txtNormalLink.Text = (json["webinstalink"]).ToString().TrimStart('"').TrimEnd('"');
                                            // Both the section and the copy icon are shown, so the
                                            // link can be copied.
                                            linearNormalLink.Visibility = ViewStates.Visible;
                                            imgNormalLink.Visibility = ViewStates.Visible;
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
                                            // The copy icon is hidden when errorMessage is shown
                                            // so the error text cannot be copied as a link.
                                            txtNormalLink.Text = json["errorMessage"].ToString().TrimStart('"').TrimEnd('"');
                                            linearNormalLink.Visibility = ViewStates.Visible;
                                            imgNormalLink.Visibility = ViewStates.Gone;
                                        });

                                    }

                                    // The RO link uses the same test and error fallback as the
                                    // normal link, against its own key.
                                    if (((JsonObject)json).ContainsKey("webinstalinkro") && json["webinstalinkro"] != null)
                                    {
                                        Activity.RunOnUiThread(() =>
                                        {
                                            if (progressDialog != null)
                                            {
                                                progressDialog.Dismiss();
                                            }
                                            // Example: a raw value printed as "XYZ" including its
                                            // quotes is shown as XYZ.
                                            txtRoLink.Text = (json["webinstalinkro"]).ToString().TrimStart('"').TrimEnd('"');
                                            linearRoLink.Visibility = ViewStates.Visible;
                                            imgRoLink.Visibility = ViewStates.Visible;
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
                                            txtRoLink.Text = json["errorMessage"].ToString().TrimStart('"').TrimEnd('"');
                                            // The section becomes visible to show the error, while
                                            // its copy icon stays gone.
                                            linearRoLink.Visibility = ViewStates.Visible;
                                            imgRoLink.Visibility = ViewStates.Gone;
                                        });

                                    }
                                }
                                else
                                {
                                    // A null reply leaves both link sections as they were and only
                                    // shows the alert.
                                    Activity.RunOnUiThread(() =>
                                    {
                                        if (progressDialog != null)
                                        {
                                            progressDialog.Dismiss();
                                        }
                                        CommonFunctions.ShowAlert(Activity, "Web Link", "No response received from server, Please try again");
                                        txtSearch.RequestFocus();
                                    });

                                }
                            }
                            else
                            {
                                Activity.RunOnUiThread(() =>
                                {
                                    if (progressDialog != null)
                                    {
                                        progressDialog.Dismiss();
                                    }
                                    CommonFunctions.ShowAlert(Activity, "Web Link", "Please check the internet connection on your device");
                                });
                            }
                        })).Start();
                    }
                    catch (Exception)
                    {
                        // Reached only if showing the dialog or starting the thread throws.
                        Activity.RunOnUiThread(() =>
                        {
                            CommonFunctions.ShowAlert(Activity, "Web Link", "Download failed please try again later.");

                        });
                    }
                }
                else
                {
                    // This handler already runs on the UI thread, so the posted alert runs
                    // straight away.
                    Activity.RunOnUiThread(() =>
                    {
                        CommonFunctions.ShowAlert(Activity, "App Number", "Please enter application no.");

                    });
                }

            }
            catch (Exception)
            {
                // Catches failures in reading the input text or in the empty-input branch itself.
                Activity.RunOnUiThread(() =>
                {
                    CommonFunctions.ShowAlert(Activity, "Web Link", "Get Link failed please try again later.");

                });
            }
        }

        /// <summary>
        /// Copies whatever the normal-link text view holds; the copy icon is only visible when that
        /// text is a link.
        /// </summary>
        private void btnCopyNormalLink_Click(object sender, System.EventArgs e)
        {
            try
            {
                // SetText runs on the UI thread from the click, and the confirmation follows only
                // if it does not throw.
                CrossClipboard.Current.SetText(txtNormalLink.Text);
                Activity.RunOnUiThread(() =>
                {
                    CommonFunctions.ShowAlert(Activity, "Web Link", "Link copied successfully.");

                });
            }
            catch (Exception)
            {
                Activity.RunOnUiThread(() =>
                {
                    CommonFunctions.ShowAlert(Activity, "Web Link", "Copy Link failed please try again later.");

                });
            }
        }

        /// <summary>
        /// Copies whatever the RO-link text view holds; its icon is visible only when that text is
        /// a link.
        /// </summary>
        private void btnCopyRoLink_Click(object sender, System.EventArgs e)
        {
            try
            {
                CrossClipboard.Current.SetText(txtRoLink.Text);
                Activity.RunOnUiThread(() =>
                {
                    // The success alert is titled "Ro Link", while the failure alert below keeps
                    // the "Web Link" title.
                    CommonFunctions.ShowAlert(Activity, "Ro Link", "Link copied successfully.");

                });
            }
            catch (Exception)
            {
                // A failed clipboard write shows this alert and leaves the shown text unchanged.
                Activity.RunOnUiThread(() =>
                {
                    CommonFunctions.ShowAlert(Activity, "Web Link", "Copy Link failed please try again later.");

                });
            }
        }
    }
}
