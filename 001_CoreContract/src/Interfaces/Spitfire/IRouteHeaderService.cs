/*
 * Declares route header operations: list by service and network, add or update returning the
 * contract, delete, copy, and read or update suspended items of a header.
 */
using Core.Contract.Spitfire;

using System.Collections.Generic;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IRouteHeaderService
    {
        IEnumerable<RouteHeaderContract> GetRoutesByServiceId(int serviceId, int ptNetworkId);

        RouteHeaderContract AddOrUpdate(RouteHeaderContract routeHeaderContract);

        void Delete(RouteHeaderContract routeHeaderContract);

        /// <summary>
        /// Takes the selected contract and returns nothing, so the copy is not handed back to the
        /// caller.
        /// </summary>
        void CopyRoute(RouteHeaderContract selectedRouteHeaderContract);

        IEnumerable<RouteHeaderWithServiceContract> GetSuspendedItems(int headerId);

        void Update(RouteHeaderWithServiceContract routeHeaderWithServiceContract);
    }
}
