/*
 * Builds a plain-text crash report and hands it to an email app through a send intent. init stores
 * the context, error text and stack text, then calls collectDeviceInformation. That method reads
 * the Android Build fields, the package version and the internal storage sizes, writes the report
 * into the static CRASH_LOG_MAIL_BODY and starts the intent. getInstance returns one shared
 * instance created on first use, so its fields keep the values of the last report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Java.Lang;
using Java.IO;
using Android.OS;
using Android.Widget;
using Android.App;
using Android.Content.PM;

namespace PCVCClientApp
{
	public class CrashLogger
	{
		private string VersionName;
		private string PackageName;
		private string FilePath;
		private string PhoneModel;
		private string AndroidVersion;
		private string Board;
		private string Brand;
		private string CPU_ABI;
		private string Device;
		private string Display;
		private string FingerPrint;
		private string Host;
		private string ID;
		private string Manufacturer;
		private string Model;
		private string Product;
		private string Tags;
		private string Type;
		private string AppVersion;
		private string User;
		private Android.Content.Context context;
		private string errorMsg="";
		private string stackstres="";
		private static CrashLogger mCrashLogger;
		public static string CRASH_LOG_MAIL_SUBJECT=" crash log";
		/// <summary>
		/// Replaced by the full report text each time collectDeviceInformation runs; this sentence
		/// is only the value before the first report.
		/// </summary>
		public static string CRASH_LOG_MAIL_BODY="Following is the crash log info of the application.";
		private long Time;

		public CrashLogger ()
		{
		}
		/// <summary>
		/// Must run before anything else, because it sets the context that collectDeviceInformation
		/// reads. The report is built and sent within this call.
		/// </summary>
		public void init(Android.Content.Context ctx,string error,string stres) {
			this.stackstres = stres;
			this.context = ctx;
			this.errorMsg = error;
			collectDeviceInformation();
		}
		private void collectDeviceInformation() {
			PackageName = this.context.PackageName+"";
			PhoneModel = Android.OS.Build.Model;
			AndroidVersion = Android.OS.Build.VERSION.Release;
			Board = Android.OS.Build.Board;
			Brand = Android.OS.Build.Brand;
			CPU_ABI = Android.OS.Build.CpuAbi;
			Device = Android.OS.Build.Device;
			Display = Android.OS.Build.Display;
			FingerPrint = Android.OS.Build.Fingerprint;
			Host = Android.OS.Build.Host;
			ID = Android.OS.Build.Id;
			Manufacturer = Android.OS.Build.Manufacturer;
			Model = Android.OS.Build.Model;
			Product = Android.OS.Build.Product;
			Tags = Android.OS.Build.Tags;
			// Build.Time is printed as its raw millisecond count.
			Time = Android.OS.Build.Time;
			Type = Android.OS.Build.Type;
			User = Android.OS.Build.User;

			// This read sits outside the try block below, so an exception here propagates out of
			// init.
			AppVersion=context.PackageManager.GetPackageInfo(context.PackageName,0).VersionName;

			StringBuffer buffer = new StringBuffer();
			// The dd/MMM/yyyy pattern gives the day, the current culture's abbreviated month name
			// and a four-digit year.
			buffer.Append("Error Report collected on : " + @DateTime.Now.ToString("dd/MMM/yyyy"));
			buffer.Append("\n\nCrash Info :");
			buffer.Append("\n--------------\n\n");
			buffer.Append("Version : " + VersionName);
			buffer.Append("\n");
			buffer.Append("Package : " + PackageName);
			buffer.Append("\n");
			buffer.Append("FilePath : " + FilePath);
			buffer.Append("\n");
			buffer.Append("Phone Model" + PhoneModel);
			buffer.Append("\n");
			buffer.Append("Android Version : " + AndroidVersion);
			buffer.Append("\n");
			buffer.Append("Board : " + Board);
			buffer.Append("\n");
			buffer.Append("Brand : " + Brand);
			buffer.Append("\n");
			buffer.Append("CPU ABI : " + CPU_ABI);
			buffer.Append("\n");
			buffer.Append("Device : " + Device);
			buffer.Append("\n");
			buffer.Append("Display : " + Display);
			buffer.Append("\n");
			buffer.Append("Finger Print : " + FingerPrint);
			buffer.Append("\n");
			buffer.Append("Host : " + Host);
			buffer.Append("\n");
			buffer.Append("ID : " + ID);
			buffer.Append("\n");
			buffer.Append("Manufacturer : " + Manufacturer);
			buffer.Append("\n");
			buffer.Append("Model : " + Model);
			buffer.Append("\n");
			buffer.Append("Product : " + Product);
			buffer.Append("\n");
			buffer.Append("Tags : " + Tags);
			buffer.Append("\n");
			buffer.Append("Time : " + Time);
			buffer.Append("\n");
			buffer.Append("Type : " + Type);
			buffer.Append("\n");
			buffer.Append("User : " + User);
			buffer.Append("\n");
			// Both sizes are in bytes and come from the two StatFs helpers below.
			buffer.Append("Total Internal memory : " + getTotalInternalMemorySize());
			buffer.Append("\n");
			buffer.Append("Available Internal memory : " + getAvailableInternalMemorySize ());
			buffer.Append("\n");
			buffer.Append("Application Version : " + AppVersion);
			buffer.Append("\n");
			buffer.Append("\n\n Stack: \n-------\n");
			buffer.Append(stackstres);
			buffer.Append("\nCause:\n------- \n");
			buffer.Append(errorMsg);
			buffer.Append("****  End of Report ***");
		
			// Stored in the static field before sending, so the report text stays readable through
			// CrashLogger after the intent starts.
			CRASH_LOG_MAIL_BODY = buffer.ToString();


			try
			{
				Intent emailIntent=new Intent(Intent.ActionSend);
				emailIntent.PutExtra(Intent.ExtraEmail,new string[]{"crash.reports@mail.example"});
				emailIntent.PutExtra(Intent.ExtraSubject,CRASH_LOG_MAIL_SUBJECT);
				emailIntent.PutExtra(Intent.ExtraText,CRASH_LOG_MAIL_BODY);
				// The message/rfc822 type asks Android for apps that handle email messages.
				emailIntent.SetType("message/rfc822");
				context.StartActivity(emailIntent);
			}
			catch(Java.Lang.Exception ex)
			{
				// If no app accepts the intent, StartActivity throws a Java exception. The report
				// is then not sent, and the error text is shown in a toast instead.
				Toast.MakeText(Application.Context,ex.ToString(),ToastLength.Long).Show();
			}
		}
		/// <summary>
		/// Returns the free bytes on the data partition as block size times available blocks,
		/// multiplied as long; for example, 4096 × 250000 = 1024000000.
		/// </summary>
		public long getAvailableInternalMemorySize() {
			StatFs stat = new StatFs(Android.OS.Environment.DataDirectory.Path);
			long blockSize = stat.BlockSize;
			return blockSize * stat.AvailableBlocks;
		}
		/// <summary>
		/// Computed the same way, but using the total block count instead of the available one.
		/// </summary>
		public long getTotalInternalMemorySize() {
			StatFs stat = new StatFs(Android.OS.Environment.DataDirectory.Path);
			long blockSize = stat.BlockSize;
			return blockSize * stat.BlockCount;
		}
		/// <summary>
		/// Creates the instance on the first call and returns that same object on every later call.
		/// </summary>
		public static CrashLogger getInstance() {
			if(mCrashLogger == null)
				mCrashLogger = new CrashLogger();
			return mCrashLogger;
		}	
	}
}
