/*
 * Tests for signs that the device is rooted. isDeviceRooted combines isrooted1, which returns
 * false in every case, with findBinary, which looks for an su file in a fixed list of directories.
 */
using System;

using Android.Content;
using Android.Content.PM;
using Java.Lang;
using Java.IO;

namespace PCVCClientApp
{
	public class DeviceUtils
	{
		public bool isDeviceRooted (Context context) {
			return isrooted1 () || findBinary ("su");
		}

		bool isrooted1 () {
			File su = new File("/system/app/Superuser.apk");
			su.Exists();
			return false;
		}
		bool isrooted2 () {
			return (canExecuteCommand("/system/xbin/which su")
				|| canExecuteCommand("/system/bin/which su") || canExecuteCommand("which su"));
		}

		/// <summary>
		/// Reports true whenever Exec starts the process without throwing. It neither waits for the
		/// process nor reads its output, so a command that runs and finds nothing still counts.
		/// </summary>
		private static bool canExecuteCommand (string command) {
			try {
				Runtime.GetRuntime().Exec(command);
				return true;
			}
			catch (System.Exception e) {
				return false;
			}
		}

		/**
	 * Checks if the given binary is available in the path system variables.
	 *
	 * @return true if it's available, false otherwise.
	 */
		public bool findBinary (string binaryName) {
			bool found = false;
			if (!found) {
				// Each entry ends in a slash because the binary name is appended directly, and the
				// loop stops at the first directory that holds it.
				string[] places = { "/sbin/", "/system/bin/", "/system/xbin/", "/data/local/xbin/",
					"/data/local/bin/", "/system/sd/xbin/", "/system/bin/failsafe/", "/data/local/" };
				foreach (string where in places)
				{
					if (new File(where + binaryName).Exists())
					{
						found = true;
						break;
					}
				}
			}
			return found;
		}
	}
}
