/*
 * Turns imported rows or map points into origin contracts and keeps a header's origins in the
 * active project's database. Both builders number origins from a caller-held counter. New or
 * changed origins go through InsertRange, which projects them, writes the projected coordinates
 * back into the same contract objects, rounds them, and bulk-copies them in chunks. AddOrUpdate
 * then widens the header's stored extent with those written-back coordinates. Each read or write
 * opens its own context for the active project and disposes it before returning, so the only state
 * shared across calls is held by BulkCopyService.
 */
using AutoMapper;
using Basemap.IO.Core.Extensions;
using Core.Common.Enumerations;
using Core.Common.Extensions;
using Core.Common.Utilities.Logging;
using Core.Contract.Controls.Notification;
using Core.Contract.Exceptions;
using Core.Contract.Extensions;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Params;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using PointMap.Geometry;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;
using ts = GARLELIO.Services.Data.Entities;
using ThinkGeo.Core;
using PointShape = ThinkGeo.Core.PointShape;
using Core.Contract.ImportingSources;

namespace Core.Service.Spitfire
{
    public class OriginService : ODSharedService, IOriginService
    {
        /// <summary>
        /// Builds a contract from one row, with the coordinates read from the configured X and Y
        /// columns. Optional columns fall back to an empty name, a weight of 1 and an empty match
        /// id. OriginId takes the current counter and then increments it, so three rows with index
        /// 5 get ids 5, 6 and 7, and the caller's index ends at 8.
        /// </summary>
        public static OriginContract GetOriginContract(DataRow row, OriginImportingSource inputHeader, ref int index)
        {
            // The cell is converted from its string form in the current culture. An empty or
            // non-numeric cell, including DBNull, throws FormatException.
            var x = Convert.ToDouble(row[inputHeader.XColumn].ToString());
            var y = Convert.ToDouble(row[inputHeader.YColumn].ToString());

            return new OriginContract()
            {
                XCoord = x,
                YCoord = y,
                Name = string.IsNullOrEmpty(inputHeader.NameColumn) ? string.Empty : row[inputHeader.NameColumn].ToString(),
                WeightFactor = string.IsNullOrEmpty(inputHeader.WeightFactorColumn) ? 1 : Convert.ToDouble(row[inputHeader.WeightFactorColumn]),
                MatchId = string.IsNullOrEmpty(inputHeader.MatchIdColumn) ? string.Empty : row[inputHeader.MatchIdColumn].ToString(),
                OriginId = index++,
            };
        }

        /// <summary>
        /// Gets the origin contract.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="inputHeader">The input header.</param>
        /// <param name="row">The row.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public static OriginContract GetOriginContract(PointShape point, OriginImportingSource inputHeader, DataRow row, ref int index)
        {
            // Takes the coordinates from the geometry and uses the row only for attributes. It
            // shares the same counter rule as the row-based overload.
            return new OriginContract()
            {
                XCoord = point.X,
                YCoord = point.Y,
                Name = string.IsNullOrEmpty(inputHeader.NameColumn) ? string.Empty : row[inputHeader.NameColumn].ToString(),
                WeightFactor = string.IsNullOrEmpty(inputHeader.WeightFactorColumn) ? 1 : Convert.ToDouble(row[inputHeader.WeightFactorColumn]),
                MatchId = string.IsNullOrEmpty(inputHeader.MatchIdColumn) ? string.Empty : row[inputHeader.MatchIdColumn].ToString(),
                OriginId = index++,
            };
        }

        /// <summary>
        /// Copies only the Suspend flag onto the stored origin and throws CoreGenericException when
        /// no origin matches the header and id pair.
        /// </summary>
        public void UpdateSuspend(OriginContract originContract)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Origin ids repeat across headers, so the header id must be matched as well as
                // the origin id.
                var origin = context.Origins.Where(x => x.OriginHeaderId == originContract.OriginHeaderId).FirstOrDefault(x => x.OriginId == originContract.OriginId);
                if (origin == null)
                {
                    throw new CoreGenericException("Couldn't find any origin", Edition.Core, null);
                }

                origin.Suspend = originContract.Suspend;
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the highest id under the header plus one, so ids 1, 2 and 7 give 8. With no
        /// origins it returns 1.
        /// </summary>
        private int GetValidOriginId(int headerId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return (context.Origins.Where(x => x.OriginHeaderId == headerId).Max(x => (int?)x.OriginId) ?? 0) + 1;
            }
        }

        /// <summary>
        /// Combines the header's stored extent with the origin's point and saves the resulting
        /// rectangle back as well-known text.
        /// </summary>
        private void UpdateCurrentExtent(int headerId, OriginContract originContract)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var header = context.OriginHeaders.Find(headerId);
                RectangleShape rectangle = MapUtilities.GetBoundingBoxOfItems(header.Extent, new PointShape(originContract.XCoord, originContract.YCoord));
                header.Extent = rectangle.GetWellKnownText();
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Gets the origin contracts.
        /// </summary>
        /// <param name="origins">The origins.</param>
        /// <returns></returns>
        public static IEnumerable<OriginContract> GetOriginContracts(List<Origin> origins)
        {
            // Maps the entity list into a new list of contracts.
            var contracts = new List<OriginContract>();
            Mapper.Map(origins, contracts);
            return contracts;
        }

        /// <summary>
        /// Adds or updates the specified origin contract
        /// </summary>
        /// <param name="headerId">The header identifier</param>
        /// <param name="originContract">The origin contract</param>
        public void AddOrUpdate(int headerId, OriginContract originContract)
        {
            // delete row with specific key
            Origin storedOrigin = null;
            if (originContract.OriginId > 0)
            {
                // The stored row is kept so it can be restored if the reinsert below fails.
                using (var context = DbContextFactory.CreateContextBasedonActiveProject())
                {
                    storedOrigin = context.Origins.AsNoTracking().Where(x => x.OriginHeaderId == headerId).FirstOrDefault(x => x.OriginId == originContract.OriginId);
                }
                // A positive id marks an existing origin, which is removed and then reinserted
                // under the same id. Delete uses First, so a positive id that is not stored throws
                // before anything is inserted.
                Delete(headerId, originContract);
            }
            else
            {
                // A zero or negative id gets the next free id for the header.
                originContract.OriginId = GetValidOriginId(headerId);
            }

            // InsertRange overwrites this contract's coordinates with projected, rounded values,
            // so the extent update at 142 sees those values rather than the caller's originals.
            var insertOriginsRangeArgs = new InsertOriginsRangeArgs(new List<OriginContract>() { originContract }, headerId);
            try
            {
                InsertRange(insertOriginsRangeArgs);
            }
            catch
            {
                if (storedOrigin != null)
                {
                    using (var context = DbContextFactory.CreateContextBasedonActiveProject())
                    {
                        context.Origins.Add(storedOrigin);
                        context.SaveChanges();
                    }
                }

                throw;
            }

            UpdateCurrentExtent(headerId, originContract);
        }

        /// <summary>
        /// Deletes the specified origin contract
        /// </summary>
        /// <param name="originContract">The origin contract</param>
        public void Delete(int headerId, OriginContract originContract)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // First throws InvalidOperationException when the id is not under this header.
                var origin = context.Origins.Where(x => x.OriginHeaderId == headerId).First(x => x.OriginId == originContract.OriginId);
                context.Origins.Remove(origin);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// [
        /// Determines whether [has match identifier] [the specified origin header identifier].
        /// ]
        /// </summary>
        /// <param name="originHeaderId">The origin header identifier.</param>
        /// <returns></returns>
        public bool DoesOriginHaveMatchId(int originHeaderId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Only one arbitrary origin of the header is checked, so the answer reflects match
                // ids only where the header's origins all have one or all lack one.
                var origin = context.Origins.FirstOrDefault(x => x.OriginHeaderId == originHeaderId);
                return origin != null && !string.IsNullOrWhiteSpace(origin.MatchId);
            }
        }


        /// <summary>
        /// Gets the specified origin contract
        /// </summary>
        /// <param name="originId">The origin identifier</param>
        /// <param name="originHeaderId">The origin header identifier</param>
        /// <returns>The origin contract</returns>
        public OriginContract GetOrigin(int originId, int originHeaderId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // First throws when the origin is absent. Mapper.Map fills and returns the new
                // contract.
                var origin = context.Origins.Where(x => x.OriginHeaderId == originHeaderId).First(x => x.OriginId == originId);
                var contract = new OriginContract();
                return Mapper.Map(origin, contract);
            }
        }

        public IEnumerable<OriginContract> GetSuspendedItems(int headerId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // ToList runs the query while the context is still open, before it is disposed.
                return GetOriginContracts(context.Origins.Where(x => x.OriginHeaderId == headerId).Where(x => x.Suspend).ToList());
            }
        }

        /// <summary>
        /// Inserts the range.
        /// </summary>
        /// <param name="insertOriginsRangeArgs">The insert origins range arguments.</param>
        /// <param name="busyMessage">The busy message.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public void InsertRange(InsertOriginsRangeArgs insertOriginsRangeArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            try
            {
                // The copy-back loop below assigns coordinates by position. It therefore depends
                // on projectedPoints keeping the same count and order as Points after
                // MakePointUniqueBasedOnLocations.
                var projectedPoints = insertOriginsRangeArgs.Points.Project(new ProjectionArgs(insertOriginsRangeArgs.InternalProjection, insertOriginsRangeArgs.ExternalProjection), cancellationToken);
                MakePointUniqueBasedOnLocations(projectedPoints, cancellationToken);

                var index = 0;
                projectedPoints.ForeachWithCancellation(projectedPoint =>
                {
                    insertOriginsRangeArgs.Points[index].XCoord = projectedPoint.XCoord;
                    insertOriginsRangeArgs.Points[index].YCoord = projectedPoint.YCoord;
                    index++;
                }, cancellationToken);

                // The table takes its column layout from dbo.Origin. NumberOfRecords is set to the
                // full input count, not the chunk size.
                var dataTable = BulkCopyService.CreateTable("dbo.Origin");
                BulkCopyService.NumberOfRecords = insertOriginsRangeArgs.Points.Count;
                var origins = insertOriginsRangeArgs.Points;
                origins.ForeachWithCancellation(origin =>
                {
                    // Coordinates are stored to two decimals, for example 512345.678 becomes
                    // 512345.68. Search compares against these stored values exactly.
                    origin.XCoord = Math.Round(origin.XCoord, 2);
                    origin.YCoord = Math.Round(origin.YCoord, 2);
                    origin.OriginHeaderId = insertOriginsRangeArgs.OriginHeaderId;
                    dataTable.Rows.Add(new Origin
                    {
                        OriginHeaderId = origin.OriginHeaderId,
                        OriginId = origin.OriginId,
                        Name = origin.Name,
                        Suspend = origin.Suspend,
                        WeightFactor = origin.WeightFactor,
                        Location = origin.LocationWKT.ToDbGeometry(),
                        MatchId = origin.MatchId,
                    }.AsDataRow(dataTable, cancellationToken));

                    // The chunk size is read for every row. The table is flushed and cleared
                    // whenever its row count equals that size, so with a chunk of 1000 and 2500
                    // points, copies happen at 1000 and 2000, and the last 500 go at 248.
                    var bulkCopyChunk = SettingsService.GetBulkCopyChunkSize();
                    if (dataTable.Rows.Count == bulkCopyChunk)
                    {
                        BulkCopyService.CopyData(dataTable, busyMessage: busyMessage, cancellationToken: cancellationToken);
                        dataTable.Rows.Clear();
                    }
                }, cancellationToken);

                if (dataTable.Rows.Count > 0)
                {
                    BulkCopyService.CopyData(dataTable, busyMessage: busyMessage, cancellationToken: cancellationToken);
                }

                // Notifications are cleared only after every chunk has been copied.
                BulkCopyService.ClearNotifications();
            }
            catch (Exception ex)
            {
                // The logged message is stored together with the JSON of the final input point,
                // which is not necessarily the one that failed. Chunks copied before the failure
                // remain in the table. The rethrow keeps the original stack trace.
                var Message = Logger.LogException(ex);
                BulkCopyService.UploadMessage = $"{Message} [Last index: {insertOriginsRangeArgs.Points.Last().ToJson()}]";

                // Thrown the error to the main calling place.
                throw;
            }
        }

        /// <summary>
        /// Filters are combined with AND under the header. The name filter matches a substring. The
        /// X and Y filters use exact equality and apply only when positive, so zero or a negative
        /// value means no filter. Suspend is always filtered, so one search never returns both
        /// suspended and active origins.
        /// </summary>
        public IEnumerable<OriginContract> Search(int headerId, OriginContract searchParams)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var origins = context.Origins.AsNoTracking().Where(x => x.OriginHeaderId == headerId);
                if (!string.IsNullOrEmpty(searchParams.Name))
                {
                    origins = origins.Where(x => x.Name.Contains(searchParams.Name));
                }

                if (searchParams.XCoord > 0)
                {
                    origins = origins.Where(x => x.XCoord == searchParams.XCoord);
                }

                if (searchParams.YCoord > 0)
                {
                    origins = origins.Where(x => x.YCoord == searchParams.YCoord);
                }

                origins = origins.Where(x => x.Suspend == searchParams.Suspend);
                return GetOriginContracts(origins.ToList());
            }
        }

        /// <summary>
        /// Updates the specified origin contract
        /// </summary>
        /// <param name="originContract">The origin contract</param>
        public void Update(OriginContract originContract)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // The origin is located by the contract's own header and id, and AutoMapper copies
                // the contract onto the tracked entity. Unlike InsertRange, this path neither
                // projects nor rounds the coordinates, and it does not touch the header extent.
                var origin = context.Origins.Where(x => x.OriginHeaderId == originContract.OriginHeaderId).First(x => x.OriginId == originContract.OriginId);
                Mapper.Map(originContract, origin);
                context.SaveChanges();
            }
        }
    }
}
