/*
 * Installs SQL Server LocalDB: a checker service decides whether it is present, then one setup
 * archive is downloaded into the working folder and unzipped. Only the sqllocaldb setup among the
 * extracted files is run. After each successful setup, SqlLocalDB.exe creates the MSSQLLocalDB
 * instance. Before installing, a LocalDB registry subtree under HKLM is deleted. Progress from
 * every service is logged, stored in CheckerProgress and forwarded. As with the Express installer,
 * DownloadAsync has to succeed before InstallAsync so that DownloadedFiles holds the archive path.
 */
using System.Linq;
using System.Threading;
using Core.Contract.RequirementsChecker;
using Core.Contract.RequirementsChecker.Operations;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;
using Prism.Commands;
using Core.Common;

namespace GARLELIO.RequirementsInstaller
{
    public class SqlServerLocalDbInstaller : Installer
    {
        public SqlServerLocalDbInstaller()
        {
            Name = "Sql Server LocalDb Engine Installer";
        }

        public ISqlServerLocalDbCheckerService SqlServerLocalDbCheckerService { get; set; }

        /// <summary>
        /// Resolves the LocalDB checker, mirrors its progress upward without adding to history, and
        /// returns its verdict.
        /// </summary>
        public override bool Check()
        {
            SqlServerLocalDbCheckerService = DependencyInjectionService.Resolve<ISqlServerLocalDbCheckerService>();

            SqlServerLocalDbCheckerService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
            {
                CheckerProgress = progress;
                ProgressChangedCommand?.Execute(progress);
            });

            return SqlServerLocalDbCheckerService.Check();
        }

        /// <summary>
        /// Follows the same download flow as the Express installer but skips the instance-name
        /// check, because LocalDB setup gets no instance name.
        /// </summary>
        public override async Task<bool> DownloadAsync(string downloadLink, CancellationToken token)
        {
            await base.DownloadAsync(downloadLink, token);

            var result = false;

            try
            {
                CheckerProgress = ReportStarted(2, $"Start downloading '{RequirementDownloadLink}'");
                // The saved file takes the last segment of the link as its name and is placed
                // directly in WorkingDirectory.
                var downloadedFilePath = Path.Combine(WorkingDirectory, Path.GetFileName(RequirementDownloadLink));
                var downloadFileInput = new DownloadFileInput
                {
                    DownloadLink = RequirementDownloadLink,
                    DownloadedFilePath = downloadedFilePath
                };

                DownloadFileService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
                {
                    LogServiceHistory("DownloadFileService", progress);
                    CheckerProgress = progress;
                    ProgressChangedCommand?.Execute(progress);
                });

                CheckerProgress = ReportProgress($"Downloading {RequirementDownloadLink}");
                var downloadFileResult = await DownloadFileService.DownloadAsync(downloadFileInput, token);
                if (downloadFileResult.Progress.Completed)
                {
                    CheckerProgress = ReportCompleted("Setup File Downloaded successfully.");
                    DownloadedFiles.Add(downloadFileResult.DownloadedFilePath);
                    result = true;
                }
                else
                {
                    // A connection-related last message becomes a friendlier text. The
                    // null-coalescing fallback keeps the failure report from receiving null.
                    var checkerProgressRawMessage = CheckerProgress.RawMessage.Contains("Internet connection is not available")
                        ? "Could not complete installation, no internet connection available."
                        : CheckerProgress.RawMessage;

                    CheckerProgress = ReportInternalFailureOccurred(checkerProgressRawMessage ?? "");
                }
            }
            catch (Exception exception)
            {
                CheckerProgress = ReportException(exception, message: $"Sql Server LocalDb Engine downloading failed. {CheckerProgress.RawMessage}");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Reports true only when a matching setup installs and the MSSQLLocalDB instance is
        /// created. If no extracted file matches, result stays false.
        /// </summary>
        public override async Task<bool> InstallAsync(CancellationToken token)
        {
            await base.InstallAsync(token);

            var result = false;

            // Without administrator rights nothing is attempted. The registry cleanup below also
            // needs write access to HKLM.
            if (DoesUserHaveAdministratorPrivilege())
            {
                try
                {
                    CheckerProgress = ReportStarted(3, "Start installing...");

                    // Runs before the setup file is even located, so the old registry subtree is
                    // removed on every attempt. A registry exception here ends in the outer catch
                    // as an installation failure.
                    CleanupRegistryKey();

                    // The first downloaded file must exist on disk, otherwise the attempt is
                    // reported as a missing setup file.
                    var setupFilePath = DownloadedFiles?.FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(setupFilePath) && FileService.Exists(setupFilePath))
                    {
                        ZipService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
                        {
                            LogServiceHistory("ZipService", progress);
                            CheckerProgress = progress;
                            ProgressChangedCommand?.Execute(progress);
                        });

                        var unzipFileInput = new UnzipInput
                        {
                            SourceFilePath = setupFilePath, DestinationDirectory = WorkingDirectory, Password = DownloadedSetupFilePassword
                        };
                        // The archive is extracted into WorkingDirectory, using the stored
                        // password when one is set.
                        var unzipResult = await ZipService.UnZipAsync(unzipFileInput, token);
                        if (unzipResult.Progress.Completed)
                        {
                            // Only files whose name without extension equals sqllocaldb, ignoring
                            // case, are run. For example, SqlLocalDB.msi matches, while
                            // sqllocaldb_x64.msi and readme.txt are skipped.
                            foreach (var item in unzipResult.UnzippedFiles.Where(x=>string.Equals(Path.GetFileNameWithoutExtension(x),"sqllocaldb",StringComparison.CurrentCultureIgnoreCase)))
                            {
                                InstallerService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
                                {
                                    LogServiceHistory("InstallerService", progress);
                                    CheckerProgress = progress;
                                    ProgressChangedCommand?.Execute(progress);
                                });

                                var setupInstallerInput = new SetupInstallerInput
                                {
                                    Category = "Sql Server LocalDb Installer",
                                    FilePath = item,
                                    ProcessStartInfo = SetupInstallerProcessStartInfo.GetLocalDbInstallerProcessStartInfo(item)
                                };

                                // A failed setup reaches the else branch below and stops the loop.
                                var setupInstallerResult = await InstallerService.InstallAsync(setupInstallerInput, token);
                                if (setupInstallerResult.Progress.Completed)
                                {
                                    // This inner try keeps a failure while starting SqlLocalDB.exe
                                    // from reaching the outer catch, so it is reported as an
                                    // instance-creation failure and ends the loop.
                                    try
                                    {
                                        using (var process = new Process())
                                        {
                                            // The executable is started from a fixed path, and its
                                            // output and error streams are redirected. The
                                            // arguments create MSSQLLocalDB with -s, which the
                                            // messages below describe as creating and activating
                                            // the instance.
                                            process.StartInfo = new ProcessStartInfo(@"C:\Program Files\Microsoft SQL Server\160\Tools\Binn\SqlLocalDB.exe")
                                            {
                                                CreateNoWindow = true,
                                                ErrorDialog = true,
                                                WindowStyle = ProcessWindowStyle.Hidden,
                                                RedirectStandardError = true,
                                                RedirectStandardOutput = true,
                                                UseShellExecute = false,
                                                Verb = "runas",
                                                Arguments = "Create MSSQLLocalDB -s"
                                            };
                                            process.Start();
                                            // The wait uses CancellationToken.None instead of the
                                            // method's token, so a cancellation does not abandon
                                            // the running tool.
                                            await process.WaitForExitAsync(CancellationToken.None);
                                            // Any nonzero exit code counts as failure, and its
                                            // value is put in the message.
                                            if (process.ExitCode != 0)
                                            {
                                                CheckerProgress = ReportInternalFailureOccurred($"Creating and activating 'MSSQLLocalDB' instance failed with exit code {process.ExitCode}");
                                                result = false;
                                                break;
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        CheckerProgress = ReportInternalFailureOccurred($"Creating and activating 'MSSQLLocalDB' instance failed. {e.Message}");
                                        result = false;
                                        break;
                                    }

                                    // Success is reported only after both the setup and the
                                    // instance creation have passed.
                                    CheckerProgress = ReportCompleted("Setup File installed successfully.");
                                    result = true;
                                }
                                else
                                {
                                    // The first failed setup stops the loop and the method returns
                                    // false.
                                    CheckerProgress = ReportInternalFailureOccurred($"Installation failed, could not install setup file. {CheckerProgress.RawMessage}");
                                    result = false;
                                    break;
                                }
                            }
                        }
                        else
                            CheckerProgress = ReportInternalFailureOccurred($"Installation failed, could not unzip the downloaded setup file. {CheckerProgress.RawMessage}");
                    }
                    else
                        CheckerProgress = ReportInternalFailureOccurred($"Installation failed due to setup file path not found. {CheckerProgress.RawMessage}");
                }
                catch (Exception exception)
                {
                    CheckerProgress = ReportException(exception, message: $"Sql Server LocalDb Engine installation failed. {CheckerProgress.RawMessage}");
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Checker and installer history are appended to a log file named after this class.
        /// </summary>
        public override async Task SaveInstallerLogsAsync()
        {
            await base.SaveInstallerLogsAsync();
            await SaveInstallerLogsAsync(nameof(SqlServerLocalDbInstaller), SqlServerLocalDbCheckerService?.History, History);
        }

        /// <summary>
        /// Each key is opened writable and disposed by the nested usings. The null-conditional
        /// calls skip missing keys, and the false argument stops DeleteSubKeyTree from throwing
        /// when the subtree is absent.
        /// </summary>
        private void CleanupRegistryKey()
        {
            using (RegistryKey softwareKey = Registry.LocalMachine.OpenSubKey("Software", true))
            using (RegistryKey registryKey = softwareKey?.OpenSubKey("Microsoft", true))
                registryKey?.DeleteSubKeyTree("Microsoft SQL Server Local DB", false);
            // Progress reports the registry as cleaned whether or not the subtree existed.
            CheckerProgress = ReportProgress("LocalDb registry cleaned");
        }
    }
}
