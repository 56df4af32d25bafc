/*
 * Creates SMO Server, Backup and Restore objects. The restore takes the same path and logical name
 * arguments as ISmoBackupRestoreService.SqlRestore.
 */
using Microsoft.SqlServer.Management.Smo;

namespace Core.Contract.Data
{
    public interface ISqlManagementObjectFactory
    {
        Server CreateServer(string connectionString);

        Backup CreateBackup(string databaseName, string backupFilePath);

        Restore CreateRestore(string newDatabaseName, string backupFilePath, string databaseFilePath,
            string databaseMdfLogicalName, string databaseLdfLogicalName);
    }
}
