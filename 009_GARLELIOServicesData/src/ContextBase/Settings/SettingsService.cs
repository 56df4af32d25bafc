/*
 * Owns the in-memory settings (CurrentSettings) and the XML file they persist to.
 * InitializeSettings loads the file, writing defaults first if it is missing. It then detects a
 * v1.x layout and migrates it into the v2.1 database section, makes the project owner match the
 * current user, and fills the default database location when it can. Finally it saves the result.
 * The getters all read CurrentSettings and assume it has been loaded, since it is null until Load
 * succeeds.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;
using Core.Common;
using Core.Common.Enumerations;
using Core.Common.Logger;
using Core.Contract;
using Core.Contract.Data;
using Core.Contract.Data.Engines;
using Core.Contract.Data.IO;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Mvvm;
using Core.Contract.Interfaces.Spitfire;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.ContextBase.Settings
{
    public class SettingsService : ISettingsService
    {
        /// <summary>
        /// Resolved under the application data directory when FilePath has not been set beforehand.
        /// </summary>
        public const string SettingsFileName = "Settings.xml";

        public SettingsService(IXMLSerializerService<DefaultSettings> serializerService,
            IDatabaseService databaseService, ISqlServerService sqlServerService, ISqlServerLocalDbService sqlServerLocalDbService,
            IDisplayMessageService displayMessageService, IDbConnectionService dbConnectionService, IDbEngineConnectivityService dbEngineConnectivityService,
            IFileService fileService, IGeneralConfigurationService generalConfigurationService, IEnvironmentService environmentService, IDirectoryService directoryService)
        {
            SerializerService = serializerService;
            DatabaseService = databaseService;
            SqlServerService = sqlServerService;
            SqlServerLocalDbService = sqlServerLocalDbService;
            DisplayMessageService = displayMessageService;
            DbConnectionService = dbConnectionService;
            DbEngineConnectivityService = dbEngineConnectivityService;
            FileService = fileService;
            GeneralConfigurationService = generalConfigurationService;
            EnvironmentService = environmentService;
            DirectoryService = directoryService;
        }

        protected IXMLSerializerService<DefaultSettings> SerializerService { get; }
        protected IDatabaseService DatabaseService { get; }
        protected ISqlServerService SqlServerService { get; }
        protected ISqlServerLocalDbService SqlServerLocalDbService { get; }
        protected IDisplayMessageService DisplayMessageService { get; }
        protected IDbConnectionService DbConnectionService { get; }
        protected IDbEngineConnectivityService DbEngineConnectivityService { get; }
        protected IFileService FileService { get; }
        protected IGeneralConfigurationService GeneralConfigurationService { get; }
        protected IEnvironmentService EnvironmentService { get; }
        protected IDirectoryService DirectoryService { get; }



        public const string SettingsVersion1_x = "v1.x";
        public const string SettingsVersion2_1 = "v2.1";

        public DefaultSettings CurrentSettings { get; private set; }

        /// <summary>
        /// If a caller sets this before Load, that path is used as given; otherwise Load fills it
        /// from the application data directory.
        /// </summary>
        public string FilePath { get; set; }

        public string LoadedVersion { get; private set; }

        public void InitializeSettings()
        {
            // The order matters. The version check fills v2.1 connection values for a v1.x file,
            // and the owner and location checks then work on that migrated data. The final Save
            // writes all these changes back to disk.
            Load();

            CheckSettingsVersion();

            CheckProjectOwner();

            CheckDatabaseDefaultDbLocation();

            Save(CurrentSettings);
        }

        public DefaultSettings Load()
        {
            try
            {
                // This default object is only the content written on first run; it is replaced by
                // what is read back from disk.
                var defaultSettings = new DefaultSettings();

                if (string.IsNullOrEmpty(FilePath))
                {
                    var settingsFilePath =
                        GeneralConfigurationService.GetFullApplicationDataFilePath(SettingsFileName);
                    // Assigned before Save because Save writes to FilePath.
                    FilePath = settingsFilePath;

                    if (!FileService.Exists(settingsFilePath))
                    {
                        Save(defaultSettings);
                    }

                    // The file is read back even right after writing the defaults, so
                    // CurrentSettings always holds the deserialized form.
                    defaultSettings = SerializerService.Load(FilePath);
                }
                else
                {
                    if (!FileService.Exists(FilePath))
                    {
                        Save(defaultSettings);
                    }

                    defaultSettings = SerializerService.Load(FilePath);
                }

                CurrentSettings = defaultSettings;
                return CurrentSettings;
            }
            catch (XmlException ex)
            {
                // Only XML parse errors are turned into this exception; other failures, such as
                // I/O errors, propagate unchanged.
                throw new CoreGenericException("Could not load settings, settings file is corrupted. it may cause of unauthorized settings editing", Edition.Info,
                    ex, false);
            }
        }

        public void Save(DefaultSettings settings)
        {
            // Relies on FilePath having been set, either by Load or by the caller.
            SerializerService.Save(settings, FilePath);
        }

        public int GetBulkCopyChunkSize()
        {
            // The chunk size follows the active engine; for example, SqlServerEngine returns
            // SqlServerEngineBulkCopyChunkSize. Undefined, or any other value, throws.
            switch (CurrentSettings.DatabaseSettingsV2_1.ActiveConnectionType)
            {
                case DatabaseConnectionType.SqlServerLocalDBEngine:
                    return CurrentSettings.DatabaseSettingsV2_1.SqlServerLocalDbEngineBulkCopyChunkSize;
                case DatabaseConnectionType.SqlServerEngine:
                    return CurrentSettings.DatabaseSettingsV2_1.SqlServerEngineBulkCopyChunkSize;
                case DatabaseConnectionType.SqlRemoteEngine:
                    return CurrentSettings.DatabaseSettingsV2_1.SqlServerRemoteEngineBulkCopyChunkSize;
                default:
                    throw new InvalidOperationException("Active Connection Type is not defined.");
            }
        }

        public SqlConnectionStringBuilder GetActiveConnection()
        {
            // A new builder is created on each call, so changing it does not touch the stored
            // settings. A malformed string makes the builder constructor throw.
            return new SqlConnectionStringBuilder(CurrentSettings.DatabaseSettingsV2_1.DefaultConnectionString);
        }

        public SqlConnectionStringBuilder GetActiveSqlServerConnection()
        {
            return new SqlConnectionStringBuilder(CurrentSettings.DatabaseSettingsV2_1.ActiveSqlServerEngineConnection);
        }

        public SqlConnectionStringBuilder GetActiveSqlServerLocalDbConnection()
        {
            return new SqlConnectionStringBuilder(CurrentSettings.DatabaseSettingsV2_1.ActiveSqlServerLocalDbEngineConnection);
        }

        public string GetActiveDefaultDbLocation()
        {
            // A remote engine has no local default location, so an empty string is returned
            // instead of throwing.
            switch (CurrentSettings.DatabaseSettingsV2_1.ActiveConnectionType)
            {
                case DatabaseConnectionType.SqlServerLocalDBEngine:
                    return GetSqlServerLocalDbDefaultDbLocation();
                case DatabaseConnectionType.SqlServerEngine:
                    return GetSqlServerDefaultDbLocation();
                case DatabaseConnectionType.SqlRemoteEngine:
                    return string.Empty;
                default:
                    throw new InvalidOperationException("Active Connection Type is not defined.");
            }
        }

        public string GetSqlServerDefaultDbLocation()
        {
            return CurrentSettings.DatabaseSettingsV2_1.SqlServerEngineDefaultDbLocation;
        }

        public string GetSqlServerLocalDbDefaultDbLocation()
        {
            return CurrentSettings.DatabaseSettingsV2_1.SqlServerLocalDbEngineDefaultDbLocation;
        }

        private void CheckProjectOwner()
        {
            // A fresh owner with a new id is created when the owner is missing or its id is the
            // empty Guid.
            if ((CurrentSettings.GeneralSettings.ProjectOwner == null) || CurrentSettings.GeneralSettings.ProjectOwner.OwnerId == Guid.Empty)
            {
                CurrentSettings.GeneralSettings.ProjectOwner = new ProjectOwner()
                {
                    OwnerId = Guid.NewGuid(),
                    OwnerName = EnvironmentService.GetUserName()
                };
            }

            // The name is refreshed to the current user on every run while the id is kept. As a
            // result the id stays stable across users but the name always follows whoever ran
            // last.
            if (CurrentSettings.GeneralSettings.ProjectOwner.OwnerName != EnvironmentService.GetUserName())
            {
                CurrentSettings.GeneralSettings.ProjectOwner.OwnerName = EnvironmentService.GetUserName();
            }
        }

        private void CheckSettingsVersion()
        {
            // The version is inferred from the data. If any of the three v2.1 connection lists has
            // an entry, the file counts as v2.1; if all are empty, it counts as v1.x. For example,
            // a file holding one LocalDB connection is treated as v2.1 and skips migration.
            LoadedVersion = (CurrentSettings.DatabaseSettingsV2_1.SqlServerEngineConnections.Any() ||
                             CurrentSettings.DatabaseSettingsV2_1.SqlServerLocalDbEngineConnections.Any() ||
                             CurrentSettings.DatabaseSettingsV2_1.SqlServerRemoteDbEngineConnections.Any()) ?
                SettingsVersion2_1 :
                SettingsVersion1_x;

            if (LoadedVersion == SettingsVersion1_x)
            {
                var databaseSettings = CurrentSettings.DataBaseSettings;
                // Default LocalDB and Server connection strings are set first. The switch below
                // then overwrites the one that matches the legacy connection type.
                CurrentSettings.DatabaseSettingsV2_1.ActiveSqlServerLocalDbEngineConnection =
                    DbConnectionService.CreateConnectionStringBuilder(DatabaseConnectionType.SqlServerLocalDBEngine).ConnectionString;
                CurrentSettings.DatabaseSettingsV2_1.ActiveSqlServerEngineConnection =
                    DbConnectionService.CreateConnectionStringBuilder(DatabaseConnectionType.SqlServerEngine).ConnectionString;

                var connectionString = databaseSettings.ConnectionString;
                var connectionType = DbConnectionService.GetConnectionType(connectionString);
                // The legacy single connection string is classified and stored in the matching
                // active slot. A remote string leaves the LocalDB and Server defaults in place. A
                // value not listed here leaves ActiveConnectionType unchanged.
                switch (connectionType)
                {
                    case DatabaseConnectionType.Undefined:
                        CurrentSettings.DatabaseSettingsV2_1.ActiveConnectionType = DatabaseConnectionType.Undefined;
                        break;
                    case DatabaseConnectionType.SqlServerLocalDBEngine:
                        CurrentSettings.DatabaseSettingsV2_1.ActiveSqlServerLocalDbEngineConnection = connectionString;
                        CurrentSettings.DatabaseSettingsV2_1.ActiveConnectionType = DatabaseConnectionType.SqlServerLocalDBEngine;
                        break;
                    case DatabaseConnectionType.SqlServerEngine:
                        CurrentSettings.DatabaseSettingsV2_1.ActiveSqlServerEngineConnection = connectionString;
                        CurrentSettings.DatabaseSettingsV2_1.ActiveConnectionType = DatabaseConnectionType.SqlServerEngine;
                        break;
                    case DatabaseConnectionType.SqlRemoteEngine:
                        CurrentSettings.DatabaseSettingsV2_1.ActiveRemoteSqlServerEngineConnection = connectionString;
                        CurrentSettings.DatabaseSettingsV2_1.ActiveConnectionType = DatabaseConnectionType.SqlRemoteEngine;
                        break;
                }

                // Both lists receive a "Built-in Connection" entry, so after the save in
                // InitializeSettings the next load classifies the file as v2.1. This means the
                // migration runs only once.
                CurrentSettings.DatabaseSettingsV2_1.SqlServerLocalDbEngineConnections.Add(new SqlConnectionInfo()
                {
                    ConnectionName = "Built-in Connection",
                    ConnectionString = CurrentSettings.DatabaseSettingsV2_1.ActiveSqlServerLocalDbEngineConnection
                });
                CurrentSettings.DatabaseSettingsV2_1.SqlServerEngineConnections.Add(new SqlConnectionInfo()
                {
                    ConnectionName = "Built-in Connection",
                    ConnectionString = CurrentSettings.DatabaseSettingsV2_1.ActiveSqlServerEngineConnection
                });
            }
        }

        /// <summary>
        /// Fills the default database location only for local engines, only when it is still empty,
        /// and only when the engine instance can be reached.
        /// </summary>
        private void CheckDatabaseDefaultDbLocation()
        {
            var activeConnectionType = CurrentSettings.DatabaseSettingsV2_1.ActiveConnectionType;

            if (activeConnectionType != DatabaseConnectionType.SqlServerEngine &&
                activeConnectionType != DatabaseConnectionType.SqlServerLocalDBEngine)
                return;

            var activeDatabaseConnection = CurrentSettings.DatabaseSettingsV2_1.DefaultConnectionString;

            // The || short-circuits, so the reachability probe is skipped whenever a location is
            // already stored.
            if (!string.IsNullOrEmpty(GetActiveDefaultDbLocation()) ||
                !DbEngineConnectivityService.IsEngineInstanceAvailable(activeDatabaseConnection))
                return;

            // The LocalDB location is queried without a connection string, while the Server
            // location is queried through the active connection.
            if (activeConnectionType == DatabaseConnectionType.SqlServerLocalDBEngine)
            {
                CurrentSettings.DatabaseSettingsV2_1.SqlServerLocalDbEngineDefaultDbLocation =
                    DatabaseService.GetDefaultSqlServerLocalDbDatabaseLocation();
            }
            else
            {
                CurrentSettings.DatabaseSettingsV2_1.SqlServerEngineDefaultDbLocation =
                    DatabaseService.GetDefaultSqlServerDatabaseLocation(activeDatabaseConnection);
            }
        }
    }
}
