/*
 * Writes exceptions to a shared text log file through a Serilog file logger, putting before each
 * entry a block of machine, process, database and drive details gathered at the time of the call.
 * LogException serializes writes with a lock and passes any logging failure to LogFatal. LogFatal
 * shows a message box first and then tries a fatal entry, showing a second message box if that
 * also fails. The details block strips password keys from the active connection string, and any
 * section that cannot be read becomes placeholder text or zero. OpenLogFile opens the same file in
 * Notepad.
 */
using System;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Core.Common;
using Core.Common.AppProperties;
using Core.Common.Logger;
using Core.Contract.Data;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Mvvm;
using Microsoft.VisualBasic.Devices;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using PerformanceCounter = System.Diagnostics.PerformanceCounter;

namespace Core.Service.Exceptions
{
    public class ExceptionLogger : IExceptionLogger
    {
        private const string ErrorLogFilename = "ErrorsLog.Log";
        /// <summary>
        /// Guards _dbLogger only for LogException calls on this instance; LogFatal writes without
        /// taking it.
        /// </summary>
        private readonly object _lockOnLog = new object();
        private readonly DriveInfo _currentStorageDrive;
        private readonly ILogger _dbLogger;
        private readonly IAppPropertiesService _appPropertiesService;
        private readonly IDatabaseService _databaseService;
        private readonly IDisplayMessageService _displayMessageService;
        private IDbConnectionService _dbConnectionService;
        public string LogFilePath { get; }

        public ExceptionLogger(IAppPropertiesService appPropertiesService, IDatabaseService databaseService, IDisplayMessageService displayMessageService, IDbConnectionService dbConnectionService)
        {
            _appPropertiesService = appPropertiesService;
            _databaseService = databaseService;
            _displayMessageService = displayMessageService;
            // Matches the root of the executable path without regard to case, for example
            // "c:\app\x.exe" gives "c:\" and finds drive "C:\". A null path or no match leaves the
            // field null, and then every entry leaves out the drive section.
            _currentStorageDrive = DriveInfo.GetDrives().FirstOrDefault(
                    x => x.Name.Equals(_appPropertiesService.ExecutablePath?.Substring(0, 3),
                        StringComparison.CurrentCultureIgnoreCase));
            LogFilePath = GeneralConfiguration.GetFullApplicationDataFilePath(ErrorLogFilename);
            // The template writes only the message, here the environment block, followed by the
            // exception text, with no timestamp or level prefix of its own. shared: true lets
            // other processes append to the same file, the size limit is 1 GiB, and up to 31 files
            // are retained.
            _dbLogger = new LoggerConfiguration()
                .WriteTo.File(LogFilePath, LogEventLevel.Verbose,
                    outputTemplate: "{Message}{NewLine}{Exception}",
                    fileSizeLimitBytes: 1024 * 1024 * 1024,
                    retainedFileCountLimit: 31,
                    shared: true).CreateLogger();

            _dbConnectionService = dbConnectionService;
        }

        public void OpenLogFile()
        {
            // Throws instead of starting Notepad on a missing path, so callers can check
            // LogFileExists first.
            if (!LogFileExists())
            {
                throw new FileNotFoundException("The log file doesn't exist in " + LogFilePath);
            }

            Process.Start("notepad.exe", LogFilePath);
        }

        public bool LogFileExists()
        {
            return File.Exists(LogFilePath);
        }

        public void LogException(Exception exception)
        {
            try
            {
                lock (_lockOnLog)
                {
                    // The environment block is built inside the lock, so its date and uptime
                    // values belong to the entry being written.
                    _dbLogger.Error(exception, GetApplicationEnvironmentInformation());
                }
            }
            catch (Exception e)
            {
                // Any failure while building the block or writing is shown to the user and retried
                // as a fatal entry.
                LogFatal(e);
            }
        }

        public void LogFatal(Exception exception)
        {
            try
            {
                // The message box comes before the log write, so the user is told even when
                // writing the file fails.
                _displayMessageService.ShowMessage("Fatal Error occurred: '" + exception.GetType().Name + "' " +
                        Environment.NewLine + exception.Message,
                    "Fatal Error",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);

                _dbLogger.Fatal(exception, GetApplicationEnvironmentInformation(true));
            }
            catch (Exception innerException)
            {
                // Reports the second failure on screen without rethrowing it.
                _displayMessageService.ShowMessage("Fatal Error occurred: '" + innerException.GetType().Name + "' " +
                        Environment.NewLine + innerException.Message,
                    "Fatal Error",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        private string GetApplicationEnvironmentInformation(bool isFatal = false)
        {
            var stringBuilder = new StringBuilder();
            var ramInformation = new ComputerInfo();

            stringBuilder.AppendLine("_______________________________________________________");
            if (isFatal)
            {
                stringBuilder.AppendLine("_____________________Fatal Error_______________________");
                stringBuilder.AppendLine("_______________________________________________________");
            }

            stringBuilder.AppendLine("Application:       " + _appPropertiesService.ProductName);
            stringBuilder.AppendLine("Path:              " + _appPropertiesService.ExecutablePath);
            stringBuilder.AppendLine("Version:           " + _appPropertiesService.Version);
            // The slashes in this custom format are replaced by the current culture's date
            // separator, so the separator can differ between machines.
            stringBuilder.AppendLine($"Date:              {DateTime.Now:dd/MM/yyyy HH:mm:ss}");
            stringBuilder.AppendLine("Computer name:     " + SystemInformation.ComputerName);
            stringBuilder.AppendLine("User name:         " + SystemInformation.UserName);
            stringBuilder.AppendLine("OSVersion:         " + ramInformation.OSVersion);
            stringBuilder.AppendLine("OSPlatform:        " + (Environment.Is64BitOperatingSystem ? "X64" : "X86"));
            stringBuilder.AppendLine("OSFullName:        " + ramInformation.OSFullName);
            stringBuilder.AppendLine("Culture:           " + CultureInfo.CurrentCulture.Name);
            stringBuilder.AppendLine($"Resolution:        {SystemInformation.PrimaryMonitorSize}");
            stringBuilder.AppendLine($"System up time:    {GetSystemUpTime()}");
            stringBuilder.AppendLine($"App up time:       {DateTime.Now - Process.GetCurrentProcess().StartTime}");
            // Integer division turns byte counts into whole megabytes, for example 17179869184
            // bytes shows as 16384Mb.
            stringBuilder.AppendLine($"Total memory:      {ramInformation.TotalPhysicalMemory / (1024 * 1024)}Mb");
            stringBuilder.AppendLine($"Available memory:  {ramInformation.AvailablePhysicalMemory / (1024 * 1024)}Mb");
            stringBuilder.AppendLine("Connection String: " + GetActiveConnectionString());

            // Drive details are appended only when the constructor found a drive for the
            // executable path.
            if (_currentStorageDrive != null)
            {
                stringBuilder.AppendLine(GetDriveInfo());
            }

            return stringBuilder.ToString();
        }

        private string GetActiveConnectionString()
        {
            try
            {
                // Parsing into a builder lets the password entries be removed by key, and
                // DbConnectionStringBuilder matches keys without regard to case.
                var connectionStringBuilder = new DbConnectionStringBuilder
                {
                    ConnectionString = _dbConnectionService.GetActiveProjectConnection().ConnectionString
                };
                connectionStringBuilder.Remove("Password");
                connectionStringBuilder.Remove("Pwd");
                return connectionStringBuilder.ConnectionString;
            }
            catch
            {
                // Any exception while getting or parsing the active connection ends up here, so
                // the log entry is still written.
                return "There isn't any active project";
            }
        }

        private string GetDriveInfo()
        {
            try
            {
                var driveInformation = new StringBuilder();
                driveInformation.AppendLine("Drive " + _currentStorageDrive.Name);
                driveInformation.AppendLine("Volume label: " + _currentStorageDrive.VolumeLabel);
                driveInformation.AppendLine("File system: " + _currentStorageDrive.DriveFormat);
                driveInformation.AppendLine($"Available space to current user: {_currentStorageDrive.AvailableFreeSpace / (1024 * 1024)} MB");
                driveInformation.AppendLine($"Total available space: {_currentStorageDrive.TotalFreeSpace / (1024 * 1024)} MB");
                driveInformation.AppendLine($"Total size of drive: {_currentStorageDrive.TotalSize / (1024 * 1024)} MB ");

                return driveInformation.ToString();
            }
            catch (Exception e)
            {
                // Drive properties can throw, for example when the drive is not ready. The error
                // is shown and a placeholder line replaces the section.
                _displayMessageService.ShowMessage("Fatal Error occurred: '" + e.GetType().Name + "' " +
                        Environment.NewLine + e.Message,
                    "Fatal Error",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }

            return "There is a problem in getting DriveInfo";
        }

        private TimeSpan GetSystemUpTime()
        {
            try
            {
                using (var upTime = new PerformanceCounter("System", "System Up Time"))
                {
                    // The first read of this counter only primes it; the second read gives the
                    // uptime in seconds.
                    upTime.NextValue();
                    return TimeSpan.FromSeconds(upTime.NextValue());
                }
            }
            catch
            {
                // A missing or inaccessible counter yields zero instead of failing the log entry.
                return TimeSpan.Zero;
            }
        }
    }
}
