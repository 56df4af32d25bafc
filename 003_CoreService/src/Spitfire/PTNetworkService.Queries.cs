/*
 * Read-only queries over the active project's database. Most methods open their own context
 * through DbContextFactory, filter rows by network id, and return lists, dictionaries or contract
 * network objects. GetCalculationPtNetwork does not query a context itself; it chains the stop,
 * trip header, frequency, DRT and clustering helpers in a fixed order.
 * GetSpitfirePTNetworkWithChildObjects loads each child table untracked, maps it with AutoMapper,
 * then links route headers to their services.
 */
using AutoMapper;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common.Enum;
using Core.Contract;
using Core.Contract.Data;
using Core.Contract.Extensions;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Interfaces.StopFrequency;
using Core.Contract.Params;
using Core.Contract.Spitfire;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Spatial;
using System.Linq;
using System.Threading;
using GARLELIO.Services.Data.Entities.Views;

namespace Core.Service.Spitfire
{
    using BaseService = Basemap.IO.Contract.CIF.Lite.Service;
    public partial class PTNetworkService : HeaderedBaseService, IPTNetworkService
    {
        /// <summary>
        /// Distinct runs inside the database query, and each raw value is then cast to the
        /// VehicleType enum; a network with no services gives an empty list.
        /// </summary>
        public List<VehicleType> GetVehicleTypes(int ptNetworkId)
        {
            var vTypes = new List<VehicleType>();
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                context.Services.Where(s => s.PTNetworkId == ptNetworkId).Select(s => s.VehicleType).Distinct().ToList().ForEach(v => vTypes.Add((VehicleType)v));
            }
            return vTypes;
        }

        /// <summary>
        /// A non-numeric or out-of-range id returns an empty dictionary instead of throwing.
        /// </summary>
        public Dictionary<string, string> GetOtherInfoes(string id)
        {
            int ptNetworkId;

            try
            {
                ptNetworkId = Convert.ToInt32(id);
            }
            catch (Exception)
            {
                return new Dictionary<string, string>();
            }

            var dict = new Dictionary<string, string>();
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Find returns null for an unknown id, which gives an empty dictionary.
                var ptnetwork = context.PTNetworks.Find(Convert.ToInt32(ptNetworkId));
                if (ptnetwork == null)
                {
                    return dict;
                }

                // Keys carry a trailing colon and space so they can be shown as labels; the values
                // use default ToString formatting.
                dict.Add("Created On: ", ptnetwork.CreatedOn.ToString());
                dict.Add("Number of Stops: ", ptnetwork.NumberOfStops.ToString());
                dict.Add("Number of Services: ", ptnetwork.NumberOfServices.ToString());
                dict.Add("Number of TripTimes: ", ptnetwork.NumberOfTripTimes.ToString());
            }

            return dict;
        }

        public bool NetworkHasFare(int ptNetworkId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Any becomes an existence query, so no fare rows are loaded; true as soon as one
                // fare combination belongs to the network.
                var hasFare = context.FareCombinations.Any(s => s.PTNetworkId == ptNetworkId);
                return hasFare;
            }
        }

        public IEnumerable<string> GetStopServiceNumbers(int ptNetworkId, int stopId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var services = new List<string>();

                // Route stops come from the route stop service rather than from this context.
                var routeStops = _routeStopsService.GetStopsByPTNetworkIdAndStopId(ptNetworkId, stopId);

                // One service id is taken per route stop, with no de-duplication, so a service
                // reached by several route stops adds its numbers once for each.
                var serviceIds = routeStops.Select(routeStop => routeStop.RouteHeader.ServiceId);

                foreach (var serviceId in serviceIds)
                {
                    // On each pass, ToList loads the whole Services table and then filters it in
                    // memory by network and service id.
                    services.AddRange(context.Services.ToList().Where(s => s.PTNetworkId == ptNetworkId && s.ServiceId == serviceId).Select(s => s.Number).ToList());
                }

                return services;
            }
        }

        /// <summary>
        /// Get All the Spitfire Networks
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Core.Contract.Spitfire.SpitfirePTNetwork> GetAll()
        {
            var lstPtNetwork = new List<Core.Contract.Spitfire.SpitfirePTNetwork>();
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Only networks whose Status converts to 1 are kept, with the highest PTNetworkId
                // first.
                var ptNetworks = context.PTNetworks.Where(x => (int)x.Status == 1).OrderByDescending(x => x.PTNetworkId).ToList();
                foreach (var ptNetwork in ptNetworks)
                {
                    lstPtNetwork.Add(GetSpitfirePTNetwork(ptNetwork));
                }
                return lstPtNetwork;
            }
        }

        /// <summary>
        /// Loads a calculation network by routes
        /// </summary>
        /// <param name="ptParams"></param>
        /// <param name="cancellationToken"></param>
        public Core.Contract.Spitfire.SpitfirePTNetwork GetCalculationPtNetwork(LoadPTNetworkRoutesParams ptParams, CancellationToken cancellationToken = default(CancellationToken))
        {
            // When ApplyExtent is set, stops are limited to the extent geometry; otherwise every
            // stop of the network is used.
            var stops = ptParams.ApplyExtent
                ? _stopService.GetStops(ptParams.PTNetworkId, ptParams.Extent.ToDbGeometry())
                : _stopService.GetStops(ptParams.PTNetworkId);

            cancellationToken.ThrowIfCancellationRequested();

            // Suspended stops are dropped, and their ids go into a hash set for fast lookups while
            // trip headers are chosen.
            var activeStops = stops.Where(s => !s.Suspend).ToList();
            var activeStopIds = new HashSet<int>(activeStops.Select(s => s.StopId));
            var tripHeaders = GetTripHeadersForActiveStops(ptParams, activeStopIds, cancellationToken);

            // The result is not assigned, so this works on tripHeaders in place; it runs before
            // the frequency filter, which therefore sees the adjusted headers.
            RemoveBackwardTiming(tripHeaders, cancellationToken);

            if (ptParams.HasStopFrequency)
            {
                tripHeaders = _stopFrequencyService.FilterTripHeaderMinStopFrequency(tripHeaders, ptParams.DepartureTime, ptParams.ArrivalTime, (int)ptParams.StopFrequencyPerHour, cancellationToken).ToList();
            }

            // Trip times are flattened from the remaining headers and sorted by TripTimeId, so
            // their order does not depend on header order.
            var tripTimes = tripHeaders.SelectMany(t => t.TripTimes).OrderBy(tt => tt.TripTimeId).ToList();

            cancellationToken.ThrowIfCancellationRequested();

            var spitfireNetwork = new Core.Contract.Spitfire.SpitfirePTNetwork()
            {
                Stops = activeStops,
                TripHeaders = tripHeaders.OfType<TripHeader>().ToList(),
                TripTimes = tripTimes,
            };

            // DRTServiceIds must not be null, because Any throws on a null source.
            if (ptParams.DRTServiceIds.Any())
            {
                spitfireNetwork.Routes = GetDRTRoutes(ptParams, cancellationToken);
                // Called after Routes is assigned, because it receives the whole network.
                InitiateDRTStops(spitfireNetwork, cancellationToken);
            }

            // Clustering runs last and only for a non-zero value, so it sees the stops added by
            // the DRT step.
            if (ptParams.ClusterAccrucayValue != 0)
            {
                ApplyStopClustring(spitfireNetwork, ptParams.ClusterAccrucayValue, cancellationToken);
            }

            return spitfireNetwork;
        }

        public SpitfirePTNetwork GetNetworkWithVehicleTypes(int ptNetworkId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Single throws if no network, or more than one, has this id.
                var ptnetwork = context.PTNetworks.Single(n => n.PTNetworkId == ptNetworkId);
                return MapToContractObjectWithVehicleTypes(ptnetwork);
            }
        }

        public Dictionary<string, int> GetStopIdAndCode(int ptNetworkId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // ToDictionary throws if two stops share a Code or if a Code is null.
                return context.VwLimitedStopInfoes.Where(s => s.PTNetworkId == ptNetworkId).ToDictionary(info => info.Code, s => s.StopId);
            }
        }

        public SpitfirePTNetwork GetSpitfirePTNetworkWithChildObjects(int ptNetworkId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // With proxies off, entities are plain objects and are not lazy-loaded after the
                // context is disposed.
                context.Configuration.ProxyCreationEnabled = false;

                var services = new List<Basemap.IO.Contract.CIF.Lite.Service>();
                // First throws InvalidOperationException when the network id does not exist.
                var spitfireNetwork = GetSpitfirePTNetwork(context.PTNetworks.First(x => x.PTNetworkId == ptNetworkId));

                var stops = context.Stops.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking().ToList();
                var servicesent = context.Services.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking().ToList();
                var tripHeaders = context.TripHeaders.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking().ToList();
                // Trip times are projected in SQL straight into contract objects, with the vehicle
                // type read through the header, route and service joins; a null in any column read
                // with Value fails the query.
                var tripTimes = context.TripTimes.Where(x => x.PTNetworkId == ptNetworkId).OrderBy(x => x.TripTimeId).Select(x => new Basemap.IO.Contract.CIF.Lite.TripTime()
                {
                    PTNetworkId = x.PTNetworkId,
                    TripHeaderId = x.TripHeaderId.Value,
                    TripTimeId = x.TripTimeId,
                    StopId = x.StopId.Value,
                    ArrivalTime = x.ArrivalTime.Value,
                    DepartureTime = x.DepartureTime.Value,
                    VehicleType = (VehicleType)x.TripHeader.RouteHeader.Service.VehicleType
                }).ToList();
                var routeDirections = context.RouteDirections.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking().ToList();
                var routeHeaders = context.RouteHeaders.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking().ToList();
                var routeSteps = context.RouteStops.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking().ToList();
                // FareCombinations is loaded eagerly because lazy loading is unavailable without
                // proxies, and ReadFares needs these rows.
                var fareUserTickets = context.FareUserTickets
                    .Include("FareCombinations")
                    .Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking().ToList();

                var farePasses = context.FarePasses.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking().ToList();
                // Each entity list is mapped into the matching collection already on
                // spitfireNetwork.
                Mapper.Map(stops, spitfireNetwork.Stops);
                Mapper.Map(servicesent, services);
                Mapper.Map(routeDirections, spitfireNetwork.RouteDirections);
                Mapper.Map(routeHeaders, spitfireNetwork.RouteHeaders);
                Mapper.Map(routeSteps, spitfireNetwork.RouteStops);
                Mapper.Map(tripHeaders, spitfireNetwork.TripHeaders);
                spitfireNetwork.TripTimes = tripTimes;

                // Runs after the route headers are mapped, so fares are attached to the contract
                // route headers.
                ReadFares(spitfireNetwork.RouteHeaders, fareUserTickets, farePasses);
                // ToDictionary throws on a duplicate ServiceId, and the indexer below throws
                // KeyNotFoundException if a route header names a service outside this network.
                var servicesByServiceId = services.ToDictionary(s => s.ServiceId);
                foreach (var routeHeader in spitfireNetwork.RouteHeaders)
                {
                    routeHeader.Service = servicesByServiceId[routeHeader.ServiceId];
                }

                // Services receives a new list holding the mapped services.
                spitfireNetwork.Services = new List<BaseService>(services);
                return spitfireNetwork;
            }
        }

        /// <summary>
        /// get all the stops in min frequency from origin header with buffer
        /// </summary>
        /// <param name="ptNetworkId"></param>
        /// <param name="originHeaderId"></param>
        /// <param name="distance"></param>
        /// <param name="workingDay"></param>
        /// <param name="frequencyType"></param>
        /// <param name="minFrequencyPerHour"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public IList<Stop> GetLAStops(int ptNetworkId, int originHeaderId, int distance, DayOfWeek workingDay, int beginTime, int endTime, IEnumerable<VehicleType> vehicleTypes, StopFrequencyTypeEnum frequencyType, int minFrequencyPerHour, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Throws if no origin header has this id, since its Extent is read at once.
            var originHeader = _originHeaderService.GetOriginHeaderById(originHeaderId);
            // The extent is parsed from well-known text and buffered by distance in the geometry's
            // own units; for example, 500 widens it by 500 units on every side.
            var extendedExtents = DbGeometry.FromText(originHeader.Extent).Buffer(distance);
            var stops = _stopService.GetStops(ptNetworkId, extendedExtents);

            cancellationToken.ThrowIfCancellationRequested();

            // Frequencies are computed for one day, the beginTime to endTime window and the given
            // vehicle types.
            var stopsFrequency = _stopFrequencyService.GetStopsFrequency(ptNetworkId, workingDay.ToDaysEnum(), beginTime, endTime, vehicleTypes, frequencyType, cancellationToken);
            // The threshold is inclusive: with a minimum of 4, a stop with frequency 4 passes and
            // one with 3 does not.
            var stopsInMinStopsFrequency = new HashSet<int>(stopsFrequency.Where(s => s.Frequency >= minFrequencyPerHour).Select(s => s.StopId));

            // Only stops inside the buffered extent that also meet the frequency threshold are
            // kept, in the order they came from the stop service.
            return stops.Where(s => stopsInMinStopsFrequency.Contains(s.StopId)).ToList();
        }
    }
}
