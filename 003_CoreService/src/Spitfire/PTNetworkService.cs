/*
 * Loads, shapes and imports public-transport network data for a project database. Query helpers
 * pick the trip headers that run on a given day, trim their trip times to a set of active stops,
 * and drop trips whose timings go backwards between consecutive stops. On import, an incoming
 * network's ids are shifted past the largest ids already stored, which are read through
 * FindPTNetworkSummary, so they don't collide. Stops whose codes already exist can be merged onto
 * the stored stops, and the network's stored item counts can be incremented by a batch or
 * recounted from the database. Mapping helpers turn entity networks into SpitfirePTNetwork
 * contract objects via AutoMapper.
 */
using AutoMapper;
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Core.Extensions;
using Core.Common.Enum;
using Core.Contract.Data;
using Core.Contract.Data.IO;
using Core.Contract.Extensions;
using Core.Contract.Params;
using Core.Contract.Spitfire;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Views;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Spitfire;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Core.Contract.Interfaces.Spitfire.Fares;
using Core.Contract.Interfaces.StopFrequency;

using NetworkModels = Basemap.IO.Contract.CIF.Lite;
using PTNetwork = GARLELIO.Services.Data.Entities.PTNetwork;
using TripHeader = GARLELIO.Services.Data.Entities.TripHeader;
using RouteDirection = Basemap.IO.Contract.CIF.Lite.RouteDirection;
using Direction = Basemap.IO.Contract.CIF.Lite.Direction;
using SpitfirePTNetwork = Core.Contract.Spitfire.SpitfirePTNetwork;

namespace Core.Service.Spitfire
{
    public partial class PTNetworkService : HeaderedBaseService, IPTNetworkService
    {
        #region Priavte Members

        private readonly IFileWriterService _fileWriterService;
        private readonly IRouteStopsService _routeStopsService;
        private readonly IServiceService _serviceService;
        private readonly ITripTimeService _tripTimeService;
        private readonly IFareService _fareCombinationService;
        private readonly IFareUserTicketService _fareTicketService;
        private readonly IFarePassService _farePassService;
        private readonly IFileService _fileService;
        private readonly IStopService _stopService;
        private readonly IOriginHeaderService _originHeaderService;
        private readonly IStopFrequencyService _stopFrequencyService;
        private readonly ITripHeaderService _tripHeaderService;
        /// <summary>
        /// Lookup built once per instance in the constructor by GetTXCModeMapper; being readonly,
        /// it is shared unchanged by all calls.
        /// </summary>
        private readonly Dictionary<string, string> _txcModeMapper;

        #endregion

        #region Constructor
        public PTNetworkService(IFileWriterService fileWriterService,
            IRouteStopsService routeStopsService,
            IServiceService serviceService,
            ITripTimeService tripTimeService,
            IFareService fareService,
            IFareUserTicketService fareTicketService,
            IFarePassService farePassService,
            IFileService fileService,
            IStopService stopService,
            IOriginHeaderService originHeaderService,
            IStopFrequencyService stopFrequencyService,
            ITripHeaderService tripHeaderService)
        {
            _fileWriterService = fileWriterService;
            _routeStopsService = routeStopsService;
            _serviceService = serviceService;
            _tripTimeService = tripTimeService;
            _fareCombinationService = fareService;
            _fareTicketService = fareTicketService;
            _farePassService = farePassService;
            _fileService = fileService;
            _stopService = stopService;
            _originHeaderService = originHeaderService;
            _stopFrequencyService = stopFrequencyService;
            _tripHeaderService = tripHeaderService;

            _txcModeMapper = GetTXCModeMapper();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the day's trip headers for the network, vehicle types and time window in
        /// ptParams, keeping only the trip times at stops in activeStopsId.
        /// </summary>
        private List<TripHeaderWithService> GetTripHeadersForActiveStops(LoadPTNetworkRoutesParams ptParams, HashSet<int> activeStopsId, CancellationToken cancellationToken = default)
        {
            var tripHeaders = _tripHeaderService.GetTripHeadersForSpecificDay(
                ptNetworkId: ptParams.PTNetworkId,
                vehicleTypes: ptParams.VehicleTypes,
                day: ptParams.Day.ToDaysEnum(),
                ptParams.DepartureTime,
                ptParams.ArrivalTime,
                cancellationToken).ToList();

            // Trip times at stops outside activeStopsId are removed in place from each header's
            // list, so the returned headers carry only active-stop timings.
            tripHeaders.ForeachWithCancellation(tripHeaderWithService =>
                tripHeaderWithService.TripTimes.RemoveAll(r => !activeStopsId.Contains(r.StopId)), cancellationToken);

            // Headers left with no trip times after filtering are dropped; for example, a trip
            // whose stops are all inactive disappears from the result.
            tripHeaders.RemoveAll(r => !r.TripTimes.Any());

            return tripHeaders;
        }

        /// <summary>
        /// Fills NextStopArrivalTime and NextStopId on each trip time, except the last, from the
        /// trip time after it. It then removes from the passed list, in place, every trip where the
        /// next stop's arrival is earlier than the current departure.
        /// </summary>
        private void RemoveBackwardTiming(IList<TripHeaderWithService> tripHeaders, CancellationToken cancellationToken = default)
        {
            var nominatedForDelete = new List<TripHeaderWithService>();

            tripHeaders.ForeachWithCancellation(tripHeader =>
            {
                for (var i = 0; i < tripHeader.TripTimes.Count - 1; i++)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // Only timings with a positive departure are linked and checked; an entry with
                    // departure 0 keeps its next-stop fields unset and can't cause a removal.
                    if (tripHeader.TripTimes[i].DepartureTime > 0)
                    {
                        tripHeader.TripTimes[i].NextStopArrivalTime = tripHeader.TripTimes[i + 1].ArrivalTime;
                        tripHeader.TripTimes[i].NextStopId = tripHeader.TripTimes[i + 1].StopId;

                        // Both values are converted with TimeNumberToSecond before subtracting;
                        // for example, a departure converting to 36000 s and a next arrival
                        // converting to 35940 s gives -60, so the trip is nominated.
                        if (tripHeader.TripTimes[i].NextStopArrivalTime.TimeNumberToSecond() - tripHeader.TripTimes[i].DepartureTime.TimeNumberToSecond() < 0)
                        {
                            // A trip is nominated once for each backward pair it contains, so it
                            // can appear more than once.
                            nominatedForDelete.Add(tripHeader);
                        }
                    }
                }
            }, cancellationToken);

            // Removal happens after the scan so the list isn't modified while
            // ForeachWithCancellation is iterating over it.
            nominatedForDelete.ForEach(t =>
            {
                tripHeaders.Remove(t);
            });
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the summary row for the id from the active project's database; when there is none,
        /// a fresh vwPTNetworkSummary is mapped instead, so an unknown id still yields a
        /// PTNetworkSummary.
        /// </summary>
        public PTNetworkSummary FindPTNetworkSummary(int id)
        {
            // Create context from Active Project no matter if call is from Reference or Demand Project
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var query = db.VwPTNetworkSummaries.Where(x => x.PTNetworkId == id);

                var summary = query.Any() ? query.First() : new vwPTNetworkSummary();

                var mapped = new PTNetworkSummary();

                return Mapper.Map(summary, mapped);
            }
        }

        /// <summary>
        /// Returns null for a null network; otherwise it maps the entity, then sets Extent and the
        /// network's vehicle types converted to strings.
        /// </summary>
        private SpitfirePTNetwork MapToContractObjectWithVehicleTypes(PTNetwork network)
        {
            return network != null ? new SpitfirePTNetwork(Mapper.Map<PTNetwork, Basemap.IO.Contract.CIF.Lite.PTNetwork>(network))
            {
                Extent = network.Extent,
                VehicleTypes = GetVehicleTypes(network.PTNetworkId)
                        .Select(v => v.ToString()).ToList(),
            }
            : null;
        }

        /// <summary>
        /// Unlike MapToContractObjectWithVehicleTypes, this assigns no Extent or VehicleTypes and
        /// does no null check before mapping.
        /// </summary>
        private static SpitfirePTNetwork MapToContractObjectWithoutSubsidiaryObjects(PTNetwork network)
        {
            return new SpitfirePTNetwork(Mapper.Map<PTNetwork, Basemap.IO.Contract.CIF.Lite.PTNetwork>(network));
        }

        /// <summary>
        /// Selects the network's trip headers whose flag for the given day is the string "1"; the
        /// caller owns the context, and the final ToList loads the result while that context is
        /// still open.
        /// </summary>
        private IEnumerable<TripHeader> GetTripHeaders(ITRACCDbContext context, int ptNetworkId, DayOfWeek day)
        {
            // Empty fallback, returned as an empty list if day matches none of the cases below.
            IEnumerable<TripHeader> query = new BindingList<TripHeader>();

            switch (day)
            {
                case DayOfWeek.Sunday:
                    query = context.TripHeaders.Where(
                        r => r.PTNetworkId == ptNetworkId
                            && r.Sunday == "1");
                    break;

                case DayOfWeek.Monday:
                    query = context.TripHeaders.Where(
                        r => r.PTNetworkId == ptNetworkId
                            && r.Monday == "1").ToList();
                    break;

                case DayOfWeek.Tuesday:
                    query = context.TripHeaders.Where(
                        r => r.PTNetworkId == ptNetworkId
                            && r.Tuesday == "1").ToList();
                    break;

                case DayOfWeek.Wednesday:
                    query = context.TripHeaders.Where(
                        r => r.PTNetworkId == ptNetworkId
                            && r.Wednesday == "1").ToList();
                    break;

                case DayOfWeek.Thursday:
                    query = context.TripHeaders.Where(
                        r => r.PTNetworkId == ptNetworkId
                            && r.Thursday == "1").ToList();
                    break;

                case DayOfWeek.Friday:
                    query = context.TripHeaders.Where(
                        r => r.PTNetworkId == ptNetworkId
                            && r.Friday == "1").ToList();
                    break;

                case DayOfWeek.Saturday:
                    query = context.TripHeaders.Where(
                        r => r.PTNetworkId == ptNetworkId
                            && r.Saturday == "1").ToList();
                    break;
            }

            return query.ToList();
        }

        /// <summary>
        /// Adds the sizes of an imported batch to the network's stored counters instead of
        /// recounting; the stop count comes from numberOfStops, not from network.Stops. If no
        /// PTNetworks row has the id, Find returns null and the update throws a
        /// NullReferenceException.
        /// </summary>
        private void UpdateNumberOfItems(NetworkModels.PTNetwork network, int numberOfStops)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Find object
                var found = db.PTNetworks.Find(network.PTNetworkId);
                // update parimiteres
                found.NumberOfStops += numberOfStops;
                found.NumberOfRouteDirections += network.RouteDirections.Count;
                found.NumberOfRouteHeaders += network.RouteHeaders.Count;
                found.NumberOfServices += network.Services.Count;
                found.NumberOfTripTimes += network.TripTimes.Count;
                found.NumberOfTripHeaders += network.TripHeaders.Count;

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Recounts each item type for the network from the database and overwrites the stored
        /// counters, so the result is the true totals regardless of any earlier incremental
        /// updates.
        /// </summary>
        public void UpdateNumberOfItems(int ptNetworkId)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Find object
                var found = db.PTNetworks.Find(ptNetworkId);
                // update parimiteres
                found.NumberOfStops = db.Stops.Count(x => x.PTNetworkId == ptNetworkId);
                found.NumberOfRouteDirections = db.RouteDirections.Count(x => x.PTNetworkId == ptNetworkId);
                found.NumberOfRouteHeaders = db.RouteHeaders.Count(x => x.PTNetworkId == ptNetworkId);
                found.NumberOfServices = db.Services.Count(x => x.PTNetworkId == ptNetworkId);
                found.NumberOfTripTimes = db.TripTimes.Count(x => x.PTNetworkId == ptNetworkId);
                found.NumberOfTripHeaders = db.TripHeaders.Count(x => x.PTNetworkId == ptNetworkId);

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Reduces each direction name to its first part and replaces any name not in the Direction
        /// enum with the first part of Other. The item's own first part is upper-cased before it is
        /// compared against the upper-cased enum names, so the match ignores case. A null
        /// name will throw.
        /// </summary>
        public void ValidateRouteDirection(IEnumerable<RouteDirection> routeDirections)
        {
            // The valid names are built once per call, so each item then costs one linear Contains
            // over the enum's names.
            var validDirections = Enum.GetValues(typeof(Direction)).Cast<Direction>().Select(d =>
                d.ToString().ReadFirstPart().ToUpper()).ToArray();

            foreach (var item in routeDirections)
            {
                // A valid name is stored as its upper-cased first part, while the fallback keeps
                // the casing of Other's own first part.
                item.Name = (validDirections.Contains(item.Name.ReadFirstPart().ToUpperInvariant()) ?
                        item.Name.ReadFirstPart().ToUpperInvariant() : Direction.Other.ToString().ReadFirstPart());
            }
        }

        /// <summary>
        /// Makes an incoming network's ids unique against what is already stored by adding the
        /// current maximum of each id kind to every id and to every foreign key that refers to it,
        /// and stamps every item with the network's id. For example, with MaxRouteHeaderId 120,
        /// route header 3 becomes 123, and the TripHeaders and RouteStops that point at 3 also
        /// become 123, so links within the batch survive. Running it twice on the same batch would
        /// shift everything twice.
        /// </summary>
        private void UpdateIdsBasedonExistingPTNetworksOnDB(NetworkModels.PTNetwork network, bool updateExistingStops, CancellationToken cancellationToken)
        {
            //summary regarding ids available on DB/reference project.
            var summary = FindPTNetworkSummary(network.PTNetworkId);
            
            network.RouteDirections.ForeachWithCancellation(o =>
            {
                o.PTNetworkId = network.PTNetworkId;
                o.RouteDirectionId += summary.MaxRouteDirectionId;
            }, cancellationToken);

            network.Services.ForeachWithCancellation(o =>
            {
                o.PTNetworkId = network.PTNetworkId;
                o.ServiceId += summary.MaxServiceId;
            }, cancellationToken);

            network.RouteHeaders.ForeachWithCancellation(o =>
            {
                o.PTNetworkId = network.PTNetworkId;
                // A route header's ServiceId and RouteDirectionId are shifted by the same amounts
                // as the Services and RouteDirections they refer to; a foreign key left unshifted
                // here would point at an existing row.
                o.ServiceId += summary.MaxServiceId;
                o.RouteHeaderId += summary.MaxRouteHeaderId;
                o.RouteDirectionId += summary.MaxRouteDirectionId;
            }, cancellationToken);

            network.TripHeaders.ForeachWithCancellation(o =>
            {
                o.PTNetworkId = network.PTNetworkId;
                o.TripHeaderId += summary.MaxTripHeaderId;
                o.RouteHeaderId += summary.MaxRouteHeaderId;
            }, cancellationToken);

            // Stop ids aren't offset here; that, together with the stop ids inside RouteStops and
            // TripTimes, is left to UpdateStopIdsBasedonExistingPTNetworksOnDB.
            network.Stops.ForeachWithCancellation(o =>
            {
                o.PTNetworkId = network.PTNetworkId;
            }, cancellationToken);

            network.RouteStops.ForeachWithCancellation(rs =>
            {
                rs.PTNetworkId = network.PTNetworkId;
                rs.RouteHeaderId += summary.MaxRouteHeaderId;
                rs.RouteStopId += summary.MaxRouteStopId;
            }, cancellationToken);

            network.TripTimes.ForeachWithCancellation(tt =>
            {
                tt.PTNetworkId = network.PTNetworkId;
                tt.TripHeaderId += summary.MaxTripHeaderId;
                tt.TripTimeId += summary.MaxTripTimeId;
            }, cancellationToken);

            // Passes on the same summary, so the stop offsets come from the same snapshot as the
            // other ids.
            UpdateStopIdsBasedonExistingPTNetworksOnDB(network, summary, updateExistingStops, cancellationToken);
        }

        /// <summary>
        /// Acts only when updateExistingStops is false and the database already holds stops; in
        /// every other case, stops, route stops and trip times keep their incoming stop ids. The
        /// result of GetStopIdAndCode is used as a lookup from stop code to stored stop id.
        /// </summary>
        private void UpdateStopIdsBasedonExistingPTNetworksOnDB(NetworkModels.PTNetwork network, PTNetworkSummary summary, bool updateExistingStops, CancellationToken cancellationToken)
        {
            var stopsOnDBLookupCodeToStopId = GetStopIdAndCode(network.PTNetworkId);

            //when the option for updating existing stops is set to false and that there are some stops on db,
            //we want to discard new stops with the same stop codes as existing stops in db and
            //update new stop ids with stop id correspondent to stop-code on db.
            if (updateExistingStops is false && stopsOnDBLookupCodeToStopId.Any())
            {
                // Maps the incoming StopId of each stop whose code is already stored to that code;
                // ToDictionary throws if two such stops share a StopId.
                var newStopsOnPTNetworkWhichAlreadyAreInDBLookupStopIdToCode = network.Stops.Where(s => stopsOnDBLookupCodeToStopId.ContainsKey(s.Code)).Distinct().ToDictionary(s => s.StopId, s => s.Code);

                // Those stops are dropped so they aren't added again; references to them are
                // redirected to the stored stops below.
                network.Stops = network.Stops.Where(s => newStopsOnPTNetworkWhichAlreadyAreInDBLookupStopIdToCode.ContainsKey(s.StopId) is false).ToList();

                //Parameter describing stops which have new stop id
                var stopIdChanges = network.Stops.ToDictionary(s => s.StopId, s => s.StopId + summary.MaxStopId);

                // The old-to-new map is built before this shift, because afterwards its keys would
                // already be the new ids.
                network.Stops.ForeachWithCancellation(o => { o.StopId += summary.MaxStopId; }, cancellationToken);

                // Example with MaxStopId 500: an incoming stop 7 whose code is stored as stop 42
                // turns a route stop at 7 into 42, while a new stop 8 turns a route stop at 8 into
                // 508. Ids found in neither map are left unchanged.
                network.RouteStops.ForeachWithCancellation(rs =>
                {
                    //Updating stops in route stops with stop id correspondent to stop-code on db.
                    if (newStopsOnPTNetworkWhichAlreadyAreInDBLookupStopIdToCode.ContainsKey(rs.StopId))
                    {
                        rs.StopId = stopsOnDBLookupCodeToStopId[newStopsOnPTNetworkWhichAlreadyAreInDBLookupStopIdToCode[rs.StopId]];
                    }
                    //Updating stops which have new stop id in route stops
                    else if (stopIdChanges.ContainsKey(rs.StopId))
                    {
                        rs.StopId = stopIdChanges[rs.StopId];
                    }
                }, cancellationToken);

                // Trip times are redirected with the same two maps, in the same order, as route
                // stops, so a trip time and its route stop end up on the same stop id.
                network.TripTimes.ForeachWithCancellation(tt =>
                {
                    //Updating stops in trip times with stop id correspondent to stop-code on db.
                    if (newStopsOnPTNetworkWhichAlreadyAreInDBLookupStopIdToCode.ContainsKey(tt.StopId))
                    {
                        tt.StopId = stopsOnDBLookupCodeToStopId[newStopsOnPTNetworkWhichAlreadyAreInDBLookupStopIdToCode[tt.StopId]];
                    }
                    //Updating stops which have new stop id in trip times
                    else if (stopIdChanges.ContainsKey(tt.StopId))
                    {
                        tt.StopId = stopIdChanges[tt.StopId];
                    }
                }, cancellationToken);
            }
        }
        #endregion
    }
}
