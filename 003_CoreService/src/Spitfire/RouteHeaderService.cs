/*
 * Stores, copies, deletes and reads route headers of a public transport network in the active
 * project's database. Each method opens its own context from DbContextFactory, and new header,
 * direction and stop IDs are assigned in code as a maximum plus one. A header's direction is kept
 * as a RouteDirection row named by the first letter of a Direction value. That row is created on
 * demand when saving and matched back by letter when reading. Deleting a header first removes its
 * route stops and trip times through two other services, then its trip headers, then the header
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AutoMapper;
using Core.Common;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using GARLELIO.Services.Data.Entities;
using RouteHeader = GARLELIO.Services.Data.Entities.RouteHeader;
using Basemap.IO.Contract.CIF.Lite;
using RouteStop = GARLELIO.Services.Data.Entities.RouteStop;
using RouteDirection = GARLELIO.Services.Data.Entities.RouteDirection;

namespace Core.Service.Spitfire
{
    public class RouteHeaderService : BaseService, IRouteHeaderService
    {
        /// <summary>
        /// Resolved once in the constructor; used only by Delete, to remove the header's route
        /// stops.
        /// </summary>
        private IRouteStopsService _routeStopsService;
        /// <summary>
        /// Resolved once in the constructor; used only by Delete, to remove trip times before their
        /// trip headers go.
        /// </summary>
        private ITimeTableService _timeTableService;

        public RouteHeaderService()
        {
            _routeStopsService = AutofacDependencyInjector.ResolveService<IRouteStopsService>();
            _timeTableService = AutofacDependencyInjector.ResolveService<ITimeTableService>();
        }

        /// <summary>
        /// Duplicates each stop of the source header onto the new header, keeping StopSequence and
        /// StopId. New IDs continue from the highest RouteStopId in the whole table, not just this
        /// network. For example, a maximum of 40 and three stops give 41, 42 and 43. With no rows
        /// at all, the first new ID is 2.
        /// </summary>
        private void CopyRouteStops(int selectedRouteHeaderId, int routeHeaderId, int ptNetworkId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                List<RouteStop> routeStops =
                    context.RouteStops.Where(x => x.PTNetworkId == ptNetworkId && x.RouteHeaderId == selectedRouteHeaderId)
                        .ToList();
                int currRouteStopId = 1;
                int lastRouteStopId = 1;

                // Checked first because Max over an empty non-nullable int sequence throws instead
                // of returning a default.
                if (context.RouteStops.Select(x => x.RouteStopId).Any())
                {
                    lastRouteStopId = context.RouteStops.Select(x => x.RouteStopId).Max();
                }

                foreach (RouteStop routeStop in routeStops)
                {


                    RouteStop newRouteStop = new RouteStop()
                    {
                        RouteStopId = lastRouteStopId + currRouteStopId,
                        RouteHeaderId = routeHeaderId,
                        PTNetworkId = ptNetworkId,
                        StopSequence = routeStop.StopSequence,
                        StopId = routeStop.StopId
                    };

                    currRouteStopId++;
                    context.RouteStops.Add(newRouteStop);
                }

                // All copied stops are saved in one call, so either every stop is written or the
                // save fails as a whole.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Sets entity.RouteDirectionId from the contract's SelectedDirection, matched by first
        /// letter only. For example, Outbound becomes "O". An existing direction in the network is
        /// found by comparing upper-cased names. Otherwise a new row is created and saved at once
        /// in this method's own context. The caller's entity therefore points at a row that already
        /// exists before the caller saves.
        /// </summary>
        private void FillRouteDirectionId(RouteHeaderContract routeHeaderContract, RouteHeader entity)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                Direction selectedDirection = routeHeaderContract.SelectedDirection;
                // This is a char, the first character of the enum name; the next line turns it
                // into an upper-case string.
                var routeDirectionNameString = selectedDirection.ToString()[0];
                string newDirectionName = routeDirectionNameString.ToString().ToUpper();

                if (context.RouteDirections.Where(x => x.PTNetworkId == routeHeaderContract.PTNetworkId).Any(x => x.Name.ToUpper() == newDirectionName))
                {
                    entity.RouteDirectionId =
                        context.RouteDirections.Where(x => x.PTNetworkId == routeHeaderContract.PTNetworkId)
                            .First(x => x.Name.ToUpper() == newDirectionName)
                            .RouteDirectionId;
                }
                else
                {
                    RouteDirection newRouteDirection = new RouteDirection()
                        { Name = newDirectionName, PTNetworkId = routeHeaderContract.PTNetworkId };
                    // The ID comes from a separate context, so the new row takes the network's
                    // highest RouteDirectionId plus 1.
                    newRouteDirection.RouteDirectionId = GetNewRouteDirectionId(newRouteDirection.PTNetworkId);
                    entity.RouteDirectionId = newRouteDirection.RouteDirectionId;
                    context.RouteDirections.Add(newRouteDirection);
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Returns the network's highest RouteDirectionId plus 1, or 1 when the network has no
        /// rows.
        /// </summary>
        private int GetNewRouteDirectionId(int ptNetworkId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return (context.RouteDirections.Where(x => x.PTNetworkId == ptNetworkId)
                    .Max(x => (int?)x.RouteDirectionId) ?? 0) + 1;
            }
        }

        /// <summary>
        /// Returns the network's highest RouteHeaderId plus 1, or 1 when the network has no headers
        /// yet.
        /// </summary>
        private int GetNewRouteHeaderId(int ptNetworkId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return (context.RouteHeaders.Where(x => x.PTNetworkId == ptNetworkId).Max(x => (int?)x.RouteHeaderId) ?? 0) + 1;
            }

        }

        /// <summary>
        /// Maps the contract onto a new entity, assigns the next per-network header ID and resolves
        /// the direction. The direction is saved in its own context before the header. The saved
        /// entity is then mapped back, so the returned contract carries the assigned IDs.
        /// </summary>
        private RouteHeaderContract InsertContract(RouteHeaderContract routeHeaderContract)
        {
            using (var entities = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var entity = new RouteHeader();
                Mapper.Map(routeHeaderContract, entity);
                entity.RouteHeaderId = GetNewRouteHeaderId(routeHeaderContract.PTNetworkId);
                FillRouteDirectionId(routeHeaderContract, entity);
                entities.RouteHeaders.Add(entity);
                entities.SaveChanges();
                Mapper.Map(entity, routeHeaderContract);
                return routeHeaderContract;
            }
        }

        /// <summary>
        /// First throws if the network has no header with this ID. The direction is set after
        /// mapping, so SelectedDirection decides RouteDirectionId rather than the ID sent in the
        /// contract.
        /// </summary>
        private RouteHeaderContract Update(RouteHeaderContract routeHeaderContract)
        {
            using (var entities = DbContextFactory.CreateContextBasedonActiveProject())
            {
                RouteHeader routeHeader = entities.RouteHeaders.Where(x => x.PTNetworkId == routeHeaderContract.PTNetworkId).First(x => x.RouteHeaderId == routeHeaderContract.RouteHeaderId);
                Mapper.Map(routeHeaderContract, routeHeader);
                FillRouteDirectionId(routeHeaderContract, routeHeader);
                entities.SaveChanges();
                Mapper.Map(routeHeader, routeHeaderContract);
                return routeHeaderContract;
            }
        }

        /// <summary>
        /// Sets SelectedDirection on each contract in place. The caller must pass materialised
        /// objects; with a deferred projection the changes would be lost on the next enumeration.
        /// </summary>
        private void UpdateSelectedDirection(int ptNetworkId, IEnumerable<RouteHeaderContract> result)
        {
            using (var entities = DbContextFactory.CreateContextBasedonActiveProject())
            {
                List<RouteDirection> routeDirections = entities.RouteDirections.Where(x => x.PTNetworkId == ptNetworkId).ToList();
                // The keys are first letters. Where two Direction names share one (Outbound and
                // Other), the first in enum order keeps it, so "O" reads as Outbound.
                var directionsInDictionary = Enum.GetValues(typeof(Direction)).Cast<Direction>().GroupBy(direction => direction.ToString().ToUpper()[0].ToString(CultureInfo.InvariantCulture)).ToDictionary(group => group.Key, group => group.First());

                // A contract whose RouteDirectionId matches no row here gets an empty name. An
                // empty name is no key, so its SelectedDirection is left unchanged.
                foreach (RouteHeaderContract routeHeaderContract in result)
                {
                    RouteDirection routeDirection = routeDirections.FirstOrDefault(x => x.RouteDirectionId == routeHeaderContract.RouteDirectionId);
                    string directionName = string.Empty;

                    if (routeDirection != null)
                    {
                        directionName = routeDirection.Name.ToUpper()[0].ToString();
                    }

                    if (directionsInDictionary.ContainsKey(directionName))
                    {
                        routeHeaderContract.SelectedDirection = directionsInDictionary[directionName];
                    }
                }
            }


        }

        /// <summary>
        /// A RouteHeaderId of zero or below means the header is new; any other value must already
        /// exist in the network, or Update throws.
        /// </summary>
        public RouteHeaderContract AddOrUpdate(RouteHeaderContract routeHeaderContract)
        {

            return routeHeaderContract.RouteHeaderId <= 0 ? InsertContract(routeHeaderContract) : Update(routeHeaderContract);
        }

        /// <summary>
        /// Changes the caller's contract. It appends a suffix to Description and sets RouteHeaderId
        /// to 0, so afterwards the contract describes the copy, not the source.
        /// </summary>
        public void CopyRoute(RouteHeaderContract selectedRouteHeaderContract)
        {
            selectedRouteHeaderContract.Description += "– Copy ";
            // Kept before the reset below, because the source ID is needed to find the stops to
            // copy.
            int selectedRouteHeaderId = selectedRouteHeaderContract.RouteHeaderId;
            selectedRouteHeaderContract.RouteHeaderId = 0;

            using (var entities = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var newRouteHeader = new RouteHeader();
                Mapper.Map(selectedRouteHeaderContract, newRouteHeader);
                newRouteHeader.RouteHeaderId = GetNewRouteHeaderId(selectedRouteHeaderContract.PTNetworkId);
                FillRouteDirectionId(selectedRouteHeaderContract, newRouteHeader);
                entities.RouteHeaders.Add(newRouteHeader);
                // The header is saved first so that its new ID exists before CopyRouteStops writes
                // stops that point at it in another context.
                entities.SaveChanges();
                CopyRouteStops(selectedRouteHeaderId, newRouteHeader.RouteHeaderId, selectedRouteHeaderContract.PTNetworkId);
            }
        }

        /// <summary>
        /// An unknown header changes nothing, and the final SaveChanges then has nothing to write.
        /// </summary>
        public void Delete(RouteHeaderContract routeHeaderContract)
        {
            using (var entities = DbContextFactory.CreateContextBasedonActiveProject())
            {
                RouteHeader routeHeader = entities.RouteHeaders.FirstOrDefault(x => x.PTNetworkId == routeHeaderContract.PTNetworkId && x.RouteHeaderId == routeHeaderContract.RouteHeaderId);
                if (routeHeader != null)
                {
                    // Route stops are removed through the other service, in its own work, before
                    // any trip data is touched.
                    _routeStopsService.DeleteRouteHeaderRouteStops(routeHeader.RouteHeaderId, routeHeader.PTNetworkId);
                    // Only the two key columns are loaded, enough both for the timetable service
                    // and for the raw deletes below.
                    List<TripHeaderModel> tripHeaders = entities.TripHeaders
                        .Where(
                            x =>
                                x.PTNetworkId == routeHeaderContract.PTNetworkId &&
                                x.RouteHeaderId == routeHeaderContract.RouteHeaderId)
                        .Select(
                            x => new TripHeaderModel { TripHeaderId = x.TripHeaderId, PTNetworkId = x.PTNetworkId })
                        .ToList();
                    // Trip times go before their trip headers, which the next loop deletes.
                    _timeTableService.DeleteTripTimes(tripHeaders);

                    if (tripHeaders.Any())
                    {
                        foreach (var tripHeader in tripHeaders)
                        {
                            // Each statement runs at once, one per trip header, outside the
                            // SaveChanges below. The {0} and {1} placeholders are passed as SQL
                            // parameters, not spliced into the text.
                            entities.Database.ExecuteSqlCommand(
                                "Delete from TripHeader where PTNetworkId = {0} and TripHeaderId= {1}",
                                tripHeader.PTNetworkId, tripHeader.TripHeaderId);
                        }
                    }

                    // The header itself is only marked here; its row is deleted by the SaveChanges
                    // that follows.
                    entities.RouteHeaders.Remove(routeHeader);
                }

                entities.SaveChanges();
            }
        }

        /// <summary>
        /// Returns every header of the service in the network, with its first and last stop codes
        /// and the service's vehicle type.
        /// </summary>
        public IEnumerable<RouteHeaderContract> GetRoutesByServiceId(int serviceId, int ptNetworkId)
        {
            using (var entities = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var routeHeaderQuery =
                    entities.RouteHeaders.Where(x => x.PTNetworkId == ptNetworkId)
                        .Where(x => x.ServiceId == serviceId);


                // Throws if the service does not exist in the network; it is read once and copied
                // onto every result.
                int serviceVehicleType = entities.Services.Where(service => service.PTNetworkId == ptNetworkId)
                    .First(xx => xx.ServiceId == serviceId)
                    .VehicleType;

                // The projection is translated into a single query. The first and last stop codes
                // come from the stops with the lowest and the highest StopSequence.
                var routeHeaders = routeHeaderQuery.Select(x => new RouteHeaderContract()
                {                    
                    Suspend = x.Suspend,
                    RouteDirectionId = x.RouteDirectionId.Value,
                    Code = x.Code,
                    Description = x.Description,
                    PTNetworkId = x.PTNetworkId,
                    ServiceId = x.ServiceId,
                    RouteHeaderId = x.RouteHeaderId,
                    FirstStopCode = x.RouteStops.OrderBy(y => y.StopSequence).Take(1).FirstOrDefault().Stop.Code,                    
                    LastStopCode = x.RouteStops.OrderByDescending(y => y.StopSequence).Take(1).FirstOrDefault().Stop.Code,
                    ServiceVehicleType = serviceVehicleType

                });



                // Materialised here so that UpdateSelectedDirection changes the same objects that
                // are returned.
                var result = routeHeaders.ToList();
                UpdateSelectedDirection(ptNetworkId, result);


                return result;

            }
        }

        /// <summary>
        /// Despite its name, headerId is compared with PTNetworkId, so this returns all suspended
        /// headers of that network.
        /// </summary>
        public IEnumerable<RouteHeaderWithServiceContract> GetSuspendedItems(int headerId)
        {
            using (var entities = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Plain entities, not lazy-loading proxies, are mapped: AutoMapper 4.1.0 looks up a
                // proxy's map by pairing the proxy type with each base of the destination before the
                // entity type, so once a proxy was mapped to RouteHeaderContract (an update) that map
                // would make RouteHeaderContract items here, which are no RouteHeaderWithServiceContract.
                entities.Configuration.ProxyCreationEnabled = false;
                var selectedRouteHeaders =
                    entities.RouteHeaders.Where(x => x.PTNetworkId == headerId).Where(x => x.Suspend == true).ToList();
                List<RouteHeaderWithServiceContract> result = new List<RouteHeaderWithServiceContract>();
                Mapper.Map(selectedRouteHeaders, result);

                foreach (RouteHeaderWithServiceContract routeHeaderWithServiceContract in result)
                {
                    // One query per suspended header. First throws if a header's service is
                    // missing from its network.
                    routeHeaderWithServiceContract.ServiceNumber = entities.Services
                        .Where(x => x.PTNetworkId == routeHeaderWithServiceContract.PTNetworkId)
                        .First(x => x.ServiceId == routeHeaderWithServiceContract.ServiceId).Number;
                }

                return result;
            }
        }

        /// <summary>
        /// Unlike the private Update, this leaves RouteDirectionId to whatever the mapping writes
        /// and never resolves a direction. First throws if the header does not exist.
        /// </summary>
        public void Update(RouteHeaderWithServiceContract routeHeaderWithServiceContract)
        {
            using (var entities = DbContextFactory.CreateContextBasedonActiveProject())
            {
                RouteHeader routeHeader = entities.RouteHeaders.Where(x => x.PTNetworkId == routeHeaderWithServiceContract.PTNetworkId).First(x => x.RouteHeaderId == routeHeaderWithServiceContract.RouteHeaderId);
                Mapper.Map(routeHeaderWithServiceContract, routeHeader);
                entities.SaveChanges();
            }
        }
    }
}
