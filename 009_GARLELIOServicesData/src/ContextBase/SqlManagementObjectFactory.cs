/*
 * Creates SQL Server Management Objects for connecting to a server and for full database backup
 * and restore through a file. CreateBackup and CreateRestore return unexecuted Backup and Restore
 * objects, and the caller runs them against a Server such as one from CreateServer. Both report
 * progress at every percent.
 */
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.IO;

namespace GARLELIO.Services.Data.ContextBase
{
    public class SqlManagementObjectFactory : Core.Contract.Data.ISqlManagementObjectFactory
    {
        private readonly Core.Contract.Data.IDbConnectionService _dbConnectionService;

        public SqlManagementObjectFactory(Core.Contract.Data.IDbConnectionService dbConnectionService)
        {
            _dbConnectionService = dbConnectionService;
        }

        public Server CreateServer(string connectionString)
        {
            // The Server wraps a Microsoft.Data.SqlClient connection, unlike the
            // System.Data.SqlClient types the other services here use.
            return new Server(new ServerConnection(new Microsoft.Data.SqlClient.SqlConnection(connectionString)));
        }

        public Backup CreateBackup(string databaseName, string backupFilePath)
        {
            Backup backup = new Backup
            {
                PercentCompleteNotification = 1,
                Action = BackupActionType.Database,
                Database = databaseName
            };

            backup.Devices.Add(new BackupDeviceItem(backupFilePath, DeviceType.File));

            return backup;
        }

        public Restore CreateRestore(string newDatabaseName,
            string backupFilePath,
            string databaseFilePath,
            string databaseMdfLogicalName,
            string databaseLdfLogicalName)
        {
            string databaseFolderPath = Path.GetDirectoryName(databaseFilePath);
            // The log file goes beside the data file and is named after the new database; for
            // databaseFilePath "Data\Sales.mdf" and name "SalesCopy" it becomes
            // "Data\SalesCopy_log.ldf".
            string databaseLogFilePath = Path.Combine(databaseFolderPath, newDatabaseName + "_log.ldf");

            Restore restore = new Restore
            {
                PercentCompleteNotification = 1,
                Action = RestoreActionType.Database,
                Database = newDatabaseName,
            };

            restore.Devices.Add(new BackupDeviceItem(backupFilePath, DeviceType.File));
            // Each logical name must match a file recorded in the backup, because relocation moves
            // that logical file to the given physical path.
            restore.RelocateFiles.Add(new RelocateFile(databaseMdfLogicalName, databaseFilePath));
            restore.RelocateFiles.Add(new RelocateFile(databaseLdfLogicalName, databaseLogFilePath));

            return restore;
        }
    }
}
