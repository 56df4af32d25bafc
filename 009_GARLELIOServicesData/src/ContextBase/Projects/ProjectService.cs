/*
 * Keeps the project list through the project XML files (IProjectXmlManagerService) and each
 * project's database through the database services. A project's database is named after its Guid;
 * its connection string is that name on one of the engines in the settings. Every change saved here
 * is announced on AppMessager.Messenger with the ProjectChanged token, carrying the stored project.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Core.Common.Logger;
using Core.Contract;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire.ObservableObjects;
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Contract.Metadata;

namespace GARLELIO.Services.Data.ContextBase.Projects
{
    public class ProjectService : IProjectService
    {
        readonly IProjectXmlManagerService _projectXmlManagerService;
        readonly IDatabaseService _databaseService;
        readonly IDbConnectionService _dbConnectionService;
        readonly IDbEngineConnectivityService _dbEngineConnectivityService;
        readonly ITRACCDbMigratorService _dbMigratorService;
        readonly ISettingsService _settingsService;
        readonly IDatabaseSettingsService _databaseSettingsService;

        public ProjectService(IProjectXmlManagerService projectXmlManagerService,
            IDatabaseService databaseService,
            IDbConnectionService dbConnectionService,
            IDbEngineConnectivityService dbEngineConnectivityService,
            ITRACCDbMigratorService dbMigratorService,
            ISettingsService settingsService,
            IDatabaseSettingsService databaseSettingsService)
        {
            _projectXmlManagerService = projectXmlManagerService;
            _databaseService = databaseService;
            _dbConnectionService = dbConnectionService;
            _dbEngineConnectivityService = dbEngineConnectivityService;
            _dbMigratorService = dbMigratorService;
            _settingsService = settingsService;
            _databaseSettingsService = databaseSettingsService;
        }

        private DatabaseSettingsV2_1 DatabaseSettings => _settingsService.CurrentSettings.DatabaseSettingsV2_1;

        /// <summary>
        /// The project gets a Guid (when it has none), the current owner, the active default
        /// location and a connection string naming its database after the Guid on the active
        /// connection. The database is created and migrated first; the project is listed only
        /// after that succeeded.
        /// </summary>
        public Task<Guid> AddProject(Project spitfireProject)
        {
            if (spitfireProject == null) throw new ArgumentNullException(nameof(spitfireProject));

            return Task.Run(() =>
            {
                if (spitfireProject.Guid == Guid.Empty)
                    spitfireProject.Guid = Guid.NewGuid();
                spitfireProject.IsShared = false;
                spitfireProject.CreatedOn = DateTime.Now;
                spitfireProject.ProjectOwner = CurrentOwner() ?? spitfireProject.ProjectOwner;
                if (string.IsNullOrEmpty(spitfireProject.DatabaseLocation))
                    spitfireProject.DatabaseLocation = _settingsService.GetActiveDefaultDbLocation();

                var connection = _dbConnectionService.CreateConnectionStringBuilder(spitfireProject.Guid.ToString(), DatabaseSettings.DefaultConnectionString);
                spitfireProject.ConnectionString = connection.ConnectionString;

                // The database file goes to the chosen location; the stored string does not name
                // the file, the database is found by its name from then on.
                if (!string.IsNullOrEmpty(spitfireProject.DatabaseLocation))
                    connection.AttachDBFilename = Path.Combine(spitfireProject.DatabaseLocation, $"{spitfireProject.Guid}.mdf");
                _dbMigratorService.InitializeDatabase(connection.ConnectionString);
                spitfireProject.DatabaseVersion = TRACCDbMigratorService.Version;

                _projectXmlManagerService.AddOrUpdate(spitfireProject);
                OnProjectChanged(spitfireProject.Guid);
                return spitfireProject.Guid;
            });
        }

        /// <summary>
        /// Drops the project's database when it exists, then marks the project deleted in its file.
        /// </summary>
        public void DeleteProject(Project project)
        {
            if (project == null) throw new ArgumentNullException(nameof(project));

            if (!string.IsNullOrEmpty(project.ConnectionString) && _databaseService.DatabaseExists(project.ConnectionString))
                _databaseService.DeleteDatabase(project.ConnectionString);

            _projectXmlManagerService.Delete(project);
        }

        public IList<Project> GetAllProjects() => _projectXmlManagerService.GetAll();

        public IList<Project> GetUnSharedProjects() => _projectXmlManagerService.GetAll().Where(x => !x.IsShared).ToList();

        public IList<Project> GetSharedProjects() => _projectXmlManagerService.GetSharedProjects();

        /// <summary>
        /// Null when no project has this Guid.
        /// </summary>
        public Project GetProject(Guid projectId) => _projectXmlManagerService.SingleOrDefault(projectId);

        /// <summary>
        /// Null when the project is unknown or its database is on none of the engines.
        /// </summary>
        public DatabaseInfo GetProjectDatabaseInfo(Guid projectId)
        {
            var project = GetProject(projectId);
            if (project == null) return null;

            UpdateProjectConnectionString(project);
            return project.ConnectionString == null ? null : _databaseService.GetDatabaseInfo(project.ConnectionString);
        }

        public void OnProjectChanged(Guid projectId)
        {
            var project = GetProject(projectId);
            if (project != null)
                AppMessager.Messenger.Send(project, AppMessager.ProjectChanged);
        }

        public void UpdateProject(Project project)
        {
            if (project == null) throw new ArgumentNullException(nameof(project));

            _projectXmlManagerService.AddOrUpdate(project);
            OnProjectChanged(project.Guid);
        }

        public void UpdateProject(Guid projectId, SpitfirerHeaderInformation headerInformation)
        {
            if (headerInformation == null) throw new ArgumentNullException(nameof(headerInformation));

            var project = GetProject(projectId) ?? throw new InvalidOperationException($"Cannot find project with Guid = {projectId}");
            project.Name = headerInformation.Name;
            project.Description = headerInformation.Description;
            UpdateProject(project);
        }

        /// <summary>
        /// Looks for the project's database (named after its Guid) on its own engine first, then
        /// on the active engines of the settings. The first engine that has it gives the connection
        /// string, which is stored when it changed; if none has it ConnectionString becomes null.
        /// </summary>
        public void UpdateProjectConnectionString(Project project)
        {
            if (project == null) throw new ArgumentNullException(nameof(project));

            var storedConnectionString = project.ConnectionString;
            var engines = new[]
                {
                    storedConnectionString,
                    DatabaseSettings.DefaultConnectionString,
                    DatabaseSettings.ActiveSqlServerLocalDbEngineConnection,
                    DatabaseSettings.ActiveSqlServerEngineConnection,
                    DatabaseSettings.ActiveRemoteSqlServerEngineConnection
                }
                .Where(x => !string.IsNullOrEmpty(x))
                .Select(x => _dbConnectionService.CreateConnectionStringBuilder(project.Guid.ToString(), x).ConnectionString)
                .Distinct();

            project.ConnectionString = engines.FirstOrDefault(HasProjectDatabase);

            if (project.ConnectionString != null && project.ConnectionString != storedConnectionString)
                _projectXmlManagerService.AddOrUpdate(project);
        }

        /// <summary>
        /// The project takes the owner of the current settings.
        /// </summary>
        public void UpdateProjectOwner(Project project)
        {
            if (project == null) throw new ArgumentNullException(nameof(project));

            project.ProjectOwner = CurrentOwner() ?? project.ProjectOwner;
            UpdateProject(project);
        }

        /// <summary>
        /// Throws when the engine of the active connection type is missing, has no connection set
        /// or cannot be reached.
        /// </summary>
        public void EnsureProjectsConnection()
        {
            switch (DatabaseSettings.ActiveConnectionType)
            {
                case DatabaseConnectionType.LocalDb:
                    _databaseSettingsService.EnsureSqlLocalDbEngineIsAvailable();
                    break;
                case DatabaseConnectionType.NonLocalDb:
                    _databaseSettingsService.EnsureSqlServerEngineIsAvailable();
                    break;
                case DatabaseConnectionType.RemoteDb:
                    _databaseSettingsService.EnsureSqlRemoteEngineIsAvailable();
                    break;
                default:
                    throw new InvalidOperationException("Active Connection Type is not defined.");
            }
        }

        /// <summary>
        /// An engine that cannot be reached counts as not having the database.
        /// </summary>
        private bool HasProjectDatabase(string connectionString)
        {
            try
            {
                return _dbEngineConnectivityService.IsEngineInstanceAvailable(connectionString, false) &&
                       _databaseService.DatabaseExists(connectionString);
            }
            catch (Exception ex)
            {
                AppLogger.LogDbError($"Project database not reachable on '{new SqlConnectionStringBuilder(connectionString).DataSource}'", ex);
                return false;
            }
        }

        /// <summary>
        /// A copy, so the project does not share the settings' instance.
        /// </summary>
        private ProjectOwner CurrentOwner()
        {
            var owner = _settingsService.CurrentSettings.GeneralSettings.ProjectOwner;
            return owner == null ? null : new ProjectOwner { OwnerId = owner.OwnerId, OwnerName = owner.OwnerName };
        }
    }
}
