/*
 * Builds process start settings for silent installation of several prerequisite installers. Each
 * factory returns null for a blank path, so callers must check the result before starting a
 * process. Otherwise every factory returns settings with a hidden window, redirected output and
 * error streams, no shell execution and the runas verb. They differ only in the program launched
 * and its silent-install arguments.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Core.Contract.RequirementsChecker.Operations
{
	public static class SetupInstallerProcessStartInfo
	{
		public static ProcessStartInfo GetAccessDatabaseEngineInstallerProcessStartInfo(string filePath)
		{
			return string.IsNullOrWhiteSpace(filePath) ? null : new ProcessStartInfo(filePath)
			{
				CreateNoWindow = false,
				ErrorDialog = true,
				WindowStyle = ProcessWindowStyle.Hidden,
				RedirectStandardError = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
				Verb = "runas",
				Arguments = "/quiet"
			};
		}

		public static ProcessStartInfo GetDotNetInstallerProcessStartInfo(string filePath)
		{
			return string.IsNullOrWhiteSpace(filePath) ? null : new ProcessStartInfo(filePath)
			{
				CreateNoWindow = false,
				ErrorDialog = true,
				WindowStyle = ProcessWindowStyle.Hidden,
				RedirectStandardError = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
				Verb = "runas",
				Arguments = "/q /norestart"
			};
		}

		public static ProcessStartInfo GetInstallShieldInstallerProcessStartInfo(string filePath)
		{
			return string.IsNullOrWhiteSpace(filePath) ? null : new ProcessStartInfo(filePath)
			{
				CreateNoWindow = false,
				ErrorDialog = true,
				WindowStyle = ProcessWindowStyle.Hidden,
				RedirectStandardError = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
				Verb = "runas",
				Arguments = @"/s /v""/qn"""
			};
		}

		public static ProcessStartInfo GetLocalDbInstallerProcessStartInfo(string filePath)
		{
			// The MSI is handed to msiexec instead of being launched itself. The /lv switch writes
			// a verbose log named after the MSI, so "C:\pkg\db.msi" logs to "db.log", resolved
			// against the working directory.
			return string.IsNullOrWhiteSpace(filePath) ? null : new ProcessStartInfo("msiexec")
			{
				CreateNoWindow = false,
				ErrorDialog = true,
				WindowStyle = ProcessWindowStyle.Hidden,
				RedirectStandardError = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
				Verb = "runas",
				Arguments = $"/i \"{filePath}\" IACCEPTSQLLOCALDBLICENSETERMS=YES /qn /lv \"{Path.GetFileNameWithoutExtension(filePath)}.log\""
			};
		}

		public static ProcessStartInfo GetSqlExpressInstallerProcessStartInfo(string filePath, string instance = "SQLEXPRESS")
		{
			// A blank instance name also yields null. Double quotes are removed from the name
			// before it is quoted into the arguments, so an instance A"B becomes
			// /instancename="AB".
			return string.IsNullOrWhiteSpace(filePath) || string.IsNullOrWhiteSpace(instance) ? null : new ProcessStartInfo(filePath)
			{
				CreateNoWindow = false,
				ErrorDialog = true,
				WindowStyle = ProcessWindowStyle.Hidden,
				RedirectStandardError = true,
				RedirectStandardOutput = true,
				UseShellExecute = false,
				Verb = "runas",
				Arguments = $"/qs /action=Install /features=SQL /instancename=\"{instance.Replace("\"", string.Empty)}\" /enableranu=1 /sqlsvcaccount=\"NT Authority\\Network Service\" /AddCurrentUserAsSqlAdmin /skiprules=RebootRequiredCheck /IAcceptSQLServerLicenseTerms"
			};
		}
	}
}
