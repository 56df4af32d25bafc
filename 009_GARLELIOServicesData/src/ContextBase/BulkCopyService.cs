/*
 * Loads a DataTable into a SQL Server table with SqlBulkCopy and reports progress as rows arrive.
 * CreateTable supplies an empty typed table for a known "dbo." name and resets the running row
 * count, and AddRow fills it. CopyData then picks a connection string, timeout and chunk size and
 * hands off to one of two copy paths: per-batch internal transactions, or one external transaction
 * that is committed or rolled back as a whole. Both paths route SqlRowsCopied to OnRowsCopied,
 * which writes a percentage message to the busy message passed to CopyData or, without one, to
 * AppMessager under this instance's key. SQL errors become message boxes instead of exceptions.
 */
namespace GARLELIO.Services.Data.ContextBase
{
    using Core.Common;
    using Core.Contract;
    using Core.Contract.Controls.Notification;
    using Core.Contract.Data;
    using Microsoft.VisualBasic.Devices;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using GARLELIO.Services.Data.Contract;
    using GARLELIO.Services.Data.Entities.Metadata;
    using GARLELIO.Services.Data.Properties;
    using IO = System.IO;

    /// <summary>
    /// Class BulkCopyService.
    /// Implements the <see cref="IBulkCopyService" />
    /// </summary>
    /// <seealso cref="IBulkCopyService" />
    public class BulkCopyService : IBulkCopyService
    {
        /// <summary>
        /// Accumulated across CopyData calls: each SqlRowsCopied event reports the running total of
        /// its own copy, which is added to the total of the earlier calls. Only CreateTable resets
        /// it to zero, so a table sent in several chunks keeps counting from the previous total.
        /// </summary>
        private double _rowsCopied;
        /// <summary>
        /// Set by each CopyData call; when it is null, progress text goes to AppMessager instead.
        /// </summary>
        private IBusyMessage _busyMessage;
        /// <summary>
        /// Name of the DataTable most recently passed to CopyData; used only in the progress
        /// message text.
        /// </summary>
        private string tableName;
        /// <summary>
        /// Fixed per instance, so every progress message and the ClearNotifications reset from this
        /// service go to the same AppMessager key, distinct from that of any other instance.
        /// </summary>
        private readonly Guid _busyContentKeySource = Guid.NewGuid();

        /// <summary>
        /// Dependencies are resolved from the Autofac container, so the class can be created with
        /// new; progress reporting starts switched on.
        /// </summary>
        public BulkCopyService()
        {
            DatabaseService = AutofacDependencyInjector.ResolveService<IDatabaseService>();
            SettingsService = AutofacDependencyInjector.ResolveService<ISettingsService>();
            DbConnectionService = AutofacDependencyInjector.ResolveService<IDbConnectionService>();
            NotifyProcess = true;
        }

        /// <summary>
        /// Gets the database service.
        /// </summary>
        /// <value>The database service.</value>
        protected IDatabaseService DatabaseService { get; }

        /// <summary>
        /// Gets the settings service.
        /// </summary>
        /// <value>The settings service.</value>
        protected ISettingsService SettingsService { get; }

        /// <summary>
        /// Gets the database connection service.
        /// </summary>
        /// <value>The database connection service.</value>
        protected IDbConnectionService DbConnectionService { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [notify process].
        /// </summary>
        /// <value><c>true</c> if [notify process]; otherwise, <c>false</c>.</value>
        public bool NotifyProcess { get; set; }

        /// <summary>
        /// Gets or sets the number of records.
        /// </summary>
        /// <value>The number of records.</value>
        public int NumberOfRecords { get; set; }

        public string UploadMessage { get; set; }

        /// <summary>
        /// Copies the data without rollback.
        /// </summary>
        /// <param name="dataTable">The data table.</param>
        /// <param name="tableName">Name of the database table.</param>
        /// <param name="enableStreaming">if set to <c>true</c> [enable streaming].</param>
        /// <param name="bulkCopyTimeout">The bulk copy timeout.</param>
        /// <param name="chunkSize">Size of the bulk copy chunk.</param>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="cancellationToken"></param>
        private void CopyDataWithoutRollback(DataTable dataTable, string tableName, bool enableStreaming, int bulkCopyTimeout, int chunkSize, string connectionString, CancellationToken cancellationToken)
        {
            // UseInternalTransaction commits each batch of chunkSize rows in its own transaction,
            // so a failure keeps the batches already written and drops only the failing one.
            // Without KeepIdentity the server assigns identity values. Because NotifyAfter equals
            // BatchSize, one progress event is raised per batch.
            using (var sqlBulkCopyDesination = new SqlBulkCopy(connectionString, SqlBulkCopyOptions.UseInternalTransaction)
            {
                DestinationTableName = tableName,
                BatchSize = chunkSize,
                EnableStreaming = enableStreaming,
                BulkCopyTimeout = bulkCopyTimeout,
                NotifyAfter = chunkSize
            })
            {
                // Captured once per call because e.RowsCopied counts from zero for this
                // SqlBulkCopy; adding it to the captured total rather than to the live field
                // avoids double counting. Example: with 10000 earlier rows, events at 5000 and
                // 10000 give 15000 then 20000, whereas adding to the field would give 15000 then
                // 25000.
                double rowsCopiedBefore = _rowsCopied;
                sqlBulkCopyDesination.SqlRowsCopied += (sender, e) =>
                {
                    OnRowsCopied(e, rowsCopiedBefore);
                };

                // Maps every source column to the destination column of the same name, so column
                // order need not match but the names must. The token is checked only while these
                // mappings are built and is not consulted during WriteToServer.
                foreach (DataColumn column in dataTable.Columns)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    sqlBulkCopyDesination.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                }

                try
                {
                    sqlBulkCopyDesination.WriteToServer(dataTable);
                }
                catch (Exception ex)
                {
                    // Every SqlException counts as handled and ends the call after its message
                    // box; any other exception is rethrown with its original stack.
                    if (HandleBulkException(ex, false))
                    {
                        return;
                    }

                    throw;
                }
                finally
                {
                    sqlBulkCopyDesination.Close();
                }
            }
        }

        /// <summary>
        /// Copies the data with rollback.
        /// </summary>
        /// <param name="dataTable">The data table.</param>
        /// <param name="tableName">Name of the database table.</param>
        /// <param name="enableStreaming">if set to <c>true</c> [enable streaming].</param>
        /// <param name="bulkCopyTimeout">The bulk copy timeout.</param>
        /// <param name="chunkSize">Size of the bulk copy chunk.</param>
        /// <param name="connectionString">The connection string.</param>
        /// <param name="cancellationToken"></param>
        private void CopyDataWithRoolback(DataTable dataTable, string tableName, bool enableStreaming, int bulkCopyTimeout, int chunkSize, string connectionString, CancellationToken cancellationToken)
        {
            // The connection is opened here so that the transaction can be started on it and
            // handed to SqlBulkCopy; batches of chunkSize rows are sent inside that transaction,
            // and none of them becomes permanent until Commit.
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    // KeepIdentity writes the identity values held in the DataTable instead of
                    // letting the server generate them.
                    using (var sqlBulkCopyDesination =
                        new SqlBulkCopy(connection, SqlBulkCopyOptions.KeepIdentity, transaction)
                        {
                            DestinationTableName = tableName,
                            BatchSize = chunkSize,
                            EnableStreaming = enableStreaming,
                            BulkCopyTimeout = bulkCopyTimeout,
                            NotifyAfter = chunkSize
                        })
                    {
                        // Same running-total capture as in the path without rollback.
                        double rowsCopiedBefore = _rowsCopied;
                        sqlBulkCopyDesination.SqlRowsCopied += (sender, e) =>
                        {
                            OnRowsCopied(e, rowsCopiedBefore);
                        };

                        // Cancelling during the mapping throws before any row is sent, and the
                        // never-committed transaction is rolled back when it is disposed.
                        foreach (DataColumn column in dataTable.Columns)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            sqlBulkCopyDesination.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                        }

                        try
                        {
                            sqlBulkCopyDesination.WriteToServer(dataTable);
                            // Commit sits inside the try, so a SqlException thrown by Commit
                            // itself is handled like a failed write.
                            transaction.Commit();
                        }
                        catch (Exception ex)
                        {
                            if (HandleBulkException(ex, true))
                            {
                                // The transaction's Connection becomes null once the transaction
                                // can no longer be used, for example after the server has already
                                // ended it, so Rollback is attempted only on a live transaction.
                                // It must run here, before the finally block closes the
                                // connection.
                                if (transaction.Connection != null)
                                {
                                    transaction.Rollback();
                                }
                                return;
                            }

                            throw;
                        }
                        finally
                        {
                            // Runs after the catch, including after its return, so the connection
                            // is closed whether the copy committed, rolled back or threw.
                            connection.Close();
                            sqlBulkCopyDesination.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for a SqlException, after showing exactly one message box, and false for
        /// any other type, so that the caller rethrows it. The withRollback flag changes only the
        /// wording: "failed" with a rollback notice, or "canceled" without one.
        /// </summary>
        private bool HandleBulkException(Exception exception, bool withRollback)
        {
            if (exception is SqlException se)
            {
                // The server's error text is matched case-insensitively against a fixed phrase
                // about insufficient disk space.
                if (se.Message.ToLower().Contains("because of insufficient disk space".ToLower()))
                {
                    MessageBox.Show("Copy data " + (withRollback ? "failed" : "canceled") + ", There is not enough Disk space" + (withRollback ? ", will rollback all changes." : ""), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return true;
                }

                // A timeout is checked against local resources: first less than 1 GiB free on the
                // program's drive, then less than 1 GiB of free physical memory. If neither
                // applies, the generic message below is shown.
                if (se.Message.ToLower().Contains("timeout") || exception.Message.ToLower().Contains("timeout"))
                {
                    // Substring(0, 3) takes the drive root of the executable path, such as "C:\",
                    // to compare with DriveInfo.Name. Integer division truncates the byte count to
                    // whole GiB, so 900 MB free gives 0 and counts as too little. If no drive
                    // matches, the null-conditional result is null and the comparison is false, so
                    // control falls through to the memory test.
                    if (IO.DriveInfo.GetDrives().FirstOrDefault(x => x.Name.ToLower() == System.Windows.Forms.Application.ExecutablePath.Substring(0, 3).ToLower())?.AvailableFreeSpace / 1024 / 1024 / 1024 < 1)
                    {
                        MessageBox.Show("Copy data " + (withRollback ? "failed" : "canceled") + ", There is not enough Disk space" + (withRollback ? ", will rollback all changes." : ""), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return true;
                    }

                    // Truncated to whole GiB in the same way, so 0.8 GiB of free memory becomes 0
                    // and triggers the message.
                    ulong freeMemoery = new ComputerInfo().AvailablePhysicalMemory / 1024 / 1024 / 1024;
                    if (freeMemoery < 1)
                    {
                        MessageBox.Show("Copy data " + (withRollback ? "failed" : "canceled") + ", There is not enough Memory space" + (withRollback ? ", will rollback all changes." : ""), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return true;
                    }
                }

                // Any other SqlException shows the server's own message and is still reported to
                // the caller as handled.
                MessageBox.Show("Copy data " + (withRollback ? "failed" : "canceled") + ", '" + se.Message + "' " + (withRollback ? ", will rollback all changes." : ""), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called when [rows copied].
        /// </summary>
        /// <param name="e">The <see cref="SqlRowsCopiedEventArgs" /> instance containing the event data.</param>
        /// <param name="rowsCopiedBefore">The total of the earlier CopyData calls.</param>
        private void OnRowsCopied(SqlRowsCopiedEventArgs e, double rowsCopiedBefore)
        {
            // With NotifyProcess false the event is ignored entirely, so the running total is not
            // updated either, and a later CopyData call starts from the last value that was
            // recorded.
            if (NotifyProcess)
            {
                _rowsCopied = rowsCopiedBefore + e.RowsCopied;
                // Percent of NumberOfRecords, which must be set before copying: 60000 copied of
                // 200000 gives 30. The division is done in double, so a NumberOfRecords of zero
                // yields Infinity rather than an exception.
                double percent = Math.Round((_rowsCopied / NumberOfRecords) * 100, 0);
                string message = $"{percent}% {_rowsCopied} / {NumberOfRecords} of {tableName} saved.";
                // When no busy message was passed to CopyData, the text goes out through
                // AppMessager under this instance's key.
                if (_busyMessage is null)
                {
                    AppMessager.SendMessage(_busyContentKeySource, message);
                    return;
                }

                _busyMessage.ChangeNotificationMessage(message);
            }
        }

        /// <summary>
        /// Adds the row.
        /// </summary>
        /// <typeparam name="T">The type of table model of the row to be added.</typeparam>
        /// <param name="table">The database table that row must be added to.</param>
        /// <param name="instance">The instance data.</param>
        /// <param name="cancellationToken"></param>
        /// <returns>DataRow.</returns>
        public DataRow AddRow<T>(DataTable table, T instance, CancellationToken cancellationToken = default) where T : IDataTableModel, new()
        {
            // Delegates to TablesReference and passes the cancellation token through; the
            // conversion of the model instance into the row happens there.
            return TablesReference.AddRow(table, instance, cancellationToken);
        }

        /// <summary>
        /// Sends an empty string under the same key that OnRowsCopied uses, replacing the last
        /// progress text sent through AppMessager. It does not touch a busy message passed to
        /// CopyData.
        /// </summary>
        public void ClearNotifications()
        {
            AppMessager.SendMessage(_busyContentKeySource, string.Empty);
        }

        /// <summary>
        /// Copies the data stored in a data tabl to its table in connection string db.
        /// </summary>
        /// <param name="dataTable">The database tabl containing rows data.</param>
        /// <param name="withRollback">if set to <c>true</c> [with rollback].</param>
        /// <param name="bulkCopyChunkSize">Size of the record chunk; saved to storage in every chunk iteration.</param>
        /// <param name="busyMessage"></param>
        /// <param name="cancellationToken"></param>
        public void CopyData(DataTable dataTable, bool withRollback = false, int bulkCopyChunkSize = 0, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            // Stored in fields because OnRowsCopied, which runs inside the bulk copy events, reads
            // them; they keep these values until the next CopyData call.
            _busyMessage = busyMessage;
            tableName = dataTable.TableName;
            const bool enableStreaming = true;
            // Targets the active project's database; the overload below takes an explicit
            // connection string instead.
            SqlConnectionStringBuilder connectionStringBuilder = DbConnectionService.GetActiveProjectConnection();
            // The connection's ConnectTimeout, in seconds, is reused as the bulk copy timeout for
            // the whole write.
            int bulkCopyTimeout = connectionStringBuilder.ConnectTimeout;
            // A chunk size of zero or less falls back to the configured value, which then sets
            // both the batch size and the progress interval.
            if (bulkCopyChunkSize <= 0)
            {
                bulkCopyChunkSize = SettingsService.GetBulkCopyChunkSize();
            }

            if (withRollback)
            {
                CopyDataWithRoolback(dataTable, tableName, enableStreaming, bulkCopyTimeout, bulkCopyChunkSize, connectionStringBuilder.ConnectionString, cancellationToken);
            }
            else
            {
                CopyDataWithoutRollback(dataTable, tableName, enableStreaming, bulkCopyTimeout, bulkCopyChunkSize, connectionStringBuilder.ConnectionString, cancellationToken);
            }
        }

         /// <summary>
         /// Same steps as the overload above, but the target is the given connection string after
         /// it passes through CreateConnectionStringBuilderWithExcludedProperties with no extra
         /// properties named.
         /// </summary>
         public void CopyData(DataTable dataTable, string connectionString, bool withRollback = false, int bulkCopyChunkSize = 0, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            _busyMessage = busyMessage;
            tableName = dataTable.TableName;
            const bool enableStreaming = true;
             SqlConnectionStringBuilder connectionStringBuilder = DbConnectionService.CreateConnectionStringBuilderWithExcludedProperties(connectionString);
            int bulkCopyTimeout = connectionStringBuilder.ConnectTimeout;
            if (bulkCopyChunkSize <= 0)
            {
                bulkCopyChunkSize = SettingsService.GetBulkCopyChunkSize();
            }

            if (withRollback)
            {
                CopyDataWithRoolback(dataTable, tableName, enableStreaming, bulkCopyTimeout, bulkCopyChunkSize, connectionStringBuilder.ConnectionString, cancellationToken);
            }
            else
            {
                CopyDataWithoutRollback(dataTable, tableName, enableStreaming, bulkCopyTimeout, bulkCopyChunkSize, connectionStringBuilder.ConnectionString, cancellationToken);
            }
        }

        /// <summary>
        /// Creates a data table from a database table name.
        /// </summary>
        /// <param name="tableName">Name of the database table.</param>
        /// <returns>DataTable.</returns>
        public DataTable CreateTable(string tableName)
        {
            // Starting a table resets the running total, so progress for a new table counts from
            // zero. Chunks of the same table copied through repeated CopyData calls keep
            // accumulating until the next CreateTable.
            _rowsCopied = 0;
            // Matching is exact and case-sensitive on the "dbo."-qualified name; each known name
            // returns the TablesReference table carrying that table's column layout.
            switch (tableName)
            {
                case "dbo.AccessibilityBooking":
                    return TablesReference.AccessibilityBookingTable();
                case "dbo.AccessVehicleEquipment":
                    return TablesReference.AccessVehicleEquipmentTable();
                case "dbo.Census":
                    return TablesReference.CensusTable();
                case "dbo.CensusFieldNames":
                    return TablesReference.CensusFieldNamesTable();
                case "dbo.CensusHeaders":
                    return TablesReference.CensusHeadersTable(); 
                case "dbo.Destination":
                    return TablesReference.DestinationTable();
                case "dbo.DestinationHeader":
                    return TablesReference.DestinationHeaderTable();
                case "dbo.DRTRoute":
                    return TablesReference.DRTRouteTable();
                case "dbo.DRTRouteRoadSpeed":
                    return TablesReference.DRTRouteRoadSpeedTable();
                case "dbo.DRTService":
                    return TablesReference.DRTServiceTable();
                case "dbo.FareCombination":
                    return TablesReference.FareCombinationTable();
                case "dbo.FareFileSummary":
                    return TablesReference.FareFileSummaryTable();
                case "dbo.FarePass":
                    return TablesReference.FarePassTable();
                case "dbo.FareUserTicket":
                    return TablesReference.FareUserTicketTable();
                case "dbo.JourneyBreakDowns":
                    return TablesReference.JourneyBreakDownsTable();
                case "dbo.Origin":
                    return TablesReference.OriginTable();
                case "dbo.OriginHeader":
                    return TablesReference.OriginHeaderTable();
                case "dbo.PTALResultHeaders":
                    return TablesReference.PTALResultHeadersTable();
                case "dbo.PTALResults":
                    return TablesReference.PTALResultsTable();
                case "dbo.PTNetwork":
                    return TablesReference.PTNetworkTable();
                case "dbo.Result":
                    return TablesReference.ResultTable();
                case "dbo.ResultHeader":
                    return TablesReference.ResultHeaderTable();
                case "dbo.RoadNetwork":
                    return TablesReference.RoadNetworkTable();
                case "dbo.RoadNetworkFeature":
                    return TablesReference.RoadNetworkFeatureTable();
                case "dbo.RoadNetworkFeatureRestriction":
                    return TablesReference.RoadNetworkFeatureRestrictionTable();
                case "dbo.RoadNetworkGlobalAreaCaches":
                    return TablesReference.RoadNetworkGlobalAreaCachesTable();
                case "dbo.RoadType":
                    return TablesReference.RoadTypeTable();
                case "dbo.RouteDirection":
                    return TablesReference.RouteDirectionTable();
                case "dbo.RouteHeader":
                    return TablesReference.RouteHeaderTable();
                case "dbo.RouteStop":
                    return TablesReference.RouteStopTable();
                case "dbo.RouteStopDistances":
                    return TablesReference.RouteStopDistancesTable();
                case "dbo.Service":
                    return TablesReference.ServiceTable();
                case "dbo.ServiceAssistanceService":
                    return TablesReference.ServiceAssistanceServiceTable();
                case "dbo.ServiceServiceFacilitySet":
                    return TablesReference.ServiceServiceFacilitySetTable();
                case "dbo.ServiceUsages":
                    return TablesReference.ServiceUsagesTable();
                case "dbo.Stop":
                    return TablesReference.StopTable();
                case "dbo.StopAccessibility":
                    return TablesReference.StopAccessibilityTable();
                case "dbo.TripHeader":
                    return TablesReference.TripHeaderTable();
                case "dbo.TripHeaderAssistanceService":
                    return TablesReference.TripHeaderAssistanceServiceTable();
                case "dbo.TripHeaderServiceFacilitySet":
                    return TablesReference.TripHeaderServiceFacilitySetTable();
                case "dbo.TripTime":
                    return TablesReference.TripTimeTable();
                case "dbo.VehiclePassengerInfoEquipment":
                    return TablesReference.VehiclePassengerInfoEquipmentTable();
                case "dbo.VehicleType":
                    return TablesReference.VehicleTypeTable();
                case "dbo.vwResultReport":
                    return TablesReference.VwResultReportTable();
                case "dbo.WheelchairVehicleEquipment":
                    return TablesReference.WheelchairVehicleEquipmentTable();
                // An unknown name, including one without the "dbo." prefix, yields an empty table
                // with no columns rather than an error.
                default:
                    return new DataTable();
            }
        }
    }
}
