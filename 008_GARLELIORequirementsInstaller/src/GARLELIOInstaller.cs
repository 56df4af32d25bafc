/*
 * Downloads a zipped setup package and installs the setup executable that matches the machine's
 * bitness. Progress goes into CheckerProgress and is passed on to ProgressChangedCommand.
 * DownloadAsync saves the file into WorkingDirectory and records it in DownloadedFiles.
 * InstallAsync depends on that record: it takes the first recorded file, unzips it with
 * DownloadedSetupFilePassword and runs the matching setup elevated. Each service's progress
 * callback replaces CheckerProgress, so later failure messages end with the last raw message that
 * service reported. Both methods catch exceptions, report them, and return false.
 */
using Core.Contract.RequirementsChecker.Operations;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GARLELIO.RequirementsInstaller
{
    public class GARLELIOInstaller : Installer
    {
        public override async Task<bool> DownloadAsync(string downloadLink, CancellationToken token)
        {
            await base.DownloadAsync(downloadLink, token);

            bool result = false;

            try
            {
                CheckerProgress = ReportStarted(2, $"Start downloading '{RequirementDownloadLink}'");

                // The local file takes the last path segment of the link as its name and is placed
                // inside WorkingDirectory.
                var workingDirectoryDownloadedFile = Path.Combine(WorkingDirectory, Path.GetFileName(RequirementDownloadLink));
                var operationInput = new DownloadFileInput
                {
                    DownloadLink = RequirementDownloadLink,
                    DownloadedFilePath = workingDirectoryDownloadedFile
                };

                // Each progress update from the download service is logged to history, stored as
                // the current progress, and passed to any listener of this installer's
                // ProgressChangedCommand.
                DownloadFileService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
                {
                    LogServiceHistory(nameof(DownloadFileService), progress);

                    CheckerProgress = progress;

                    ProgressChangedCommand?.Execute(progress);
                });
                CheckerProgress = ReportProgress($"Downloading {RequirementDownloadLink}");

                var operationResult = await DownloadFileService.DownloadAsync(operationInput, token);
                if (operationResult.Progress.Completed)
                {
                    CheckerProgress = ReportCompleted("Setup File Downloaded successfully.");

                    // Recording the path here is what lets InstallAsync find the package later.
                    DownloadedFiles.Add(operationResult.DownloadedFilePath);

                    result = true;
                }
                else
                {
                    // A raw message that mentions a missing internet connection is replaced with a
                    // user-facing text; any other failure message is reported unchanged.
                    var message = CheckerProgress.RawMessage.Contains("Internet connection is not available") ? "Could not complete installation, no internet connection available." : CheckerProgress.RawMessage;
                    CheckerProgress = ReportInternalFailureOccurred($"{message}");
                }
            }
            catch (Exception ex)
            {
                // The reported message ends with the last raw progress message, which may have
                // come from the download service's callback.
                CheckerProgress = ReportException(ex, message: $"GARLELIO installation file downloading failed. {CheckerProgress.RawMessage}");

                result = false;
            }

            return result;
        }

        public override async Task<bool> InstallAsync(CancellationToken token)
        {
            await base.InstallAsync(token);

            bool result = false;

            // Without administrator privilege nothing is attempted or reported, and the method
            // returns false.
            if (DoesUserHaveAdministratorPrivilege())
            {
                try
                {
                    CheckerProgress = ReportStarted(3, "Start installing...");

                    // Only the first downloaded file is used. A null list, an empty path or a file
                    // missing on disk all lead to the path-not-found failure below.
                    var downloadedFile = DownloadedFiles?.FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(downloadedFile) && FileService.Exists(downloadedFile))
                    {
                        //Unzip downloaded file
                        ZipService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
                        {
                            CheckerProgress = progress;

                            ProgressChangedCommand?.Execute(progress);
                        });

                        var unzipInput = new UnzipInput
                        {
                            SourceFilePath = downloadedFile,
                            DestinationDirectory = WorkingDirectory,
                            Password = DownloadedSetupFilePassword
                        };

                        var result_unzip = await ZipService.UnZipAsync(unzipInput, token);
                        if (result_unzip.Progress.Completed)
                        {
                            // Keeps only unzipped files whose name without extension is Setup_x64
                            // on a 64-bit OS or Setup_x86 otherwise, ignoring case; for example,
                            // setup_X64.exe matches on a 64-bit machine. If no file matches, the
                            // loop never runs and the method returns false without reporting a
                            // failure.
                            foreach (var unzippedFile in result_unzip.UnzippedFiles.Where(x => string.Equals(Path.GetFileNameWithoutExtension(x), $"Setup_x{(EnvironmentService.Is64BitOperatingSystem() ? "64" : "86")}", StringComparison.CurrentCultureIgnoreCase)))
                            {
                                InstallerService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
                                {
                                    LogServiceHistory(nameof(InstallerService), progress);

                                    CheckerProgress = progress;

                                    ProgressChangedCommand?.Execute(progress);
                                });

                                var installerInput = new SetupInstallerInput
                                {
                                    Category = "GARLELIO Installer",
                                    FilePath = unzippedFile,
                                    ProcessStartInfo = new ProcessStartInfo
                                    {
                                        Verb = "runas",
                                        ErrorDialog = true,
                                        FileName = unzippedFile
                                    }
                                };

                                var result_install = await InstallerService.InstallAsync(installerInput, token);
                                // A success sets the result to true, but a later matching file
                                // that fails resets it to false and stops the loop.
                                if (result_install.Progress.Completed)
                                {
                                    CheckerProgress = ReportCompleted("Setup File installed successfully.");

                                    result = true;
                                }
                                else
                                {
                                    CheckerProgress = ReportInternalFailureOccurred($"Installation failed, could not install setup file. {CheckerProgress.RawMessage}");
                                    result = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            CheckerProgress = ReportInternalFailureOccurred($"Installation failed, could not unzip the downloaded setup file. {CheckerProgress.RawMessage}");
                        }
                    }
                    else
                    {
                        CheckerProgress = ReportInternalFailureOccurred($"Installation failed due to setup file path not found. {CheckerProgress.RawMessage}");
                    }
                }
                catch (Exception ex)
                {
                    CheckerProgress = ReportException(ex, message: $"GARLELIO installation failed. {CheckerProgress.RawMessage}");

                    result = false;
                }
            }

            return result;
        }

        public override async Task SaveInstallerLogsAsync()
        {
            await base.SaveInstallerLogsAsync();

            // Saves the logs under this class's name, with an empty checker log list and the
            // accumulated History as the installer logs.
            await SaveInstallerLogsAsync(nameof(GARLELIOInstaller), checkerLogs: new List<string>(), installerLogs: History);
        }
    }
}
