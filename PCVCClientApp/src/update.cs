/*
 * Shows an update screen whose button opens this app's store listing, and ignores the back key
 * unless the user status is invalid.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content;
namespace PCVCClientApp
{
    [Activity(Label ="Update")]
    public class Update :Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Update);
            this.FindViewById<Button>(Resource.Id.btnUpdate).Click+= delegate
            {
                string appPackageName = Android.App.Application.Context.PackageName;// getPackageName() from Context or Activity object
                try
                {
                    Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("market://details?id=" + appPackageName));
                    // NewTask is needed because the activity is started from the application
                    // context rather than from this activity.
                    intent.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(intent);
                }
                catch (ActivityNotFoundException anfe)
                {
                    Intent intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + appPackageName));
                    intent.AddFlags(ActivityFlags.NewTask);
                    Android.App.Application.Context.StartActivity(intent);
                }
            };
        }

       
        /// <summary>
        /// Because the base method is not called, back does nothing unless status is "Invalid
        /// User", which opens LoginActivity.
        /// </summary>
        public override void OnBackPressed()
        {
            if (CommonVariables.status == "Invalid User")
            {
                var intent = new Intent();
                StartActivity(typeof(LoginActivity));
            }

        }

    }
}
