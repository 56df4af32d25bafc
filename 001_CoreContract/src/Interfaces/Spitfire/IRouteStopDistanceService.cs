/*
 * Declares reading and saving the stop-to-stop distances of one route header in one network.
 */
using Core.Contract.Spitfire;

using System.Collections.Generic;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IRouteStopDistanceService
    {
        List<RouteStopDistanceContract> GetRouteStopDistancesByRouteHeaderId(int routeHeaderId, int ptNetworkId);

        /// <summary>
        /// Receives the whole distance list together with the route header and network ids.
        /// </summary>
        void Save(IList<RouteStopDistanceContract> routeStopDistances, int routeHeaderId, int ptNetworkId);
    }
}
