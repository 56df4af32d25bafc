/*
 * Declares timetable operations for a route: read trip header models for its stops, write edited
 * models back, delete trip times and export a timetable.
 */
using Core.Contract.Spitfire;

using System.Collections.Generic;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface ITimeTableService
    {
        List<TripHeaderModel> GetTripHeaderModels(RouteHeaderContract routeHeaderContract, IList<RouteStopContract> routeStops);
        void UpdateTripHeadersAndTripTimes(List<TripHeaderModel> tripHeaderModels);

        void DeleteStopTripTimes(int stopId, int ptNetworkId);

        void DeleteTripTimes(IEnumerable<TripHeaderModel> tripHeaderModels);

        /// <summary>
        /// Besides the models and stops, showArrivalTimes is a flag and totalVehicleDistance is a
        /// double.
        /// </summary>
        void ExportToExcel(RouteHeaderWithServiceContract routeHeaderContract, IList<TripHeaderModel> tripHeaderModels,
            IList<RouteStopContract> stops, bool showArrivalTimes, double totalVehicleDistance);
    }
}
