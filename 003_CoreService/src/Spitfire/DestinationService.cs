/*
 * Stores and queries destination points that belong to a destination header, through the active
 * project's database. Rows from an import table become contracts through
 * DataTableRowToDestination; InsertRange then projects them, rounds their coordinates and
 * bulk-copies them in chunks. AddOrUpdate replaces one point by deleting it and re-inserting it
 * through that same bulk path, and it restores the old row if the insert fails. After a successful
 * insert, AddOrUpdate widens the header's stored extent. The remaining methods each open a fresh
 * context per call to read, search or edit rows, keyed by header id plus DestinationId.
 */
using AutoMapper;
using Core.Common.Enumerations;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Exceptions;
using Core.Contract.Extensions;
using Core.Contract.ImportingSources;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Params;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using ICSharpCode.SharpZipLib.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using ThinkGeo.Core;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;
using PointShape = ThinkGeo.Core.PointShape;
using PointMap.Geometry;
using Basemap.IO.Core.Extensions;

namespace Core.Service.Spitfire
{
    public class DestinationService : ODSharedService, IDestinationService
    {
        public static DestinationContract DataTableRowToDestination(DestinationImportingSource source, int index, DataRow row, double x, double y)
        {
            var destination = new DestinationContract { DestinationId = index, XCoord = x, YCoord = y };
            destination.Name = string.IsNullOrEmpty(source.NameColumn) ? string.Empty : row[source.NameColumn].ToString();
            destination.Description = string.IsNullOrEmpty(source.DescriptionColumn) ? string.Empty : row[source.DescriptionColumn].ToString();
            destination.MatchId = string.IsNullOrEmpty(source.MatchIdColumn) ? string.Empty : row[source.MatchIdColumn].ToString();
            destination.HansenWeight = string.IsNullOrEmpty(source.HansenWeightColumn) ? (double?)null : double.Parse(row[source.HansenWeightColumn].ToString());
            destination.Str1 = string.IsNullOrEmpty(source.Str1Column) ? string.Empty : row[source.Str1Column].ToString();
            destination.Str2 = string.IsNullOrEmpty(source.Str2Column) ? string.Empty : row[source.Str2Column].ToString();
            destination.Str3 = string.IsNullOrEmpty(source.Str3Column) ? string.Empty : row[source.Str3Column].ToString();
            destination.Float1 = string.IsNullOrEmpty(source.Float1Column) ? 0 : Convert.ToDouble(row[source.Float1Column]);
            destination.Float2 = string.IsNullOrEmpty(source.Float2Column) ? 0 : Convert.ToDouble(row[source.Float2Column]);
            destination.Float3 = string.IsNullOrEmpty(source.Float3Column) ? 0 : Convert.ToDouble(row[source.Float3Column]);
            destination.Date1 = string.IsNullOrEmpty(source.Date1Column) ? DateTime.MinValue : Convert.ToDateTime(row[source.Date1Column]);
            destination.Date2 = string.IsNullOrEmpty(source.Date2Column) ? DateTime.MinValue : Convert.ToDateTime(row[source.Date2Column]);
            destination.Date3 = string.IsNullOrEmpty(source.Date3Column) ? DateTime.MinValue : Convert.ToDateTime(row[source.Date3Column]);
            return destination;
        }

        /// <summary>
        /// AutoMapper fills the supplied empty list in place, so the same list instance is
        /// returned.
        /// </summary>
        private IList<DestinationContract> GetDestinationContracts(List<Destination> destinations)
        {
            var list = new List<DestinationContract>();
            Mapper.Map(destinations, list);
            return list;
        }

        /// <summary>
        /// Returns one more than the largest DestinationId under the header, so the first point
        /// under a header gets id 1.
        /// </summary>
        private int GetValidDestinationId(int headerId)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // The cast to int? makes Max return null for a header with no rows instead of
                // throwing, and the ?? 0 then turns that into id 1.
                return (db.Destinations.Where(x => x.DestinationHeaderId == headerId).Max(x => (int?)x.DestinationId) ?? 0) + 1;
            }
        }

        /// <summary>
        /// Grows the header's stored WKT extent to also cover the given point. The header must
        /// exist, since a null result from Find is dereferenced. The extent is only ever widened
        /// here.
        /// </summary>
        private void UpdateCurrentExtent(int headerId, DestinationContract destinationContract)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var destinationHeader = db.DestinationHeaders.Find(headerId);
                RectangleShape rectangleShape = MapUtilities.GetBoundingBoxOfItems(destinationHeader.Extent, new PointShape(destinationContract.XCoord, destinationContract.YCoord));
                destinationHeader.Extent = rectangleShape.GetWellKnownText();
                db.SaveChanges();
            }
        }

        /// <summary>
        /// A DestinationId above 0 marks an existing point, which is replaced by delete then
        /// insert. Zero or less marks a new point, which gets the next free id. For example, a
        /// header whose largest id is 7 gives a new point id 8.
        /// </summary>
        public void AddOrUpdate(int headerId, DestinationContract destinationContract)
        {
            Destination previous = null;
            if (destinationContract.DestinationId > 0)
            {
                using (var db = DbContextFactory.CreateContextBasedonActiveProject())
                {
                    // An untracked copy is read before the delete so it can be added back to a
                    // fresh context if the insert fails. First throws when no such row exists, and
                    // in that case nothing has been deleted yet.
                    previous = db.Destinations.AsNoTracking().Where(x => x.DestinationHeaderId == headerId).First(x => x.DestinationId == destinationContract.DestinationId);
                }
                Delete(headerId, destinationContract);
            }
            else
            {
                var id = GetValidDestinationId(headerId);
                destinationContract.DestinationId = id;
            }
            var insertRangeArgs = new InsertRangeArgs(new List<DestinationContract>() { destinationContract }, headerId);
            try
            {
                // Inserts go through the same projection, rounding and bulk-copy path as imports,
                // so a saved point has its coordinates projected and rounded like imported ones.
                InsertRange(insertRangeArgs);
            }
            catch
            {
                // Only an update has a previous row to restore; a failed insert of a new point
                // just rethrows.
                if (previous != null)
                {
                    using (var db = DbContextFactory.CreateContextBasedonActiveProject())
                    {
                        db.Destinations.Add(previous);
                        db.SaveChanges();
                    }
                }
                throw;
            }
            // Runs only after the insert succeeded; a point moved elsewhere leaves the old area
            // inside the extent.
            UpdateCurrentExtent(headerId, destinationContract);
        }

        public void Delete(int headerId, DestinationContract destinationContract)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // First throws when the point is not under this header, so nothing is removed in
                // that case.
                var destination = db.Destinations.Where(x => x.DestinationHeaderId == headerId).First(x => x.DestinationId == destinationContract.DestinationId);
                db.Destinations.Remove(destination);
                db.SaveChanges();
            }
        }

        public bool DoesDestinationHaveMatchId(int destinationHeaderId)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Only the first row the query returns is inspected, so the answer stands for the
                // whole header only if MatchId is filled in uniformly; a header with no rows gives
                // false.
                var destination = db.Destinations.FirstOrDefault(x => x.DestinationHeaderId == destinationHeaderId);
                return destination != null && !string.IsNullOrWhiteSpace(destination.MatchId);
            }
        }

        public Destination GetByDestinationId(int destinationId, int destinationHeaderId)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Single throws when there is no match or more than one. The entity is returned
                // after its context is disposed.
                return db.Destinations.Where(x => x.DestinationHeaderId == destinationHeaderId).Single(x => x.DestinationId == destinationId);
            }
        }

        public DestinationContract GetDestination(int destinationId, int destinationHeaderId)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var destination = db.Destinations.Where(x => x.DestinationHeaderId == destinationHeaderId).First(x => x.DestinationId == destinationId);
                var dest = new DestinationContract();
                // Maps into a new contract, so the returned object is detached from the database.
                return Mapper.Map<Destination, DestinationContract>(destination, dest);
            }
        }

        public IList<DestinationContract> GetSuspendedDestinations(int headerId)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var suspendedDestinations = db.Destinations.Where(x => x.DestinationHeaderId == headerId).Where(x => x.Suspend).ToList();
                return GetDestinationContracts(suspendedDestinations);
            }
        }

        /// <summary>
        /// Projects all points, passes the projected sequence to MakePointUniqueBasedOnLocations,
        /// copies the resulting coordinates back onto the contracts, then streams the rows to the
        /// Destination table in chunks. The caller's contracts are changed in place: their
        /// coordinates are projected and rounded, and their header id is set.
        /// </summary>
        public void InsertRange(InsertRangeArgs insertRangeArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            IEnumerable<BasemapPoint> projectedPoints = insertRangeArgs.Points.Project(new ProjectionArgs(insertRangeArgs.InternalProjection, insertRangeArgs.ExternalProjection), default);

            MakePointUniqueBasedOnLocations(projectedPoints, cancellationToken);

            int index = 0;
            // Coordinates are copied back by position, so this relies on the projected sequence
            // keeping the order and count of insertArgs.Points.
            projectedPoints.ForeachWithCancellation(projectedPoint =>
            {
                var destination = insertRangeArgs.Points[index++];
                destination.XCoord = projectedPoint.XCoord;
                destination.YCoord = projectedPoint.YCoord;
            }, cancellationToken);

            var dataTable = BulkCopyService.CreateTable("dbo.Destination");
            BulkCopyService.NumberOfRecords = insertRangeArgs.Points.Count;

            insertRangeArgs.Points.ForeachWithCancellation(destination =>
            {
                // Rounds to two decimals before storage, for example 1234.567 becomes 1234.57.
                // This rounding also affects the exact-match coordinate filters in Search.
                destination.XCoord = Math.Round(destination.XCoord, 2);
                destination.YCoord = Math.Round(destination.YCoord, 2);
                destination.DestinationHeaderId = insertRangeArgs.DestinationHeaderId;
                // Any date with a year before 1900 is stored as the current time. This includes
                // the DateTime.MinValue that DataTableRowToDestination gives an unmapped date
                // column.
                dataTable.Rows.Add(new Destination
                {
                    DestinationHeaderId = destination.DestinationHeaderId,
                    DestinationId = destination.DestinationId,
                    Name = destination.Name,
                    Str1 = destination.Str1,
                    Str2 = destination.Str2,
                    Str3 = destination.Str3,
                    Suspend = destination.Suspend,
                    Float1 = destination.Float1,
                    Float2 = destination.Float2,
                    Float3 = destination.Float3,
                    Date1 = destination.Date1.Year < 1900 ? DateTime.Now : destination.Date1,
                    Date2 = destination.Date2.Year < 1900 ? DateTime.Now : destination.Date2,
                    Date3 = destination.Date3.Year < 1900 ? DateTime.Now : destination.Date3,
                    Location = destination.LocationWKT.ToDbGeometry(),
                    MatchId = destination.MatchId,
                    HansenWeight = destination.HansenWeight,
                    Description = destination.Description
                }.AsDataRow(dataTable, cancellationToken));

                // Flushes each time the table reaches the configured chunk size and then empties
                // it. For example, with a chunk of 5000 and 12000 points, two flushes of 5000
                // happen here and the last 2000 rows are written below.
                if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
                {
                    BulkCopyService.CopyData(dataTable, false, 0, busyMessage, cancellationToken);
                    dataTable.Rows.Clear();
                }
            }, cancellationToken);

            // Writes the remainder; it is skipped when the count was an exact multiple of the
            // chunk size.
            if (dataTable.Rows.Count > 0)
            {
                BulkCopyService.CopyData(dataTable, false, 0, busyMessage, cancellationToken);
            }

            BulkCopyService.ClearNotifications();
        }

        /// <summary>
        /// Works as query by example: text fields match by substring and numeric or date fields
        /// match exactly, but only when they differ from their default value. A Float of 0, a
        /// MinValue date, or a coordinate of 0 or less therefore cannot be searched for.
        /// </summary>
        public List<DestinationContract> Search(int headerId, DestinationContract searchParams)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var query = db.Destinations.AsNoTracking().Where(x => x.DestinationHeaderId == headerId);
                if (!string.IsNullOrEmpty(searchParams.Name)) query = query.Where(x => x.Name.Contains(searchParams.Name));
                if (!string.IsNullOrEmpty(searchParams.Description)) query = query.Where(x => x.Description.Contains(searchParams.Description));

                if (searchParams.Float1 != 0) query = query.Where(x => x.Float1 == searchParams.Float1);
                if (searchParams.Float2 != 0) query = query.Where(x => x.Float2 == searchParams.Float2);
                if (searchParams.Float3 != 0) query = query.Where(x => x.Float3 == searchParams.Float3);

                if (searchParams.Date1 != DateTime.MinValue) query = query.Where(x => x.Date1 == searchParams.Date1);
                if (searchParams.Date2 != DateTime.MinValue) query = query.Where(x => x.Date2 == searchParams.Date2);
                if (searchParams.Date3 != DateTime.MinValue) query = query.Where(x => x.Date3 == searchParams.Date3);

                if (!string.IsNullOrEmpty(searchParams.Str1)) query = query.Where(x => x.Str1.Contains(searchParams.Str1));
                if (!string.IsNullOrEmpty(searchParams.Str2)) query = query.Where(x => x.Str2.Contains(searchParams.Str2));
                if (!string.IsNullOrEmpty(searchParams.Str3)) query = query.Where(x => x.Str3.Contains(searchParams.Str3));

                if (searchParams.XCoord > 0) query = query.Where(x => x.XCoord == searchParams.XCoord);
                if (searchParams.YCoord > 0) query = query.Where(x => x.YCoord == searchParams.YCoord);
                // Suspend is always applied, so a search object left at its default returns only
                // non-suspended points.
                query = query.Where(x => x.Suspend == searchParams.Suspend);
                return GetDestinationContracts(query.ToList()).ToList();
            }
        }

        public void Update(DestinationContract destinationContract)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // First throws if the point is missing. AutoMapper then copies the mapped contract
                // properties onto the tracked entity, and SaveChanges writes them. The header
                // extent is not recalculated here.
                var destination = db.Destinations.Where(x => x.DestinationHeaderId == destinationContract.DestinationHeaderId).First(x => x.DestinationId == destinationContract.DestinationId);
                Mapper.Map<DestinationContract, Destination>(destinationContract, destination);
                db.SaveChanges();
            }
        }

        public void UpdateSuspend(DestinationContract destinationContract)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Unlike the other lookups, a missing point here raises CoreGenericException, and
                // only the Suspend flag is changed.
                var destination = db.Destinations.Where(x => x.DestinationHeaderId == destinationContract.DestinationHeaderId).FirstOrDefault(x => x.DestinationId == destinationContract.DestinationId);
                if (destination == null) throw new CoreGenericException("Couldn't find any destination");
                destination.Suspend = destinationContract.Suspend;
                db.SaveChanges();
            }
        }
    }
}
