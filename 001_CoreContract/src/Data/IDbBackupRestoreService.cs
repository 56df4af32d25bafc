/*
 * Backs up and restores databases from backup files, with optional progress callbacks.
 */
using System;

namespace Core.Contract.Data
{
    public interface IDbBackupRestoreService
    {
        (string tempDatabaseName, string archiveFileName) GetDatabaseNameFromBackupFile(string backupFilePath, string connectionString);

        /// <summary>
        /// percentageHandler is optional and defaults to null.
        /// </summary>
        void BackupDatabase(string backupFilePath, string databaseName, string connectionString, Action<int> percentageHandler = null);

        void RestoreDatabase(string backupFilePath, string newName, string connectionString, Action<int> percentageHandler = null);
    }
}
