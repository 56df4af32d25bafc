/*
 * Copies the chosen destination layers, each a header with its destination rows, from one project
 * database into another. For each id it reads the source header and inserts a copy into the
 * target, saving at once so the new header key exists. It then streams the source rows into a
 * DataTable shaped like dbo.Destination and hands it to the base CopyData in chunks. When all rows
 * are sent, the header is marked Committed; on cancellation the header in progress is marked
 * RolledBack and the exception is rethrown. After every id is done, the header table's spatial
 * index is rebuilt and the target database is shrunk.
 */
using Basemap.IO.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using Core.Common.Enumerations;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using GARLELIO.Services.Data.Contract.Entities;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;
using Extensions = Core.Common.Extensions.Extensions;

namespace GARLELIO.Services.Data.ContextBase.Projects
{
    public class CopyDestinationService : ProjectLayerCopyServiceBase, ICopyDestinationService
    {
        public CopyDestinationService(IDatabaseService databaseService,
            ISettingsService settingsService,
            ITRACCDbContextFactory dbContextFactory,
            IBulkCopyService bulkCopyService) : base(databaseService, settingsService, dbContextFactory, bulkCopyService)
        {
        }

        public void Copy(IEnumerable<int> ids, string fromConnectionString, string toConnectionString, CancellationToken cancellationToken = default, IBusyMessage busyMessage = null)
        {
            using (var fromProjectContext = DbContextFactory.CreateContext(fromConnectionString))
            using (var toProjectContext = DbContextFactory.CreateContext(toConnectionString))
            {
                // A detached placeholder, so the catch block always has a header to set Status on.
                // If cancellation comes before the first Add, SaveChanges has nothing tracked to
                // write for it.
                var memDestinationHeader = new DestinationHeader();
                try
                {
                    foreach (var id in ids.WithCancellation(cancellationToken))
                    {
                        // The id is looked up in the source database only; the copy gets its own
                        // key in the target.
                        var fromDestinationHeader = fromProjectContext.DestinationHeaders
                            .SingleOrDefault(x => x.DestinationHeaderId == id);

                        // DbSet.Add returns the entity now tracked by the target context, so later
                        // Status changes on memDestinationHeader are saved for this row.
                        memDestinationHeader = toProjectContext.DestinationHeaders.Add(new DestinationHeader
                        {
                            Name = fromDestinationHeader.Name,
                            Description = fromDestinationHeader.Description,
                            Source = fromDestinationHeader.Source,
                            Extent = fromDestinationHeader.Extent,
                            CreatedOn = fromDestinationHeader.CreatedOn
                        });

                        // Saving here, before any rows are copied, fills
                        // memDestinationHeader.DestinationHeaderId, which every copied row below
                        // takes as its header key.
                        toProjectContext.SaveChanges();

                        var dataTable = BulkCopyService.CreateTable("dbo.Destination");
                        // AsNoTracking keeps the source context from tracking each row, which can
                        // be a large number for one layer.
                        var fromDestinations = fromProjectContext.Destinations
                            .Where(x => x.DestinationHeaderId == id)
                            .AsNoTracking();

                        // The count runs as its own query before the rows are enumerated, so the
                        // bulk copy service knows the total up front.
                        BulkCopyService.NumberOfRecords = fromDestinations.Count();
                        foreach (var fromDestination in fromDestinations.WithCancellation(cancellationToken))
                        {
                            // Only the header key is remapped to the new target header;
                            // DestinationId and every other column are carried over unchanged.
                            dataTable.Rows.Add(new Destination
                            {
                                DestinationHeaderId = memDestinationHeader.DestinationHeaderId,
                                DestinationId = fromDestination.DestinationId,
                                Name = fromDestination.Name,
                                Description = fromDestination.Description,
                                Suspend = fromDestination.Suspend,
                                Date1 = fromDestination.Date1,
                                Date2 = fromDestination.Date2,
                                Date3 = fromDestination.Date3,
                                Float1 = fromDestination.Float1,
                                Float2 = fromDestination.Float2,
                                Float3 = fromDestination.Float3,
                                Str1 = fromDestination.Str1,
                                Str2 = fromDestination.Str2,
                                Str3 = fromDestination.Str3,
                                Location = fromDestination.Location,
                                MatchId = fromDestination.MatchId,
                                HansenWeight = fromDestination.HansenWeight
                            }.AsDataRow(dataTable, cancellationToken));
                            // CopyData clears the table after sending, so the count climbs back
                            // from zero. With a chunk size of 5000 and 12000 rows, flushes happen
                            // at rows 5000 and 10000, and the last 2000 go out below.
                            if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
                            {
                                CopyData(dataTable, toProjectContext.DatabaseConnectionString, busyMessage, cancellationToken);
                            }
                        }

                        // Sends the remainder that did not fill a whole chunk. An empty layer
                        // leaves zero rows, and no bulk copy is made for it.
                        if (dataTable.Rows.Count > 0)
                        {
                            CopyData(dataTable, toProjectContext.DatabaseConnectionString, busyMessage, cancellationToken);
                        }
                        
                        BulkCopyService.ClearNotifications();

                        // The header is marked Committed only after all of its rows have been
                        // sent.
                        memDestinationHeader.Status = RowStatus.Committed;
                        toProjectContext.SaveChanges();
                        // Resetting to a detached header means a cancellation in the next
                        // iteration cannot mark this committed header as RolledBack.
                        memDestinationHeader = new DestinationHeader();
                    }
                }
                catch (OperationCanceledException)
                {
                    // Only the header's status changes here; any destination rows already
                    // bulk-copied for it stay in the target.
                    memDestinationHeader.Status = RowStatus.RolledBack;
                    toProjectContext.SaveChanges();

                    // Rethrowing skips the spatial index rebuild and shrink below, and the caller
                    // sees the cancellation.
                    throw;
                }

                DatabaseService.RebuildSpatialIndex("dbo.DestinationHeader", null);
                DatabaseService.ShrinkDb(toProjectContext.DatabaseConnectionString);
            }
        }
    }
}
