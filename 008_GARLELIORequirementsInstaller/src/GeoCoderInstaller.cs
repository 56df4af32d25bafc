/*
 * Checks for, downloads and puts in place a GeoCoder SQLite database as an Installer step. Check
 * and DownloadAsync follow the same pattern as the other installers. A resolved checker service
 * decides whether work is needed, and the download service saves the file into WorkingDirectory
 * and records it in DownloadedFiles. InstallAsync neither unzips nor runs a setup. It moves the
 * first downloaded file to a fixed database path under a GeoCoder folder in the current directory
 * and writes that path to a text file under the common application data folder.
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
using static System.Environment;

namespace GARLELIO.RequirementsInstaller
{
    public class GeoCoderInstaller : Installer
    {
        public GeoCoderInstaller()
        {
            Name = "GeoCoder Engine Installer";
        }

        /// <summary>
        /// Set by Check and null until then; SaveInstallerLogsAsync reads its History through ?.
        /// </summary>
        protected IGeoCoderCheckerService GeoCoderCheckerService { get; set; }
        public override bool Check()
        {
            GeoCoderCheckerService = DependencyInjectionService.Resolve<IGeoCoderCheckerService>();
            GeoCoderCheckerService.ProgressChangedCommand = new DelegateCommand<OperationProgress>(progress =>
            {
                CheckerProgress = progress;
                ProgressChangedCommand?.Execute(progress);
            });
            return GeoCoderCheckerService.Check();
        }

        public override async Task<bool> DownloadAsync(string downloadLink, CancellationToken token)
        {
            await base.DownloadAsync(downloadLink, token);

            var result = false;
            try
            {
                CheckerProgress = ReportStarted(2, $@"Start downloading '{RequirementDownloadLink}'");

                // Saves under the link's last path segment inside WorkingDirectory, e.g. a link
                // ending in /db.sqlite becomes WorkingDirectory\db.sqlite.
                var fileName = Path.GetFileName(RequirementDownloadLink);
                var downloadedFilePath = Path.Combine(WorkingDirectory, fileName);
                var input = new DownloadFileInput { DownloadLink = RequirementDownloadLink, DownloadedFilePath = downloadedFilePath };
                // Attached before the download so CheckerProgress holds the service's last report
                // when the failure branch reads it.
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
                    // A missing-connection report is swapped for a user-facing sentence; any other
                    // raw message is kept.
                    var message = CheckerProgress.RawMessage.Contains("Internet connection is not available")
                        ? "Could not complete installation, no internet connection available."
                        : CheckerProgress.RawMessage;
                    CheckerProgress = ReportInternalFailureOccurred(message ?? "");
                }
            }
            catch (Exception ex)
            {
                CheckerProgress = ReportException(ex, message: $@"GeoCoder Engine downloading failed. {CheckerProgress.RawMessage}");
                result = false;
            }

            return result;
        }

        public override async Task<bool> InstallAsync(CancellationToken token)
        {
            await base.InstallAsync(token);
            var result = false;
            // Without administrator rights the method returns false and reports nothing.
            if (DoesUserHaveAdministratorPrivilege())
            {
                try
                {
                    CheckerProgress = ReportStarted(3, "Start installing...");

                    // Only the first download is used; a null or empty list, a blank path or a
                    // missing file gives the not-found failure.
                    var setupFilePath = DownloadedFiles?.FirstOrDefault();
                    if (!string.IsNullOrWhiteSpace(setupFilePath) && FileService.Exists(setupFilePath))
                    {
                        var generalConfigurationService = DependencyInjectionService.Resolve<IGeneralConfigurationService>();

                        var databaseFileName = Path.GetFileName(RequirementsInstallersConfiguration.GeoCoder);
                        // The database folder is GeoCoder under the current directory and is
                        // created if absent, so the move below has a target directory.
                        var databaseFilePath = Path.Combine(EnvironmentService.GetCurrentDirectory(), "GeoCoder");
                        if (!DirectoryService.Exists(databaseFilePath))
                        {
                            DirectoryService.CreateDirectory(databaseFilePath);
                        }

                        // The destination name is fixed whatever the downloaded file was called;
                        // an existing file there is deleted first so the moved download replaces
                        // it.
                        var databaseFilePathWithName = Path.Combine(databaseFilePath, "OSCodePoint.sqlite");
                        if (FileService.Exists(databaseFilePathWithName))
                        {
                            FileService.Delete(databaseFilePathWithName);
                        }

                        // Writes the final database path to a text file under the common
                        // application data folder.
                        FileService.WriteAllText(Path.Combine(EnvironmentService.GetFolderPath(SpecialFolder.CommonApplicationData), "Spitfire", "GeocoderDatabaseFilePath.txt"), databaseFilePathWithName);
                        FileService.Move(setupFilePath, databaseFilePathWithName);
                        CheckerProgress = ReportCompleted("Setup File installed successfully.");
                        result = true;
                    }
                    else
                    {
                        CheckerProgress = ReportInternalFailureOccurred($@"Installation failed due to setup file path not found. {CheckerProgress.RawMessage}");
                    }
                }
                catch (Exception ex)
                {
                    CheckerProgress = ReportException(ex, message: $@"GeoCoder Engine installation failed. {CheckerProgress.RawMessage}");
                    result = false;
                }
            }

            return result;
        }

        public override async Task SaveInstallerLogsAsync()
        {
            await base.SaveInstallerLogsAsync();
            await SaveInstallerLogsAsync(nameof(GeoCoderInstaller), GeoCoderCheckerService?.History, History);
        }
    }
}
