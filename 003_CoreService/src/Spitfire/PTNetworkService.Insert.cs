/*
 * Saves public transport networks and strips out services that are already stored. Insert
 * reprojects the stops and computes the network extent. It then writes the network row with status
 * Processing, fills it through Append, and finally marks it Active. InsertBlank writes only the
 * mapped row, already Active, with no reprojection. RemoveExisitngJourneys edits an in-memory
 * network before it is stored. It drops every service whose number, operator and direction already
 * exist for that network id, with the service's routes and trips. It then drops any stops and
 * route directions left unreferenced.
 */
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Core.Extensions;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Extensions;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Params;
using Core.Contract.Spitfire;
using Hardware.Info;
using Humanizer;
using MoreLinq;
using NetexFares.BusinessLogic.State;
using PointMap.Geometry;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GARLELIO.Services.Data.Contract.Entities;
using ThinkGeo.Core;
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Entities;

namespace Core.Service.Spitfire
{
    public partial class PTNetworkService : HeaderedBaseService, IPTNetworkService, IHeaderedService
    {
        /// <summary>
        /// Returns the key that Append reports, not the id read from the saved entity.
        /// </summary>
        public int Insert(SpitfirePTNetwork network, int internalProjection, int externalProjection, CancellationToken cancellationToken = default, IBusyMessage busyMessage = null)
        {
            if (network.Stops.Any())
            {
                var projectedStops = network.Stops.Project(new ProjectionArgs(internalProjection, externalProjection), default(CancellationToken)).ToList();

                // Projected stops are matched to the originals by index, so the projection result
                // must keep the same order and count as network.Stops.
                for (int i = 0; i < projectedStops.Count; i++)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var stop = network.Stops[i];
                    var projectedStop = projectedStops[i];
                    stop.XCoord = projectedStop.XCoord;
                    stop.YCoord = projectedStop.YCoord;
                }

                // The extent is built from the newly projected coordinates. With no stops, this
                // block is skipped and Extent keeps whatever value it had.
                network.Extent = CalculateExtent(network.Stops.Select(x => new PointShape(x.XCoord, x.YCoord))).GetWellKnownText();
            }


            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var entity = new GARLELIO.Services.Data.Entities.PTNetwork();
                AutoMapper.Mapper.Map(network, entity);

                // The row is Processing while Append runs. If Append throws, SetStatus is never
                // reached and the row stays Processing.
                entity.Status = RowStatus.Processing;
                context.PTNetworks.Add(entity);
                // Saving here makes the database generate PTNetworkId, which is copied back onto
                // the network before Append is called with it.
                context.SaveChanges();
                network.PTNetworkId = entity.PTNetworkId;

                // recalculateExtent is false because the extent was already set from the projected
                // stops above.
                var ptNetworkId = Append(network, recalculateExtent: false, removeExactExisitngJourneies: false, cancellationToken: cancellationToken, busyMessage: busyMessage).Key;

                SetStatus(RowStatus.Active, entity.PTNetworkId, context);
                return ptNetworkId;
            }
        }

        /// <summary>
        /// Unlike Insert, this uses the stop coordinates as given and stores the row as Active at
        /// once, without appending any routes or trips.
        /// </summary>
        public int InsertBlank(SpitfirePTNetwork network)
        {
            network.Extent = CalculateExtent(network.Stops.Select(s => new PointShape(s.XCoord, s.YCoord))).GetWellKnownText();

            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var entity = new GARLELIO.Services.Data.Entities.PTNetwork();
                AutoMapper.Mapper.Map(network, entity);
                entity.Status = RowStatus.Active;
                context.PTNetworks.Add(entity);
                context.SaveChanges();

                return entity.PTNetworkId;
            }
        }

        /// <summary>
        /// Mutates ptNetwork in place. It returns one "number, operatorId, direction" string per
        /// duplicate combination, each listed once.
        /// </summary>
        public List<string> RemoveExisitngJourneys(SpitfirePTNetwork ptNetwork, IBusyMessage busyMessage, CancellationToken cancellationToken)
        {
            busyMessage?.ChangeNotificationMessage("Start Deduplication ...");

            var toRemoveServiceIdRouteHeaderIds = new Dictionary<int, Dictionary<int, string>>();
            var duplicatesInformation = new List<string>();

            busyMessage?.ChangeNotificationMessage("Loading current Network");
            // A lookup from service number to operator id to the directions already stored under
            // this network id.
            var serviceNumberOperatorIdAndDirection = _serviceService.GetServiceNumberOperatorIdAndDirection(ptNetwork.PTNetworkId, cancellationToken);
            // ToDictionary throws if two route directions share a RouteDirectionId.
            var routeIdsToDirection = ptNetwork.RouteDirections.ToDictionary(x => x.RouteDirectionId, x => x.Direction);

            int progressCounter = 0;
            int total = ptNetwork.Services.Count;

            foreach (var service in ptNetwork.Services.WithCancellation(cancellationToken))
            {
                progressCounter++;
                busyMessage?.ChangeNotificationMessage($"Search for duplicates [{progressCounter}/{total}]");

                // For example, if service 42 of operator 7 is stored with an outbound direction,
                // any incoming service 42 of operator 7 with an outbound route header is marked.
                if (serviceNumberOperatorIdAndDirection.ContainsKey(service.Number) && serviceNumberOperatorIdAndDirection[service.Number].ContainsKey(service.OperatorId))
                {
                    var directions = serviceNumberOperatorIdAndDirection[service.Number][service.OperatorId];

                    foreach (var routeHeader in ptNetwork.RouteHeaders.Where(rh => rh.ServiceId == service.ServiceId).WithCancellation(cancellationToken))
                    {
                        // Throws KeyNotFoundException if a route header points at a route
                        // direction missing from ptNetwork.RouteDirections.
                        if (directions.Contains(routeIdsToDirection[routeHeader.RouteDirectionId]))
                        {
                            if (toRemoveServiceIdRouteHeaderIds.ContainsKey(service.ServiceId))
                            {
                                // Dictionary.Add throws if the same RouteHeaderId appears twice
                                // for one service.
                                toRemoveServiceIdRouteHeaderIds[service.ServiceId].Add(routeHeader.RouteHeaderId, routeIdsToDirection[routeHeader.RouteDirectionId]);

                                if (!duplicatesInformation.Contains($"{service.Number}, {service.OperatorId}, {routeIdsToDirection[routeHeader.RouteDirectionId]}"))
                                {
                                    duplicatesInformation.Add($"{service.Number}, {service.OperatorId}, {routeIdsToDirection[routeHeader.RouteDirectionId]}");
                                }
                            }
                            else
                            {
                                toRemoveServiceIdRouteHeaderIds.Add(service.ServiceId, new Dictionary<int, string> { { routeHeader.RouteHeaderId, routeIdsToDirection[routeHeader.RouteDirectionId] } });

                                if (!duplicatesInformation.Contains($"{service.Number}, {service.OperatorId}, {routeIdsToDirection[routeHeader.RouteDirectionId]}"))
                                {
                                    duplicatesInformation.Add($"{service.Number}, {service.OperatorId}, {routeIdsToDirection[routeHeader.RouteDirectionId]}");
                                }
                            }
                        }
                    }
                }
            }

            progressCounter = 0;
            total = toRemoveServiceIdRouteHeaderIds.Count;

            // Each marked service loses all its route headers, including those whose direction did
            // not match.
            foreach (var serviceId in toRemoveServiceIdRouteHeaderIds.WithCancellation(cancellationToken))
            {
                progressCounter++;
                busyMessage?.ChangeNotificationMessage($"Removing duplicates [{progressCounter}/{total}]");

                foreach (var rh in ptNetwork.RouteHeaders.Where(rh => rh.ServiceId == serviceId.Key).WithCancellation(cancellationToken))
                {
                    // Route stops and trip times are removed while their headers still exist,
                    // because they are found through TripHeaders and RouteHeaders.
                    ptNetwork.RouteStops.RemoveAll(rs => rs.RouteHeaderId == rh.RouteHeaderId);

                    foreach (var th in ptNetwork.TripHeaders.Where(th => th.RouteHeaderId == rh.RouteHeaderId).WithCancellation(cancellationToken))
                    {
                        ptNetwork.TripTimes.RemoveAll(tt => tt.TripHeaderId == th.TripHeaderId);
                    }

                    ptNetwork.TripHeaders.RemoveAll(th => th.RouteHeaderId == rh.RouteHeaderId);
                }

                // Runs after the inner loop, since that loop enumerates these same route headers.
                ptNetwork.RouteHeaders.RemoveAll(rh => rh.ServiceId == serviceId.Key);
            }

            busyMessage?.ChangeNotificationMessage("Removing duplicates services");
            ptNetwork.Services.RemoveAll(s => toRemoveServiceIdRouteHeaderIds.Keys.Contains(s.ServiceId));

            busyMessage?.ChangeNotificationMessage("Removing duplicates stops");
            // Only stops still referenced by a remaining route stop are kept. This also drops
            // stops that never had a route stop.
            var remainedStops = new HashSet<int>(ptNetwork.RouteStops.Select(x => x.StopId).Distinct());
            ptNetwork.Stops.RemoveAll(s => !remainedStops.Contains(s.StopId));

            busyMessage?.ChangeNotificationMessage("Removing duplicates route directions");
            // Route directions are kept only if a remaining route header uses them.
            var remainedRouteDirectionIds = new HashSet<int>(ptNetwork.RouteHeaders.Select(x => x.RouteDirectionId).Distinct());
            ptNetwork.RouteDirections.RemoveAll(s => !remainedRouteDirectionIds.Contains(s.RouteDirectionId));

            return duplicatesInformation;
        }
    }
}
