/*
 * Queries behind mass timetable editing, returning services, stops, cumulative views and vehicle
 * types from a source or a network.
 */
using Core.Contract.MassEditingTimetable;
using System.Collections.Generic;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Views;

namespace Core.Contract.Spitfire
{
    public interface IMassEditingTimeTableService
    {
        IList<MassEditingTimetableStopInformation> GetAllServices(MassEditingTimeTableOptionSource source);

        IList<Stop> GetStops(IList<int> stops, int ptNetworkId);

        /// <summary>
        /// Either id may be null; results group view lists under integer keys.
        /// </summary>
        IDictionary<int, List<MassEditingTimeTableView>> GetCumulativeServices(MassEditingTimeTableOptionSource source, int? serviceId, int? routeDirectionId);

        IList<int> GetVehicleTypes(IList<int> stopIds, int ptNetworkId);
    }
}
