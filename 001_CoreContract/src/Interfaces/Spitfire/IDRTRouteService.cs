/*
 * Declares DRT route management: adding or updating routes, listing them by network and service,
 * deleting one route or every route of a service, copying a route, and reading its road speeds.
 */
using System.Collections.Generic;
using Basemap.IO.Contract.CIF.Lite;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IDRTRouteService
    {
        DRTRouteContract AddOrUpdate(DRTRouteAddOrUpdateArgs addOrUpdateArgs);

        IEnumerable<DRTRouteContract> GetAllContracts(int ptNetworkId, int serviceId);

        void Delete(DRTRouteContract selectedRoute);

        IEnumerable<RoadSpeed> GetRoadSpeeds(DRTRouteContract drtRouteContract);

        DRTRouteContract CopyRoute(DRTRouteContract selectedRouteHeaderContract);

        void DeleteRoutesOfService(int ptNetworkId, int serviceId);
    }
}
