/*
 * Declares route stop operations for a network: reads in two record shapes, appending, reordering,
 * saving and deletion.
 */
using Core.Contract.Spitfire;

using System.Collections.Generic;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IRouteStopsService
    {
        /// <summary>
        /// There are two Delete overloads: one takes route stop contracts, the other takes a single
        /// stop id.
        /// </summary>
        void Delete(IEnumerable<RouteStopContract> routeStopContracts, int ptNetworkId);

        /// <summary>
        /// This returns the Basemap.IO.Contract.CIF.Lite RouteStop type, while
        /// GetStopsByPTNetworkIdAndStopId returns entity RouteStop rows.
        /// </summary>
        IList<Basemap.IO.Contract.CIF.Lite.RouteStop> GetRouteStops(int ptNetworkId);

        List<RouteStopContract> GetStopsByPTNetworkIdAndRouteHeaderId(int ptNetworkId, int routeHeaderId);

        List<GARLELIO.Services.Data.Entities.RouteStop> GetStopsByPTNetworkIdAndStopId(int ptNetworkId, int stopId);
        void AddStopToBottom(int routeHeaderId, int ptNetworkId, int stopId);
        /// <summary>
        /// MoveStops takes routeHeaderId before ptNetworkId, but Save takes ptNetworkId before
        /// routeHeaderId; both are ints, so swapped arguments still compile.
        /// </summary>
        void MoveStops(IList<RouteStopContract> routeStopContracts, int routeHeaderId, int ptNetworkId);
        void Save(IList<RouteStopContract> routeStopContracts, int ptNetworkId, int routeHeaderId);
        void Delete(int stopId, int ptNetworkId);
        void DeleteRouteHeaderRouteStops(int routeHeaderId, int ptNetworkId);
    }
}
