using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Bralerio.AppServices.Info;

namespace PCVCClientApp
{
    /// <summary>
    /// Last step, after the agent photo: uploads the verification as completed (the success
    /// counterpart of the failed upload TM_DisagreeScr makes), tells the result and returns to the
    /// landing page.
    /// </summary>
    public class ExitPCVC : Fragment
    {
        TextView txtComplete;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            CommonVariables.llactionbar.Visibility = ViewStates.Gone;
            CommonVariables.txt_header_title.Text = Html.FromHtml(CommonVariables.CaptionMasterResultInfo.PCVC.CheckForNull()).ToString();
            txtComplete = new TextView(Activity);
            uploaddocument();
            return txtComplete;
        }

        /// <summary>
        /// Sent through CallUpload like the failed dispositions: it uploads online, or keeps the
        /// record for the dashboard's sync when offline or without a network.
        /// </summary>
        async void uploaddocument()
        {
            ProgressDialog progress = ProgressDialog.Show(Activity, "", "Updating Disposition it may take few minutes depending on network...", true);
            CommonVariables.UploadResult.disposition = "Verification Complete";
            CommonVariables.UploadResult.dispstat = Constants.DispositionCompleted;
            UpdateDispositionResultInfo resultStat = await CommonFunctions.CallUpload(Activity, CommonVariables.IsOffline || !CommonFunctions.isNetworkConnected(Activity));

            Activity.RunOnUiThread(() =>
            {
                progress.Dismiss();
                string msg = resultStat.Status == "success" ? Html.FromHtml(CommonVariables.CaptionMasterResultInfo.SuccessfullyComplete.CheckForNull()).ToString() : resultStat.Message;
                txtComplete.Text = msg;
                AlertDialog alertDialog = new AlertDialog.Builder(Activity).Create();
                alertDialog.SetTitle(CommonVariables.txt_header_title.Text);
                alertDialog.SetMessage(msg);
                alertDialog.SetButton(Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnexit.CheckForNull()).ToString(), (s, ev) =>
                {
                    CommonFunctions.DisposeObjects();
                    CommonFunctions.ShowLandingPage(Activity, "Exit");
                    CommonVariables.Pcvcstat = "S";
                });
                alertDialog.SetCancelable(false);
                alertDialog.Show();
            });
        }
    }
}
