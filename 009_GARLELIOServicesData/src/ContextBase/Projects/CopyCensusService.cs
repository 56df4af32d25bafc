/*
 * Copies census datasets, chosen by header id, from one database to another. For each id the
 * source header is cloned into the target and saved to get its new key. Its census rows and then
 * its field-name rows are streamed from the source without tracking, given that key, and sent
 * through the inherited CopyData in chunks of the configured bulk-copy size. The header is marked
 * active only after both tables are copied, and a cancellation marks the header in progress
 * inactive before rethrowing. Once every id is done, the spatial index on the header table is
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
    public class CopyCensusService : ProjectLayerCopyServiceBase, ICopyCensusService
    {
        public CopyCensusService(
            IDatabaseService databaseService,
            ISettingsService settingsService,
            ITRACCDbContextFactory dbContextFactory,
            IBulkCopyService bulkCopyService)
            : base(databaseService, settingsService, dbContextFactory, bulkCopyService)
        {
        }

        /// <summary>
        /// Both contexts live for the whole run, so every id is copied through the same pair. Ids
        /// are handled in the order given, and an exception stops the ones that remain.
        /// </summary>
        public void Copy(IEnumerable<int> ids, string fromConnectionString, string toConnectionString, CancellationToken cancellationToken = default, IBusyMessage busyMessage = null)
        {
            // Copies one id from start to finish. The header is passed by ref so the caller holds
            // the new target header as soon as it is added, which lets the cancellation handler
            // mark a partly copied header inactive.
            void Copy(int id, ITRACCDbContext fromDbContext, ITRACCDbContext toCensusDbContext, ref CensusHeaders censusHeader)
            {
                // SingleOrDefault yields null when no header has this id and throws when more than
                // one does.
                var header = fromDbContext.CensusHeaders.SingleOrDefault(x => x.CensusHeaderId == id);

                // Only these four properties are carried over; the key is left for the target
                // database to assign, and Status is set at the end.
                censusHeader = toCensusDbContext.CensusHeaders.Add(new CensusHeaders
                {
                    Name = header.Name,
                    Description = header.Description,
                    Extent = header.Extent,
                    CreatedOn = header.CreatedOn
                });

                // Saving here gives the new header its CensusHeaderId, which every child row below
                // is stamped with in place of the source id.
                toCensusDbContext.SaveChanges();

                var censusTable = BulkCopyService.CreateTable("dbo.Census");

                // AsNoTracking keeps the source context from holding every row it streams.
                var censuses = fromDbContext.Censuses
                    .Where(x => x.CensusHeaderId == id)
                    .AsNoTracking();

                // Count runs as its own query before any rows are read, which gives the bulk-copy
                // service the total for this table.
                BulkCopyService.NumberOfRecords = censuses.Count();

                foreach (var census in censuses.WithCancellation(cancellationToken))
                {
                    // Checked on each row, so a cancellation stops the copy before the next row is
                    // converted.
                    cancellationToken.ThrowIfCancellationRequested();

                    // Each value is copied across as it is, except the header key, which is
                    // replaced by the new header's id before the entity is turned into a row of
                    // the bulk table.
                    censusTable.Rows.Add(new Census
                    {
                        CensusHeaderId = censusHeader.CensusHeaderId,
                        Field1 = census.Field1, Field2 = census.Field2, Field3 = census.Field3, Field4 = census.Field4, Field5 = census.Field5,
                        Field6 = census.Field6, Field7 = census.Field7, Field8 = census.Field8, Field9 = census.Field9, Field10 = census.Field10,
                        Field11 = census.Field11, Field12 = census.Field12, Field13 = census.Field13, Field14 = census.Field14, Field15 = census.Field15,
                        Field16 = census.Field16, Field17 = census.Field17, Field18 = census.Field18, Field19 = census.Field19, Field20 = census.Field20,
                        Field21 = census.Field21, Field22 = census.Field22, Field23 = census.Field23, Field24 = census.Field24, Field25 = census.Field25,
                        Field26 = census.Field26, Field27 = census.Field27, Field28 = census.Field28, Field29 = census.Field29, Field30 = census.Field30,
                        Field31 = census.Field31, Field32 = census.Field32, Field33 = census.Field33, Field34 = census.Field34, Field35 = census.Field35,
                        Field36 = census.Field36, Field37 = census.Field37, Field38 = census.Field38, Field39 = census.Field39, Field40 = census.Field40,
                        Field41 = census.Field41, Field42 = census.Field42, Field43 = census.Field43, Field44 = census.Field44, Field45 = census.Field45,
                        Field46 = census.Field46, Field47 = census.Field47, Field48 = census.Field48, Field49 = census.Field49, Field50 = census.Field50,
                        Location = census.Location,
                        Code = census.Code
                    }.AsDataRow(censusTable, cancellationToken));

                    // The table is handed to CopyData each time its row count equals the
                    // configured chunk size, so large datasets go over in batches.
                    if (censusTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
                    {
                        CopyData(censusTable, toCensusDbContext.DatabaseConnectionString, busyMessage, cancellationToken);
                    }
                }

                // Sends the rows still in the table after the loop, which covers a dataset smaller
                // than one chunk; when there are no rows, nothing is sent.
                if (censusTable.Rows.Count > 0)
                {
                    CopyData(censusTable, toCensusDbContext.DatabaseConnectionString, busyMessage, cancellationToken);
                }

                // Clears the bulk-copy notifications between tables, before the field-name pass
                // sets its own record count.
                BulkCopyService.ClearNotifications();

                // The field names for the same source id go through the same chunked path into
                // their own table.
                var censusFieldNamesTable = BulkCopyService.CreateTable("dbo.CensusFieldNames");

                var censusFieldNames = fromDbContext.CensusFieldNames
                    .Where(x => x.CensusHeaderId == id)
                    .AsNoTracking();

                BulkCopyService.NumberOfRecords = censusFieldNames.Count();

                foreach (var censusFieldName in censusFieldNames.WithCancellation(cancellationToken))
                {
                    // As with the census rows, only CensusHeaderId changes, so the field names
                    // attach to the new header.
                    censusFieldNamesTable.Rows.Add(new CensusFieldNames
                    {
                        CensusHeaderId = censusHeader.CensusHeaderId,
                        FieldName1 = censusFieldName.FieldName1, FieldName2 = censusFieldName.FieldName2, FieldName3 = censusFieldName.FieldName3, FieldName4 = censusFieldName.FieldName4, FieldName5 = censusFieldName.FieldName5,
                        FieldName6 = censusFieldName.FieldName6, FieldName7 = censusFieldName.FieldName7, FieldName8 = censusFieldName.FieldName8, FieldName9 = censusFieldName.FieldName9, FieldName10 = censusFieldName.FieldName10,
                        FieldName11 = censusFieldName.FieldName11, FieldName12 = censusFieldName.FieldName12, FieldName13 = censusFieldName.FieldName13, FieldName14 = censusFieldName.FieldName14, FieldName15 = censusFieldName.FieldName15,
                        FieldName16 = censusFieldName.FieldName16, FieldName17 = censusFieldName.FieldName17, FieldName18 = censusFieldName.FieldName18, FieldName19 = censusFieldName.FieldName19, FieldName20 = censusFieldName.FieldName20,
                        FieldName21 = censusFieldName.FieldName21, FieldName22 = censusFieldName.FieldName22, FieldName23 = censusFieldName.FieldName23, FieldName24 = censusFieldName.FieldName24, FieldName25 = censusFieldName.FieldName25,
                        FieldName26 = censusFieldName.FieldName26, FieldName27 = censusFieldName.FieldName27, FieldName28 = censusFieldName.FieldName28, FieldName29 = censusFieldName.FieldName29, FieldName30 = censusFieldName.FieldName30,
                        FieldName31 = censusFieldName.FieldName31, FieldName32 = censusFieldName.FieldName32, FieldName33 = censusFieldName.FieldName33, FieldName34 = censusFieldName.FieldName34, FieldName35 = censusFieldName.FieldName35,
                        FieldName36 = censusFieldName.FieldName36, FieldName37 = censusFieldName.FieldName37, FieldName38 = censusFieldName.FieldName38, FieldName39 = censusFieldName.FieldName39, FieldName40 = censusFieldName.FieldName40,
                        FieldName41 = censusFieldName.FieldName41, FieldName42 = censusFieldName.FieldName42, FieldName43 = censusFieldName.FieldName43, FieldName44 = censusFieldName.FieldName44, FieldName45 = censusFieldName.FieldName45,
                        FieldName46 = censusFieldName.FieldName46, FieldName47 = censusFieldName.FieldName47, FieldName48 = censusFieldName.FieldName48, FieldName49 = censusFieldName.FieldName49, FieldName50 = censusFieldName.FieldName50,
                    }.AsDataRow(censusFieldNamesTable, cancellationToken));

                    if (censusFieldNamesTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
                    {
                        CopyData(censusFieldNamesTable, toCensusDbContext.DatabaseConnectionString, busyMessage, cancellationToken);
                    }
                }

                if (censusFieldNamesTable.Rows.Count > 0)
                {
                    CopyData(censusFieldNamesTable, toCensusDbContext.DatabaseConnectionString, busyMessage, cancellationToken);
                }

                BulkCopyService.ClearNotifications();

                // Active is set only after the header's census rows and field names are both in
                // the target.
                censusHeader.Status = Data.Contract.Entities.RowStatus.Active;

                // The header is still tracked by the target context, so this save writes the
                // status change.
                toCensusDbContext.SaveChanges();
            }

            using (var fromDbContext = DbContextFactory.CreateContext(fromConnectionString))
            {
                using (var toCensusDbContext = DbContextFactory.CreateContext(toConnectionString))
                {
                    // Placeholder that gives the catch block a header to update, even when
                    // cancellation comes before the first header is added.
                    var header = new CensusHeaders();

                    try
                    {
                        // WithCancellation passes the token through the loop over ids.
                        foreach (var id in ids.WithCancellation(cancellationToken))
                        {
                            Copy(id, fromDbContext, toCensusDbContext, ref header);

                            // A finished header keeps its active status; the next id starts from a
                            // fresh placeholder.
                            header = new CensusHeaders();
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Here header is either the target header of the id being copied, which
                        // this marks inactive in the database, or a placeholder that was never
                        // added to the context, which SaveChanges does not write.
                        header.Status = Data.Contract.Entities.RowStatus.Inactive;

                        toCensusDbContext.SaveChanges();

                        // Rethrowing lets the caller see the cancellation, and it skips the index
                        // rebuild and the shrink.
                        throw;
                    }

                    // Reached only after every id has been copied without an exception.
                    DatabaseService.RebuildSpatialIndex("dbo.CensusHeaders", null);
                    DatabaseService.ShrinkDb(toCensusDbContext.DatabaseConnectionString);
                }
            }
        }
    }
}
