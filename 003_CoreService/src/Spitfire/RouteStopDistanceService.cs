/*
 * Reads and replaces the stored stop-to-stop distances for one route header within one PT network,
 * opening a database context for the active project on each call. Shapes are converted through
 * well-known text: from DbGeometry to MultilineShape when reading, and the reverse when saving.
 */
using System.Collections.Generic;
using System.Data.Entity.Spatial;
using System.Linq;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using ThinkGeo.Core;
using GARLELIO.Services.Data.Entities;

namespace Core.Service.Spitfire
{
    public class RouteStopDistanceService : BaseService, IRouteStopDistanceService
    {
        /// <summary>
        /// Returns an empty list when no rows match the route header and network pair.
        /// </summary>
        public List<RouteStopDistanceContract> GetRouteStopDistancesByRouteHeaderId(int routeHeaderId, int ptNetworkId)
        {
            using (var trDbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var routeStopDistances =
                    trDbContext
                        .RouteStopDistances
                        .Where(x => x.RouteHeaderId == routeHeaderId && x.PTNetworkId == ptNetworkId)
                        .AsEnumerable();

                var result = new List<RouteStopDistanceContract>();

                foreach (var routeStopDistance in routeStopDistances)
                {
                    result.Add(new RouteStopDistanceContract
                    {
                        OriginRouteStopId = routeStopDistance.OriginRouteStopId,
                        DestinationRouteStopId = routeStopDistance.DestinationRouteStopId,
                        Cost = routeStopDistance.Cost,
                        Shape = routeStopDistance.Shape == null ? null : new MultilineShape(routeStopDistance.Shape.AsText())
                    });
                }

                return result;
            }
        }

        /// <summary>
        /// The whole set for this route header and network is replaced. An empty list deletes every
        /// existing row for that pair.
        /// </summary>
        public void Save(IList<RouteStopDistanceContract> routeStopDistances, int routeHeaderId, int ptNetworkId)
        {
            using (var trDbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var existingRecords = trDbContext
                    .RouteStopDistances
                    .Where(x => x.RouteHeaderId == routeHeaderId && x.PTNetworkId == ptNetworkId);

                trDbContext.RouteStopDistances.RemoveRange(existingRecords);

                foreach (var routeStopDistance in routeStopDistances)
                {
                    trDbContext.RouteStopDistances.Add(new RouteStopDistances
                    {
                        PTNetworkId = ptNetworkId,
                        RouteHeaderId = routeHeaderId,
                        OriginRouteStopId = routeStopDistance.OriginRouteStopId,
                        DestinationRouteStopId = routeStopDistance.DestinationRouteStopId,
                        Cost = routeStopDistance.Cost,
                        Shape = routeStopDistance.Shape == null ? null : DbGeometry.FromText(routeStopDistance.Shape.GetWellKnownText())
                    });
                }

                // One SaveChanges applies the deletions and the inserts together, so the old rows
                // are not removed unless the new ones are saved too.
                trDbContext.SaveChanges();
            }
        }
    }
}
