/*
 * Builds DataTables from IDataTableModel instances and bulk-copies them to a database, optionally
 * reporting through an IBusyMessage and stopping on a CancellationToken.
 */
using Core.Contract.Controls.Notification;
using System.Data;
using System.Threading;
using GARLELIO.Services.Data.Contract;

namespace Core.Contract.Data
{
    /// <summary>
    /// Bulk Copy Service interface
    /// </summary>
    public interface IBulkCopyService
    {
        bool NotifyProcess { get; set; }

        int NumberOfRecords { get; set; }

        /// <summary>
        /// The message of the last failed upload, as the caller set it.
        /// </summary>
        string UploadMessage { get; set; }

        /// <summary>
        /// T must implement IDataTableModel and have a parameterless constructor.
        /// </summary>
        DataRow AddRow<T>(DataTable table, T instance, CancellationToken cancellationToken = default) where T : IDataTableModel, new();

        void ClearNotifications();

        /// <summary>
        /// This overload takes no connection string, while the next one names the target
        /// explicitly. Both end with the same optional parameters: withRollback defaults to false
        /// and bulkCopyChunkSize to 0.
        /// </summary>
        void CopyData(DataTable dataTable, bool withRollback = false, int bulkCopyChunkSize = 0, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default);

        void CopyData(DataTable dataTable, string connectionString, bool withRollback = false, int bulkCopyChunkSize = 0,
            IBusyMessage busyMessage = null, CancellationToken cancellationToken = default);

        DataTable CreateTable(string tableName);
    }
}
