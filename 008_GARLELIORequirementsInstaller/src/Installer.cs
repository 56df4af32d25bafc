/*
 * Drives the download-then-install lifecycle for requirement setups, with shared storage and
 * logging, as a base class for concrete installers. The constructor creates a working folder and a
 * log subfolder under the application data folder. The virtual DownloadAsync and InstallAsync only
 * record the link and resolve the download, zip and setup-installer services from the DI
 * container, so overrides call them first and then do the real work. DownloadedFiles is the
 * hand-off between the two phases. The protected log helper appends checker and installer history
 * into one log file per name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Core.Common;
using Core.Contract.Data;
using Core.Contract.RequirementsChecker.Operations;
using Core.Service.RequirementsChecker;

namespace GARLELIO.RequirementsInstaller
{
    /// <summary>
    /// Subclasses override Check, DownloadAsync, InstallAsync and SaveInstallerLogsAsync and report
    /// progress through the inherited CheckerProgress property.
    /// </summary>
    public class Installer : CheckerService
    {
        protected IGeneralConfigurationService _generalConfigurationService;

        /// <summary>
        /// The directories exist from construction on, so later path building and file writes in
        /// subclasses can assume them.
        /// </summary>
        public Installer()
        {
            _generalConfigurationService = DependencyInjectionService.Resolve<IGeneralConfigurationService>();
            EnsureWorkingDirectoriesBeExist();
            DownloadedFiles = new List<string>();
        }

        /// <summary>
        /// The log folder is a subfolder of WorkingDirectory, so both are recomputed from
        /// ApplicationDataFolder on every read.
        /// </summary>
        public static string LogsWorkingDirectory => WorkingDirectory + "\\InstallerLogs";

        public static string WorkingDirectory => GeneralConfiguration.ApplicationDataFolder + "\\RequirementsData";

        /// <summary>
        /// Download overrides add each successful file here, and install overrides read the first
        /// entry, so a download must succeed before InstallAsync can find a setup file.
        /// </summary>
        public List<string> DownloadedFiles { get; }
        public string DownloadedSetupFilePassword { get; set; }
        public IDownloadFileService DownloadFileService { get; set; }

        public ISetupInstallerService InstallerService { get; set; }

        public string SetupFilePath { get; protected set; }

        public IZipService ZipService { get; set; }

        /// <summary>
        /// The working folder is checked and created before its log subfolder.
        /// </summary>
        public void EnsureWorkingDirectoriesBeExist()
        {
            if (!DirectoryService.Exists(WorkingDirectory)) DirectoryService.CreateDirectory(WorkingDirectory);

            if (!DirectoryService.Exists(LogsWorkingDirectory)) DirectoryService.CreateDirectory(LogsWorkingDirectory);
        }

        #region Installation

        public Window OwnerView { get; set; }

        public Action<Visibility> BlurVisibilityAction { get; set; }

        public string RequirementDownloadLink { get; private set; }

        /// <summary>
        /// Overrides call this first so that RequirementDownloadLink and DownloadFileService are
        /// set before they are used.
        /// </summary>
        public virtual async Task<bool> DownloadAsync(string downloadLink, CancellationToken token)
        {
            RequirementDownloadLink = downloadLink;
            DownloadFileService = DependencyInjectionService.Resolve<IDownloadFileService>();
            await Task.CompletedTask;
            return true;
        }

        /// <summary>
        /// Overrides call this first because they use InstallerService and ZipService right after
        /// it returns.
        /// </summary>
        public virtual async Task<bool> InstallAsync(CancellationToken token)
        {
            InstallerService = DependencyInjectionService.Resolve<ISetupInstallerService>();
            ZipService = DependencyInjectionService.Resolve<IZipService>();
            await Task.CompletedTask;
            return true;
        }

        public virtual async Task SaveInstallerLogsAsync()
        {
            if (!DirectoryService.Exists(LogsWorkingDirectory)) DirectoryService.CreateDirectory(LogsWorkingDirectory);

            await Task.CompletedTask;
        }

        /// <summary>
        /// Checks the current Windows identity for the built-in Administrator role; when the check
        /// fails it records a failure in CheckerProgress and shows an error box before returning
        /// false.
        /// </summary>
        protected bool DoesUserHaveAdministratorPrivilege()
        {
            var check = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            if (check == false)
            {
                var message = "'GARLELIO Requirements Checker' needs to run as administrator, please Run GARLELIO as Administrator and try again.";
                CheckerProgress = ReportInternalFailureOccurred(message);
                DisplayMessageService.ShowMessage(message, "Administrator privileges required", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return check;
        }

        #endregion

        /// <summary>
        /// If either history is null, for example when Check never ran and the checker service is
        /// unset, it returns without writing anything.
        /// </summary>
        protected async Task SaveInstallerLogsAsync(string logName, IEnumerable<string> checkerLogs,
            IEnumerable<string> installerLogs)
        {
            if (checkerLogs == null || installerLogs == null) return;

            EnsureWorkingDirectoriesBeExist();

            // The append flag makes repeated runs with the same logName add to one file instead of
            // replacing it.
            var streamWriter = new StreamWriter($"{LogsWorkingDirectory}\\{logName}.log", true, System.Text.Encoding.UTF8, 4096);
            using (streamWriter)
            {
                // Each section is a header line, one line per history entry, then two blank lines,
                // so successive runs stay visually separated.
                await streamWriter.WriteLineAsync("Checker :---------------------------------------------------------------------------");
                checkerLogs.ToList().ForEach(x => streamWriter.WriteLine(x));
                await streamWriter.WriteLineAsync();
                await streamWriter.WriteLineAsync();

                await streamWriter.WriteLineAsync("Installer :---------------------------------------------------------------------------");
                installerLogs.ToList().ForEach(x => streamWriter.WriteLine(x));
                await streamWriter.WriteLineAsync();
                await streamWriter.WriteLineAsync();
            }
        }
    }
}
