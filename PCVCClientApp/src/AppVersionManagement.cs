/*
 * Brings the app's local database schema and data up to the installed app version. UpdateDBScript
 * reads the package VersionName and asks the UI service for the stored database version, kept in
 * CommonVariables.DBVersion. It then runs the matching migration steps and records the app version
 * in DBManagement. Each migration step sends SQL through ExcecuteQuery, which opens a fresh
 * connection and service per statement and swallows failures, so one failed statement does not
 * stop the rest. The Activity given to the constructor supplies both the package info and the
 * connection.
 */
using System;
using System.Linq;
using Bralerio.AppServices.Info;
using Bralerio.AppServices.UIService;
using Bralerio.AppServices.BridgeFactory;
using Android.Content;
using Android.App;
namespace PCVCClientApp
{
	public class AppVersionManagement
	{
		private string AppVersion;
		private IPCVCUIService iuseruiservice;
		private DBPlatformInfo platformInfo;
		private CommonFunctions objCommon;
		/// <summary>
		/// With the parameterless constructor this stays null, and UpdateDBScript then stops in its
		/// catch at its first line without changing anything.
		/// </summary>
		private Activity Activity = null;
		/// <summary>
		/// Holds the SQL text of the current migration statement; each step overwrites it before
		/// calling ExcecuteQuery.
		/// </summary>
		private string qr;
		public AppVersionManagement(Activity currentActivityContext)
		{
			this.Activity = currentActivityContext;
		}
		public AppVersionManagement()
		{
		} 

		public void UpdateDBScript(){
			try{
				
				AppVersion=Activity.PackageManager.GetPackageInfo(Activity.PackageName,0).VersionName;
				platformInfo = CommonFunctions.GetPCLConnection(Activity);
				// The service must be set here before CheckForDBmanagementTable runs, because that
				// method calls it directly.
				iuseruiservice = PCVCCLientAppBridgeFactory.GetUserManagementUIService(platformInfo);
				// A non-empty stored version means DBManagement exists. Otherwise the database is
				// treated as older than 1.1, and the 1.0 to 1.1 step creates that table.
				if(CheckForDBmanagementTable()){
					// new Version throws FormatException on a string that is not dotted numbers,
					// and the empty catch then ends the update silently.
					if( CommonVariables.DBVersion!=null && AppVersion!="" && 
						new Version(AppVersion) > new Version(CommonVariables.DBVersion)){
						// Versions are compared as their digits with dots removed: "1.1.0" gives
						// 110 and runs the 1.1 to 1.2 step, and "2.0.2" gives 202.
						if(Convert.ToDecimal(CommonVariables.DBVersion.Replace(".","")) == 110)						
							UpdateDBFromVER11To12();						
						else if(Convert.ToDecimal(CommonVariables.DBVersion.Replace(".","")) == 202)							
							UpdateDBFromVER202To203();
					
						// This is not an else branch: any stored version below 2014 also gets this
						// step, so a database at 110 runs both the 110 step and this one.
						if(Convert.ToDecimal(CommonVariables.DBVersion.Replace(".","")) < 2014)										
							UpdateDBFromVER202To2014();

						// This runs after the steps above even if some of their statements failed
						// inside ExcecuteQuery. Single quotes are doubled so the version fits
						// inside the SQL string literal.
						iuseruiservice.UpdateScriptToDB("Update DBManagement set Version = '" + (AppVersion ?? "").Replace("'", "''") + "'");
					} 
				}
				else{
					UpdateDBFromVER10To11();
					// On this first-run path, DBManagement has just been created by the step above
					// and now gets its single row with ID 1.
					iuseruiservice.UpdateScriptToDB("insert into DBManagement(ID,Version) values(1,'" + (AppVersion ?? "").Replace("'", "''") + "');");
				}

			}catch(Exception ex){
				
			}
		}


		public bool CheckForDBmanagementTable(){			
			bool Isok=false;
			try{
				// Writes the shared CommonVariables.DBVersion that UpdateDBScript compares
				// against.
				CommonVariables.DBVersion = iuseruiservice.GetDBVersion();
				// A null version passes this test and the next if sends it to the else branch, so
				// the method returns true; UpdateDBScript's own null check then skips every
				// migration. Only an empty string or an exception gives false.
				if (CommonVariables.DBVersion == null)
					Isok = false;
					
				if (CommonVariables.DBVersion == "")
					Isok = false;
				else 
					Isok = true;
			}catch(Exception ex){
				return Isok;
			}
			return Isok;
		}

		public void UpdateDBFromVER11To12()
		{
			objCommon = new CommonFunctions();
			platformInfo=CommonFunctions.GetPCLConnection(Activity);
			iuseruiservice = PCVCCLientAppBridgeFactory.GetUserManagementUIService(platformInfo);
			iuseruiservice.CleanTable ("110");
		}

		public void UpdateDBFromVER10To11(){
			objCommon = new CommonFunctions();
			platformInfo=CommonFunctions.GetPCLConnection(Activity);
			iuseruiservice = PCVCCLientAppBridgeFactory.GetUserManagementUIService(platformInfo);
			iuseruiservice.CleanTable ("100");
			objCommon = null;

			// ALTER TABLE ADD COLUMN fails if the column already exists; ExcecuteQuery swallows
			// that error and the next statement still runs.
			qr="ALTER TABLE LangMast ADD COLUMN LastDownloadDate DATETIME; ";
			ExcecuteQuery(qr);
			qr = "ALTER TABLE LangMast ADD COLUMN IsDownloaded BOOL;";
			ExcecuteQuery(qr);
			qr = "CREATE TABLE 'DBManagement'([ID] INT, [Version] VARCHAR(50));";
			ExcecuteQuery(qr);
			qr = "ALTER TABLE AudioPiceMast ADD COLUMN [IsDownloaded] BOOLEAN; ";
			ExcecuteQuery(qr);
			qr = "ALTER TABLE CaptLangMapp ADD COLUMN CaptLangID INT;";
			ExcecuteQuery(qr);
			qr = "ALTER TABLE CaptLangMapp ADD COLUMN Modion DATETIME;";
			ExcecuteQuery(qr);
			qr = "ALTER TABLE CaptLangMapp ADD COLUMN Modiby INT;";
			ExcecuteQuery(qr);

		}

		public void UpdateDBFromVER202To203()
		{
			qr = "CREATE TABLE [combopropdata]([comboid] VARCHAR,[comboname] VARCHAR,[combotype] VARCHAR,[comboprodid] VARCHAR,[proposername] VARCHAR,[emailid] VARCHAR,[mobileno] VARCHAR,[commuaddr] VARCHAR,[brokername] VARCHAR,[bankname] VARCHAR,[chanelid] VARCHAR,[agentcode] VARCHAR,[agentname] VARCHAR,[allowusagelogs] VARCHAR, [ridername] VARCHAR, [mode] VARCHAR, [pincode] VARCHAR, [alternatenumber] VARCHAR, [state] VARCHAR, [refno] VARCHAR, [isjointli] VARCHAR, [iscompl] INT, [appldetails] VARCHAR, [city] VARCHAR,  [address] VARCHAR ); ";
			ExcecuteQuery(qr);
		}

		public void UpdateDBFromVER202To2014()
		{
			// Deleting row 39 first lets the INSERT below replace it rather than add a second row
			// with the same id.
			qr = "DELETE from DisagreeMaster where Category ='Complaint' and Disposition='Customer related' and id = 39";
			ExcecuteQuery(qr);
			qr = "INSERT INTO DisagreeMaster VALUES(39, 'Disagree to share personal Information', 'Complaint', 'Customer related', 'Critical')";
			ExcecuteQuery(qr);
		}

		/// <summary>
		/// Opens a new connection and service for every statement. Any exception is caught and its
		/// message discarded, so callers never learn that a statement failed.
		/// </summary>
		public void ExcecuteQuery(string qr1)
		{
			try
			{
				
				objCommon = new CommonFunctions();
				platformInfo = CommonFunctions.GetPCLConnection(Activity);
				iuseruiservice = PCVCCLientAppBridgeFactory.GetUserManagementUIService(platformInfo);
				iuseruiservice.UpdateScriptToDB(qr1);
			}
			catch (Exception ex)
			{
				String strError = ex.Message.ToString();
			}
		}

		public int ExcecuteQueryforSelect(string qr1)
		{
		      int existingcount = 0;
			try
			{
				
				objCommon = new CommonFunctions();
				platformInfo = CommonFunctions.GetPCLConnection(Activity);
				iuseruiservice = PCVCCLientAppBridgeFactory.GetUserManagementUIService(platformInfo);
				// Returns 0 when the query or the connection fails, the same value a zero count
				// gives.
				existingcount = iuseruiservice.SelectScriptToDB(qr1);
			}
			catch (Exception ex)
			{
				String strError = ex.Message.ToString();
			}

			return existingcount;
		}

	}
}
