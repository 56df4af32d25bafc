/*
 * Reads accessibility and PTAL result headers from the active project's database and turns them
 * into contract objects and label/value dictionaries for display. GetAll pairs a grouped Dapper
 * count query with an entity query and adds origin and destination names through the injected
 * header services. Report paging and report counting share one queryable that is built over a
 * context the calling method opens, so that context must stay open until the query runs.
 * GetOtherInfoes flattens one header's settings into labelled strings, choosing fields by
 * accessibility type and calculation type. It then drops every entry whose value is null or empty.
 */
using AutoMapper;
using Core.Common.Enumerations;
using Core.Contract;
using Core.Contract.Data;
using Core.Contract.Helpers;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Contract.Entities;

namespace Core.Service.Spitfire
{
    public partial class ResultHeaderService : HeaderedBaseService, IResultHeaderService
    {
        /// <summary>
        /// Origin and destination name lookups used by GetAll and GetOtherInfoes, called once per
        /// header for each name.
        /// </summary>
        private readonly IDestinationHeaderService _destinationHeaderService;
        private readonly IOriginHeaderService _originHeaderService;
        /// <summary>
        /// Resolves a PT network's name by id in GetOtherInfoes, only when the header's PTNetworkId
        /// is positive.
        /// </summary>
        private readonly IPTNetworkService _ptNetworkService;
        private readonly IResultService _resultService;
        private readonly IPTALDatabaseService _ptalDatabaseService;
        private readonly ITripTimeService _tripTimeService;

        private const string NegativePTALMessage = "Please be aware the PTAL result comparison has created negative values, for the creation of visual outputs these will be reset to 0.";

        public ResultHeaderService(
            IDestinationHeaderService destinationHeaderService,
            IOriginHeaderService originHeaderService,
            IPTNetworkService ptNetworkService,
            IResultService resultService,
            IPTALDatabaseService ptalDatabaseService, ITripTimeService tripTimeService)
        {
            _destinationHeaderService = destinationHeaderService;
            _originHeaderService = originHeaderService;
            _ptNetworkService = ptNetworkService;
            _resultService = resultService;
            _ptalDatabaseService = ptalDatabaseService;
            _tripTimeService = tripTimeService;
        }

        /// <summary>
        /// The static Mapper's entity-to-contract map is registered again on every call. Results is
        /// ignored, so the returned contract never has its Results member filled from the entity;
        /// all other members map by the Mapper's conventions.
        /// </summary>
        public Contract.Spitfire.ResultHeaderContract MapToContractObject(ResultHeader item)
        {
            Mapper.CreateMap<ResultHeader, Core.Contract.Spitfire.ResultHeaderContract>()
                .ForMember(des => des.Results, opt => opt.Ignore());
            return Mapper.Map<ResultHeader, Core.Contract.Spitfire.ResultHeaderContract>(item);
        }

        /// <summary>
        /// Uses whatever contract-to-entity map the static Mapper holds at call time;
        /// MapToContractObject registers only the entity-to-contract direction.
        /// </summary>
        public ResultHeader MapToEntityObject(Contract.Spitfire.ResultHeaderContract item)
        {
            return Mapper.Map<Core.Contract.Spitfire.ResultHeaderContract, ResultHeader>(item);
        }

        /// <summary>
        /// Returns one row per header that has at least one Result row, because of the GROUP BY, so
        /// a header with no results is absent here rather than counted as zero. The query runs on a
        /// thread-pool task and the caller blocks for its result, with a command timeout of 1200
        /// seconds. Dapper's Query buffers rows by default, so the list is complete before the
        /// using block disposes the connection.
        /// </summary>
        private IEnumerable<ResultCount> GetResultCountItems()
        {
            var query = @"SELECT COUNT(ResultId) as Count, ResultHeaderId
        FROM .[Result]
        GROUP BY ResultHeaderId";

            return Task.Run(() =>
            {
                using (var connection = DbConnectionFactory.CreateConnectionBasedonActiveProject())
                {
                    return connection.Query<ResultCount>(query, commandTimeout: 1200);
                }
            }).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// This is an iterator, so the counts query runs only when enumeration starts. The context
        /// stays open until the caller finishes or disposes the enumeration. Only headers whose
        /// Status is Active are returned, newest id first.
        /// </summary>
        public IEnumerable<Contract.Spitfire.ResultHeaderContract> GetAll()
        {
            // Runs on the first MoveNext, not when GetAll is called. ToDictionary throws on
            // duplicate keys, but the GROUP BY yields each ResultHeaderId once.
            var resultCountItems = this.GetResultCountItems().ToDictionary(x => x.ResultHeaderId, x => x.Count);

            using (var spitfireContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // The Active filter and the descending sort are part of the database query. The
                // context's reader stays open across each yield while the two name lookups run per
                // header.
                var query = from item in spitfireContext.ResultHeaders.Where(x => x.Status == RowStatus.Active)
                            orderby item.ResultHeaderId descending
                            select item;

                foreach (var resultHeader in query)
                {
                    Core.Contract.Spitfire.ResultHeaderContract resultHeaderContract = new Core.Contract.Spitfire.ResultHeaderContract();
                    Mapper.Map(resultHeader, resultHeaderContract);
                    resultHeaderContract.DestinationHeaderName = _destinationHeaderService.GetNameById(resultHeader.DestinationHeaderId);
                    resultHeaderContract.OriginHeaderName = _originHeaderService.GetNameById(resultHeader.OriginHeaderId);
                    // Headers missing from the count map get 0; for example, a header with no
                    // Result rows shows NumberOfItems 0 instead of throwing KeyNotFoundException.
                    resultHeaderContract.NumberOfItems = resultCountItems.ContainsKey(resultHeader.ResultHeaderId) ? resultCountItems[resultHeader.ResultHeaderId] : 0;
                    yield return resultHeaderContract;
                }
            }
        }

        /// <summary>
        /// PTAL runs are kept in their own header table, so this lists them as
        /// GetPTALResultHeaders does: active headers, newest first.
        /// </summary>
        public IEnumerable<Contract.Spitfire.PTALResultHeaderContract> GetAllPTAL()
        {
            return GetPTALResultHeaders();
        }

        /// <summary>
        /// First throws InvalidOperationException when no PTAL header has this id, so nothing is
        /// removed or saved in that case. A match is removed and saved in one SaveChanges call.
        /// </summary>
        public void DeletePTAL(int headerId)
        {
            using (var sptialContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var resultHeaderEntity = sptialContext.PTALResultHeaders.First(h => h.PTALResultHeaderId == headerId);
                sptialContext.PTALResultHeaders.Remove(resultHeaderEntity);
                sptialContext.SaveChanges();
            }
        }

        public List<ResultReportItem> GetResultReportByPage(int resultHeaderId, int start, int size)
        {
            // The context is opened here and handed to GetResultReportQueryable, so it stays open
            // while the query runs.
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Sorting by OriginId, then DestinationId, gives a fixed row order, so consecutive
                // pages neither overlap nor skip rows. For example, start 40 and size 20 return
                // rows 41 to 60 of that order, and a start past the end returns an empty list.
                var resultReportContracts = GetResultReportQueryable(context, resultHeaderId)
                    .OrderBy(r => r.OriginId)
                    .ThenBy(r => r.DestinationId)
                    .Skip(start)
                    .Take(size)
                    .ToList();

                // Rows are materialised by ToList before mapping, so the Mapper works on in-memory
                // contracts and not on the open query.
                var items = Mapper.Map<List<ResultReportContract>, List<ResultReportItem>>(resultReportContracts);

                return items;
            }
        }

        /// <summary>
        /// Counts over the same queryable as GetResultReportByPage, so the total agrees with the
        /// rows the pages can return for the same header.
        /// </summary>
        public int GetResultReportCount(int resultHeaderId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                return GetResultReportQueryable(context, resultHeaderId).Count();
            }
        }


        /// <summary>
        /// First throws when the id is unknown. InitiateResultReport receives the tracked entity
        /// while the context is still open.
        /// </summary>
        public ResultReport GetResultReportHeader(int resultHeaderId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var resultHeaderEntity = context.ResultHeaders.First(o => o.ResultHeaderId == resultHeaderId);

                return this.InitiateResultReport(resultHeaderEntity);
            }
        }

        /// <summary>
        /// A non-numeric id, or the text "0", leaves integerId at 0 and returns an empty dictionary
        /// without opening a context. A negative number passes the check and goes on to the lookup.
        /// </summary>
        public Dictionary<string, string> GetOtherInfoes(string id)
        {

            int.TryParse(id, out int integerId);

            if (integerId == 0)
                return new Dictionary<string, string>();

            using (var spitfireContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Single throws when no row, or more than one row, has this id. hasNoResults is
                // later shown inverted as the "Save as CSV" value.
                var entity = spitfireContext.ResultHeaders.Single(x => x.ResultHeaderId == integerId);
                bool hasNoResults = spitfireContext.Results.Any(item => item.ResultHeaderId == entity.ResultHeaderId) == false;

                // Enum.Parse is case-sensitive and throws when the stored string is not an
                // AccessibilityType member name. The parsed value decides which groups of settings
                // are added below.
                global::Spitfire.Contract.AccessibilityType accessibilityType = ((global::Spitfire.Contract.AccessibilityType)Enum.Parse(typeof(global::Spitfire.Contract.AccessibilityType), entity.AccessibilityType));

                Dictionary<string, string> otherInfoes = new Dictionary<string, string>();

                // Only headers whose ResultHeaderId1 is zero or negative get any entries; for the
                // rest the method returns an empty dictionary.
                if (entity.ResultHeaderId1 <= 0)
                {
                    // Each label is added at most once on any path; the two "Time Catchment" adds
                    // sit in exclusive branches. A second Add of the same key would throw
                    // ArgumentException.
                    otherInfoes.Add("Created On: ", entity.CreatedOn.ToString());

                    if (entity.PTNetworkId != null && entity.PTNetworkId > 0)
                    {
                        otherInfoes.Add("PTNetwork Name: ", _ptNetworkService.GetSingle(entity.PTNetworkId.Value).Name);
                    }

                    if (entity.RoadNetworkId != null && entity.RoadNetworkId > 0)
                    {
                        otherInfoes.Add("Road Network Name: ", spitfireContext.RoadNetworks.FirstOrDefault(x => x.RoadNetworkId == entity.RoadNetworkId.Value).Name);
                    }

                    otherInfoes.Add("Result Header Name: ", entity.Name);

                    if (entity.OriginHeaderId != null && entity.OriginHeaderId > 0)
                    {
                        otherInfoes.Add("Origin Header Name: ", _originHeaderService.GetNameById(entity.OriginHeaderId));
                    }

                    if (entity.DestinationHeaderId != null && entity.DestinationHeaderId > 0)
                    {
                        otherInfoes.Add("Destination Header Name: ", _destinationHeaderService.GetNameById(entity.DestinationHeaderId));
                    }

                    otherInfoes.Add("Accessibility Type: ", accessibilityType.ToNullSafeString());
                    otherInfoes.Add("Direction: ", entity.Direction.ToNullSafeString());
                    // "N2" uses the current culture with two decimals and group separators; for
                    // example, 1234.5 gives "1,234.50" under an English culture. A null limit
                    // shows "N/A".
                    otherInfoes.Add("Minimum Value: ", entity.MinValidValue != null ? entity.MinValidValue.Value.ToString("N2") : "N/A");
                    otherInfoes.Add("Maximum Value: ", entity.MaxValidValue != null ? entity.MaxValidValue.Value.ToString("N2") : "N/A");
                    otherInfoes.Add("Ignore Value: ", entity.IgnoreValue != null ? entity.IgnoreValue.Value.ToString("N2") : "N/A");

                    if (accessibilityType == global::Spitfire.Contract.AccessibilityType.PT || accessibilityType == global::Spitfire.Contract.AccessibilityType.PTAndRoad)
                    {
                        otherInfoes.Add("Selected PT Vehicle Types: ", entity.SelectedPTVehicleTypes.ToNullSafeString());
                        otherInfoes.Add("Selected DRT Services: ", entity.SelectedDRTServices.ToNullSafeString());
                        otherInfoes.Add("Working Period Week Day: ", entity.WorkingPeriodWeekDay.ToNullSafeString());
                        // DepartAt headers list the arrival time and the wait window as "Arrive
                        // By" and "Arrival Window". ArriveBy headers list the departure time as
                        // "Depart At". Any other calculation type lists both times as a working
                        // period with no window.
                        if (entity.CalculationType == RaptorCalculationType.DepartAt.ToString())
                        {
                            otherInfoes.Add("Arrive By: ", entity.WorkingPeriodArrivalTime.ToString("HH:mm"));
                            otherInfoes.Add("Arrival Window: ", entity.MaximumWaitTime != null ? entity.MaximumWaitTime.GetValueOrDefault().ToString() : "N/A");
                        }
                        else if (entity.CalculationType == RaptorCalculationType.ArriveBy.ToString())
                        {
                            otherInfoes.Add("Depart At: ", entity.WorkingPeriodDepartureTime.ToString("HH:mm"));
                            otherInfoes.Add("Departure Window: ", entity.MaximumWaitTime != null ? entity.MaximumWaitTime.GetValueOrDefault().ToString() : "N/A");
                        }
                        else
                        {
                            otherInfoes.Add("Working Period Start Time: ", entity.WorkingPeriodDepartureTime.ToString("HH:mm"));
                            otherInfoes.Add("Working Period End Time: ", entity.WorkingPeriodArrivalTime.ToString("HH:mm"));
                        }
                        // A null HasStopFrequency counts as false and shows "N/A"; the same rule
                        // holds for every nullable Has/Apply/Is flag below.
                        otherInfoes.Add("Stop Frequency Per Hour: ", entity.HasStopFrequency.HasValue && entity.HasStopFrequency.Value ? entity.StopFrequencyPerHour.ToString() : "N/A");
                        otherInfoes.Add("Time Catchment: ", entity.HasTimeCatchment.HasValue && entity.HasTimeCatchment.Value ? entity.TimeCatchment.ToString() : "N/A");
                    }
                    else
                    {
                        otherInfoes.Add("Calculation Type: ", entity.CalculationType.ToNullSafeString());

                        // Non-PT headers show a time catchment only for the TimeCatchment
                        // calculation type; every other type falls through to the distance
                        // catchment.
                        if (entity.CalculationType == global::Spitfire.Contract.CalculationType.TimeCatchment.ToString())
                        {
                            otherInfoes.Add("Time Catchment: ", entity.HasTimeCatchment.HasValue && entity.HasTimeCatchment.Value ? entity.TimeCatchment.ToString() : "N/A");
                        }
                        else
                        {
                            otherInfoes.Add("Distance Catchment: ", entity.HasDistanceCatchment.HasValue && entity.HasDistanceCatchment.Value ? entity.DistanceCatchment.ToString() : "N/A");
                        }
                    }

                    // For Mph projects the stored kph value is converted first. "#.##" keeps up to
                    // two decimals without trailing zeros, so 5.0 prints "5". A speed of 0 formats
                    // as an empty string, and the cleanup below then removes the entry.
                    otherInfoes.Add("Walk Speed (When Not On Network): ", string.Format("{0:#.##}", ActiveProjectSettings.SpeedUnit == SpeedUnit.Mph ? SpeedUnitHelper.ConvertKphToMph(entity.WalkSpeedWhenNotOnNetwork) : entity.WalkSpeedWhenNotOnNetwork));
                    otherInfoes.Add("Walk Variance (When Not On Network): ", entity.WalkVarianceWhenNotOnNetwork.ToNullSafeString());
                    otherInfoes.Add("Max. OD Distance (Crow Flies): ", entity.MaxODCrowFliesDistance.ToNullSafeString());
                    otherInfoes.Add("Return Accessible Result Only: ", entity.ReturnAccessibleResultOnly.ToNullSafeString());
                    otherInfoes.Add("Limit Number of Destinations Per Origins: ", entity.IsNumberOfDestinationPerOriginLimited != null && entity.IsNumberOfDestinationPerOriginLimited.Value ? entity.MaxNumberOfDestinationPerOrigin.ToString() : "N/A");
                    otherInfoes.Add("Max. OD Connector Length: ", entity.MaxExternalConnectionDistance.ToNullSafeString());

                    // The speed column is listed only for road-only headers; if it is null or
                    // empty, the cleanup drops it.
                    if (accessibilityType == global::Spitfire.Contract.AccessibilityType.Road)
                    {
                        otherInfoes.Add("Speed Column: ", entity.SpeedColumn);
                    }

                    if (accessibilityType == global::Spitfire.Contract.AccessibilityType.PT || accessibilityType == global::Spitfire.Contract.AccessibilityType.PTAndRoad)
                    {
                        otherInfoes.Add("Max. Internal Connection Distance: ", entity.MaxInternalConnectionDistance.ToNullSafeString());
                        otherInfoes.Add("InVehicle Interchange Penalty: ", entity.InterchangePenalty.ToNullSafeString());
                        otherInfoes.Add("Stop Hopping Penalty: ", entity.StopHoppingPenalty.ToNullSafeString());
                        otherInfoes.Add("Stop Clustering: ", entity.HasStopClustering != null && entity.HasStopClustering.Value ? entity.StopClusteringAccuracy.ToString() : "N/A");
                    }

                    if (accessibilityType == global::Spitfire.Contract.AccessibilityType.PTAndRoad)
                    {
                        otherInfoes.Add("Max. Connection Distance To First Stop: ", entity.MaxConnectionDistanceToFirstStopInPTRoadWhenWeAreInRoad.ToNullSafeString());
                        otherInfoes.Add("Max. Number of First Stops: ", entity.ApplyMaxNumberOfFirstStops != null && entity.ApplyMaxNumberOfFirstStops.Value ? entity.MaxNumberOfFirstStops.ToString() : "N/A");
                        otherInfoes.Add("Max. Number Of Interchanges: ", entity.ApplyMaxNumberOfInterchanges != null && entity.ApplyMaxNumberOfInterchanges.Value ? entity.MaxNumberOfInterchanges.ToString() : "N/A");
                        otherInfoes.Add("Use Road Network For Internal Interchange: ", entity.UseRoadNetworkForInternalInterchange.ToNullSafeString());
                    }

                    // The buffer label names PT and road for the PT and PTAndRoad types and road
                    // alone otherwise. The value is the buffer only when ApplyExtentToRoadNetwork
                    // is true.
                    otherInfoes.Add(accessibilityType == global::Spitfire.Contract.AccessibilityType.PT || accessibilityType == global::Spitfire.Contract.AccessibilityType.PTAndRoad ? "PT And Road Network Buffer: " : "Road Network Buffer: ",
                        entity.ApplyExtentToRoadNetwork != null && entity.ApplyExtentToRoadNetwork.Value ? entity.ExtentBufferForRoadNetwork.ToString() : "N/A");
                    otherInfoes.Add("Normalize Roads: ", entity.NormalizeRoads.ToNullSafeString());

                    // OD matching is shown for every calculation mode whose stored string differs
                    // from "Basic", including a null mode.
                    if (entity.CalculationMode != CalculationMode.Basic.ToString())
                    {
                        otherInfoes.Add("OD Matched: ", entity.IsODMatching.ToNullSafeString());
                    }

                    if (accessibilityType == global::Spitfire.Contract.AccessibilityType.PT || accessibilityType == global::Spitfire.Contract.AccessibilityType.PTAndRoad)
                    {
                        otherInfoes.Add("Enhanced Output: ", entity.EnhancedOutput.ToNullSafeString());
                    }

                    // True when the header has at least one Result row.
                    otherInfoes.Add("Save as CSV: ", (!hasNoResults).ToString());
                }

                // Keys are collected into a list before any removal, because removing from the
                // dictionary while enumerating it would throw. Any entry whose value is null or
                // empty is dropped, so a missing setting disappears instead of showing a blank.
                var others = otherInfoes.Where(otherInfoe => string.IsNullOrEmpty(otherInfoe.Value))
                    .Select(otherInfoe => otherInfoe.Key)
                    .ToList();

                foreach (var other in others)
                {
                    otherInfoes.Remove(other);
                }

                return otherInfoes;
            }
        }

        /// <summary>
        /// Unlike GetOtherInfoes, the keys carry no trailing colon and nothing is filtered out.
        /// StartTime comes from the arrival time and EndTime from the departure time. Each vehicle
        /// map is joined as "key:value" with a comma and two spaces, for example "Bus:400,
        /// Rail:800". Select throws ArgumentNullException if either map is null. ToShortTimeString
        /// follows the current culture.
        /// </summary>
        public Dictionary<string, string> GetPTALOtherInfoes(PTALResultHeaderContract ptalResultHeaderContract)
        {
            return new Dictionary<string, string>
            {
                { "StartTime", ptalResultHeaderContract.WorkingPeriodArrivalTime.ToShortTimeString() },
                { "EndTime", ptalResultHeaderContract.WorkingPeriodDepartureTime.ToShortTimeString() },
                {"WeekDay", ptalResultHeaderContract.WorkingPeriodWeekDay},
                {"NumberOfItems", ptalResultHeaderContract.NumberOfItems.ToString()},
                { "GridSize", ptalResultHeaderContract.GridSize.ToString() },
                { "VehicleDistanceCatchment", String.Join(",  ",ptalResultHeaderContract.VehicleDistanceCatchment.Select(d => $"{d.Key}:{d.Value}"))},
                { "VehicleTimeReliability", String.Join(",  ",ptalResultHeaderContract.VehicleTimeReliability.Select(d => $"{d.Key}:{d.Value}"))},
                {"WalkSpeedWhenNotOnNetwork", ptalResultHeaderContract.WalkSpeedWhenNotOnNetwork.ToString()},
                {"WalkVarianceWhenNotOnNetwork", ptalResultHeaderContract.WalkVarianceWhenNotOnNetwork.ToString()},
            };
        }
    }
}
