/*
 * Computes how often public transport services call at stops within a time window, for three uses:
 * a per-stop frequency figure, filtering trip headers by a minimum per-band frequency, and a
 * per-stop, per-service breakdown with route direction. Trip headers for one day come from the
 * trip header service and stops come from the stop service. Route directions come from a database
 * context opened per call. GetStopsFrequencyItems buckets departures into bands of 100 time units
 * starting at beginTime, and both the region frequency and the filter build on those buckets. The
 * PTAL path uses no bands: it counts trip times per grouping key, then keeps one direction per
 * service at each stop.
 */
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Core.Extensions;
using Core.Common;
using Core.Common.Enum;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Interfaces.StopFrequency;
using Core.Contract.Spitfire;
using PointMap;
using System;
using System.Collections.Generic;
using System.Data.Entity.Spatial;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using EnumDirection = Basemap.IO.Contract.CIF.Lite.Direction;

namespace Core.Service.Spitfire.StopFrequency
{
    /// <summary>
    /// Holds only the three injected dependencies and keeps no other state between calls.
    /// </summary>
    public class StopFrequencyService : IStopFrequencyService
    {
        private readonly ITripHeaderService _tripHeaderService;
        private readonly IStopService _stopService;
        private readonly ITRACCDbContextFactory _dbContextFactory;

        public StopFrequencyService(ITripHeaderService tripHeaderService, IStopService stopService, ITRACCDbContextFactory dbContextFactory)
        {
            _tripHeaderService = tripHeaderService;
            _stopService = stopService;
            _dbContextFactory = dbContextFactory;
        }


        /// <summary>
        /// Get Stop Frequency Item for all individual stops in the given list of trip headers.
        /// </summary>
        public IDictionary<int, IDictionary<int, IList<StopFrequencyItem>>> GetStopsFrequencyItems(IReadOnlyList<TripHeaderWithService> tripHeaders, int beginTime, int endTime, CancellationToken cancellationToken = default)
        {
            // Flattens every trip time together with its trip's service and groups them by stop.
            // The ordering by departure time does not change the counts below, which test each
            // band's range directly.
            var tripTimePerStopList = tripHeaders
                .SelectMany(t => t.TripTimes.Select(tt => new
                {
                    ServiceId = t.ServiceId,
                    TripTimeId = tt.TripTimeId,
                    StopId = tt.StopId,
                    DepartureTime = tt.DepartureTime
                }))
                .OrderBy(x => x.DepartureTime)
                .GroupBy(x => x.StopId);

            cancellationToken.ThrowIfCancellationRequested();

            var output = new Dictionary<int, IDictionary<int, IList<StopFrequencyItem>>>();

            tripTimePerStopList.ForeachWithCancellation(stopGroup =>
            {
                var stopId = stopGroup.Key;
                // Each stop that has any trip time gets an entry, even when beginTime is not below
                // endTime. In that case its inner dictionary stays empty.
                output[stopId] = new Dictionary<int, IList<StopFrequencyItem>>();

                // Bands are half-open [time, time+100). For beginTime 700 and endTime 900 the keys
                // are 700 and 800. With endTime 950 a third band keyed 900 counts departures up to
                // 999, past endTime.
                for (var time = beginTime; time < endTime; time += 100)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    output[stopId][time] = new List<StopFrequencyItem>();

                    // Every service that calls at the stop gets an item in every band, even with a
                    // count of zero. So each band list is non-empty, and the min and max reads in
                    // callers see zeros for idle bands. The service grouping is rebuilt for each
                    // band.
                    stopGroup.GroupBy(s => s.ServiceId).ForeachWithCancellation(serviceGroup =>
                    {
                        var serviceId = serviceGroup.Key;
                        var numberOfTripTimes = serviceGroup.Count(t => t.DepartureTime >= time && t.DepartureTime < time+100);
                        var stopFrequencyItem = new StopFrequencyItem(stopId, serviceId, numberOfTripTimes, time);
                        output[stopId][time].Add(stopFrequencyItem);
                    }, cancellationToken);
                }
            }, cancellationToken);

            return output;
        }

        /// <summary>
        ///  Get Stop Frequency of a region.
        /// </summary>
        public IList<StopWithFrequencyContract> GetStopsFrequency(
            int ptNetworkId,
            DaysEnum workingDay,
            int beginTime,
            int endTime,
            IEnumerable<VehicleType> vehicleTypes,
            StopFrequencyTypeEnum frequencyType,
            CancellationToken cancellationToken = default)
        {
            var tripHeaders = _tripHeaderService.GetTripHeadersForSpecificDay(
                ptNetworkId,
                vehicleTypes,
                workingDay,
                beginTime,
                endTime,
                cancellationToken).ToList();

            cancellationToken.ThrowIfCancellationRequested();

            var stopFrequencyItems = GetStopsFrequencyItems(
                tripHeaders,
                beginTime,
                endTime,
                cancellationToken);

            // Suspended stops are left out, and Frequency starts at 0. The query is deferred and
            // runs when the private overload's result is listed below.
            var stops = _stopService.GetStops(ptNetworkId)
                .Where(s => !s.Suspend)
                .Select(s => new StopWithFrequencyContract
                {
                    PTNetworkId = s.PTNetworkId,
                    Name = s.Name,
                    StopId = s.StopId,
                    Code = s.Code,
                    XCoord = s.XCoord,
                    YCoord = s.YCoord,
                    Suspend = s.Suspend,
                    Town = s.Town,
                    Frequency = 0,
                });

            cancellationToken.ThrowIfCancellationRequested();

            return GetStopsFrequency(stopFrequencyItems, stops, frequencyType, cancellationToken).ToList();
        }


        /// <summary>
        /// Filter Trip Header which does not meet the given minimum stop frequency.
        /// </summary>
        public IEnumerable<TripHeaderWithService> FilterTripHeaderMinStopFrequency(
            IReadOnlyList<TripHeaderWithService> tripHeaders,
            int beginTime,
            int endTime,
            int minStopFrequency,
            CancellationToken cancellationToken = default)
        {
            // This method is an iterator, so nothing here runs until the result is enumerated. The
            // frequency items, the service-to-stop map and the trimming all happen at that point.
            var stopsFrequencyItems = GetStopsFrequencyItems(tripHeaders, beginTime, endTime, cancellationToken);

            // Keyed by service id; each set holds the stops where that service meets the
            // threshold.
            Dictionary<int, HashSet<int>> stopServiceIdsHashSet = new Dictionary<int, HashSet<int>>();

            stopsFrequencyItems.Keys.ForeachWithCancellation(stopId =>
            {
                foreach (var stopFrequencyByService in stopsFrequencyItems[stopId].SelectMany(f => f.Value).GroupBy(f => f.ServiceId))
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // A service qualifies at a stop only if its weakest band reaches the
                    // threshold. With minStopFrequency 2 and band counts 3 and 1, the minimum is
                    // 1, so that stop is not kept for that service.
                    if (stopFrequencyByService.Min(f => f.NumberOfTripTimes) >= minStopFrequency)
                    {
                        var serviceId = stopFrequencyByService.Key;

                        if (!stopServiceIdsHashSet.ContainsKey(serviceId))
                        {
                            stopServiceIdsHashSet.Add(serviceId, new HashSet<int>());
                        }
                        stopServiceIdsHashSet[serviceId].Add(stopId);
                    }
                }
            }, cancellationToken);


            foreach (var tripHeader in tripHeaders)
            {
                cancellationToken.ThrowIfCancellationRequested();

                HashSet<int> stopsIds;

                // Headers whose service qualifies at no stop are dropped.
                if (!stopServiceIdsHashSet.TryGetValue(tripHeader.ServiceId, out stopsIds))
                    continue;

                // This replaces TripTimes on the caller's header objects, so the input headers are
                // changed as the result is enumerated.
                tripHeader.TripTimes = tripHeader.TripTimes.Where(t => stopsIds.Contains(t.StopId)).ToList();

                if (!tripHeader.TripTimes.Any())
                    continue;

                yield return tripHeader;
            }
        }


        /// <summary>
        /// Get PTAL Stop Frequency of a Stop with the distinct route direction and service of the trip headers.
        /// </summary>
        public IDictionary<int, IList<PTALStopFrequencyItem>> GetPTALStopFrequency(
            int ptNetworkId,
            DaysEnum workingDay,
            int beginTime,
            int endTime,
            IEnumerable<VehicleType> vehicleTypes,
            DbGeometry extent,
            CancellationToken cancellationToken = default)
        {
            // Stop ids inside the extent, without suspended stops; trip times at any other stop
            // are ignored below.
            var stops = _stopService.GetStops(ptNetworkId, extent)
                .Where(s => !s.Suspend)
                .Select(s => s.StopId)
                .ToHashSet();

            cancellationToken.ThrowIfCancellationRequested();

            // Returning here skips the trip header and route direction queries when the extent
            // holds no active stop.
            if (!stops.Any())
            {
                return new Dictionary<int, IList<PTALStopFrequencyItem>>();
            }

            var tripHeaders = _tripHeaderService.GetTripHeadersForSpecificDay(
                ptNetworkId,
                vehicleTypes,
                workingDay,
                beginTime,
                endTime,
                cancellationToken).ToList();

            cancellationToken.ThrowIfCancellationRequested();

            var routeDirectionDictionary = GetRouteDirectionDictionary(ptNetworkId);

            cancellationToken.ThrowIfCancellationRequested();

            // The direction lookup requires every trip header's RouteHeaderId to be in the
            // network's route headers, or the indexer throws KeyNotFoundException. Each distinct
            // combination of service, route, stop, vehicle type and direction becomes one item
            // whose StopFrequency is its number of trip times.
            var stopFrequencySortedByStopId = tripHeaders
                .SelectMany(t => t.TripTimes.Select(tt => new
                {
                    TripTime = tt,
                    RouteHeaderId = t.RouteHeaderId,
                    ServiceId = t.ServiceId,
                    VehicleType = t.VehicleType,
                    Direction = routeDirectionDictionary[t.RouteHeaderId],
                }))
                .Where(t => stops.Contains(t.TripTime.StopId))
                .GroupBy(t => new
                {
                    ServiceId = t.ServiceId,
                    RouteHeaderId = t.RouteHeaderId,
                    StopId = t.TripTime.StopId,
                    VehicleType = t.VehicleType,
                    Direction = t.Direction,
                })
                .Select(x => new PTALStopFrequencyItem
                {
                    StopId = x.Key.StopId,
                    RouteHeaderId = x.Key.RouteHeaderId,
                    ServiceId = x.Key.ServiceId,
                    VehicleType = x.Key.VehicleType,
                    Direction = x.Key.Direction,
                    StopFrequency = x.Count()
                })
                .GroupBy(s => s.StopId)
                .ToDictionary(x => x.Key, x => (IList<PTALStopFrequencyItem>)x.ToList());

            // The lists built by ToList are List instances, which the recalculation casts to and
            // edits in place.
            RecalculateStopFrequencyForDirectionalStop(stopFrequencySortedByStopId, cancellationToken);

            return stopFrequencySortedByStopId;
        }



        /// <summary>
        /// Update Stop Frequency Property in the given stop contact list based on frequency type (minimum or average).
        /// </summary>
        private IEnumerable<StopWithFrequencyContract> GetStopsFrequency(
            IDictionary<int, IDictionary<int, IList<StopFrequencyItem>>> stopFrequencyItems,
            IEnumerable<StopWithFrequencyContract> stops,
            StopFrequencyTypeEnum frequencyType,
            CancellationToken cancellationToken = default)
        {
            foreach (var stop in stops)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // A stop with no trip times keeps Frequency 0.
                if (!stopFrequencyItems.TryGetValue(stop.StopId, out var stopFrequencySortedByTime))
                {
                    yield return stop;
                    continue;
                }

                // The result is the lowest band value over the window, so one quiet band sets the
                // stop's figure. If the stop's band dictionary is empty, Frequency ends as
                // int.MaxValue.
                var minFrequency = int.MaxValue;

                foreach (var key in stopFrequencySortedByTime.Keys)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var stopFrequencyItemList = stopFrequencySortedByTime[key];

                    var frequency = CalculateFrequencyForTheSpecificTimeRange(frequencyType, stopFrequencyItemList);

                    if (frequency < minFrequency)
                    {
                        minFrequency = frequency;
                        // No band can go below zero, so the remaining bands are skipped.
                        if (minFrequency == 0)
                            break;
                    }
                }

                stop.Frequency = minFrequency;
                yield return stop;
            }
        }


        /// <summary>
        /// Calculate the trip frequency based on the frequency type for the given time range.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        private int CalculateFrequencyForTheSpecificTimeRange(StopFrequencyTypeEnum frequencyType, IList<StopFrequencyItem> stopFrequencyItems)
        {
            switch (frequencyType)
            {
                // ByService takes the largest single-service count in the band. ByCombinedStops
                // adds the counts of all services. With counts 3 and 2, ByService gives 3 and
                // ByCombinedStops gives 5.
                case StopFrequencyTypeEnum.ByService:
                    return stopFrequencyItems.Max(x => x.NumberOfTripTimes);
                case StopFrequencyTypeEnum.ByCombinedStops:
                    return stopFrequencyItems.Sum(x => x.NumberOfTripTimes);
                default:
                    throw new ArgumentOutOfRangeException(nameof(frequencyType), frequencyType, null);
            }
        }


        /// <summary>
        /// Get the dictionary with key is route header id and value is direction from the given network id.
        /// </summary>
        private Dictionary<int, EnumDirection> GetRouteDirectionDictionary(int ptNetworkId)
        {
            // A context is opened and disposed for this single query.
            using (var db = _dbContextFactory.CreateContextBasedonActiveProject())
            {
                // AsEnumerable ends the database query after selecting the id and direction name,
                // so EnumDirectionParse runs in memory rather than being translated to SQL.
                return db.RouteHeaders
                    .Where(r => r.PTNetworkId == ptNetworkId)
                    .Select(r => new
                    {
                        r.RouteHeaderId,
                        r.RouteDirection.Name
                    })
                    .AsEnumerable()
                    .ToDictionary(r => r.RouteHeaderId,
                        r => EnumDirectionParse(r.Name));
            }
        }


        /// <summary>
        /// Parse the string name and convert it to Direction.
        /// </summary>
        private EnumDirection EnumDirectionParse(string name)
        {
            switch (name)
            {
                case "O":
                    return EnumDirection.Outbound;
                case "I":
                    return EnumDirection.Inbound;
                case "C":
                    return EnumDirection.Circular;
                default:
                    return EnumDirection.Outbound;
            }

        }


        /// <summary>
        /// Recalculate Stop Frequency for Directional Stop
        /// </summary>
        private void RecalculateStopFrequencyForDirectionalStop(IDictionary<int, IList<PTALStopFrequencyItem>> stopFrequency, CancellationToken cancellationToken = default)
        {
            foreach (int stopId in stopFrequency.Keys.WithCancellation(cancellationToken))
            {
                // The cast relies on GetPTALStopFrequency storing List instances. The list is
                // edited in place, so the dictionary sees the result.
                var stopFrequencyItems = (List<PTALStopFrequencyItem>)stopFrequency[stopId];

                // Only a service with more than one item at this stop is collapsed, such as one
                // arriving on several routes, vehicle types or directions. GroupBy buffers its
                // groups on first read, so removing items from the list below does not disturb
                // this loop.
                foreach (var detailedGroup in stopFrequencyItems.GroupBy(s => s.ServiceId)
                    .Where(g => g.Count() > 1)
                    .WithCancellation(cancellationToken))
                {
                    var serviceId = detailedGroup.Key;

                    var groupByDirection = detailedGroup.GroupBy(s => s.Direction);

                    // All of the service's items leave the list; only the one chosen below is
                    // added back.
                    stopFrequencyItems.RemoveAll(s => s.ServiceId == serviceId);

                    var removedItems = new List<PTALStopFrequencyItem>();

                    foreach (var directionGroup in groupByDirection.WithCancellation(cancellationToken))
                    {
                        if (directionGroup.Count() > 1)
                        {
                            // Adds the direction's frequencies into its first item. That item is
                            // changed in place and keeps its own route and vehicle type.
                            var removedItem = directionGroup.Aggregate((s1, s2) =>
                            {
                                s1.StopFrequency += s2.StopFrequency;
                                return s1;
                            });
                            removedItems.Add(removedItem);
                        }
                        else
                        {
                            removedItems.Add(directionGroup.First());
                        }
                    }

                    // Example: outbound items of 4 and 3 and an inbound item of 6 give outbound 7
                    // and inbound 6. The outbound item with StopFrequency 7 is kept, leaving the
                    // service one item at this stop.
                    var item = removedItems.MaxBy(s => s.StopFrequency);
                    stopFrequencyItems.Add(item);
                }
            }
        }
    }
}
