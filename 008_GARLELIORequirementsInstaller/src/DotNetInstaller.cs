/*
 * Checks for, downloads and installs .NET as an Installer step. Check resolves a checker service
 * and returns its verdict. DownloadAsync delegates to the overridable DownloadNet40Async, which
 * saves the setup archive into WorkingDirectory and adds its path to DownloadedFiles. InstallAsync
 * then unzips every recorded archive and runs each extracted setup through InstallerService.
 * Before each service call a progress handler is attached that logs the report under the service's
 * name, stores it in CheckerProgress and forwards it, so failure messages can append the service's
 * last raw message; every recorded download must exist before any is unzipped.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core.Contract.RequirementsChecker;
using Core.Contract.RequirementsChecker.Operations;
using Prism.Commands;

namespace GARLELIO.RequirementsInstaller
{
    public class DotNetInstaller : Installer
    {
        public DotNetInstaller()
        {
            Name = ".Net Installer";
        }

        /// <summary>
        /// Assigned by Check and null before the first check, hence the ?. in
        /// SaveInstallerLogsAsync.
        /// </summary>
        protected IDotNetCheckerService DotNetCheckerService { get; set; }

        public override bool Check()
        {
            DotNetCheckerService = DependencyInjectionService.Resolve<IDotNetCheckerService>();
            DotNetCheckerService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
            {
                CheckerProgress = progress;
                ProgressChangedCommand?.Execute(progress);
            });
            return DotNetCheckerService.Check();
        }

        public override async Task<bool> DownloadAsync(string downloadLink, CancellationToken token)
        {
            await base.DownloadAsync(downloadLink, token);
            // Subclasses can change what is downloaded by overriding DownloadNet40Async while the
            // base step still runs first.
            return await DownloadNet40Async(downloadLink, token);
        }

        public override async Task<bool> InstallAsync(CancellationToken token)
        {
            await base.InstallAsync(token);
            var result = false;
            // Without administrator rights nothing is attempted and false is returned with no
            // failure report.
            if (DoesUserHaveAdministratorPrivilege())
            {
                try
                {
                    CheckerProgress = ReportStarted(3, "Start installing...");

                    // Every recorded path must be non-blank and exist on disk, so one missing file
                    // fails the whole install before anything is unzipped. An empty list passes
                    // this check, the loop does nothing and the method returns false.
                    if (DownloadedFiles != null && DownloadedFiles.All(x => !string.IsNullOrWhiteSpace(x) && FileService.Exists(x)))
                    {
                        // Archives are processed in download order, each extracted into
                        // WorkingDirectory with DownloadedSetupFilePassword.
                        foreach (var file in DownloadedFiles)
                        {
                            ZipService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
                            {
                                LogServiceHistory(nameof(ZipService), progress);
                                CheckerProgress = progress;
                                ProgressChangedCommand?.Execute(progress);
                            });
                            var unzipInput = new UnzipInput { SourceFilePath = file, DestinationDirectory = WorkingDirectory, Password = DownloadedSetupFilePassword };
                            var unzipResult = await ZipService.UnZipAsync(unzipInput, token);
                            if (unzipResult.Progress.Completed)
                            {
                                // result turns true after each successful setup, and any failed
                                // setup or unzip returns false at once. Reaching the end with true
                                // therefore means at least one setup ran and none failed.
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
                                        Category = ".Net Installer",
                                        FilePath = unZippedFile,
                                        ProcessStartInfo = SetupInstallerProcessStartInfo.GetDotNetInstallerProcessStartInfo(unZippedFile),
                                    };
                                    var setupResult = await InstallerService.InstallAsync(setupInputInput, token);
                                    if (setupResult.Progress.Completed)
                                    {
                                        CheckerProgress = ReportCompleted("Setup File installed successfully.");
                                        result = true;
                                    }
                                    else
                                    {
                                        // The appended text is the installer service's last raw
                                        // message, captured by the handler above.
                                        CheckerProgress = ReportInternalFailureOccurred($@"Installation failed, could not install setup file. {CheckerProgress.RawMessage}");
                                        result = false;
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                CheckerProgress = ReportInternalFailureOccurred($@"Installation failed, could not unzip the downloaded setup file. {CheckerProgress.RawMessage}");
                                return false;
                            }
                        }
                    }
                    else
                    {
                        CheckerProgress = ReportInternalFailureOccurred($@"Installation failed due to setup file/s not found. {CheckerProgress.RawMessage}");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including one raised through token cancellation, becomes a
                    // failure report and false.
                    CheckerProgress = ReportException(ex, message: $@".Net installation failed. {CheckerProgress.RawMessage}");
                    result = false;
                }
            }

            return result;
        }

        public override async Task SaveInstallerLogsAsync()
        {
            await base.SaveInstallerLogsAsync();
            await SaveInstallerLogsAsync(nameof(DotNetInstaller), DotNetCheckerService?.History, History);
        }

        /// <summary>
        /// Downloads RequirementDownloadLink into WorkingDirectory under its last path segment,
        /// e.g. a link ending in /setup.zip becomes WorkingDirectory\setup.zip. The path is
        /// recorded in DownloadedFiles for InstallAsync. Returns false on an incomplete download or
        /// an exception.
        /// </summary>
        protected virtual async Task<bool> DownloadNet40Async(string downloadLink, CancellationToken token)
        {
            var result = false;
            try
            {
                CheckerProgress = ReportStarted(2, $@"Start downloading '{RequirementDownloadLink}'");

                var fileName = Path.GetFileName(RequirementDownloadLink);
                var downloadedFilePath = Path.Combine(WorkingDirectory, fileName);
                var input = new DownloadFileInput { DownloadLink = RequirementDownloadLink, DownloadedFilePath = downloadedFilePath };
                // Set before the download starts so the failure branch can read the service's last
                // message from CheckerProgress.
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
                    DownloadedFiles.Add(downloadResult.DownloadedFilePath);
                    result = true;
                }
                else
                {
                    // A missing-connection report is replaced by a user-facing sentence; other
                    // messages pass through unchanged.
                    var message = CheckerProgress.RawMessage.Contains("Internet connection is not available")
                        ? "Could not complete installation, no internet connection available."
                        : CheckerProgress.RawMessage;
                    CheckerProgress = ReportInternalFailureOccurred(message ?? "");
                }
            }
            catch (Exception ex)
            {
                CheckerProgress = ReportException(ex, message: $@".Net 3.5 downloading failed. {CheckerProgress.RawMessage}");
                result = false;
            }

            return result;
        }
    }
}
