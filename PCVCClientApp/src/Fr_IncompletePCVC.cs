/*
 * Shows a list of incomplete applications fetched through the user management UI service and lets
 * the user pick one to continue. OnCreateView stops any shared audio player, inflates the layout,
 * fills incompleteList through FillIncompleteList, binds it to the list view with
 * IncompletePCVCAdapter and wires the click handlers. A row click stores that row's application
 * number, agent text and holder name in CommonVariables, then swaps in Fr_PolicySearch. Close
 * clears shared objects and returns to the landing page. IncompletePCVCAdapterList is the row
 * model the adapter reads from.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Bralerio.AppServices.BridgeFactory;
using Bralerio.AppServices.Info;
using Bralerio.AppServices.UIService;
using Android.Graphics;
using Android.Net;
using Java.IO;

namespace PCVCClientApp
{
    public class Fr_IncompletePCVC : Fragment
    {
        View view;
        /// <summary>
        /// Row data built by FillIncompleteList. The adapter is given this same list instance, so
        /// it has to be filled before the adapter is created.
        /// </summary>
        List<IncompletePCVCAdapterList> incompleteList;
        ListView incompleteListView;

        TextView incompletetitle;
        IPCVCUIService pcvcManagementBL;
        CommonFunctions commonFunc;
        Button btnClose;
        TextView langhead;
        ArrayAdapter adapter;

        public override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);
        }
        /// <summary>
        /// Clears shared objects through CommonFunctions.DisposeObjects before leaving, then shows
        /// the landing page with the "Exit" argument.
        /// </summary>
        void btnclose_Click(object sender, EventArgs e)
        {
            CommonFunctions.DisposeObjects();
            CommonFunctions.ShowLandingPage(this.Activity, "Exit");
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                // Any audio an earlier screen left in the shared player is released and the
                // reference cleared, so later code sees null. A failure here is ignored so the
                // list still loads.
                try
                {
                    if (CommonVariables._player != null)
                    {
                        CommonVariables._player.Release();
                        CommonVariables._player = null;
                    }
                }
                catch
                {
                    //no action
                }

                // Inflated with attachToRoot false because the fragment manager adds the returned
                // view to container itself.
                view = inflater.Inflate(Resource.Layout.Fr_IncompletePCVC, container, false);

                incompleteListView = view.FindViewById<ListView>(Resource.Id.lstincompletepcvc);

                incompletetitle = view.FindViewById<TextView>(Resource.Id.txtincompltpcvctit);
                langhead = this.Activity.FindViewById<TextView>(Resource.Id.langhead);
                // The title font is loaded from the app's assets by file name.
                Android.Graphics.Typeface tf = Android.Graphics.Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "pfhandbookprolight.otf");
                incompletetitle.Typeface = tf;


                // Must run before the adapter is built below, since the adapter takes
                // incompleteList as it stands at that point.
                FillIncompleteList();

                btnClose = view.FindViewById<Button>(Resource.Id.btnclose);
                btnClose.Click += btnclose_Click;

                // The adapter reads incompleteList by index in GetView, and its Count is the
                // list's size.
                IncompletePCVCAdapter incompleteadapter = new IncompletePCVCAdapter(incompleteList, this.Activity);

                this.incompleteListView.Adapter = incompleteadapter;

                incompleteListView.ItemClick += incompleteListView_ItemClick;
                // Cleared so no application number from an earlier selection carries over;
                // ItemClick sets it again.
                CommonVariables.IncompleteAppno = null;
                // Runs after btnClose is assigned, because ChangeCaption writes the button's text.
                ChangeCaption();
            }
            catch (Java.Lang.Exception e)
            {
                // Only Java.Lang.Exception reaches this handler; other exception types propagate
                // out of the method. The message is read and discarded, and the view is returned
                // as far as it was built.
                e.Message.ToString();
            }
            return view;
        }



        /// <summary>
        /// Stores the text of the row's application-number view as IncompleteAppno, then replaces
        /// the current fragment in fragment_container with Fr_PolicySearch.
        /// </summary>
        void incompleteListView_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var txtvw = (TextView)e.View.FindViewById(Resource.Id.txtScrAppVal);
            CommonFunctions.DisposeObjects();
            CommonVariables.IncompleteAppno = txtvw.Text;
            FragmentTransaction transaction1 = FragmentManager.BeginTransaction();
            transaction1.Replace(Resource.Id.fragment_container, new Fr_PolicySearch());
            transaction1.Commit();


        }

        /// <summary>
        /// Takes the application number from the row's Tag, which GetView sets to the row's number
        /// text, and the agent and holder texts from the row's views, trimmed. These go into
        /// CommonVariables before Fr_PolicySearch replaces this fragment, so that screen can read
        /// them. If the Tag was never set, Convert.ToString of null yields an empty string.
        /// </summary>
        void incompleteListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            var txtvw = (TextView)e.View.FindViewById(Resource.Id.txtScrAppVal);
            var agentinfo = (TextView)e.View.FindViewById(Resource.Id.txtScrAgtdtls);
            var polname = (TextView)e.View.FindViewById(Resource.Id.txtPolHldrNname);
            CommonFunctions.DisposeObjects();
            CommonVariables.IncompleteAppno = System.Convert.ToString(e.View.Tag);
            CommonVariables.IncompleteAgentDetail = agentinfo.Text.Trim();
            CommonVariables.IncompletePolicyHolder = polname.Text.Trim();
            FragmentTransaction transaction1 = FragmentManager.BeginTransaction();
            transaction1.Replace(Resource.Id.fragment_container, new Fr_PolicySearch());
            transaction1.Commit();
        }


        /// <summary>
        /// Builds incompleteList from the service result with one row per entry in
        /// IncompletePCVCList. Only ApplNumb is copied, so the other row fields stay null. The list
        /// is created before the try, so a caught failure leaves it empty rather than null, and the
        /// adapter then shows no rows.
        /// </summary>
        private void FillIncompleteList()
        {
            Bralerio.AppServices.Info.IncompletePCVCOutPutInfo Incompletepcvclist = new Bralerio.AppServices.Info.IncompletePCVCOutPutInfo();
            incompleteList = new List<IncompletePCVCAdapterList>();
            try
            {
                // The service is built on a connection obtained for this activity, and a new
                // service is created on every call.
                IPCVCUIService userManagementUIService = PCVCCLientAppBridgeFactory.GetUserManagementUIService(CommonFunctions.GetPCLConnection(this.Activity));
                Bralerio.AppServices.Info.IncompletePCVCOutPutInfo incompleteInfo = userManagementUIService.FillIncompleteList();
                IncompletePCVCAdapterList listItem = null;
                foreach (IncompleteListInfo incompleteItem in incompleteInfo.IncompletePCVCList)
                {
                    listItem = new IncompletePCVCAdapterList();
                    listItem.ApplNumb = incompleteItem.ApplNumb;
                    incompleteList.Add(listItem);
                }
            }
            catch (Java.Lang.Exception e)
            {
                e.Message.ToString();
            }
            finally
            {

            }

        }
        /// <summary>
        /// Sets the title and Close button texts from CaptionMasterResultInfo. Each caption goes
        /// through Html.FromHtml and ToString, so markup is dropped and only plain text shows.
        /// Nothing changes while the caption data is null, and any exception is swallowed.
        /// </summary>
        public void ChangeCaption()
        {
            try
            {
                if (CommonVariables.CaptionMasterResultInfo != null)
                {
                    incompletetitle.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.IncompletePCVC).ToString();
                    btnClose.Text = Android.Text.Html.FromHtml(CommonVariables.CaptionMasterResultInfo.btnClose).ToString();
                }

            }
            catch
            {
                //no action
            }
        }
    }

    /// <summary>
    /// Supplies one inflated row per entry in the list passed to its constructor. It holds that
    /// list by reference, so changes to the caller's list appear on the next Count or GetView.
    /// </summary>
    public class IncompletePCVCAdapter : BaseAdapter
    {
        Context context;
        int curPosition;
        LayoutInflater layoutinflater;
        List<IncompletePCVCAdapterList> incompleteList = new List<IncompletePCVCAdapterList>();
        ViewGroup container;
        public IncompletePCVCAdapter(List<IncompletePCVCAdapterList> list, Context context1)
        {
            incompleteList = list;
            this.context = context1;
        }
        /// <summary>
        /// Decodes a file path in two passes. The first pass only reads the image bounds into
        /// options. The second decodes with the sample size computed from those bounds, which
        /// shrinks the bitmap by that factor in each dimension.
        /// </summary>
        public Bitmap decodeSampledBitmapFromUri(String path, int reqWidth, int reqHeight)
        {

            // First decode with inJustDecodeBounds=true to check dimensions
            BitmapFactory.Options options = new BitmapFactory.Options();
            options.InJustDecodeBounds = true;
            BitmapFactory.DecodeFile(path, options);

            // Calculate inSampleSize
            options.InSampleSize = calculateInSampleSize(options, reqWidth, reqHeight);

            // Decode bitmap with inSampleSize set
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeFile(path, options);
        }

        /// <summary>
        /// Picks a downsampling factor from the bounds read by the first decode pass. It stays 1
        /// when the image fits within the requested size. Otherwise it uses the height ratio for a
        /// wider-than-tall image and the width ratio for any other. Example: 4000x3000 with 800x600
        /// requested gives Math.Round(3000/600) = 5.
        /// </summary>
        public int calculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            int height = options.OutHeight;
            int width = options.OutWidth;
            double inSampleSize = 1d;

            if (height > reqHeight || width > reqWidth)
            {
                // Calculate ratios of height and width to requested height and width
                if (width > height)
                {
                    // A wide but short image can yield 0 here: 1000x100 with 800x800 requested
                    // rounds 100/800 to 0, and BitmapFactory treats a sample size of 1 or less as
                    // 1.
                    inSampleSize = Math.Round((float)height / (float)reqHeight);
                }
                else
                {
                    // Math.Round rounds halves to even. A 1000x1000 image with 400x400 requested
                    // takes this branch and gives 1000/400 = 2.5, which rounds to 2.
                    inSampleSize = Math.Round((float)width / (float)reqWidth);
                }
            }

            return Convert.ToInt32(inSampleSize);
        }
        public override int Count
        {
            get { return incompleteList.Count; }
        }
        /// <summary>
        /// No item object is exposed; GetView reads row data straight from incompleteList.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }
        /// <summary>
        /// The position doubles as the row ID.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        /// <summary>
        /// Inflates a row only when no recycled view is passed in, then fills the five value views
        /// from the entry at position. Errors while filling are swallowed, leaving whatever text
        /// the view already had.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                // Inflated without a parent, so the inflater does not apply layout parameters from
                // the row layout's root.
                convertView = ((LayoutInflater)context.GetSystemService("layout_inflater")).Inflate(Resource.Layout.lstincompletepcvc, null);
            }

            TextView applnumb = null;


            try
            {

                applnumb = (TextView)convertView.FindViewById(Resource.Id.txtScrAppVal);
                var polhldname = (TextView)convertView.FindViewById(Resource.Id.txtPolHldrNname);
                var agentinfo = (TextView)convertView.FindViewById(Resource.Id.txtScrAgtdtls);
                var tym = (TextView)convertView.FindViewById(Resource.Id.txtScrTime);
                var Incompdt = (TextView)convertView.FindViewById(Resource.Id.txtIncompdt);

                var captail = CommonVariables.CaptionMasterResultInfo;

                var appl = (TextView)convertView.FindViewById(Resource.Id.txtScrlApplNmbrHd);
                var polhldnameCpn = (TextView)convertView.FindViewById(Resource.Id.txtPolHldrNnameCpn);
                var agentinfoCpn = (TextView)convertView.FindViewById(Resource.Id.txtScrAgtinfoCpn);
                var tymCpn = (TextView)convertView.FindViewById(Resource.Id.txtScrTimeCpn);
                var IncompdtCpn = (TextView)convertView.FindViewById(Resource.Id.txtIncompdtCpn);

                applnumb.Text = Convert.ToString(incompleteList[position].ApplNumb);
                polhldname.Text = Convert.ToString(incompleteList[position].PoliHoldName);
                agentinfo.Text = Convert.ToString(incompleteList[position].AgentInfo);
                tym.Text = Convert.ToString(incompleteList[position].startTime);
                Incompdt.Text = Convert.ToString(incompleteList[position].IncompSinceDate);

            }
            catch
            {
                //no action
            }

            // The row's Tag carries the application number that incompleteListView_ItemClick reads
            // back. It is written only when the number text is non-empty.
            if ((applnumb.Text != null) && (applnumb.Text != ""))
            {
                convertView.Tag = applnumb.Text;
            }

            return convertView;
        }
    }


    /// <summary>
    /// Row model for the incomplete list. Every field is a string shown as-is by GetView.
    /// </summary>
    public class IncompletePCVCAdapterList
    {
        public string ApplNumb { get; set; }
        public string PoliHoldName { get; set; }
        public string AgentInfo { get; set; }
        public string startTime { get; set; }
        public string IncompSinceDate { get; set; }
    }
}
