/*
 * Backup and restore through SQL Server Management Objects, reporting progress through an int
 * callback.
 */
using System;

namespace Core.Contract.Data
{
    public interface ISmoBackupRestoreService
    {
        void SqlBackup(string databaseName, string backupFilePath, string connectionString, Action<int> progressHandler);

        /// <summary>
        /// A restore also needs the target file path and the logical names of the data and log
        /// files.
        /// </summary>
        void SqlRestore(string databaseName, string backupFilePath, string databaseFilePath,
            string databaseMdfLogicalName, string databaseLdfLogicalName, string connectionString, Action<int> progressHandler);
    }
}
