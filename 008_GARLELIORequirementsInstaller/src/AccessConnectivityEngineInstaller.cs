/*
 * Checks for, downloads and installs the Access connectivity engine as one Installer step. Check
 * resolves a checker service and returns its verdict. DownloadAsync saves the setup archive into
 * WorkingDirectory and records its path in DownloadedFiles. InstallAsync takes the first recorded
 * path, unzips it with DownloadedSetupFilePassword and runs each extracted setup through
 * InstallerService. Before each service call a progress handler is attached that logs the report,
 * copies it into CheckerProgress and forwards it to this installer's ProgressChangedCommand, so
 * failure messages can append the service's last raw message; InstallAsync depends on a successful
 * DownloadAsync having run first.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core.Contract.Data;
using Core.Contract.RequirementsChecker;
using Core.Contract.RequirementsChecker.Operations;
using Prism.Commands;

namespace GARLELIO.RequirementsInstaller.Installers
{
    public class AccessConnectivityEngineInstaller : Installer
    {
        public AccessConnectivityEngineInstaller()
        {
            Name = "Access Connectivity Engine Installer";
        }

        /// <summary>
        /// Resolved anew on each Check call and null until then, which is why
        /// SaveInstallerLogsAsync reads its History through ?.
        /// </summary>
        protected IAccessConnectivityCheckerService AccessConnectivityCheckerService { get; set; }
        public override bool Check()
        {
            AccessConnectivityCheckerService = DependencyInjectionService.Resolve<IAccessConnectivityCheckerService>();
            // The handler is set before Check runs so that progress raised during the check
            // reaches CheckerProgress and this installer's own listeners.
            AccessConnectivityCheckerService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
            {
                CheckerProgress = progress;
                ProgressChangedCommand?.Execute(progress);
            });
            return AccessConnectivityCheckerService.Check();
        }

        public override async Task<bool> DownloadAsync(string downloadLink, CancellationToken token)
        {
            await base.DownloadAsync(downloadLink, token);

            var result = false;
            try
            {
                CheckerProgress = ReportStarted(2, $@"Start downloading '{RequirementDownloadLink}'");

                // The saved file takes the last path segment of RequirementDownloadLink, e.g. a
                // link ending in /ace.zip is saved as WorkingDirectory\ace.zip.
                var fileName = Path.GetFileName(RequirementDownloadLink);
                var downloadedFilePath = Path.Combine(WorkingDirectory, fileName);
                var input = new DownloadFileInput { DownloadLink = RequirementDownloadLink, DownloadedFilePath = downloadedFilePath };
                // Replaced before the download so each report is logged under the download
                // service's name and mirrored into CheckerProgress; the failure branch below reads
                // the service's last message from there.
                DownloadFileService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
                {
                    LogServiceHistory(nameof(DownloadFileService), progress);
                    CheckerProgress = progress;
                    ProgressChangedCommand?.Execute(progress);
                });
                CheckerProgress = ReportProgress($"Downloading {RequirementDownloadLink}");

                var downloadResult = await DownloadFileService.DownloadAsync(input, token);
                if (downloadResult.Progress.Completed)
                {
                    CheckerProgress = ReportCompleted("Setup File Downloaded successfully.");
                    // InstallAsync later takes the first entry of this list as the setup archive.
                    DownloadedFiles.Add(downloadResult.DownloadedFilePath);
                    result = true;
                }
                else
                {
                    // A missing-connection report from the download service is swapped for a
                    // user-facing sentence; any other raw message passes through unchanged.
                    var message = CheckerProgress.RawMessage.Contains("Internet connection is not available")
                        ? "Could not complete installation, no internet connection available."
                        : CheckerProgress.RawMessage;
                    CheckerProgress = ReportInternalFailureOccurred(message ?? "");
                }
            }
            catch (Exception ex)
            {
                // Exceptions become a failure report and a false result, so callers get a bool
                // instead of a throw.
                CheckerProgress = ReportException(ex, message: $@"Access connectivity Engine downloading failed. {CheckerProgress.RawMessage}");
                result = false;
            }

            return result;
        }

        public override async Task<bool> InstallAsync(CancellationToken token)
        {
            await base.InstallAsync(token);
            var result = false;
            // Without administrator rights the method skips all work and returns false without
            // issuing a progress report.
            if (DoesUserHaveAdministratorPrivilege())
            {
                try
                {
                    CheckerProgress = ReportStarted(3, "Start installing...");

                    // Only the first downloaded file is used; a null or empty list, a blank path
                    // or a file no longer on disk leads to the not-found failure below.
                    var setupFilePath = DownloadedFiles?.FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(setupFilePath) && FileService.Exists(setupFilePath))
                    {
                        CheckerProgress = ReportProgress("Unzipping file");
                        ZipService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
                        {
                            LogServiceHistory(nameof(ZipService), progress);
                            CheckerProgress = progress;
                            ProgressChangedCommand?.Execute(progress);
                        });
                        // Extracts into WorkingDirectory, next to the archive, using the
                        // configured setup password.
                        var unzipInput = new UnzipInput { SourceFilePath = setupFilePath, DestinationDirectory = WorkingDirectory, Password = DownloadedSetupFilePassword };
                        var unzipResult = await ZipService.UnZipAsync(unzipInput, token);
                        if (unzipResult.Progress.Completed)
                        {
                            CheckerProgress = ReportProgress("Installing setup");
                            // Extracted files run as setups in order; result ends true only if at
                            // least one ran and none failed, since the first failure breaks out
                            // with result false. An archive that yields no files leaves result
                            // false.
                            foreach (var unZippedFile in unzipResult.UnzippedFiles)
                            {
                                InstallerService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
                                {
                                    LogServiceHistory(nameof(InstallerService), progress);
                                    CheckerProgress = progress;
                                    ProgressChangedCommand?.Execute(progress);
                                });
                                var setupInputInput = new SetupInstallerInput
                                {
                                    Category = "Access Connectivity Engine Installer",
                                    FilePath = unZippedFile,
                                    ProcessStartInfo = SetupInstallerProcessStartInfo.GetAccessDatabaseEngineInstallerProcessStartInfo(unZippedFile),
                                };

                                var setupResult = await InstallerService.InstallAsync(setupInputInput, token);
                                if (setupResult.Progress.Completed)
                                {
                                    CheckerProgress = ReportCompleted("Setup File installed successfully.");
                                    result = true;
                                }
                                else
                                {
                                    // The suffix is the installer service's last raw message,
                                    // which the handler above stored in CheckerProgress.
                                    CheckerProgress = ReportInternalFailureOccurred($@"Installation failed, could not install setup file. {CheckerProgress.RawMessage}");
                                    result = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            CheckerProgress = ReportInternalFailureOccurred($@"Installation failed, could not unzip the downloaded setup file. {CheckerProgress.RawMessage}");
                        }
                    }
                    else
                    {
                        CheckerProgress = ReportInternalFailureOccurred($@"Installation failed due to setup file path not found. {CheckerProgress.RawMessage}");
                    }
                }
                catch (Exception ex)
                {
                    CheckerProgress = ReportException(ex, message: $@"Access connectivity Engine installation failed. {CheckerProgress.RawMessage}");
                    result = false;
                }
            }

            return result;
        }

        public override async Task SaveInstallerLogsAsync()
        {
            await base.SaveInstallerLogsAsync();
            // Passes the checker's history, null when Check was never called, together with this
            // installer's History.
            await SaveInstallerLogsAsync(nameof(AccessConnectivityEngineInstaller), AccessConnectivityCheckerService?.History, History);
        }
    }
}
