/*
 * Writes a project's database backup either as a bare .bak file or as a zip archive that also
 * holds the project record and, on request, copies of the projection and settings files. Both
 * entry points first refresh the project's connection string through the project service and stop
 * if no database engine has the project. For the zip, the .bak is staged in the archive's own
 * folder and the other files in a throwaway temp folder, then compressed into the archive, then
 * deleted.
 */
using AutoMapper;
using Basemap.IO.Contract.Interfaces.Zip;
using Core.Contract;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Data.IO;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire.DataTransferObjects;
using System.Collections.Generic;
using System.IO;

namespace Core.Service.TRACCBackupRestore
{
    public class TRACCBackupService : TRACCBackupRestoreBase, ITRACCBackupService
    {
        private readonly IProjectService _projectService;
        private readonly IGeneralConfigurationService _generalConfiguration;
        private readonly IFileService _fileService;
        private readonly IDirectoryService _directoryService;

        public TRACCBackupService(IProjectService projectService,
            IZipService zipService,
            IDbBackupRestoreService dbBackupRestoreService,
            IProjectXmlDtoService<ProjectXmlDto> projectXmlDbService,
            IGeneralConfigurationService generalConfiguration,
            IFileService fileService,
            IDirectoryService directoryService) : base(zipService, dbBackupRestoreService, generalConfiguration, projectXmlDbService)
        {
            _projectService = projectService;
            _generalConfiguration = generalConfiguration;
            _fileService = fileService;
            _directoryService = directoryService;
        }

        /// <summary>
        /// The .bak is written straight to backupAddress. The project check runs before the path
        /// check, so a null project is reported first.
        /// </summary>
        public void CreateBakBackup(Project project, string backupAddress, IBusyMessage busyMessage)
        {
            EnsureProjectHasConnectionString(project);

            if (string.IsNullOrWhiteSpace(backupAddress))
            {
                throw new System.ArgumentNullException(nameof(backupAddress));
            }

            DbBackupRestoreService.BackupDatabase(backupAddress, project.Guid.ToString(), project.ConnectionString, p => { busyMessage.Notify(string.Format("Backup Database {0}%", p)); });
        }

        public void CreateZipBackup(Project project, string backupZipAddress, bool backupSettings, bool backupProjections, IBusyMessage busyMessage)
        {
            EnsureProjectHasConnectionString(project);

            if (string.IsNullOrWhiteSpace(backupZipAddress))
            {
                throw new System.ArgumentNullException(nameof(backupZipAddress));
            }

            // The .bak is staged under the archive's base name, so C:\Backups\Plan.zip stages
            // C:\Backups\Plan.bak. The project record and the copies are staged in a temp folder
            // of their own, so they never land on the application's own files.
            var bakBackupPath = Path.ChangeExtension(backupZipAddress, ".bak");
            DbBackupRestoreService.BackupDatabase(bakBackupPath, project.Guid.ToString(), project.ConnectionString, p => busyMessage.ChangeNotificationMessage(string.Format("Backup Database {0}%", p)));

            var backupDirectory = _generalConfiguration.GetTempFullPath(System.Guid.NewGuid().ToString());
            _directoryService.CreateDirectory(backupDirectory);
            var projectPath = BackupProject(backupDirectory, project);
            // The project record and the .bak are always archived; projection and settings copies
            // are added only when requested.
            var zipFiles = new List<string> { projectPath, bakBackupPath };

            try
            {
                if (backupProjections)
                {
                    zipFiles.Add(BackupProjection(backupDirectory));
                }

                if (backupSettings)
                {
                    zipFiles.Add(BackupSettings(backupDirectory));
                }

                CreateZipFile(backupZipAddress, zipFiles, busyMessage);
            }
            catch
            {
                foreach (var zipFile in zipFiles)
                {
                    if (_fileService.Exists(zipFile))
                    {
                        _fileService.Delete(zipFile);
                    }
                }

                throw;
            }
            finally
            {
                if (_directoryService.Exists(backupDirectory))
                {
                    _directoryService.Delete(backupDirectory, true);
                }
            }
        }

        private string BackupProject(string backupDirectory, Project project)
        {
            // The record is written under the file name of the application's projects file, with
            // the project mapped to ProjectXmlDto.
            var projectBackupPath = Path.Combine(backupDirectory, Path.GetFileName(_generalConfiguration.ProjectsFilePath));
            var projectXmlDto = Mapper.Map<ProjectXmlDto>(project);
            ProjectXmlDbService.AddOrUpdate(projectBackupPath, projectXmlDto);
            return projectBackupPath;
        }

        private string BackupProjection(string backupDirectory)
        {
            return BackupTRACCItem(backupDirectory, _generalConfiguration.ProjectionFilePath);
        }

        private string BackupSettings(string backupDirectory)
        {
            return BackupTRACCItem(backupDirectory, _generalConfiguration.SettingsFilePath);
        }

        /// <summary>
        /// A missing source file throws FileNotFoundException, which stops the zip backup before
        /// anything is compressed. A staged copy with the same name already in the folder is
        /// overwritten.
        /// </summary>
        private string BackupTRACCItem(string backupDirectory, string path)
        {
            if (!_fileService.Exists(path))
            {
                throw new FileNotFoundException(path);
            }

            var backupPath = Path.Combine(backupDirectory, Path.GetFileName(path));
            _fileService.Copy(path, backupPath, true);
            return backupPath;
        }

        private void CreateZipFile(string zipFilePath, List<string> zipFiles, IBusyMessage busyMessage)
        {
            // Compression level 5 is passed to the zip service. The staged files are deleted only
            // after Compress returns, leaving the archive as the only output.
            ZipService.Compress(zipFiles, zipFilePath, 5, zipProgressEventArgs => busyMessage.ChangeNotificationMessage(string.Format("Compressing Backup File {0:00}%", zipProgressEventArgs.PercentComplete)));
            foreach (var zipFile in zipFiles)
            {
                _fileService.Delete(zipFile);
            }
        }

        private void EnsureProjectHasConnectionString(Project project)
        {
            if (project == null)
            {
                throw new System.ArgumentNullException(nameof(project));
            }

            // A ConnectionString that is still null after this refresh is treated as the project's
            // database not being found on any engine.
            _projectService.UpdateProjectConnectionString(project);
            if (project.ConnectionString == null)
            {
                throw new CoreGenericException("Cannot find project database in available db engines.", Common.Enumerations.Edition.Core, null, false);
            }
        }
    }
}
