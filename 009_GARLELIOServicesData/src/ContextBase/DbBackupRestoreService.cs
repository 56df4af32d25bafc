namespace GARLELIO.Services.Data.ContextBase
{
    using Core.Contract.Data;
    using Core.Contract.Data.Engines;
    using Core.Contract.Data.IO;
    using System;
    using System.Data.Entity.Infrastructure;
    using IO = System.IO;

    /// <summary>
    /// Checks inputs and server access, then hands the actual backup or restore to
    /// ISmoBackupRestoreService.
    /// </summary>
    public class DbBackupRestoreService: IDbBackupRestoreService
    {
        private readonly ISmoBackupRestoreService _smoBackupRestoreService;

        public DbBackupRestoreService(IDatabaseService databaseService,
            IFileService fileService,
            IDbConnectionService dbConnectionService,
            IDbConnectionFactory dbConnectionFactory,
            IDbCommandFactory dbCommandFactory,
            ISettingsService settingsService,
            ISqlServerService sqlServerService,
            ISmoBackupRestoreService smoBackupRestoreService)
        {
            _smoBackupRestoreService = smoBackupRestoreService;
            DatabaseService = databaseService;
            FileService = fileService;
            DbConnectionService = dbConnectionService;
            DbConnectionFactory = dbConnectionFactory;
            DbCommandFactory = dbCommandFactory;
            SettingsService = settingsService;
            SqlServerService = sqlServerService;
        }

        /// <summary>
        /// Gets the database service.
        /// </summary>
        /// <value>The database service.</value>
        protected IDatabaseService DatabaseService { get; }

        /// <summary>
        /// Gets the file service.
        /// </summary>
        /// <value>The file service.</value>
        protected IFileService FileService { get; }

        /// <summary>
        /// Gets the database connection service.
        /// </summary>
        /// <value>The database connection service.</value>
        protected IDbConnectionService DbConnectionService { get; }

        /// <summary>
        /// Gets the database connection factory.
        /// </summary>
        /// <value>The database connection factory.</value>
        protected IDbConnectionFactory DbConnectionFactory { get; }

        /// <summary>
        /// Gets the database command factory.
        /// </summary>
        /// <value>The database command factory.</value>
        protected IDbCommandFactory DbCommandFactory { get; }

        /// <summary>
        /// Gets the settings service.
        /// </summary>
        /// <value>The settings service.</value>
        protected ISettingsService SettingsService { get; }

        /// <summary>
        /// Gets the SQL server service.
        /// </summary>
        /// <value>The SQL server service.</value>
        protected ISqlServerService SqlServerService { get; }

        /// <summary>
        /// Gets the name of the database from backup file.
        /// </summary>
        /// <param name="backupFilePath">The backup file path.</param>
        /// <param name="connectionString">The connection string.</param>
        /// <returns>(string fileLogicalName, string logLogicalName).</returns>
        /// <exception cref="System.ArgumentNullException">backupFilePath</exception>
        /// <exception cref="System.IO.FileNotFoundException">backupFilePath does not exist.</exception>
        /// <exception cref="System.InvalidOperationException"></exception>
        public (string tempDatabaseName, string archiveFileName) GetDatabaseNameFromBackupFile(string backupFilePath, string connectionString)
        {
            if (string.IsNullOrEmpty(backupFilePath))
            {
                throw new ArgumentNullException(nameof(backupFilePath));
            }

            if (!FileService.Exists(backupFilePath))
            {
                throw new IO.FileNotFoundException($"backupFilePath does not exist.");
            }

            if (!DatabaseService.HasConnectionStringConnectivity(connectionString))
            {
                throw new InvalidOperationException($"Could not connect to database. '{connectionString}'");
            }

            // The AttachDBFilename setting is removed, so the command runs on the server without
            // attaching a database file.
            var conBuilder = DbConnectionService.CreateConnectionStringBuilderWithExcludedProperties(connectionString, "AttachDBFilename");
            using (var connection = DbConnectionFactory.CreateConnection(conBuilder.ConnectionString))
            {
                string fileLogicalName = "";
                string logLogicalName = "";
                using (var cmd = DbCommandFactory.CreateCommand(connection, "RESTORE FILELISTONLY FROM DISK = @backupFilePath"))
                {
                    var backupFilePathParameter = cmd.CreateParameter();
                    backupFilePathParameter.ParameterName = "@backupFilePath";
                    backupFilePathParameter.Value = backupFilePath;
                    cmd.Parameters.Add(backupFilePathParameter);
                    // The connection is opened only after the command and its parameter are built;
                    // the path is sent as a parameter, not pasted into the SQL.
                    connection.Open();
                    using (var dataReader = cmd.ExecuteReader())
                    {
                        // Each row carries its file type; the first data file ("D") and the first
                        // log file ("L") supply the logical names.
                        while (dataReader.Read())
                        {
                            var fileType = dataReader["Type"].ToString();
                            if (fileType == "D" && fileLogicalName.Length == 0)
                            {
                                fileLogicalName = dataReader.GetValue(0).ToString();
                            }
                            else if (fileType == "L" && logLogicalName.Length == 0)
                            {
                                logLogicalName = dataReader.GetValue(0).ToString();
                            }
                        }
                        dataReader.Close();
                    }
                }

                return (fileLogicalName, logLogicalName);
            }
        }

        /// <summary>
        /// Backups the database.
        /// </summary>
        /// <param name="backupFilePath">The backup file path.</param>
        /// <param name="databaseName">Original name of the database.</param>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="percentageHandler">The percentage handler.</param>
        /// <exception cref="System.ArgumentNullException">
        /// backupFilePath
        /// or
        /// databaseName
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// </exception>
        public void BackupDatabase(string backupFilePath, string databaseName, string connectionString, Action<int> percentageHandler)
        {
            if (string.IsNullOrEmpty(backupFilePath))
            {
                throw new ArgumentNullException(nameof(backupFilePath));
            }

            if (string.IsNullOrEmpty(databaseName))
            {
                throw new ArgumentNullException(nameof(databaseName));
            }

            // The second argument is passed as true here, unlike in the restore path, so the
            // connectivity check may be stricter for backups.
            if (!DatabaseService.HasConnectionStringConnectivity(connectionString, true))
            {
                throw new InvalidOperationException($"Could not backup database, 'Engine problem. Engine instance is not provided': '{backupFilePath}' '{databaseName}' '{connectionString}'");
            }

            if (!DatabaseService.DatabaseExists(connectionString))
            {
                throw new InvalidOperationException($"Could not backup database, 'Project database is not exists': '{backupFilePath}' '{databaseName}' '{connectionString}'");
            }

            var conBuilder = DbConnectionService.CreateConnectionStringBuilderWithExcludedProperties(connectionString, "AttachDBFilename");
            // SMO's client encrypts by default. Where the connection string asks for no encryption,
            // as for the other connections, the certificate is trusted; an encrypted connection
            // keeps its own TrustServerCertificate, so its server certificate is validated.
            if (!conBuilder.Encrypt)
                conBuilder.TrustServerCertificate = true;
            _smoBackupRestoreService.SqlBackup(databaseName, backupFilePath, conBuilder.ConnectionString, percentageHandler);
        }

        /// <summary>
        /// Restores the database.
        /// </summary>
        /// <param name="backupFilePath">The backup file path.</param>
        /// <param name="newName">The new name of the database.</param>
        /// <param name="connectionString">
        /// The connection string is the <see cref="System.Data.SqlClient.SqlConnectionStringBuilder.ConnectionString" /> to sqlserver engine only without a target database.
        /// </param>
        /// <param name="percentageHandler"></param>
        /// <exception cref="System.ArgumentNullException">backupFilePath</exception>
        /// <exception cref="System.IO.FileNotFoundException">Backup file does not exist.;backupFilePath</exception>
        /// <exception cref="System.ArgumentNullException">newName</exception>
        /// <exception cref="System.InvalidOperationException">
        /// </exception>
        public void RestoreDatabase(string backupFilePath, string newName, string connectionString, Action<int> percentageHandler)
        {
            if (string.IsNullOrEmpty(backupFilePath))
            {
                throw new ArgumentNullException(nameof(backupFilePath));
            }

            if (!FileService.Exists(backupFilePath))
            {
                throw new IO.FileNotFoundException("Backup file does not exist.", backupFilePath);
            }

            if (string.IsNullOrEmpty(newName))
            {
                throw new ArgumentNullException(nameof(newName));
            }

            if (!DatabaseService.HasConnectionStringConnectivity(connectionString))
            {
                throw new InvalidOperationException("Could not restore database, 'Engine problem, Engine instance is not provided.'");
            }

            var conBuilder = DbConnectionService.CreateConnectionStringBuilderWithExcludedProperties(connectionString, "AttachDBFilename");
            // As for the backup, only an encrypted connection validates the server certificate.
            if (!conBuilder.Encrypt)
                conBuilder.TrustServerCertificate = true;
            // RESTORE with relocated files needs sysadmin, so this is checked before any file path
            // is built.
            if (!SqlServerService.HasSysAdminRole(conBuilder.ConnectionString))
            {
                throw new InsufficientPermissionException($"Could not continue with restore operation, sysadmin role required for the connection: '{conBuilder.ConnectionString}'");
            }

            // The new data file is named after the database, for example "Project1" becomes
            // "Project1.mdf", inside the LocalDb or SQL Server default folder chosen by connection
            // type.
            var dbPath = IO.Path.Combine(DbConnectionService.GetConnectionType(conBuilder.ConnectionString) == Contract.DatabaseConnectionType.LocalDb ? SettingsService.GetSqlServerLocalDbDefaultDbLocation() : SettingsService.GetSqlServerDefaultDbLocation(), newName + ".mdf");
            // The logical names are read through the same trimmed connection, so the restore can
            // move both files by name.
            var (fileLogicalName, logLogicalName) = GetDatabaseNameFromBackupFile(backupFilePath, conBuilder.ConnectionString);
            _smoBackupRestoreService.SqlRestore(newName, backupFilePath, dbPath, fileLogicalName, logLogicalName, conBuilder.ConnectionString, percentageHandler);
        }
    }
}
