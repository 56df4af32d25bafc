/*
 * Base class for the layer copy services: it holds their shared services and provides the chunk
 * flush that sends a DataTable to the target database.
 */
using System.Data;
using System.Threading;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;

namespace GARLELIO.Services.Data.ContextBase.Projects
{
    public class ProjectLayerCopyServiceBase
    {

        public ProjectLayerCopyServiceBase(IDatabaseService databaseService,
            ISettingsService settingsService,
            ITRACCDbContextFactory dbContextFactory,
            IBulkCopyService bulkCopyService)
        {
            DatabaseService = databaseService;
            SettingsService = settingsService;
            DbContextFactory = dbContextFactory;
            BulkCopyService = bulkCopyService;
        }

        protected IDatabaseService DatabaseService { get; }

        protected ISettingsService SettingsService { get; }

        protected ITRACCDbContextFactory DbContextFactory { get; }

        protected IBulkCopyService BulkCopyService { get; }

        /// <summary>
        /// Sends the rows gathered so far and then empties the table. The derived loops rely on
        /// that emptying: their test for a full chunk and their check for a remainder both depend
        /// on the row count restarting at zero.
        /// </summary>
        protected void CopyData(DataTable dataTable, string connectionString, IBusyMessage busyMessage, CancellationToken cancellationToken)
        {
            BulkCopyService.CopyData(dataTable, connectionString, false, 0, busyMessage, cancellationToken);
            dataTable.Rows.Clear();
        }
    }
}
