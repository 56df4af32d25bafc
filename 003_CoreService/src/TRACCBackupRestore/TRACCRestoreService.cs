/*
 * Reads and restores project backups, either a bare database .bak file or a zip archive holding a
 * .bak plus a project record and optional projection and settings files. GetProjectInformation is
 * the inspection step: it reads the archive listing and the project record without touching the
 * database. RestoreZipFile then checks the archive against the chosen options, extracts it into a
 * throwaway temp folder, restores the database through RestoreBakFile and copies the optional
 * files over the application's own. Every restored project gets a fresh Guid, connection string,
 * database location and owner from the current settings, so it is added as a new local project
 * rather than replacing the one that was backed up.
 */
using Basemap.IO.Contract.Interfaces.Zip;
using Core.Common.Enumerations;
using Core.Contract;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Data.IO;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire.DataTransferObjects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Core.Service.TRACCBackupRestore
{
    public class TRACCRestoreService : TRACCBackupRestoreBase, ITRACCRestoreService
    {
        private readonly IDbConnectionService _dbConnectionService;
        private readonly IProjectXmlManagerService _projectXmlManagerService;
        private readonly ISettingsService _settingsService;
        private readonly IDirectoryService _directoryService;
        private readonly IFileService _fileService;
        private readonly IGeneralConfigurationService _generalConfiguration;

        public TRACCRestoreService(IZipService zipService,
            IDbConnectionService dbConnectionService,
            IDbBackupRestoreService dbBackupRestoreService,
            IProjectXmlDtoService<ProjectXmlDto> projectXmlDbService,
            IProjectXmlManagerService projectXmlManagerService,
            ISettingsService settingsService,
            IDirectoryService directoryService,
            IFileService fileService,
            IGeneralConfigurationService generalConfiguration) : base(zipService, dbBackupRestoreService, generalConfiguration, projectXmlDbService)
        {
            _dbConnectionService = dbConnectionService;
            _projectXmlManagerService = projectXmlManagerService;
            _settingsService = settingsService;
            _directoryService = directoryService;
            _fileService = fileService;
            _generalConfiguration = generalConfiguration;
        }

        /// <summary>
        /// A .bak path only yields a project named after the file, with both optional-file flags
        /// false, so C:\x\Roads.bak gives a project named Roads. A .zip is accepted only if some
        /// entry ends in .bak, compared case-insensitively. Any other extension throws.
        /// </summary>
        public (Project project, bool projectionFileIsAvailable, bool settingsFileIsAvailable) GetProjectInformation(string backupZipAddress)
        {
            var extension = Path.GetExtension(backupZipAddress).ToLower();
            switch (extension)
            {
                case ".bak":
                    var projectFromBackupFile = new Project
                    {
                        Name = Path.GetFileNameWithoutExtension(backupZipAddress)
                    };
                    return (projectFromBackupFile, false, false);
                case ".zip":
                    break;
                default:
                    throw NotSupportedBackupFile();
            }

            var files = ZipService.GetZipContents(backupZipAddress);
            if (files.All(f => !f.EndsWith(".bak", StringComparison.InvariantCultureIgnoreCase)))
            {
                throw NotSupportedBackupFile();
            }
            // Projection and settings entries are matched by exact, case-sensitive equality with
            // the fixed names, unlike the suffix test used for the .bak.
            var projectionIsAvailable = files.Any(f => f == ProjectionFileName);
            var settingsIsAvailable = files.Any(f => f == SettingsFileName);

            // Only the project record entry is extracted here; RestoreProject falls back to a
            // name-only project when the archive has none.
            var project = RestoreProject(backupZipAddress);
            return (project, projectionIsAvailable, settingsIsAvailable);
        }

        public void RestoreZipFile(Project project, string backupZipAddress, bool restoreSettings, bool restoreProjections, IBusyMessage busyMessage)
        {
            string extractionFolder = null;
            try
            {
                // Validation runs before anything is extracted. A missing .bak, or a missing
                // settings or projection file that was asked for, therefore fails before the temp
                // folder is created or the database is touched.
                EnsureBackupFileIsValid(backupZipAddress, restoreSettings, restoreProjections);

                // A new Guid gives each restore its own temp folder, so files from separate
                // extractions never mix.
                extractionFolder = _generalConfiguration.GetTempFullPath(Guid.NewGuid().ToString());
                _directoryService.CreateDirectory(extractionFolder);

                // RestoreProject passes a one-name list in this position. This call passes null,
                // so the later lookups can find the .bak, projection and settings entries among
                // the returned paths.
                var files = ZipService.ExtractZipFile(backupZipAddress, extractionFolder, null, zipProgressEventArgs => busyMessage.ChangeNotificationMessage(string.Format("Extracting Backup File {0:00}%", zipProgressEventArgs.PercentComplete)));

                // Only the first entry whose file name ends in .bak is restored; any other .bak
                // entries are ignored. The database is restored before the projection and settings
                // copies, so those files change only after RestoreBakFile has returned.
                var backupFile = files.First(f => Path.GetFileName(f).EndsWith(".bak", StringComparison.InvariantCultureIgnoreCase));
                RestoreBakFile(project, backupFile, busyMessage);

                if (restoreProjections)
                {
                    RestoreProjection(files);
                }

                if (restoreSettings)
                {
                    RestoreSettings(files);
                }
            }
            finally
            {
                // extractionFolder is still null if validation threw, which is why it is checked
                // before Exists. The folder is removed recursively whether or not the restore
                // succeeded.
                if (!string.IsNullOrEmpty(extractionFolder) && _directoryService.Exists(extractionFolder))
                {
                    _directoryService.Delete(extractionFolder, true);
                }
            }
        }

        /// <summary>
        /// This is also the entry point for a bare .bak file. CreateNewProject changes the passed
        /// project in place, so the caller's instance ends up with the new Guid, connection string
        /// and location.
        /// </summary>
        public void RestoreBakFile(Project project, string backupAddress, IBusyMessage busyMessage)
        {
            if (string.IsNullOrEmpty(backupAddress))
            {
                throw new ArgumentNullException(nameof(backupAddress));
            }

            if (project == null)
            {
                throw new ArgumentNullException(nameof(project));
            }

            busyMessage.ChangeNotificationMessage("Preparing To Restore Database");
            var completeProject = CreateNewProject(project);

            var defaultConnectionString = _settingsService.CurrentSettings.DatabaseSettingsV2_1.DefaultConnectionString;
            // The database is restored under the new Guid as its name, using the default
            // connection. The project is registered with AddOrUpdate only after RestoreDatabase
            // returns, so a failed restore adds no project entry.
            DbBackupRestoreService.RestoreDatabase(backupAddress, completeProject.Guid.ToString(), defaultConnectionString, p => { busyMessage.ChangeNotificationMessage(string.Format("Restoring Database {0}%", p)); });

            _projectXmlManagerService.AddOrUpdate(completeProject);
        }

        /// <summary>
        /// If nothing is extracted for the project record name, the first path is null. The method
        /// then returns a project named after the zip file, the same result a bare .bak gets in
        /// GetProjectInformation.
        /// </summary>
        private Project RestoreProject(string backupZipAddress)
        {
            string extractionFolder = null;
            try
            {
                extractionFolder = _generalConfiguration.GetTempFullPath(Guid.NewGuid().ToString());
                _directoryService.CreateDirectory(extractionFolder);

                var files = ZipService.ExtractZipFile(backupZipAddress, extractionFolder, new[] { ProjectsFileName });
                var projectXml = files.FirstOrDefault();

                if (string.IsNullOrEmpty(projectXml))
                {
                    return new Project
                    {
                        Name = Path.GetFileNameWithoutExtension(backupZipAddress)
                    };
                }

                var projectXmlDto = DeserializeProjectXml(projectXml);
                // When the record file holds several projects, only the first is mapped.
                return AutoMapper.Mapper.Map<Project>(projectXmlDto);
            }
            finally
            {
                if (!string.IsNullOrEmpty(extractionFolder) && _directoryService.Exists(extractionFolder))
                {
                    _directoryService.Delete(extractionFolder, true);
                }
            }
        }

        private ProjectXmlDto DeserializeProjectXml(string projectPath)
        {
            return ProjectXmlDbService.GetAll(projectPath).FirstOrDefault();
        }

        /// <summary>
        /// Overwrites the identity and location fields so the restored project cannot clash with
        /// the original. It sets a fresh Guid and IsShared false. The connection string names the
        /// database after that Guid on the default connection, and the location is the active
        /// default database location.
        /// </summary>
        private Project CreateNewProject(Project project)
        {
            project.Guid = Guid.NewGuid();
            project.IsShared = false;
            project.ConnectionString = _dbConnectionService.CreateConnectionStringBuilder(project.Guid.ToString(), _settingsService.CurrentSettings.DatabaseSettingsV2_1.DefaultConnectionString).ConnectionString;
            project.DatabaseLocation = _settingsService.GetActiveDefaultDbLocation();
            var projectOwner = _settingsService.CurrentSettings.GeneralSettings.ProjectOwner;
            // The owner is copied into a new ProjectOwner instead of sharing the settings
            // instance. When settings hold no owner, the project keeps the owner it already had.
            if (projectOwner != null)
            {
                project.ProjectOwner = new ProjectOwner
                {
                    OwnerId = projectOwner.OwnerId,
                    OwnerName = projectOwner.OwnerName
                };
            }
            // CreatedOn is set to the local time of the restore, not the original creation time.
            project.CreatedOn = DateTime.Now;
            return project;
        }

        private void RestoreProjection(IEnumerable<string> files)
        {
            // EnsureBackupFileIsValid has already required this entry when projections are
            // restored. The copy overwrites the application's current projection file.
            var projectionAddress = files.First(f => Path.GetFileName(f) == ProjectionFileName);
            _fileService.Copy(projectionAddress, _generalConfiguration.ProjectionFilePath, true);
        }

        private void RestoreSettings(IEnumerable<string> files)
        {
            var settingsAddress = files.First(f => Path.GetFileName(f) == SettingsFileName);
            _fileService.Copy(settingsAddress, _generalConfiguration.SettingsFilePath, true);
        }

        /// <summary>
        /// Only the archive listing is read. The .bak test is a case-insensitive suffix match,
        /// while the settings and projection names must match exactly and are required only when
        /// their restore option is set.
        /// </summary>
        private void EnsureBackupFileIsValid(string backupZipAddress, bool restoreSettings, bool restoreProjection)
        {
            var files = ZipService.GetZipContents(backupZipAddress);
            if (files.All(x => !x.EndsWith(".bak", StringComparison.InvariantCultureIgnoreCase)))
            {
                throw new CoreGenericException("TRACC cannot find any database backup('BAK') file in the zip file.", Edition.Core, null, false);
            }
            if (restoreSettings && files.All(x => x != SettingsFileName))
            {
                throw new CoreGenericException("TRACC cannot find " + SettingsFileName + " file in the zip file.", Edition.Core, null, false);
            }
            if (restoreProjection && files.All(x => x != ProjectionFileName))
            {
                throw new CoreGenericException("TRACC cannot find " + ProjectionFileName + " file in the zip file.", Edition.Core, null, false);
            }
        }

        private Exception NotSupportedBackupFile()
        {
            return new CoreGenericException("TRACC doesn't support this type of backup file.", Edition.Core, null, true);
        }
    }
}
