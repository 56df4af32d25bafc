/*
 * Loads one public transport network's services, trip headers, trip times, route stops and stops
 * from the database context, always filtered by network id, and maps the entity rows into contract
 * types with AutoMapper. GetServices and GetTripHeaders also load side tables for the whole
 * network into dictionaries and attach each side record by id, leaving null where no match exists.
 * These two are lazy iterators, so every one of their queries runs only on first enumeration, and
 * the context must still be open then. InitiateDRTStops then gives DRT routes generated stops
 * numbered after the highest existing stop id, and CalculateExtent returns a bounding box for a
 * set of points.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using AutoMapper;
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Core.Extensions;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Spitfire.Contract;
using TRACCEntities = GARLELIO.Services.Data.Entities;
using Stop = Basemap.IO.Contract.CIF.Lite.Stop;
using ThinkGeo.Core;
using Service = Basemap.IO.Contract.CIF.Lite.Service;
using SpitfireContract = Basemap.IO.Contract;
using System.Collections.Concurrent;

namespace Core.Service.Spitfire
{
    using BaseService = Basemap.IO.Contract.CIF.Lite.Service;
    public partial class PTNetworkService : HeaderedBaseService, IPTNetworkService
    {
        #region GetServices

        /// <summary>
        /// Side tables are read for the whole network, not only for serviceIds, and ToDictionary
        /// throws if a side table holds two rows with the same key.
        /// </summary>
        private IEnumerable<BaseService> GetServices(ITRACCDbContext spitfireContext, int ptNetworkId, IEnumerable<int> serviceIds)
        {
            var services = spitfireContext.Services.Where(s => s.PTNetworkId == ptNetworkId && serviceIds.Contains(s.ServiceId)).AsNoTracking().ToArray();
            var assistanceService = spitfireContext.ServiceAssistanceServices.Where(s => s.PTNetworkId == ptNetworkId).ToDictionary(s => s.ServiceId, Mapper.Map<TRACCEntities.ServiceAssistanceService, AssistanceService>);
            var serviceFacilitySet = spitfireContext.ServiceServiceFacilitySets.Where(s => s.PTNetworkId == ptNetworkId).ToDictionary(s => s.ServiceId, Mapper.Map<TRACCEntities.ServiceServiceFacilitySet, SpitfireContract.ServiceFacilitySet>);
            var accessVehicleEquipment = spitfireContext.AccessVehicleEquipments.Where(s => s.PTNetworkId == ptNetworkId).ToDictionary(s => s.Id, Mapper.Map<TRACCEntities.AccessVehicleEquipment, AccessVehicleEquipment>) 
                ?? throw new ArgumentNullException(@"spitfireContext.AccessVehicleEquipments
                .Where(s => s.PTNetworkId == ptNetworkId)
                .ToDictionary(s => s.Id, Mapper.Map<TRACCEntities.AccessVehicleEquipment, AccessVehicleEquipment>)");

            var vehiclePassengerInfoEquipment = spitfireContext.VehiclePassengerInfoEquipments.Where(s => s.PTNetworkId == ptNetworkId).ToDictionary(s => s.Id, Mapper.Map<TRACCEntities.VehiclePassengerInfoEquipment, SpitfireContract.CIF.Lite.VehiclePassengerInfoEquipment>);
            var wheelchairVehicleEquipment = spitfireContext.WheelchairVehicleEquipments.Where(s => s.PTNetworkId == ptNetworkId).ToDictionary(s => s.Id, Mapper.Map<TRACCEntities.WheelchairVehicleEquipment, WheelchairVehicleEquipment>);

            foreach (var service in services)
            {
                var mappedService = Mapper.Map<TRACCEntities.Service, SpitfireContract.CIF.Lite.Service>(service);

                // A null booking collection stays null rather than becoming an empty list; each
                // booking's national number is wrapped into a ContactTelephoneNumber after
                // mapping, replacing whatever the mapper put there.
                mappedService.OperatorAccessibilityBookings = service.OperatorAccessibilityBookings?.Select(oab => {
                    var caedOab = Mapper.Map<TRACCEntities.AccessibilityBooking, OperatorAccessibilityBooking>(oab);
                    caedOab.ContactTelephoneNumber = new SpitfireContract.ContactTelephoneNumber { TelNationalNumber = oab.TelNationalNumber };
                    return caedOab;
                })?.ToList();
                // A service with no matching side row gets null rather than an exception.
                mappedService.AssistanceService = assistanceService.ContainsKey(service.ServiceId) ? assistanceService[service.ServiceId] : null;
                mappedService.ServiceFacilitySet = serviceFacilitySet.ContainsKey(service.ServiceId) ? serviceFacilitySet[service.ServiceId] : null;
                // Equipment is attached only when the service has a foreign key and that key
                // exists in the network's equipment table; a dangling key also yields null.
                mappedService.AccessVehicleEquipment = !service.AccessVehicleEquipmentId.HasValue || !accessVehicleEquipment.ContainsKey(service.AccessVehicleEquipmentId.Value)

                    ? null : accessVehicleEquipment[service.AccessVehicleEquipmentId.Value];

                mappedService.VehiclePassengerInfoEquipment = !service.VehiclePassengerInfoEquipmentId.HasValue || !vehiclePassengerInfoEquipment.ContainsKey(service.VehiclePassengerInfoEquipmentId.Value)
                    ? null : vehiclePassengerInfoEquipment[service.VehiclePassengerInfoEquipmentId.Value];

                mappedService.WheelchairVehicleEquipment = !service.WheelchairVehicleEquipmentId.HasValue || !wheelchairVehicleEquipment.ContainsKey(service.WheelchairVehicleEquipmentId.Value)
                    ? null : wheelchairVehicleEquipment[service.WheelchairVehicleEquipmentId.Value];

                yield return mappedService;
            }
        }
        
        #endregion

        #region GetTripHeaders

        private IEnumerable<TripHeader> GetTripHeaders(ITRACCDbContext spitfireContext, int ptNetworkId, HashSet<int> routeHeaderIds)
        {
            // Only trip headers with at least one trip time are kept, so trip headers with no
            // times never reach the caller.
            var tripHeaders = spitfireContext.TripHeaders.Where(r => r.PTNetworkId == ptNetworkId && routeHeaderIds.Contains(r.RouteHeaderId.Value) && r.TripTimes.Any()).ToList();
            var assistanceService = spitfireContext.TripHeaderAssistanceServices.Where(t => t.PTNetworkId == ptNetworkId).ToDictionary(t => t.TripHeaderId, Mapper.Map<TRACCEntities.TripHeaderAssistanceService, AssistanceService>);
            var serviceFacilitySet = spitfireContext.TripHeaderServiceFacilitySets.Where(t => t.PTNetworkId == ptNetworkId).ToDictionary(t => t.TripHeaderId, Mapper.Map<TRACCEntities.TripHeaderServiceFacilitySet, SpitfireContract.ServiceFacilitySet>);

            // The dictionary lookups use the mapped TripHeaderId, so they depend on the mapping
            // copying that id across.
            foreach(var tripHeader in tripHeaders.Select(Mapper.Map<TripHeader>))
            {
                tripHeader.AssistanceService = assistanceService.ContainsKey(tripHeader.TripHeaderId) ? assistanceService[tripHeader.TripHeaderId] : null;
                tripHeader.ServiceFacilitySet = serviceFacilitySet.ContainsKey(tripHeader.TripHeaderId) ? serviceFacilitySet[tripHeader.TripHeaderId] : null;

                yield return tripHeader;
            }
        }

        #endregion

        #region GetTripTimes

        private List<TripTime> GetTripTimes(ITRACCDbContext spitfireContext, int ptNetworkId)
        {
            // The projection runs inside the query, taking VehicleType from the owning service
            // through trip header and route header; rows are ordered by TripTimeId so callers get
            // a stable sequence.
            var tripTimes = spitfireContext.TripTimes.Include(x => x.TripHeader.RouteHeader.Service).Where(r => r.PTNetworkId == ptNetworkId).OrderBy(x => x.TripTimeId)
                .Select(x => new TripTime
                {
                    PTNetworkId = x.PTNetworkId,
                    TripHeaderId = x.TripHeaderId.Value,
                    TripTimeId = x.TripTimeId,
                    StopId = x.StopId.Value,
                    ArrivalTime = x.ArrivalTime.Value,
                    DepartureTime = x.DepartureTime.Value,
                    VehicleType = (VehicleType)x.TripHeader.RouteHeader.Service.VehicleType
                }).AsNoTracking().ToList();

            return tripTimes;
        }

        #endregion

        #region GetRouteStops

        private List<RouteStop> GetRouteStops(ITRACCDbContext spitfireContext, int ptNetworkId, HashSet<int> routeHeaderIds)
        {
            // AsEnumerable moves the mapping into memory, so Mapper.Map runs on materialised rows
            // instead of being translated to SQL.
            var routeStops = spitfireContext.RouteStops.Where(s => s.PTNetworkId == ptNetworkId && routeHeaderIds.Contains(s.RouteHeaderId.Value)).AsNoTracking().AsEnumerable().Select(Mapper.Map<RouteStop>).ToList();

            return routeStops;
        }

        #endregion

        #region GetStops

        private List<Stop> GetStops(ITRACCDbContext spitfireContext, int ptNetworkId)
        {
            var stops = spitfireContext.Stops.Where(s => s.PTNetworkId == ptNetworkId).AsNoTracking().AsEnumerable().Select(Mapper.Map<Stop>).ToList();

            foreach (var stop in stops)
            {
                // Empty names and towns become null, for example Town "" turns into null;
                // whitespace-only values are left as they are.
                stop.Name = string.IsNullOrEmpty(stop.Name) ? null : stop.Name;
                stop.Town = string.IsNullOrEmpty(stop.Town) ? null : stop.Town;
            }

            return stops;
        }
        #endregion

        private static void InitiateDRTStops(PTNetwork network, CancellationToken cancellationToken = default(CancellationToken))
        {
            // New ids start just above the highest existing stop id, e.g. stops 3, 7 and 12 give a
            // first new id of 13; with no stops numbering starts at 1.
            var startStopId = network.Stops != null && network.Stops.Any() ? network.Stops.Max(x => x.StopId) + 1 : 1;
            // Only DRT routes that have no stop yet get one, each receiving the next id in turn.
            foreach (var route in network.Routes.OfType<DRTRoute>().Where(x => x.StopId == null).WithCancellation(cancellationToken))
            {
                var point = new PointShape(route.DropOffPointLocationString);
                // The stop list is created only when the first DRT route needs a stop.
                if (network.Stops == null)
                    network.Stops = EmptyListOf(network.Stops);
                // Each generated stop is coded from its route, e.g. route 5 gives "DRTRoute:5",
                // and carries the route id in Id.
                network.Stops.Add(new DRTStop
                {
                    StopId = startStopId,
                    Code = $"DRTRoute:{route.RouteId}",
                    XCoord = point.X,
                    YCoord = point.Y,
                    Id = route.RouteId
                });

                route.StopId = startStopId;
                startStopId++;
            }

            // From here on the network keeps only its DRT routes; routes of any other kind are
            // removed from the list.
            network.Routes = network.Routes.OfType<DRTRoute>().Cast<BaseRoute>().ToList();

            cancellationToken.ThrowIfCancellationRequested();

            // Groups DRT routes by the stop they use, so stops shared by several routes can be
            // marked.
            var groups = network.Routes.OfType<DRTRoute>().Where(x => x.StopId != null).GroupBy(x => x.StopId).Select(gx => new
            {
                StopId = gx.Key,
                RouteIds = gx.Select(x => x.RouteId)
            });
            cancellationToken.ThrowIfCancellationRequested();

            // A shared stop's code gets the list of its route ids appended, e.g. routes 4 and 9 on
            // stop 13 add "(DRTRoute: 4,9)"; First throws if no stop with that id exists.
            foreach (var group in groups.Where(x => x.RouteIds.Count() > 1).WithCancellation(cancellationToken))
            {
                network.Stops.First(x => x.StopId == group.StopId).Code += $"(DRTRoute: {string.Join(",", group.RouteIds)})";
            }
        }

        /// <summary>
        /// The source argument only fixes the element type; its contents are ignored.
        /// </summary>
        private static List<T> EmptyListOf<T>(IEnumerable<T> source)
        {
            return new List<T>();
        }

        public RectangleShape CalculateExtent(IEnumerable<PointShape> stops)
        {
            // An empty input gets a fixed unit rectangle instead of a bounding box computed from
            // no points.
            if (!stops.Any())
                return new RectangleShape(0, 1, 1, 0);

            return MapUtil.GetBoundingBoxOfItems(stops);
        }
    }
}
