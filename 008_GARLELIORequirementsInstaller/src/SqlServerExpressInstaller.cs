/*
 * Installs SQL Server Express by reusing a checker service for the presence check, downloading one
 * setup archive into the working folder, unzipping it, and running each extracted file through the
 * setup-installer service. Every service gets a progress callback that logs into history, updates
 * CheckerProgress and forwards to ProgressChangedCommand. Calls must run in order: Check resolves
 * the SQL Server service that DownloadAsync needs, and DownloadAsync fills DownloadedFiles for
 * InstallAsync. Before downloading, an already used instance name can be replaced through a
 * dialog.
 */
using System.Linq;
using Core.Contract.Data.Engines;
using Core.Contract.RequirementsChecker;
using Core.Contract.RequirementsChecker.Operations;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Prism.Commands;

namespace GARLELIO.RequirementsInstaller
{
    public class SqlServerExpressInstaller : Installer
    {
        /// <summary>
        /// Starts as SQLEXPRESS and can be replaced in DownloadAsync. The final value is passed to
        /// the installer start info for every extracted file.
        /// </summary>
        private string _instanceName;
        private ISqlServerService _sqlServerService;

        public SqlServerExpressInstaller()
        {
            Name = "Sql Server Express Engine Installer";
            _instanceName = "SQLEXPRESS";
        }

        public ISqlServerCheckerService SqlServerCheckerService { get; set; }

        /// <summary>
        /// Resolves both services here, so Check has to run before DownloadAsync. Otherwise
        /// _sqlServerService is null when the instance name is checked.
        /// </summary>
        public override bool Check()
        {
            SqlServerCheckerService = DependencyInjectionService.Resolve<ISqlServerCheckerService>();
            _sqlServerService = DependencyInjectionService.Resolve<ISqlServerService>();

            // Only mirrors the checker's progress upward; unlike the download and install
            // callbacks it adds nothing to history.
            SqlServerCheckerService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
            {
                CheckerProgress = progress;
                ProgressChangedCommand?.Execute(progress);
            });

            return SqlServerCheckerService.Check();
        }

        /// <summary>
        /// The base call sets RequirementDownloadLink and DownloadFileService before anything here
        /// uses them.
        /// </summary>
        public override async Task<bool> DownloadAsync(string downloadLink, CancellationToken token)
        {
            await base.DownloadAsync(downloadLink, token);

            // If the instance name is taken, the user is asked for another one. The overlay is
            // shown before the modal dialog and hidden after it closes.
            if (_sqlServerService.IsInstalled(_instanceName))
            {
                var inputViewModel = new InputViewModel($"Error: instance name: '{_instanceName}' is already chosen by another installation, try another one.");
                BlurVisibilityAction?.Invoke(Visibility.Visible);
                inputViewModel.ShowDialog(OwnerView);
                BlurVisibilityAction?.Invoke(Visibility.Collapsed);
                // An empty answer cancels the download with the dialog's error message and returns
                // false before anything is downloaded.
                if (string.IsNullOrEmpty(inputViewModel.InstanceName))
                {
                    CheckerProgress = ReportInternalFailureOccurred(inputViewModel.ErrorMessage);
                    return false;
                }

                _instanceName = inputViewModel.InstanceName;
            }

            var result = false;

            try
            {
                CheckerProgress = ReportStarted(2, $"Start downloading '{RequirementDownloadLink}'");
                // The local name is the last segment of the link. For example, a link ending in
                // /files/setup.zip is saved as setup.zip directly under WorkingDirectory.
                var downloadedFilePath = Path.Combine(WorkingDirectory, Path.GetFileName(RequirementDownloadLink));
                var downloadFileInput = new DownloadFileInput
                {
                    DownloadLink = RequirementDownloadLink,
                    DownloadedFilePath = downloadedFilePath
                };

                // Each progress report is added to history under the service name, becomes the
                // current CheckerProgress and is forwarded. This is why the failure branches below
                // can quote CheckerProgress.RawMessage as the service's last message.
                DownloadFileService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
                {
                    LogServiceHistory("DownloadFileService", progress);
                    CheckerProgress = progress;
                    ProgressChangedCommand?.Execute(progress);
                });

                CheckerProgress = ReportProgress($"Downloading {RequirementDownloadLink}");
                var downloadFileResult = await DownloadFileService.DownloadAsync(downloadFileInput, token);
                // Only a completed download is recorded in DownloadedFiles. Any other outcome
                // leaves result false.
                if (downloadFileResult.Progress.Completed)
                {
                    CheckerProgress = ReportCompleted("Setup File Downloaded successfully.");
                    DownloadedFiles.Add(downloadFileResult.DownloadedFilePath);
                    result = true;
                }
                else
                {
                    // A last message about a missing internet connection is replaced by a
                    // friendlier text; any other message is reported as it is.
                    var checkerProgressRawMessage = CheckerProgress.RawMessage.Contains("Internet connection is not available")
                        ? "Could not complete installation, no internet connection available."
                        : CheckerProgress.RawMessage;

                    CheckerProgress = ReportInternalFailureOccurred(checkerProgressRawMessage ?? "");
                }
            }
            catch (Exception exception)
            {
                // Exceptions from building the input or from the download are turned into a
                // reported exception that carries the last progress message, so the method returns
                // false instead of throwing.
                CheckerProgress = ReportException(exception, message: $"Sql Server Express Engine downloading failed. {CheckerProgress.RawMessage}");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns true only if unzipping succeeds and every extracted file installs. If the
        /// archive holds no files, result stays false.
        /// </summary>
        public override async Task<bool> InstallAsync(CancellationToken token)
        {
            await base.InstallAsync(token);

            var result = false;

            // Without administrator rights nothing is attempted and false is returned; the
            // privilege check has already reported why.
            if (DoesUserHaveAdministratorPrivilege())
            {
                try
                {
                    CheckerProgress = ReportStarted(3, "Start installing...");

                    // Only the first downloaded file is used. An empty list, a blank path or a
                    // file that no longer exists is reported as a missing setup file.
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
                        // The archive is extracted into WorkingDirectory, using
                        // DownloadedSetupFilePassword when it is set.
                        var unzipResult = await ZipService.UnZipAsync(unzipFileInput, token);
                        if (unzipResult.Progress.Completed)
                        {
                            // Every extracted file is run as a setup with the chosen instance
                            // name, and the progress callback is re-attached before each run.
                            foreach (var item in unzipResult.UnzippedFiles)
                            {
                                InstallerService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
                                {
                                    LogServiceHistory("InstallerService", progress);
                                    CheckerProgress = progress;
                                    ProgressChangedCommand?.Execute(progress);
                                });

                                var setupInstallerInput = new SetupInstallerInput
                                {
                                    Category = "Sql Server Installer",
                                    FilePath = item,
                                    ProcessStartInfo = SetupInstallerProcessStartInfo.GetSqlExpressInstallerProcessStartInfo(item, _instanceName)
                                };

                                var setupInstallerResult = await InstallerService.InstallAsync(setupInstallerInput, token);
                                if (setupInstallerResult.Progress.Completed)
                                {
                                    CheckerProgress = ReportCompleted("Setup File installed successfully.");
                                    result = true;
                                }
                                else
                                {
                                    // The first failing file stops the loop, so later files are
                                    // never run and result stays false even if earlier ones
                                    // succeeded.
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
                    CheckerProgress = ReportException(exception, message: $"Sql Server Express Engine installation failed. {CheckerProgress.RawMessage}");
                    result = false;
                }
            }

            return result;
        }

        public override async Task SaveInstallerLogsAsync()
        {
            await base.SaveInstallerLogsAsync();
            // History from both the checker service and this installer is appended to a log named
            // after the checker service property.
            await SaveInstallerLogsAsync(nameof(SqlServerCheckerService), SqlServerCheckerService?.History, History);
        }
    }
}
