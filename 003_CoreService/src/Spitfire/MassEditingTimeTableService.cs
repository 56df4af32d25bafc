/*
 * Reads timetable stop rows and stops from the active project's database for mass timetable
 * editing. Each public method opens its own context from the factory and loads its results before
 * the context is disposed. GetCumulativeServices and GetAllServices share the network and weekday
 * filter in RunningOnSelectedDays. GetCumulativeServices then groups one service direction's stop
 * times by trip and trims duplicated end stops on circular trips. GetStops and GetVehicleTypes
 * look up stops and the vehicle types at them, and they return an empty list for a null or empty
 * id list without opening a context.
 */
using Basemap.IO.Core.Extensions;
using Core.Contract.Data;
using Core.Contract.MassEditingTimetable;
using Core.Contract.Spitfire;
using PointMap.Helpers;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Views;

namespace Core.Service.Spitfire
{
    public class MassEditingTimeTableService : IMassEditingTimeTableService
    {
        /// <summary>
        /// A new context is created from this factory on each call; no context is kept between
        /// calls.
        /// </summary>
        private ITRACCDbContextFactory _dbContextFactory;

        public MassEditingTimeTableService(ITRACCDbContextFactory dbContextFactory)
        {
            _dbContextFactory = dbContextFactory;
        }

        /// <summary>
        /// Rerutn the cunmulative servvce based on route
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public IDictionary<int, List<MassEditingTimeTableView>> GetCumulativeServices(MassEditingTimeTableOptionSource source, int? serviceId, int? routeDirectionId)
        {
            var result = new Dictionary<int, List<MassEditingTimeTableView>>();

            using (var context = _dbContextFactory.CreateContextBasedonActiveProject())
            {
                // ToList runs the filter in the database. Grouping by trip and sorting each trip
                // by StopSequence then happen in memory, so each list is one trip's stops in route
                // order.
                result = RunningOnSelectedDays(context.MassEditingTimeTableView, source)
                    .Where(stopInfo => stopInfo.ServiceId == serviceId
                        && stopInfo.RouteDirectionId == routeDirectionId)
                    .OrderBy(x => x.TripHeaderId)
                    .ToList()
                    .GroupBy(x => x.TripHeaderId)
                    .ToDictionary(x => x.Key, x => x.OrderBy(s => s.StopSequence).ToList());
            }

            // Trims the lists in place and returns the same dictionary.
            return CleanCircularRoutes(result);
        }

        /// <summary>
        /// Every stop time of the network's trips that run on at least one of the selected
        /// weekdays (a day flag counts only when it equals "1"), ordered by trip and stop
        /// sequence.
        /// </summary>
        public IList<MassEditingTimetableStopInformation> GetAllServices(MassEditingTimeTableOptionSource source)
        {
            using (var context = _dbContextFactory.CreateContextBasedonActiveProject())
            {
                var rows = RunningOnSelectedDays(context.MassEditingTimeTableView, source)
                    .OrderBy(x => x.TripHeaderId).ThenBy(x => x.StopSequence)
                    .ToList();
                // Rows are mapped while the context is still open, after they have been loaded
                // into memory.
                return AutoMapper.Mapper.Map<List<MassEditingTimetableStopInformation>>(rows);
            }
        }

        /// <summary>
        /// The network's rows that run on at least one of the selected weekdays; a day flag counts
        /// only when it equals "1".
        /// </summary>
        private static IQueryable<MassEditingTimeTableView> RunningOnSelectedDays(IQueryable<MassEditingTimeTableView> rows, MassEditingTimeTableOptionSource source)
        {
            // The flags are strings, so only the exact value "1" counts as running. If no day is
            // selected in source, no row passes.
            return rows.Where(stopInfo => stopInfo.PTNetworkId == source.PTNetworkId
                        && ((stopInfo.Saturday == "1" && source.Saturday)
                            || (stopInfo.Sunday == "1" && source.Sunday)
                            || (stopInfo.Monday == "1" && source.Monday)
                            || (stopInfo.Tuesday == "1" && source.Tuesday)
                            || (stopInfo.Wednesday == "1" && source.Wednesday)
                            || (stopInfo.Thursday == "1" && source.Thursday)
                            || (stopInfo.Friday == "1" && source.Friday)));
        }

        /// <summary>
        /// Clean the circular routes
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private Dictionary<int, List<MassEditingTimeTableView>> CleanCircularRoutes(Dictionary<int, List<MassEditingTimeTableView>> result)
        {
            // Enumerating Keys while editing the lists is allowed, because only the list contents
            // change and not the dictionary's key set.
            foreach (var tripHeaderId in result.Keys)
            {
                var stopList = result[tripHeaderId];
                var endIndex = stopList.Count;

                // Only trips whose first stop has direction "C" (any case) and at least four stops
                // are trimmed. An empty list yields null here and is skipped.
                if (stopList.FirstOrDefault()?.RouteDirection?.ToUpper() != "C" || endIndex < 4)
                {
                    continue;
                }
                // cleaning first and last bucket
                if (stopList[endIndex - 1].StopId == stopList[endIndex - 2].StopId)
                {
                    // When the last two stops are the same stop, the later departure is kept. For
                    // example, 08:55 and 09:00 at the final stop leave only 09:00.
                    if (stopList[endIndex - 1].DepartureTime < stopList[endIndex - 2].DepartureTime)
                    {
                        stopList.RemoveAt(endIndex - 1);
                    }
                    else
                    {
                        stopList.RemoveAt(endIndex - 2);
                    }
                }

                // The end has already been trimmed, so at least three stops remain and indices 0
                // and 1 exist. Here the earlier departure is kept: 07:00 and 07:05 at the first
                // stop leave only 07:00.
                if (stopList[0].StopId == stopList[1].StopId)
                {
                    if (stopList[0].DepartureTime < stopList[1].DepartureTime)
                    {
                        stopList.RemoveAt(1);
                    }
                    else
                    {
                        stopList.RemoveAt(0);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Retun the list of stops from Ids
        /// </summary>
        /// <param name="stops"></param>
        /// <param name="ptNetworkId"></param>
        /// <returns></returns>
        public IList<Stop> GetStops(IList<int> stops, int ptNetworkId)
        {
            // No query is issued for a null or empty id list.
            if (stops == null || !stops.Any())
            {
                return new List<Stop>();
            }

            using (var context = _dbContextFactory.CreateContextBasedonActiveProject())
            {
                // The id list is the outer sequence, so this is an in-memory join that reads the
                // whole Stops set. The result follows the id order, a repeated id returns its stop
                // twice, and ids with no stop in this network are dropped.
                return stops.Join(context.Stops, stop => stop, dbStop => dbStop.StopId, (stop, dbStop) => new {stop, dbStop})
                    .Where(a => a.dbStop.PTNetworkId == ptNetworkId).Select(a => a.dbStop).ToList();
            }
        }
        
        /// <summary>
        /// Return the vehicle types that the stops are serve
        /// </summary>
        /// <param name="stopIds"></param>
        /// <param name="ptNetworkId"></param>
        /// <returns></returns>
        public IList<int> GetVehicleTypes(IList<int> stopIds, int ptNetworkId)
        {
            if (stopIds == null || !stopIds.Any())
            {
                return new List<int>();
            }

            using (var context = _dbContextFactory.CreateContextBasedonActiveProject())
            {
                // The table is the outer sequence here, so the join and the network filter run in
                // the database. Distinct then runs in memory on the loaded ids.
                return context.MassEditingTimeTableView
                    .Join(stopIds, stopInfo => stopInfo.StopId, stopId => stopId,  (stopInfo, stopId) => new {stopInfo, stopId})
                    .Where(x => x.stopInfo.PTNetworkId == ptNetworkId)
                    .Select(x => x.stopInfo.VehicleTypeId).ToList().Distinct().ToList();
            }
        }
    }
}
