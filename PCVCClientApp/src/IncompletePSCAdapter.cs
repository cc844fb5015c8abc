/*
 * Binds a list of application records to list rows, each showing the application number, a status
 * icon and one date. Two "Y" flags on each record choose the row's behaviour. Completed and synced
 * rows do nothing when tapped. Completed but unsynced rows start a sync when the icon is tapped.
 * Incomplete rows open the policy search screen for that application when the number is tapped.
 * Tap handlers read the application number back from the tapped view's Tag.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using Newtonsoft.Json;

namespace PCVCClientApp
{
    /// <summary>
    /// The list passed to the constructor is held by reference, not copied, so Count and the
    /// indexer reflect later changes made to that same list.
    /// </summary>
    public class IncompletePSCAdapter : BaseAdapter<IncompletePSCAdapterList>
    {

        Activity activity;
        List<IncompletePSCAdapterList> data = null;
        private int curPosition;
        private LayoutInflater layoutinflater;
        private ViewGroup container;
        public IncompletePSCAdapter(List<IncompletePSCAdapterList> list, Activity activity1)
        {
            data = list;
            activity = activity1;
        }

        public override IncompletePSCAdapterList this[int position]
        {
            get { return data[position]; }
        }

        public override int Count
        {
            get { return data.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            //set item row layout folder .
            convertView = ((LayoutInflater)activity.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.IncompletePolicyTemplate, null);
            var d = data[position];
      
            TextView applNumb = (TextView)convertView.FindViewById(Resource.Id.appltxt);
        
            ImageView Status = (ImageView)convertView.FindViewById(Resource.Id.completestat);
            TextView Date = (TextView)convertView.FindViewById(Resource.Id.date);
            applNumb.SetTextSize(ComplexUnitType.Sp, 14);
            Date.SetTextSize(ComplexUnitType.Sp, 14);

             
            // Flags are compared with the exact string "Y"; null, "N" or a lowercase "y" all take
            // the else branches.
            if (d.IsComplete == "Y")
            {

                if (d.IsSync == "Y")
                {
                    applNumb.Text = Convert.ToString(d.ApplNumb);
                    Status.SetImageResource(Resource.Drawable.Completed);
                    Date.Text = Convert.ToString(d.Syncedon);
                    
                   applNumb.SetOnClickListener(null);
                   Status.SetOnClickListener(null);
                }
                else
                {
                    applNumb.Text = Convert.ToString(d.ApplNumb);
                    applNumb.SetOnClickListener(null);
                   
                    Status.SetImageResource(Resource.Drawable.Incomplete);
                    // The number is stored on the icon so the click handler reads it from the view
                    // when tapped.
                    Status.Tag = d.ApplNumb;
                    
                    Date.Text = Convert.ToString(d.Completedon);
                    // Tapping the icon of a completed but unsynced row passes the host activity
                    // and the application number to DispositionListAct.SyncData.
                    Status.Click += (object sender, System.EventArgs e) =>
                    {
                        activity.RunOnUiThread(new Action(() => 
                        {
                            string ApplicationNumber = (string)Status.Tag;
                            DispositionListAct dispositionListAct = new DispositionListAct();
                            dispositionListAct.SyncData(activity, ApplicationNumber);
                        }));
                    };


                }
            }
            else
            {

                applNumb.Text = Convert.ToString(d.ApplNumb);
                Status.SetImageResource(Resource.Drawable.Incomplete);
                Date.Text = Convert.ToString(d.Downloadedon);
                applNumb.Tag = d.ApplNumb;
         
                Status.SetOnClickListener(null);

                applNumb.Click += (object sender, System.EventArgs e) =>
                {

                    activity.RunOnUiThread(new Action(() =>
                    {
                        // The search screen opens only when the English language download record
                        // has IsDownloaded true; otherwise an alert asks the user to download the
                        // language first.
                        var rowInfo=CommonFunctions.DownloadLangDate((int)CommonEnum.Language.English,activity);
                        if (!rowInfo.IsDownloaded==false)
                        {
                            string ApplicationNumber = (string)applNumb.Tag;
                            // The application number reaches the search fragment in its Arguments
                            // bundle under the key "ApplicationNumber", and that fragment replaces
                            // whatever occupies fl_maincontent.
                            Fr_PolicySearch incompleteApplication = new Fr_PolicySearch();
                            incompleteApplication.Arguments = new Bundle();
                            incompleteApplication.Arguments.PutString("ApplicationNumber", ApplicationNumber);
                            var transaction = activity.FragmentManager.BeginTransaction();
                            transaction.Replace(Resource.Id.fl_maincontent, incompleteApplication);
                            transaction.Commit();
                        }
                        else
                        {
                            CommonFunctions.ShowAlert(activity, "Dashboard", "please download language and check again.");
                        }
                    }));

                };



            }

            return convertView;
        }

        public class ViewHolder : Java.Lang.Object
        {
            public TextView applNumb;
            public ImageView Status;
            public TextView Date;
        }

    }

    /// <summary>
    /// Row record kept as strings; the adapter reads ApplNumb, the IsComplete and IsSync flags, and
    /// the Syncedon, Completedon or Downloadedon date, which it shows as stored.
    /// </summary>
    public class IncompletePSCAdapterList
    {
        public string ApplNumb { get; set; }
        public string UserCode { get; set; }
        public string IsSync { get; set; }
        public string Syncedon { get; set; }
        public string DispositionData { get; set; }
        public string LANG { get; set; }
        public string Combo { get; set; }
        public string IsDownloaded { get; set; }
        public string Downloadedon { get; set; }
        public string IsComplete { get; set; }
        public string Completedon { get; set; }
    }

 
}
