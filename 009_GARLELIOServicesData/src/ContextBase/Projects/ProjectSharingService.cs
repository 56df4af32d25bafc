/*
 * Manages sharing of projects. A project can be shared only by its owner; XML sharing is passed to
 * the XML manager. MoveProjectToServer moves a project database from LocalDb to the active SQL
 * Server instance. It checks the requirements, backs up the LocalDb database to a shared file
 * named by the project Guid and restores it on the server under the same name. It then deletes the
 * LocalDb copy and repoints the project's stored connection string. The backup file is deleted
 * whether or not these steps succeed.
 */
using System;
using System.Data.SqlClient;
using Core.Contract;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Data.Engines;
using Core.Contract.Data.Projects;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Spitfire;
using System.IO.Abstractions;
using GARLELIO.Services.Data.Contract;
using Core.Common.Enumerations;

namespace GARLELIO.Services.Data.ContextBase.Projects
{
    public class ProjectSharingService : IProjectSharingService
    {
        readonly IDatabaseService _databaseService;
        readonly ISqlServerService _sqlServerService;
        readonly ISettingsService _settingsService;
        readonly IProjectXmlManagerService _projectXmlManagerService;
        readonly IDbEngineConnectivityService _dbEngineConnectivityService;
        readonly IFileSystem _fileSystemService;
        readonly IDbBackupRestoreService _dbBackupRestoreService;
        readonly IDbConnectionService _dbConnectionService;
        readonly IGeneralConfigurationService _configurationService;
        readonly IDatabaseSettingsService _databaseSettingsService;

        public ProjectSharingService(IDatabaseService databaseService,
            ISettingsService settingsService,
            IProjectXmlManagerService projectXmlManagerService,
            ISqlServerService sqlServerService,
            IDbEngineConnectivityService dbEngineConnectivityService,
            IFileSystem fileSystemService,
            IDbBackupRestoreService dbBackupRestoreService,
            IDbConnectionService dbConnectionService,
            IGeneralConfigurationService configurationService,
            IDatabaseSettingsService databaseSettingsService) 
        {
            _databaseService = databaseService;
            _dbEngineConnectivityService = dbEngineConnectivityService;
            _fileSystemService = fileSystemService;
            _dbBackupRestoreService = dbBackupRestoreService;
            _dbConnectionService = dbConnectionService;
            _configurationService = configurationService;
            _databaseSettingsService = databaseSettingsService;
            _sqlServerService = sqlServerService;
            _settingsService = settingsService;
            _projectXmlManagerService = projectXmlManagerService;
        }

        /// <summary>
        /// True only when the project's owner id equals the owner id in the current general
        /// settings.
        /// </summary>
        public bool CanShareProject(Project project)
        {
            return project.ProjectOwner.OwnerId == _settingsService.CurrentSettings.GeneralSettings.ProjectOwner.OwnerId;
        }

        public void MoveProjectToServer(Project project, IBusyMessage busyMessage)
        {
            // An empty string throws just as null does. The parameter name reported is
            // "ConnectionString".
            if (string.IsNullOrEmpty(project.ConnectionString)) throw new ArgumentNullException(nameof(project.ConnectionString));

            // Only LocalDb projects can be moved; any other connection type throws, naming the
            // project.
            if (_dbConnectionService.GetConnectionType(project.ConnectionString) != DatabaseConnectionType.LocalDb)
            {
                throw new InvalidOperationException($"Project {project.Name} is already on the Non-LocalDb engine.");
            }

            busyMessage.ChangeNotificationMessage("Checking requirement for sharing project.");
            // This connection is what the requirement checks validate, after the engine is
            // confirmed to be available.
            var localConnection = _settingsService.GetActiveSqlServerConnection();
            _databaseSettingsService.EnsureSqlServerEngineIsAvailable();
            CheckRequirementForMovingLocalDbProjects(project, localConnection);

            // The restore and the new connection string use the connection read at this point.
            var activeConnection = _settingsService.GetActiveSqlServerConnection();
            // The backup file sits in the shared application data location and is named by the
            // project Guid.
            var path = _configurationService.GetSharedFullApplicationDataFilePath($"{project.Guid}.bak");
            
            try
            {
                busyMessage.ChangeNotificationMessage($"Creating backup file for '{project.Name}' from LocalDb Engine.");
                // The database name passed on backup and restore is the project Guid, so the
                // restored database keeps that name on the server.
                _dbBackupRestoreService.BackupDatabase(path, project.Guid.ToString(), project.ConnectionString);

                busyMessage.ChangeNotificationMessage($"Restoring backup file for '{project.Name}' on SQL Server Engine.");
                _dbBackupRestoreService.RestoreDatabase(path, project.Guid.ToString(), activeConnection.ConnectionString);
            
                busyMessage.ChangeNotificationMessage($"Deleting '{project.Name}' from LocalDb Engine.");
                // The LocalDb database is deleted only after the restore call returns. If backup
                // or restore throws, the original stays in place.
                _databaseService.DeleteDatabase(project.ConnectionString);

                // The project is repointed only once the move has finished.
                UpdateConnectionString(project, activeConnection);
            }
            finally
            {
                // Runs on success or failure, so no backup file is left behind.
                _fileSystemService.File.Delete(path);
            }
        }

        public void ShareProjectAsXml(Project project)
        {
            _projectXmlManagerService.ShareProject(project);
        }

        public void UnshareProjectAsXml(Project project)
        {
            _projectXmlManagerService.UnShareProject(project);
        }

        /// <summary>
        /// Throws a CoreGenericException in three cases. The target is Azure SQL. The target engine
        /// version is lower than the project's LocalDb version; equal versions pass. The current
        /// user lacks the sysadmin role on the target.
        /// </summary>
        private void CheckRequirementForMovingLocalDbProjects(Project project, SqlConnectionStringBuilder activeServerConnection)
        {
            if (_dbConnectionService.GetConnectionType(activeServerConnection.ConnectionString) == DatabaseConnectionType.AzureSql)
                throw new CoreGenericException($"Moving projects from LocalDB to Remote engine is not possible.", Edition.None);

            var currentProjectVersion = _dbEngineConnectivityService.GetEngineVersion(project.Connection);
            var activeConnectionVersion = _dbEngineConnectivityService.GetEngineVersion(activeServerConnection);
            if (activeConnectionVersion < currentProjectVersion)
                throw new CoreGenericException($"Target Sql Server engine version is lower than the LocalDb engine version.", Edition.None);

            if (!_sqlServerService.HasSysAdminRole(activeServerConnection.ConnectionString))
                throw new CoreGenericException($"Cannot share this project because the current user does not have the sysadmin role in the SQLServer instance {activeServerConnection.DataSource}. Please run Requirements Checker or contact your Database Administrator.", Edition.None);
        }

        /// <summary>
        /// Builds a connection string for the database named by the project Guid on the active
        /// server, then saves the updated project through the XML manager so the new location
        /// persists.
        /// </summary>
        private void UpdateConnectionString(Project project, SqlConnectionStringBuilder activeServerConnection)
        {
            project.ConnectionString = _dbConnectionService.CreateConnectionStringBuilder(project.Guid.ToString(), activeServerConnection.ConnectionString).ConnectionString;
            _projectXmlManagerService.AddOrUpdate(project);
        }
    }
}
