/*
 * Reads, writes and deletes the ordered stops of a public transport route, scoped by network id
 * and route header id, through short-lived database contexts from the active project. Reading a
 * route projects rows into contracts sorted by stop sequence and fills in each stop's distance
 * from the previous stop and the running total. Distances come from stored route stop distances
 * where present, with straight-line distances between stop points as the fallback. Saving a whole
 * route first deletes its rows, then renumbers the contracts and bulk copies them in chunks.
 * Deleting chosen stops also removes the matching trip times of that route's trips.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using PointMap.Geometry;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;
using BasemapRouteStop = Basemap.IO.Contract.CIF.Lite.RouteStop;
using Core.Service.Extensions;

namespace Core.Service.Spitfire;

public class RouteStopsService : BaseService, IRouteStopsService
{
    /// <summary>
    /// Supplies stored stop-to-stop costs for a route, which take priority over computed
    /// straight-line distances.
    /// </summary>
    private readonly IRouteStopDistanceService _routeStopDistanceService;

    public RouteStopsService(IRouteStopDistanceService routeStopDistanceService)
    {
        _routeStopDistanceService = routeStopDistanceService;
    }

    #region Private Methods

    /// <summary>
    /// Sends rows to dbo.RouteStop through the bulk copy service, in chunks sized by settings. For
    /// example, 2500 contracts with a chunk size of 1000 give two copies of 1000 rows in the loop
    /// and one final copy of 500.
    /// </summary>
    private void BulkInsert(IList<RouteStopContract> routeStopContracts)
    {
        var dataTable = BulkCopyService.CreateTable("dbo.RouteStop");

        BulkCopyService.NumberOfRecords = routeStopContracts.Count();

        foreach (var routeStopContract in routeStopContracts)
        {
            dataTable.Rows.Add(new RouteStop
            {
                PTNetworkId = routeStopContract.PTNetworkId,
                RouteStopId = routeStopContract.RouteStopId,
                RouteHeaderId = routeStopContract.RouteHeaderId,
                StopId = routeStopContract.StopId,
                StopSequence = routeStopContract.StopSequence
            }.AsDataRow(dataTable));

            // The chunk size is read again on each row. A chunk size of zero or below never
            // matches the row count, so every row waits for the final copy.
            var chunkSize = SettingsService.GetBulkCopyChunkSize();

            if (dataTable.Rows.Count == chunkSize)
            {
                BulkCopyService.CopyData(dataTable);
                // Clearing after each copy keeps each chunk from being sent a second time.
                dataTable.Rows.Clear();
            }
        }

        // Sends the remainder that did not fill a whole chunk; an empty input sends nothing.
        if (dataTable.Rows.Count > 0)
        {
            BulkCopyService.CopyData(dataTable);
        }
    }

    /// <summary>
    /// Returns the highest route stop id within one network. When the query throws, for instance
    /// because no rows match and Max has nothing to aggregate, it returns 1.
    /// </summary>
    private int GetMaxRouteStopId(int ptNetworkId)
    {
        try
        {
            using var context = DbContextFactory.CreateContextBasedonActiveProject();
            return context.RouteStops.Where(x => x.PTNetworkId == ptNetworkId).Max(x => x.RouteStopId);
        }
        catch (Exception)
        {
            return 1;
        }
    }

    /// <summary>
    /// Calculate distances between route stops
    /// this function uses Route stop distances from database to get exact distances 
    /// </summary>
    /// <param name="routeStopContracts">route stop contracts</param>
    /// <param name="ptNetworkId">Pt network id </param>
    /// <param name="routeHeaderId">route header id</param>
    private void CalculateDistances(int ptNetworkId, int routeHeaderId,
        IList<RouteStopContract> routeStopContracts)
    {
        if (!routeStopContracts.Any())
        {
            return;
        }

        // Keys are (origin route stop id, destination route stop id) pairs; two stored rows with
        // the same pair make ToDictionary throw.
        var stopsDistances = _routeStopDistanceService.GetRouteStopDistancesByRouteHeaderId(routeHeaderId, ptNetworkId)
            .ToDictionary(x => (x.OriginRouteStopId, x.DestinationRouteStopId), x => x.Cost);

        //Note: we cant do routeStopContracts.First(x=>x.IsFirstStop) cuz property DistanceFromPrevious should have a value
        var downStream = 0.0;
        // Contracts must already be in stop sequence order, because each stop is measured against
        // the one before it in the list.
        var previousStop = routeStopContracts[0];
        previousStop.DistanceFromPrevious = 0;
        previousStop.TotalDistance = 0;

        for (var i = 1; i < routeStopContracts.Count; i++)
        {
            var currentStop = routeStopContracts[i];

            // Only the directed pair from the previous stop to the current one is looked up; a
            // cost stored for the reverse direction is not used.
            if (!stopsDistances.TryGetValue((previousStop.RouteStopId, currentStop.RouteStopId), out var distance))
            {
                //calculate the distance it self if it does not exist in the table route stop distance as backup
                distance = currentStop.Point.Distance(previousStop.Point);
            }

            // The running total adds unrounded distances, so rounding happens once per value. For
            // example, two legs of 1.004 each show 1.0 apiece, while the total shows 2.01.
            downStream += distance;

            currentStop.DistanceFromPrevious = Math.Round(distance, 2);
            currentStop.TotalDistance = Math.Round(downStream, 2);

            previousStop = currentStop;
        }
    }

    /// <summary>
    /// Calculate distances between route stops
    /// this function will recalculate all distances from given list of route stops  
    /// and will not used distances from route stop distance table
    /// </summary>
    /// <param name="routeStopContracts">route stop contracts</param>
    public static void CalculateDistances(IList<RouteStopContract> routeStopContracts)
    {
        if (!routeStopContracts.Any())
        {
            return;
        }

        // Same accumulation as the database-backed overload, but every leg is the straight-line
        // distance between the two stop points.
        var downStream = 0.0;
        routeStopContracts[0].DistanceFromPrevious = 0;
        routeStopContracts[0].TotalDistance = 0;

        for (var i = 1; i < routeStopContracts.Count; i++)
        {
            var distanceFromPrevious = routeStopContracts[i].Point.Distance(routeStopContracts[i - 1].Point);
            downStream += distanceFromPrevious;
            routeStopContracts[i].DistanceFromPrevious = Math.Round(distanceFromPrevious, 2);
            routeStopContracts[i].TotalDistance = Math.Round(downStream, 2);
        }
    }

    #endregion Private Methods

    /// <summary>
    /// Appends a stop after the highest existing sequence of the route, or at sequence 1 when the
    /// route has no stops, and saves at once.
    /// </summary>
    public void AddStopToBottom(int routeHeaderId, int ptNetworkId, int stopId)
    {
        using var context = DbContextFactory.CreateContextBasedonActiveProject();

        var stopSequence = 1;

        var any = context.RouteStops.Where(x => x.PTNetworkId == ptNetworkId)
            .Any(x => x.RouteHeaderId == routeHeaderId);
        if (any)
        {
            stopSequence = context.RouteStops.Where(x => x.PTNetworkId == ptNetworkId)
                .Where(x => x.RouteHeaderId == routeHeaderId).Max(x => x.StopSequence.Value) + 1;
        }

        // The new id is the maximum across every network, not only this one, so it cannot collide
        // in any network. An empty table gives id 1.
        var maxId = (context.RouteStops.Max(x => (int?)x.RouteStopId) ?? 0) + 1;

        context.RouteStops.Add(new RouteStop
        {
            PTNetworkId = ptNetworkId,
            RouteHeaderId = routeHeaderId,
            StopId = stopId,
            StopSequence = stopSequence,
            RouteStopId = maxId
        });

        context.SaveChanges();
    }

    /// <summary>
    /// Removes every occurrence of the stop from all routes in the network in a single SQL
    /// statement, without loading the rows and without touching trip times.
    /// </summary>
    public void Delete(int stopId, int ptNetworkId)
    {
        using var context = DbContextFactory.CreateContextBasedonActiveProject();

        string query = "Delete from RouteStop where stopId = {0} and ptNetworkId= {1}";

        context.Database.ExecuteSqlCommand(query, stopId, ptNetworkId);
    }

    /// <summary>
    /// Delete route stops from a route
    /// 1. delete route stops
    /// 2. delete trip times of the deleted stops
    /// </summary>
    /// <param name="routeStopContracts">list of route stops to remove</param>
    /// <param name="ptNetworkId">Pt network id</param>
    public void Delete(IEnumerable<RouteStopContract> routeStopContracts, int ptNetworkId)
    {
        // The input is copied to a list so it is enumerated only once.
        var contracts = routeStopContracts.ToList();

        if (contracts.Count == 0)
        {
            // nothing to delete
            return;
        }

        using var context = DbContextFactory.CreateContextBasedonActiveProject();

        var relatedTripHeaderIds = new List<int>();
        var relatedStopIds = new List<int>();

        foreach (var routeStopContract in contracts)
        {
            // First throws if a contract's route stop is not stored under this network and route
            // header.
            context.RouteStops.Remove(context.RouteStops.Where(x => x.PTNetworkId == ptNetworkId)
                .Where(x => x.RouteHeaderId == routeStopContract.RouteHeaderId)
                .First(x => x.RouteStopId == routeStopContract.RouteStopId));

            // Trip headers are looked up by the contract's own network id, while the row removal
            // above and the trip time delete below use the ptNetworkId argument.
            var tripsInRouteQuery = "select tripHeaderId from TripHeader where PTNetworkId = {0}" +
                                    " and RouteHeaderId  = {1}";
            var tripHeaderIds = context.Database.SqlQuery<int>(tripsInRouteQuery,
                routeStopContract.PTNetworkId, routeStopContract.RouteHeaderId).ToList();

            relatedTripHeaderIds.AddRange(tripHeaderIds);
            relatedStopIds.Add(routeStopContract.StopId);
        }

        // The route stop removals are committed before the trip times are deleted.
        context.SaveChanges();

        if (relatedTripHeaderIds.Count == 0 || relatedStopIds.Count == 0)
        {
            return;
        }

        // Removes trip times for every combination of the collected trip headers and stop ids. The
        // ids are integers joined straight into the SQL, and Distinct keeps repeats out of the
        // lists.
        var query = "delete from TripTime where PTNetworkId = {0} and" +
                    " TripHeaderId in (" +
                    string.Join(",", relatedTripHeaderIds.Distinct()) + ")" +
                    " and StopId in (" + string.Join(",", relatedStopIds.Distinct()) + ")";

        // remove all stop times that were related to this stop
        context.Database.ExecuteSqlCommand(query, ptNetworkId);
    }

    /// <summary>
    /// Removes all stops of one route within the network, leaving trip times in place.
    /// </summary>
    public void DeleteRouteHeaderRouteStops(int routeHeaderId, int ptNetworkId)
    {
        using var context = DbContextFactory.CreateContextBasedonActiveProject();

        string query = "Delete from RouteStop where RouteHeaderId = {0} and ptNetworkId= {1}";

        context.Database.ExecuteSqlCommand(query, routeHeaderId, ptNetworkId);
    }

    public List<RouteStopContract> GetStopsByPTNetworkIdAndRouteHeaderId(int ptNetworkId, int routeHeaderId)
    {
        using var context = DbContextFactory.CreateContextBasedonActiveProject();
        // Stops with no coordinates get point (0, 0), so fallback distances to or from them are
        // measured from the origin.
        var stopsInRoute = context.RouteStops.Where(x => x.PTNetworkId == ptNetworkId)
            .Where(x => x.RouteHeaderId == routeHeaderId)
            .Select(x => new RouteStopContract
            {
                PTNetworkId = x.PTNetworkId,
                RouteHeaderId = x.RouteHeaderId.Value,
                RouteStopId = x.RouteStopId,
                StopCode = x.Stop.Code,
                StopId = x.StopId.Value,
                StopName = x.Stop.Name,
                StopSequence = x.StopSequence.Value,
                Point = new BasemapPoint { XCoord = x.Stop.XCoord ?? 0, YCoord = x.Stop.YCoord ?? 0 },
            }).OrderBy(x => x.StopSequence).ToList();

        // Runs only after OrderBy, because the distance calculation relies on sequence order.
        CalculateDistances(ptNetworkId, routeHeaderId, stopsInRoute);

        return stopsInRoute;
    }

    /// <summary>
    /// Returns every route stop in the network, with no stop details and no distances.
    /// </summary>
    public IList<BasemapRouteStop> GetRouteStops(int ptNetworkId)
    {
        using var context = DbContextFactory.CreateContextBasedonActiveProject();

        var routeStops = context.RouteStops.Where(s => s.PTNetworkId == ptNetworkId)
            .Select(x => new BasemapRouteStop
            {
                PTNetworkId = x.PTNetworkId,
                RouteHeaderId = x.RouteHeaderId.Value,
                RouteStopId = x.RouteStopId,
                StopId = x.StopId.Value,
                StopSequence = x.StopSequence.Value,
            }).ToList();

        return routeStops;
    }

    public List<RouteStop> GetStopsByPTNetworkIdAndStopId(int ptNetworkId, int stopId)
    {
        List<RouteStop> stopsInRoute;
        using (var context = DbContextFactory.CreateContextBasedonActiveProject())
        {
            // The route header is loaded eagerly because the list is used after the context is
            // disposed.
            stopsInRoute = context.RouteStops.Include("RouteHeader").Where(s => s.PTNetworkId == ptNetworkId && s.StopId == stopId).ToList();
        }

        return stopsInRoute;
    }

    /// <summary>
    /// Gives each listed stop a sequence equal to its position in the list plus one. Stops of the
    /// route that are not in the list keep their old sequence, and a listed id that is not on the
    /// route makes First throw.
    /// </summary>
    public void MoveStops(IList<RouteStopContract> routeStopContracts, int routeHeaderId, int ptNetworkId)
    {
        using var context = DbContextFactory.CreateContextBasedonActiveProject();
        var routeStops = context.RouteStops.Where(x => x.PTNetworkId == ptNetworkId)
            .Where(x => x.RouteHeaderId.Value == routeHeaderId).OrderBy(x => x.StopSequence).ToList();
        for (var i = 0; i <= routeStopContracts.Count() - 1; i++)
        {
            routeStops.First(x => x.RouteStopId == routeStopContracts[i].RouteStopId).StopSequence = i + 1;
        }

        context.SaveChanges();
    }

    public void Save(IList<RouteStopContract> routeStopContracts, int ptNetworkId, int routeHeaderId)
    {
        // This delete is committed in its own context before the new ids are computed, so the
        // maximum id below ignores this route's old rows.
        using (var context = DbContextFactory.CreateContextBasedonActiveProject())
        {
            var query = "Delete from RouteStop where PTNetworkId = {0} and RouteHeaderId = {1}";

            context.Database.ExecuteSqlCommand(query, ptNetworkId, routeHeaderId);
        }

        var routeStopIdStartPoint = GetMaxRouteStopId(ptNetworkId);

        var counter = 1;

        foreach (var routeStopContract in routeStopContracts)
        {
            routeStopContract.RouteHeaderId = routeHeaderId;
            routeStopContract.StopSequence = counter;
            // Overwrites the contracts passed in. For example, with a maximum id of 40 the stops
            // get ids 41, 42 and so on, and sequences 1, 2 and so on; with no rows in the network
            // the start point is 1, so ids begin at 2.
            routeStopContract.RouteStopId = counter + routeStopIdStartPoint;

            counter++;
        }

        BulkInsert(routeStopContracts);
    }
}
