/*
 * Runs SQL Server backups and restores through SMO objects built by a factory, forwarding each
 * PercentComplete event to an optional callback. Each operation creates its own Server from the
 * connection string, runs synchronously, and then disconnects and removes its progress handler.
 */
namespace GARLELIO.Services.Data.ContextBase
{
    using Core.Contract.Data;
    using Microsoft.SqlServer.Management.Smo;
    using System;

    public class SmoBackupRestoreService : ISmoBackupRestoreService
    {
        private readonly IDbConnectionService _dbConnectionService;
        private readonly ISettingsService _settingsService;
        private readonly ISqlManagementObjectFactory _sqlManagementObjectFactory;

        public SmoBackupRestoreService(IDbConnectionService dbConnectionService, ISettingsService settingsService, ISqlManagementObjectFactory sqlManagementObjectFactory)
        {
            _dbConnectionService = dbConnectionService;
            _settingsService = settingsService;
            _sqlManagementObjectFactory = sqlManagementObjectFactory;
        }

        public void SqlBackup(string databaseName, string backupFilePath, string connectionString, Action<int> progressHandler)
        {
            Backup b = _sqlManagementObjectFactory.CreateBackup(databaseName, backupFilePath);
            // Held in a local so that the same delegate can be removed in the finally block; a
            // null progressHandler is allowed and simply skips reporting.
            PercentCompleteEventHandler percentCompleteHandler = (sender, e) =>
            {
                progressHandler?.Invoke(e.Percent);
            };
            b.PercentComplete += percentCompleteHandler;
            // The Server is created after the handler is subscribed, so progress from the very
            // start of the backup reaches the callback.
            Server s = _sqlManagementObjectFactory.CreateServer(connectionString);
            try
            {
                b.SqlBackup(s);
            }
            finally
            {
                // If SqlBackup throws, the disconnect and unsubscribe lines still run.
                s.ConnectionContext.Disconnect();
                b.PercentComplete -= percentCompleteHandler;
            }
        }

        /// <summary>
        /// The data file path and both logical names go to the factory that builds the Restore
        /// object; RestoreDatabase in DbBackupRestoreService reads the logical names from the
        /// backup file with RESTORE FILELISTONLY.
        /// </summary>
        public void SqlRestore(string databaseName, string backupFilePath, string databaseFilePath, string databaseMdfLogicalName, string databaseLdfLogicalName, string connectionString, Action<int> progressHandler)
        {
            Restore r = _sqlManagementObjectFactory.CreateRestore(databaseName, backupFilePath, databaseFilePath, databaseMdfLogicalName, databaseLdfLogicalName);
            PercentCompleteEventHandler percentCompleteHandler = (sender, e) =>
            {
                progressHandler?.Invoke(e.Percent);
            };
            r.PercentComplete += percentCompleteHandler;
            Server s = _sqlManagementObjectFactory.CreateServer(connectionString);
            try
            {
                // Restore runs synchronously. As in backup, an exception here still reaches the
                // disconnect and the unsubscribe.
                r.SqlRestore(s);
            }
            finally
            {
                s.ConnectionContext.Disconnect();
                // Removing the handler stops this Restore object from invoking the caller's
                // progress callback once the call has returned.
                r.PercentComplete -= percentCompleteHandler;
            }
        }
    }
}
