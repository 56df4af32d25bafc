/*
 * Copies origin datasets, chosen by header id, between two databases. Each source header is cloned
 * into the target and saved to get its new key. Its origin rows are then streamed without
 * tracking, given that key, and sent through the inherited CopyData in chunks of the configured
 * bulk-copy size, after which the header is marked active. A cancellation marks the header in
 * progress inactive and rethrows. Once every id is done, the header table's spatial index is
 * rebuilt and the target database is shrunk.
 */
using Basemap.IO.Core.Extensions;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;

namespace GARLELIO.Services.Data.ContextBase.Projects
{
    public class CopyOriginService : ProjectLayerCopyServiceBase, ICopyOriginService
    {
        public CopyOriginService(
            IDatabaseService databaseService,
            ISettingsService settingsService,
            ITRACCDbContextFactory dbContextFactory,
            IBulkCopyService bulkCopyService)
            : base(databaseService, settingsService, dbContextFactory, bulkCopyService)
        {
        }

        public void Copy(IEnumerable<int> ids, string fromConnectionString, string toConnectionString, CancellationToken cancellationToken = default, IBusyMessage busyMessage = null)
        {
            // The header is passed by ref so the outer catch block sees the target header of the
            // id in progress as soon as it is added.
            void Copy(int id, ITRACCDbContext fromDbContext, ITRACCDbContext toOriginDbContext, ref OriginHeader originHeader)
            {
                // SingleOrDefault yields null when no header has this id and throws when more than
                // one does.
                var header = fromDbContext.OriginHeaders.SingleOrDefault(x => x.OriginHeaderId == id);

                originHeader = toOriginDbContext.OriginHeaders.Add(new OriginHeader
                {
                    Name = header.Name,
                    Description = header.Description,
                    Source = header.Source,
                    Extent = header.Extent,
                    CreatedOn = header.CreatedOn
                });

                // Saving here gives the new header its OriginHeaderId before any origin rows are
                // built.
                toOriginDbContext.SaveChanges();

                var originTable = BulkCopyService.CreateTable("dbo.Origin");

                var origins = fromDbContext.Origins
                    .Where(x => x.OriginHeaderId == id)
                    .AsNoTracking();

                BulkCopyService.NumberOfRecords = origins.Count();

                foreach (var origin in origins.WithCancellation(cancellationToken))
                {
                    // OriginId and the other values are copied as they are; only OriginHeaderId is
                    // replaced with the new header's key.
                    originTable.Rows.Add(new Origin
                    {
                        OriginHeaderId = originHeader.OriginHeaderId,
                        OriginId = origin.OriginId,
                        Name = origin.Name,
                        Suspend = origin.Suspend,
                        WeightFactor = origin.WeightFactor,
                        Location = origin.Location,
                        MatchId = origin.MatchId
                    }.AsDataRow(originTable, cancellationToken));

                    // The table goes to CopyData each time its row count equals the configured
                    // chunk size.
                    if (originTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
                    {
                        CopyData(originTable, toOriginDbContext.DatabaseConnectionString, busyMessage, cancellationToken);
                    }
                }

                // Sends the rows left after the loop; when there are none, nothing is sent.
                if (originTable.Rows.Count > 0)
                {
                    CopyData(originTable, toOriginDbContext.DatabaseConnectionString, busyMessage, cancellationToken);
                }

                BulkCopyService.ClearNotifications();

                // Active is set only after all of this header's origin rows have been sent.
                originHeader.Status = Data.Contract.Entities.RowStatus.Active;

                toOriginDbContext.SaveChanges();
            }

            using (var fromDbContext = DbContextFactory.CreateContext(fromConnectionString))
            {
                using (var toOriginDbContext = DbContextFactory.CreateContext(toConnectionString))
                {
                    // Placeholder that gives the catch block a header even before the first one is
                    // added.
                    var header = new OriginHeader();

                    try
                    {
                        foreach (var id in ids.WithCancellation(cancellationToken))
                        {
                            Copy(id, fromDbContext, toOriginDbContext, ref header);

                            // A finished header keeps its active status; the next id starts from a
                            // fresh placeholder.
                            header = new OriginHeader();
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // This marks a header already added for the current id inactive; a fresh
                        // placeholder is not in the context, so it is not written.
                        header.Status = Data.Contract.Entities.RowStatus.Inactive;

                        toOriginDbContext.SaveChanges();

                        throw;
                    }

                    // Reached only after every id has been copied without an exception.
                    DatabaseService.RebuildSpatialIndex("dbo.OriginHeader", null);
                    DatabaseService.ShrinkDb(toOriginDbContext.DatabaseConnectionString);
                }
            }
        }
    }
}
