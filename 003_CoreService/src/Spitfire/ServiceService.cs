/*
 * Reads and writes public transport services, each identified by a network id plus a service id
 * numbered within that network, and maps between entity rows and ServiceContract objects with
 * AutoMapper. Most methods open their own context for the active project and dispose it before
 * returning, so no tracked entities outlive a call. Inserts take the next free id in the network.
 * Deletes first hand the service's route headers to the route header service and then remove the
 * service row. The other methods answer lookups by stop, trip header, service number and suspend
 * flag.
 */
using Basemap.IO.Core.Extensions;
using Core.Common;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.DataTransferObjects;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using GARLELIO.Services.Data.Entities;

namespace Core.Service.Spitfire
{
    /// <summary>
    /// Every query filters by PTNetworkId as well as by id, because service ids only mean something
    /// within one network.
    /// </summary>
    public class ServiceService : BaseService, IServiceService
    {
        /// <summary>
        /// Resolved once in the constructor and used only by Delete to remove a service's route
        /// headers.
        /// </summary>
        private IRouteHeaderService _routeHeaderService;
        /// <summary>
        /// Resolves the dependency from the Autofac container, so the container must be built
        /// before this class is constructed.
        /// </summary>
        public ServiceService()
        {
            _routeHeaderService = AutofacDependencyInjector.ResolveService<IRouteHeaderService>();
        }

        /// <summary>
        /// Opens a context separate from the caller's, so the id comes from rows already saved in
        /// the database, not from anything the caller has added but not yet saved.
        /// </summary>
        private int GetValidServiceId(int ptNetworkId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Ids are numbered per network, one above the current highest, so a network
                // whose highest id is 41 gets 42. A network with no services gets id 1.
                return (context.Services.Where(x => x.PTNetworkId == ptNetworkId).Max(x => (int?)x.ServiceId) ?? 0) + 1;
            }
        }

        /// <summary>
        /// A positive ServiceId means update and zero or below means insert. An update returns the
        /// caller's own contract without mapping anything back. An insert returns the contract
        /// filled in from the saved entity, so the caller sees the new id.
        /// </summary>
        public ServiceContract AddOrUpdate(ServiceContract serviceContract)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                if (serviceContract.ServiceId > 0)
                {
                    // Matching on the network too keeps an update from touching a service with the
                    // same id in another network.
                    var service = context.Services.FirstOrDefault(x => x.ServiceId == serviceContract.ServiceId && x.PTNetworkId == serviceContract.PTNetworkId);
                    if (service == null)
                    {
                        throw new KeyNotFoundException($"Service {serviceContract.ServiceId} was not found in network {serviceContract.PTNetworkId}.");
                    }
                    // Copies the contract's mapped fields onto the tracked entity, so SaveChanges
                    // writes only what the map covers, plus the timestamp set next.
                    AutoMapper.Mapper.Map(serviceContract, service);
                    service.LastUpdatedDate = DateTime.Now;
                    context.SaveChanges();
                    return serviceContract;
                }
                var entity = new GARLELIO.Services.Data.Entities.Service();
                AutoMapper.Mapper.Map(serviceContract, entity);
                // Set after mapping so it replaces whatever id the contract carried. For example,
                // a contract with ServiceId 0 for a network whose highest id is 41 is saved as 42.
                // The network id used here is the one just mapped from the contract.
                entity.ServiceId = GetValidServiceId(entity.PTNetworkId);
                context.Services.Add(entity);
                context.SaveChanges();
                // Maps back after saving so the assigned id and any other entity values reach the
                // returned contract.
                AutoMapper.Mapper.Map(entity, serviceContract);
                return serviceContract;
            }
        }

        /// <summary>
        /// Deletes in two stages: the route headers of the service go first, one at a time through
        /// the route header service, then the service row itself.
        /// </summary>
        public void Delete(ServiceContract serviceContract)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var entity = context.Services.Where(x => x.PTNetworkId == serviceContract.PTNetworkId).FirstOrDefault(x => x.ServiceId == serviceContract.ServiceId);

                // Projects only the three ids each route header delete needs, and ToList finishes
                // the query before the loop calls out to the other service.
                var routeHeaderContracts = context.RouteHeaders.Where(x => x.PTNetworkId == serviceContract.PTNetworkId)
                                                               .Where(x => x.ServiceId == serviceContract.ServiceId)
                                                               .Select(x => new RouteHeaderContract { RouteHeaderId = x.RouteHeaderId, ServiceId = x.ServiceId, PTNetworkId = x.PTNetworkId })
                                                               .ToList();

                foreach (var routeHeaderContract in routeHeaderContracts)
                {
                    _routeHeaderService.Delete(routeHeaderContract);
                }

                // Removal uses the entity loaded at the start of this method, in this method's
                // context.
                context.Services.Remove(entity);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the service's Number, or null when no service has that id in the network.
        /// SingleOrDefault throws if more than one row matches.
        /// </summary>
        public string GetServiceNumber(int ptNetworkId, int serviceId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return context.Services
                    .SingleOrDefault(s => s.ServiceId == serviceId && s.PTNetworkId == ptNetworkId)?.Number;
            }
        }

        /// <summary>
        /// Builds, for each trip header in the given set, a comma-joined list of distinct service
        /// numbers taken from the view. Trip headers with no view rows are absent from the result.
        /// For example, rows for trip 7 with numbers "12", "12A" and "12" give 7 → "12,12A".
        /// Cancellation is checked once per row while the results stream in.
        /// </summary>
        public IDictionary<int, string> GetServiceNumberByTripHeaders(int ptNetworkId, HashSet<int> tripHeaders, CancellationToken cancellationToken = default(CancellationToken))
        {
            IDictionary<int, List<string>> dic = new Dictionary<int, List<string>>();
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                foreach (var record in context.VwTripHeadersServiceNumbers.Where(s => s.PTNetworkId == ptNetworkId)
                                                                          .Where(v => tripHeaders.Contains(v.TripHeaderId)))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Numbers are kept in first-seen order, and a repeated number for the same
                    // trip is skipped.
                    if (dic.ContainsKey(record.TripHeaderId))
                    {
                        if (!dic[record.TripHeaderId].Contains(record.Number))
                        {
                            dic[record.TripHeaderId].Add(record.Number);
                        }
                    }
                    else
                    {
                        dic.Add(record.TripHeaderId, new List<string> { record.Number });
                    }

                }
                // Flattens each trip's list into one string with no spaces after the commas.
                return dic.ToDictionary(r => r.Key, r => string.Join(",", r.Value));



            }
        }

        /// <summary>
        /// Returns service number → operator id → set of direction names, taken from the route
        /// headers of every service that shares that number and operator. Both tables are loaded
        /// into memory first, then matched per service. A service with no route headers still adds
        /// its number and operator with an empty set. For example, services 1 and 2 both numbered
        /// "5" for operator "A", with Inbound and Outbound routes between them, give {"5": {"A":
        /// {Inbound, Outbound}}}.
        /// </summary>
        public Dictionary<string, Dictionary<string, HashSet<string>>> GetServiceNumberOperatorIdAndDirection(int ptNetworkId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            Dictionary<string, Dictionary<string, HashSet<string>>> dic = new Dictionary<string, Dictionary<string, HashSet<string>>>();
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var services = context.Services.Where(x => x.PTNetworkId == ptNetworkId)
                                               .Select(s => new { ServiceId = s.ServiceId, Number = s.Number, OperatorId = s.OperatorId })
                                               .ToList();
                cancellationToken.ThrowIfCancellationRequested();
                var routeHeaders = context.RouteHeaders.Where(x => x.PTNetworkId == ptNetworkId)
                                                       .Select(r => new { ServiceId = r.ServiceId, DirectionName = r.RouteDirection.Name })
                                                       .ToList();
                cancellationToken.ThrowIfCancellationRequested();
                // Cancellation is checked after each of the two queries and during these in-memory
                // loops.
                foreach (var service in services.WithCancellation(cancellationToken))
                {
                    // Filters the in-memory route header list, so no further database query is
                    // made per service.
                    var directions = routeHeaders.Where(r => r.ServiceId == service.ServiceId);

                    // The three branches differ only in which levels of the nested map must be
                    // created before the directions are added.
                    if (dic.ContainsKey(service.Number))
                    {
                        if (dic[service.Number].ContainsKey(service.OperatorId))
                        {
                            foreach (var routeHeader in directions.WithCancellation(cancellationToken))
                            {
                                if (!dic[service.Number][service.OperatorId].Contains(routeHeader.DirectionName))
                                {
                                    dic[service.Number][service.OperatorId].Add(routeHeader.DirectionName);
                                }
                            }
                        }
                        else
                        {
                            dic[service.Number].Add(service.OperatorId, new HashSet<string>());
                            foreach (var routeHeader in directions.WithCancellation(cancellationToken))
                            {
                                dic[service.Number][service.OperatorId].Add(routeHeader.DirectionName);
                            }
                        }
                    }
                    else
                    {
                        dic.Add(service.Number, new Dictionary<string, HashSet<string>>());
                        dic[service.Number].Add(service.OperatorId, new HashSet<string>());
                        foreach (var routeHeader in directions.WithCancellation(cancellationToken))
                        {
                            dic[service.Number][service.OperatorId].Add(routeHeader.DirectionName);
                        }
                    }
                }
                return dic;
            }


        }

        /// <summary>
        /// Finds the services with a route that stops at the stop, then sets each returned
        /// contract's Directions and Route to the directions and route codes of that service's
        /// route headers that include the stop.
        /// </summary>
        public IEnumerable<ServiceContract> GetStopServices(int ptNetworkId, int stopId)
        {
            List<ServiceContract> currentServices = new List<ServiceContract>();
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var routeStops = context.RouteStops.Include(x => x.RouteHeader).Where(s => s.PTNetworkId == ptNetworkId && s.StopId == stopId).ToList();
                var dSetService = context.Services;

                // Collapses the stop's route stops to distinct service ids, so a service reached
                // by several routes is queried once. For example, route headers of services 3, 3
                // and 8 give two lookups, for 3 and 8.
                foreach (int? serviceId in routeStops.Select(routeStop =>
                {
                    //Note: We have to check the null before accessing to 
                    //RouteHeader.ServiceId, otherwise we have to define 
                    //more code to do Join LinQ query.
                    if (routeStop.RouteHeader == null)
                        return (int?)null;
                    return (int?)routeStop.RouteHeader.ServiceId;
                }).Distinct())
                {
                    // Runs one query per distinct service id and maps the results into a fresh
                    // list before adding them to the result.
                    List<GARLELIO.Services.Data.Entities.Service> services = dSetService.Where(service => service.PTNetworkId == ptNetworkId & service.ServiceId == serviceId).ToList();
                    List<ServiceContract> serviceContracts = new List<ServiceContract>();
                    AutoMapper.Mapper.Map(services, serviceContracts);
                    currentServices.AddRange(serviceContracts);
                }
                foreach (var serviceContract in currentServices)
                {
                    // Keeps only this service's route headers whose route stops include the stop,
                    // and projects each to its direction name and route code.
                    var routes = context.RouteHeaders.Where(x => x.PTNetworkId == ptNetworkId)
                        .Where(x => x.ServiceId == serviceContract.ServiceId)
                        .Where(routeHeader => routeHeader.RouteStops.Select(routeStop => routeStop.StopId).Contains(stopId))
                        .Select(x => new { Direction = x.RouteDirection.Name, Code = x.Code }).ToList();


                    // Distinct values are joined with commas. For example, routes (Inbound, R1)
                    // and (Inbound, R2) give Directions "Inbound" and Route "R1,R2".
                    serviceContract.Directions = string.Join(",", routes.Select(x => x.Direction).Distinct().ToArray());
                    serviceContract.Route = string.Join(",", routes.Select(x => x.Code).Distinct().ToArray());
                }
                return currentServices;
            }
        }

        /// <summary>
        /// Runs the single-stop lookup for each row and concatenates the results without merging
        /// duplicates, so a service serving two of the stops appears twice. A null table gives an
        /// empty list.
        /// </summary>
        public IEnumerable<ServiceContract> GetStopServices(DataTable stopsTable)
        {
            List<ServiceContract> serviceContracts = new List<ServiceContract>();

            if (stopsTable == null)
            {
                return serviceContracts;
            }

            foreach (DataRow row in stopsTable.Rows.Cast<DataRow>())
            {
                // A DBNull cell becomes 0. Any other value is converted to text and parsed, and
                // int.Parse throws a FormatException if that text is not an integer.
                int ptNetworkId = row["PTNetworkId"] == DBNull.Value ? 0 : int.Parse(row["PTNetworkId"].ToString());

                int stopId = row["StopId"] == DBNull.Value ? 0 : int.Parse(row["StopId"].ToString());

                serviceContracts.AddRange(GetStopServices(ptNetworkId, stopId));
            }

            return serviceContracts;
        }

        /// <summary>
        /// Returns the distinct service ids whose routes stop at any of the given stops. Route
        /// stops without a stop id, or whose route header has no service id, are skipped. A null
        /// list returns an empty sequence without opening a context.
        /// </summary>
        public IEnumerable<int> GetStopServices(int ptNetworkId, IEnumerable<int> stopIds)
        {
            if (stopIds == null)
            {
                return Enumerable.Empty<int>();
            }
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var routeStops = context.RouteStops.Include(x => x.RouteHeader)
                    .Where(s => s.PTNetworkId == ptNetworkId && s.StopId != null && s.RouteHeader.ServiceId != null && stopIds.Contains(s.StopId.Value))
                    .Select(s => s.RouteHeader.ServiceId.Value).AsEnumerable().Distinct().ToList();

                return routeStops;
            }
        }

        /// <summary>
        /// The parameter is compared with PTNetworkId, and only services with Suspend set are
        /// returned, mapped to contracts.
        /// </summary>
        public IEnumerable<ServiceContract> GetSuspendedItems(int headerId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var services = context.Services.Where(x => x.PTNetworkId == headerId)
                                                .Where(x => x.Suspend).ToList();
                var contracts = new List<ServiceContract>();
                AutoMapper.Mapper.Map(services, contracts);

                return contracts;
            }
        }

        /// <summary>
        /// Passing null for the suspend filter returns suspended and active services alike.
        /// </summary>
        public List<ServiceContract> Search(ServiceContract serviceContract)
        {
            return Search(serviceContract, null);
        }

        /// <summary>
        /// Filters are combined with AND. Each text filter is a substring match applied only when
        /// non-empty, so a Number of "1" matches "1", "10" and "X1". VehicleType is skipped when it
        /// holds the enum's default value, so that value cannot be searched for on its own.
        /// </summary>
        public List<ServiceContract> Search(ServiceContract serviceContract, bool? showSuspendedServices)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var query = context.Services.Where(x => x.PTNetworkId == serviceContract.PTNetworkId);
                if (!string.IsNullOrEmpty(serviceContract.Number))
                {
                    query = query.Where(x => x.Number.Contains(serviceContract.Number));
                }
                if (!string.IsNullOrEmpty(serviceContract.OperatorId))
                {
                    query = query.Where(x => x.OperatorId.Contains(serviceContract.OperatorId));
                }
                if (!string.IsNullOrEmpty(serviceContract.OperatorLegalName))
                {
                    query = query.Where(x => x.OperatorLegalName.Contains(serviceContract.OperatorLegalName));
                }
                if (!string.IsNullOrEmpty(serviceContract.NumberOnVehicle))
                {
                    query = query.Where(x => x.NumberOnVehicle.Contains(serviceContract.NumberOnVehicle));
                }
                if (serviceContract.VehicleType != default(Basemap.IO.Contract.CIF.Lite.VehicleType))
                {
                    query = query.Where(x => x.VehicleType == (int)serviceContract.VehicleType);
                }
                // True returns only suspended services, false only active ones, and null leaves
                // the flag unfiltered.
                if (showSuspendedServices != null)
                {
                    query = query.Where(x => x.Suspend == showSuspendedServices);
                }

                var result = AutoMapper.Mapper.Map<IList<GARLELIO.Services.Data.Entities.Service>, IList<ServiceContract>>(query.ToList());
                return new List<ServiceContract>(result);
            }
        }

        /// <summary>
        /// Changes only the Suspend flag and the timestamp. Every other field of the contract is
        /// ignored, and a missing service throws KeyNotFoundException.
        /// </summary>
        public void UpdateSuspend(ServiceContract serviceContract)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var entity = context.Services.Where(x => x.PTNetworkId == serviceContract.PTNetworkId).FirstOrDefault(x => x.ServiceId == serviceContract.ServiceId);
                if (entity == null)
                {
                    throw new KeyNotFoundException($"Service {serviceContract.ServiceId} was not found in network {serviceContract.PTNetworkId}.");
                }
                entity.LastUpdatedDate = DateTime.Now;
                entity.Suspend = serviceContract.Suspend;
                context.SaveChanges();
            }
        }

        /// <summary>
        /// A null or empty id list applies the flag to every service in the network. Otherwise only
        /// the listed ids are changed, and ids not found in the network are passed over silently.
        /// </summary>
        public void UpdateSuspendAll(int ptNetworkId, bool suspended, IEnumerable<int> serviceIds = null)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var entities = context.Services.Where(x => x.PTNetworkId == ptNetworkId);
                if (serviceIds != null && serviceIds.Any())
                {
                    entities = entities.Where(s => serviceIds.Contains(s.ServiceId));
                }
                // Enumerating the query loads and tracks each entity. Each one gets its own
                // DateTime.Now, and all changes are written by the single SaveChanges that
                // follows.
                foreach (var entity in entities)
                {
                    entity.LastUpdatedDate = DateTime.Now;
                    entity.Suspend = suspended;
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// One row per service number, operator and direction used by the result's journeys, with
        /// the summed trip usage counts, most used first. Trips that no longer exist in the
        /// result's network are left out.
        /// </summary>
        public IEnumerable<ServiceUsageReportItem> GetServiceUsageReport(ResultHeaderContract sHeader, CancellationToken cancellationToken = default)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // The inner joins also drop usages whose route header or service is missing from
                // the network. Trips, routes and services are all restricted to the network
                // recorded on the result header.
                var usages = (from usage in context.ServiceUsages
                              where usage.ResultHeaderId == sHeader.HeaderId
                              join trip in context.TripHeaders.Where(t => t.PTNetworkId == sHeader.PTNetworkId) on usage.TripHeaderId equals trip.TripHeaderId
                              join route in context.RouteHeaders.Where(r => r.PTNetworkId == sHeader.PTNetworkId) on trip.RouteHeaderId equals route.RouteHeaderId
                              join service in context.Services.Where(s => s.PTNetworkId == sHeader.PTNetworkId) on route.ServiceId equals service.ServiceId
                              select new { service.Number, service.OperatorId, Direction = route.RouteDirection.Name, usage.Frequency })
                              .ToList();
                // Cancellation is checked only once, after the joined rows are loaded. The
                // grouping and sorting that follow run in memory.
                cancellationToken.ThrowIfCancellationRequested();
                // Rows sharing a number, operator and direction are summed. For example, usages of
                // 3 and 5 for service "7", operator "X", Inbound give one item with Frequency 8.
                // Equal totals are ordered by service number.
                return usages.GroupBy(u => new { u.Number, u.OperatorId, u.Direction })
                    .Select(g => new ServiceUsageReportItem { ServiceNumber = g.Key.Number, Operator = g.Key.OperatorId, Direction = g.Key.Direction, Frequency = g.Sum(u => u.Frequency) })
                    .OrderByDescending(i => i.Frequency).ThenBy(i => i.ServiceNumber)
                    .ToList();
            }
        }
    }
}
