/*
 * Appends an in-memory SpitfirePTNetwork to the active project database and provides
 * single-network maintenance operations. Append bulk-copies services, stops, route directions,
 * route headers, route stops, trip headers and trip times one table at a time, then hands passes,
 * user tickets and fare combinations to the fare services. Each table is filled as a DataTable and
 * flushed through CopyData when its row count reaches the configured chunk size, with a final
 * flush for any remainder. CopyData empties the rows after each copy so the same table object is
 * reused. The other methods each open their own DbContext for one network: pruning stops no route
 * uses, renaming, deleting, reading it, and rebuilding the spatial index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using AutoMapper;
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Contract.Model.Fare;
using Basemap.IO.Core.Extensions;
using Core.Contract.Controls.Notification;
using Core.Contract.Extensions;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Interfaces.Spitfire.Fares;
using Core.Contract;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.ObservableObjects;
using Dapper;
using GalaSoft.MvvmLight.Messaging;
using GARLELIO.Services.Data.Contract.Entities;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;
using DbContextFactory = GARLELIO.Services.Data.ContextBase.TRACCDbContextFactory;
using Stop = GARLELIO.Services.Data.Entities.Stop;
using RouteDirection = GARLELIO.Services.Data.Entities.RouteDirection;
using RouteHeader = GARLELIO.Services.Data.Entities.RouteHeader;
using RouteStop = GARLELIO.Services.Data.Entities.RouteStop;
using TripHeader = GARLELIO.Services.Data.Entities.TripHeader;
using TripTime = GARLELIO.Services.Data.Entities.TripTime;
using PTNetwork = GARLELIO.Services.Data.Entities.PTNetwork;
using PointMap;

namespace Core.Service.Spitfire
{
    public partial class PTNetworkService : HeaderedBaseService, IPTNetworkService
    {
        /// <summary>
        /// Returns the network id paired with the list from RemoveExisitngJourneys. Only
        /// OperationCanceledException is caught: it marks the network row as Error unless
        /// ignoreRowChangeOnError is set, then rethrows. Any other exception, such as a conversion
        /// failure, leaves without calling SetStatus. Rows are written in dependency order, so
        /// ServiceId, StopId, RouteDirectionId and RouteHeaderId values are copied before the rows
        /// that refer to them.
        /// </summary>
        public Pair<int, List<string>> Append(SpitfirePTNetwork network, bool recalculateExtent, bool removeExactExisitngJourneies, CancellationToken cancellationToken = new CancellationToken(), IBusyMessage busyMessage = null, bool ignoreRowChangeOnError = false, bool updateExistingStops = false)
        {
            try
            {
                // Starts as an empty list, so the returned pair never holds a null list when
                // journey removal is not requested.
                var deletedJourneys = new List<string>();
                if (removeExactExisitngJourneies)
                {
                    deletedJourneys = RemoveExisitngJourneys(network, busyMessage, cancellationToken);
                }

                // Runs before any row is built, because every id copied below is read from the
                // network's objects after this call has set them.
                UpdateIdsBasedonExistingPTNetworksOnDB(network, updateExistingStops, cancellationToken);

                // NumberOfRecords is reset to each table's item count just before that table's
                // rows are built.
                var table = BulkCopyService.CreateTable(ServiceTableReference.DataTableName);
                BulkCopyService.NumberOfRecords = network.Services.Count;

                // Read once for every table except stops. The stop loops call GetBulkCopyChunkSize
                // again on each row. With a chunk size of 5000 and 12000 services, copies run at
                // 5000 and 10000 rows, and the last 2000 go in the remainder step.
                var chunkSize = SettingsService.GetBulkCopyChunkSize();
                foreach (var service in network.Services.WithCancellation(cancellationToken))
                {
                    int? serviceAssistanceServiceId = null;
                    int? serviceServiceFacilitySetId = null;
                    int? accessVehicleEquipmentId = null;
                    int? vehiclePassengerInfoEquipmentId = null;
                    int? wheelchairVehicleEquipmentId = null;
                    // Both dates take DateTime.Now at the moment each row is built. Every new
                    // service gets Suspend false and an empty Route. The five nullable ids above
                    // are all null at this point.
                    table.Rows.Add(new GARLELIO.Services.Data.Entities.Service()
                    {
                        PTNetworkId = service.PTNetworkId,
                        ServiceId = service.ServiceId,
                        Number = service.Number.ReadFirstPart(40),
                        OperatorId = service.OperatorId.ReadFirstPart(4),
                        OperatorLegalName = service.OperatorLegalName.ReadFirstPart(200),
                        HeadSign = service.HeadSign.ReadFirstPart(40),
                        NameOnVehicle = service.NameOnVehicle.ReadFirstPart(100),
                        NumberOnVehicle = service.NumberOnVehicle.ReadFirstPart(100),
                        Notes = service.Notes.ReadFirstPart(500),
                        Route = string.Empty,
                        VehicleType = (int)service.VehicleType,
                        ImportedDate = DateTime.Now,
                        LastUpdatedDate = DateTime.Now,
                        Suspend = false,
                        Description = service.Description.ReadFirstPart(200),
                        VehicleTypeCode = service.VehicleTypeCode.ReadFirstPart(200),
                        WheelchairAccessible = service.WheelchairAccessible.ReadFirstPart(200),
                        ServiceAssistanceServiceId = serviceAssistanceServiceId,
                        ServiceServiceFacilitySetId = serviceServiceFacilitySetId,
                        AccessVehicleEquipmentId = accessVehicleEquipmentId,
                        VehiclePassengerInfoEquipmentId = vehiclePassengerInfoEquipmentId,
                        WheelchairVehicleEquipmentId = wheelchairVehicleEquipmentId,
                    }.AsDataRow(table, cancellationToken));

                    // Equality is enough here because CopyData clears the table after each copy,
                    // so the count restarts at zero. With a chunk size of zero or less the check
                    // never matches, and everything goes out in the remainder step.
                    if (table.Rows.Count == chunkSize)
                    {
                        CopyData(table, cancellationToken, busyMessage);
                    }
                }

                // Flushes the last partial chunk. It is skipped when the count is an exact
                // multiple of the chunk size, because that chunk has already been copied.
                if (table.Rows.Count > 0)
                {
                    CopyData(table, cancellationToken, busyMessage);
                }

                table = BulkCopyService.CreateTable(StopTableReference.DataTableName);
                BulkCopyService.NumberOfRecords = network.Stops.Count;

                // Stops whose X and Y are both approximately zero are flagged as suspended in
                // place. This runs before any stop row is built, so the Suspend value copied below
                // already includes it.
                foreach (var thinStop in network.Stops.Where(s => s.XCoord.IsApproximatelyEquals(0d) && s.YCoord.IsApproximatelyEquals(0d)).WithCancellation(cancellationToken))
                {
                    thinStop.Suspend = true;
                }

                // Filled only in update mode. Its Count later decides how much NumberOfStops
                // grows.
                var journeyPlannerStops = new List<Basemap.IO.Contract.CIF.Lite.Stop>();
                if (updateExistingStops)
                {
                    // In update mode, a network with PTNetworkId zero or less, or with no stops,
                    // gets no stop rows at all.
                    if (network.PTNetworkId > 0 && network.Stops.Any())
                    {
                        // An empty list of the same element type as network.Stops. It is kept
                        // parallel to journeyPlannerStops, so index i in both lists refers to the
                        // same source stop.
                        var pendingStops = network.Stops.Take(0).ToList();
                        // Only stops already tagged with this network's id are considered. The
                        // lookup below matches each one by Code within the network.
                        foreach (var existingStop in network.Stops.Where(x => x.PTNetworkId == network.PTNetworkId))
                        {
                            var dbStop = _stopService.GetFirstOrDefault(existingStop.Code, network.PTNetworkId);
                            // A missing stop is mapped into a new journey-planner stop and queued
                            // for insertion. A found stop only has its name and coordinates
                            // overwritten through _stopService.
                            if (dbStop == null)
                            {
                                // stop does not exists
                                var stop = new Basemap.IO.Contract.CIF.Lite.Stop();
                                journeyPlannerStops.Add(Mapper.Map(existingStop, stop));
                                pendingStops.Add(existingStop);
                            }
                            else
                            {
                                dbStop.Name = existingStop.Name;
                                dbStop.XCoord = existingStop.XCoord;
                                dbStop.YCoord = existingStop.YCoord;
                                _stopService.Update(dbStop);
                                
                            }
                        }

                        if (journeyPlannerStops.Any())
                        {
                            // Reassigns stop ids against the stored summary of this network. The
                            // loop then maps each pending stop onto its copy at the same index a
                            // second time, so the copies pick up whatever values this call
                            // changed.
                            UpdateStopIdsBasedonExistingPTNetworksOnDB(network, FindPTNetworkSummary(network.PTNetworkId), false, cancellationToken);
                            for (var i = 0; i < journeyPlannerStops.Count; i++)
                            {
                                Mapper.Map(pendingStops[i], journeyPlannerStops[i]);
                            }
                            foreach (var selectedStop in journeyPlannerStops.WithCancellation(cancellationToken))
                            {
                                table.Rows.Add(new Stop()
                                {
                                    PTNetworkId = selectedStop.PTNetworkId,
                                    StopId = selectedStop.StopId,
                                    Code = selectedStop.Code.ReadFirstPart(StopTableReference.Code.MaxLength),
                                    Name = selectedStop.Name.ReadFirstPart(StopTableReference.Name.MaxLength),
                                    Town = selectedStop.Town.ReadFirstPart(StopTableReference.Town.MaxLength),
                                    Suspend = selectedStop.Suspend,
                                    Location = selectedStop.XCoord.ToDbGeometry(selectedStop.YCoord)
                                }.AsDataRow(table, cancellationToken));

                                // Same chunked flush as the services, except that the chunk size
                                // is read from settings again on each row.
                                if (table.Rows.Count == SettingsService.GetBulkCopyChunkSize())
                                {
                                    CopyData(table, cancellationToken, busyMessage);
                                }
                            }

                            if (table.Rows.Count > 0)
                            {
                                CopyData(table, cancellationToken, busyMessage);
                            }
                        }
                    }
                }
                else
                {
                    // Outside update mode, every stop in network.Stops is inserted, including ones
                    // flagged suspended above, whatever their PTNetworkId.
                    foreach (var thinStop in network.Stops.WithCancellation(cancellationToken))
                    {
                        table.Rows.Add(new Stop()
                        {
                            PTNetworkId = thinStop.PTNetworkId,
                            StopId = thinStop.StopId,
                            Code = thinStop.Code.ReadFirstPart(StopTableReference.Code.MaxLength),
                            Name = thinStop.Name.ReadFirstPart(StopTableReference.Name.MaxLength),
                            Town = thinStop.Town.ReadFirstPart(StopTableReference.Town.MaxLength),
                            Suspend = thinStop.Suspend,
                            Location = thinStop.XCoord.ToDbGeometry(thinStop.YCoord)
                        }.AsDataRow(table, cancellationToken));

                        if (table.Rows.Count == SettingsService.GetBulkCopyChunkSize())
                        {
                            CopyData(table, cancellationToken, busyMessage);
                        }
                    }
                    if (table.Rows.Count > 0)
                    {
                        CopyData(table, cancellationToken, busyMessage);
                    }
                }

                // All route-direction rows go into a single CopyData call with no chunk check.
                // That call runs even when the list is empty.
                ValidateRouteDirection(network.RouteDirections);
                table = BulkCopyService.CreateTable(RouteDirectionTableReference.DataTableName);
                BulkCopyService.NumberOfRecords = network.RouteDirections.Count;

                network.RouteDirections.ForeachWithCancellation(o =>
                {
                    table.Rows.Add(new RouteDirection()
                    {
                        PTNetworkId = o.PTNetworkId,
                        RouteDirectionId = o.RouteDirectionId,
                        Name = o.Name,
                    }.AsDataRow(table, cancellationToken));
                },
                    cancellationToken);
                CopyData(table, cancellationToken, busyMessage);

                table = BulkCopyService.CreateTable(RouteHeaderTableReference.DataTableName);
                BulkCopyService.NumberOfRecords = network.RouteHeaders.Count;

                // Each route header carries the ServiceId and RouteDirectionId already copied in
                // the steps above.
                foreach (var routeHeader in network.RouteHeaders.WithCancellation(cancellationToken))
                {
                    table.Rows.Add(new RouteHeader()
                    {
                        PTNetworkId = routeHeader.PTNetworkId,
                        RouteHeaderId = routeHeader.RouteHeaderId,
                        ServiceId = routeHeader.ServiceId,
                        RouteDirectionId = routeHeader.RouteDirectionId,
                        Code = routeHeader.Code.ReadFirstPart(RouteHeaderTableReference.Code.MaxLength),
                        NumberOfStops = routeHeader.NumberOfStops,
                        Description = routeHeader.Description,
                        Suspend = routeHeader.Suspend
                    }.AsDataRow(table, cancellationToken));
                    if (table.Rows.Count == chunkSize)
                    {
                        CopyData(table, cancellationToken, busyMessage);
                    }
                }

                if (table.Rows.Count > 0)
                {
                    CopyData(table, cancellationToken, busyMessage);
                }

                table = BulkCopyService.CreateTable(RouteStopTableReference.DataTableName);
                BulkCopyService.NumberOfRecords = network.RouteStops.Count;

                // Route stops link RouteHeaderId to StopId in StopSequence order. In update mode,
                // the only new stops in this batch are the ones queued as missing.
                foreach (var routeStop in network.RouteStops.WithCancellation(cancellationToken))
                {
                    table.Rows.Add(new RouteStop()
                    {
                        PTNetworkId = routeStop.PTNetworkId,
                        RouteStopId = routeStop.RouteStopId,
                        RouteHeaderId = routeStop.RouteHeaderId,
                        StopId = routeStop.StopId,
                        StopSequence = routeStop.StopSequence,
                    }.AsDataRow(table, cancellationToken));
                    if (table.Rows.Count == chunkSize)
                    {
                        CopyData(table, cancellationToken, busyMessage);
                    }
                }

                if (table.Rows.Count > 0)
                {
                    CopyData(table, cancellationToken, busyMessage);
                }

                table = BulkCopyService.CreateTable(TripHeaderTableReference.DataTableName);
                BulkCopyService.NumberOfRecords = network.TripHeaders.Count;
                foreach (var tripHeader in network.TripHeaders.WithCancellation(cancellationToken))
                {
                    // Both ids stay null for every trip header row written here.
                    int? tripHeaderAssistanceServiceId = null;
                    int? tripHeaderServiceFacilitySetId = null;
                    table.Rows.Add(new TripHeader()
                    {
                        PTNetworkId = tripHeader.PTNetworkId,
                        TripHeaderId = tripHeader.TripHeaderId,
                        RouteHeaderId = tripHeader.RouteHeaderId,
                        Code = tripHeader.Code.ReadFirstPart(TripHeaderTableReference.Code.MaxLength),
                        Monday = tripHeader.Monday,
                        Tuesday = tripHeader.Tuesday,
                        Wednesday = tripHeader.Wednesday,
                        Thursday = tripHeader.Thursday,
                        Friday = tripHeader.Friday,
                        Saturday = tripHeader.Saturday,
                        Sunday = tripHeader.Sunday,
                        BankHoliday = tripHeader.BankHoliday,
                        StartDate = tripHeader.StartDate.Normalize(2000, 2099),
                        EndDate = tripHeader.EndDate.Normalize(2000, 2099),
                        Suspend = tripHeader.Suspend,
                        TripHeaderAssistanceServiceId = tripHeaderAssistanceServiceId,
                        TripHeaderServiceFacilitySetId = tripHeaderServiceFacilitySetId,
                    }.AsDataRow(table, cancellationToken));
                    if (table.Rows.Count == chunkSize)
                    {
                        CopyData(table, cancellationToken, busyMessage);
                    }
                }

                if (table.Rows.Count > 0)
                {
                    CopyData(table, cancellationToken, busyMessage);
                }

                table = BulkCopyService.CreateTable(TripTimeTableReference.DataTableName);
                BulkCopyService.NumberOfRecords = network.TripTimes.Count;
                // Sorted by trip, then departure, arrival and vehicle type, so each trip's times
                // are copied together and in time order. Convert.ToInt16 throws OverflowException
                // for values outside -32768 to 32767. That exception is not caught below.
                foreach (var tripTime in network.TripTimes.OrderBy(n => n.TripHeaderId).ThenBy(tripTime => tripTime.DepartureTime).ThenBy(x => x.ArrivalTime).ThenBy(n => n.VehicleType).WithCancellation(cancellationToken))
                {
                    int? id = null;
                    table.Rows.Add(new TripTime()
                    {
                        PTNetworkId = tripTime.PTNetworkId,
                        TripTimeId = tripTime.TripTimeId,
                        StopId = tripTime.StopId,
                        TripHeaderId = tripTime.TripHeaderId,
                        DepartureTime = Convert.ToInt16(tripTime.DepartureTime),
                        ArrivalTime = Convert.ToInt16(tripTime.ArrivalTime),
                        StopAccessibilityId = id,
                    }.AsDataRow(table, cancellationToken));
                    if (table.Rows.Count == chunkSize)
                    {
                        CopyData(table, cancellationToken, busyMessage);
                    }
                }

                if (table.Rows.Count > 0)
                {
                    CopyData(table, cancellationToken, busyMessage);
                }

                // Passes are gathered from every route header and written under this network's id
                // after all timetable tables are copied.
                _farePassService.InsertPasses(network.PTNetworkId, network.RouteHeaders.SelectMany(r => r.Passes).ToList(), busyMessage, cancellationToken);
                // UserTickets is passed on even when null. The null check that follows guards only
                // the SelectMany over its destination combinations.
                _fareTicketService.InsertUserTickets(network.PTNetworkId, network.UserTickets, busyMessage, cancellationToken);
                if (network.UserTickets != null)
                {
                    _fareCombinationService.InsertFareCombinations(network.PTNetworkId, network.UserTickets.SelectMany(u => u.DestinationCombinations).ToList(), busyMessage, cancellationToken);
                }

                BulkCopyService.ClearNotifications();
                // In update mode only newly inserted stops are added, and updated existing ones
                // are not counted. For example, 100 stored stops plus 30 supplied stops, of which
                // 10 were missing, gives 110. Otherwise every supplied stop is added.
                network.NumberOfStops += updateExistingStops ? journeyPlannerStops.Count : network.Stops.Count;
                UpdateNumberOfItems(network, network.NumberOfStops);

                using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
                {
                    // These database calls run inside the context's scope but do not use it. The
                    // context is needed only for the extent step.
                    DatabaseService.ValidateFeatures(network.PTNetworkId, StopTableReference.DataTableName.ToString(), network.Stops.Count, SettingsService.GetBulkCopyChunkSize());
                    DatabaseService.RebuildSpatialIndex(PTNetworkTableReference.DataTableName, busyMessage);
                    DatabaseService.ShrinkActiveProjectDb();
                    if (recalculateExtent)
                    {
                        // ToList runs the stop query first, so the PointShape construction happens
                        // in memory. Only stops with both coordinates set contribute to the
                        // extent. Find loads the tracked PTNetwork row, so SaveChanges stores the
                        // new Extent text.
                        dbContext.PTNetworks.Find(network.PTNetworkId).Extent = CalculateExtent(dbContext.Stops.AsNoTracking().Where(x => x.PTNetworkId == network.PTNetworkId && x.XCoord.HasValue && x.YCoord.HasValue).ToList().Select(s => new ThinkGeo.Core.PointShape(s.XCoord.Value, s.YCoord.Value))).GetWellKnownText();
                        dbContext.SaveChanges();
                    }
                }

                return new Pair<int, List<string>>(network.PTNetworkId, deletedJourneys);
            }
            catch (OperationCanceledException)
            {
                // Lets a caller that manages row status itself keep the current status when the
                // import is cancelled.
                if (!ignoreRowChangeOnError)
                {
                    SetStatus(RowStatus.Error, network.PTNetworkId);
                }

                throw;
            }
        }

        /// <summary>
        /// Copies the current rows and then clears them while keeping the table's columns. The
        /// equality chunk checks in Append rely on the count going back to zero here.
        /// </summary>
        private void CopyData(DataTable table, CancellationToken cancellationToken = new CancellationToken(),
            IBusyMessage busyMessage = null)
        {
            BulkCopyService.CopyData(table, cancellationToken: cancellationToken, busyMessage: busyMessage);
            table.Rows.Clear();
        }

        public void RebuildSpatialIndex()
        {
            // Rebuilds the index for the PTNetwork table by name, without the busy message that
            // Append passes.
            DatabaseService.RebuildSpatialIndex(PTNetworkTableReference.DataTableName.ToString());
        }

        /// <summary>
        /// Deletes the network's stops that no RouteStop of the same network references, then
        /// refreshes the stored extent and stop count. It returns the refreshed network.
        /// </summary>
        public SpitfirePTNetwork DeleteUnusedStops(SpitfirePTNetwork selectedHeader)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // One batch: unused stop ids are collected into a temporary table, their TripTime
                // rows are deleted first, and then the stops are deleted. Every statement is
                // restricted to the same PTNetworkId.
                var sqlCommand = @"  Select StopId into #UnusedStops from [Stop] where PTNetworkId = @PTNetworkId and Stop.StopId not in (select StopId from RouteStop where PTNetworkId = @PTNetworkId)
                            Delete from TripTime where TripTime.StopId in ( select StopId from #UnusedStops) and PTNetworkId=@PTNetworkId
                            Delete From Stop where StopId in (select StopId from #UnusedStops) and PTnetworkId=@PTNetworkId";
                dbContext.Database.ExecuteSqlCommand(sqlCommand, new SqlParameter("@PTNetworkId", selectedHeader.PTNetworkId));

                // Loaded after the delete has already run. First throws InvalidOperationException
                // if the network row does not exist.
                var pTNetwork = dbContext.PTNetworks.First(x => x.PTNetworkId == selectedHeader.PTNetworkId);
                // The extent is the convex hull of all remaining stop locations, returned as text
                // through Dapper on the context's connection. With no stops left the aggregate
                // yields NULL, so Extent becomes null.
                var extentQuery = "SELECT Geometry::ConvexHullAggregate(Location).ToString() FROM Stop WHERE PTNetworkId = @PTNetworkId";
                var extent = dbContext.Database.Connection.ExecuteScalar<string>(extentQuery, new { PTNetworkId = selectedHeader.PTNetworkId });
                pTNetwork.Extent = extent;
                // Counts distinct stop codes rather than rows, so two stops sharing one code count
                // once.
                pTNetwork.NumberOfStops = dbContext.Stops.Where(s => s.PTNetworkId == selectedHeader.PTNetworkId)
                    .Select(s => s.Code).Distinct().Count();
                dbContext.SaveChanges();
                return GetSpitfirePTNetwork(pTNetwork);
            }
        }

        /// <summary>
        /// Deletes the network through DatabaseService and then shrinks the project database. The
        /// shrink runs only if the delete returns normally.
        /// </summary>
        public void Delete(int id)
        {
            DatabaseService.DeletePTNetwork(id);
            DatabaseService.ShrinkActiveProjectDb();
        }

        /// <summary>
        /// Changes only Name and Description. The header Id goes through Convert.ToInt32, and
        /// Single throws unless exactly one network has that id.
        /// </summary>
        public void Update(SpitfirerHeaderInformation spitfirerHeaderInformation)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var pTNetworkID = Convert.ToInt32(spitfirerHeaderInformation.Id);
                var pTNetwork = dbContext.PTNetworks.Single(x => x.PTNetworkId == pTNetworkID);
                pTNetwork.Name = spitfirerHeaderInformation.Name;
                pTNetwork.Description = spitfirerHeaderInformation.Description;
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Find returns null when no network has this id, and that null is passed straight to
        /// GetSpitfirePTNetwork.
        /// </summary>
        public SpitfirePTNetwork GetSingle(int id)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return GetSpitfirePTNetwork(dbContext.PTNetworks.Find(Convert.ToInt32(id)));
            }
        }

        /// <summary>
        /// Eager-loads the named collections in one query before the context is disposed. The
        /// returned entity outlives the context, so these includes are what the caller receives.
        /// First throws InvalidOperationException when the id does not exist.
        /// </summary>
        public PTNetwork GetSingleWithDetails(int id)
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return dbContext.PTNetworks.Include("Services")
                    .Include("RouteHeaders")
                    .Include("SelectableStopsInformation")
                    .Include("RouteDirections")
                    .Include("TripHeaders")
                    .Include("TripTimes")
                    .Include("Stops")
                    .Include("DRTRoutes")
                    .Include("DRTServices")
                    .First(p => p.PTNetworkId == id);
            }
        }
    }
}
