/*
 * Private helpers for the PT network service that read rows from a per-project database context
 * and reshape them into contract and CIF models. GetDRTRoutes loads routes for one network, day
 * and time window and converts their speeds to metres per second. CreatePTNetworkByServiceId walks
 * services, route headers and trip headers to build vehicle journeys plus one location group per
 * stop code. ApplyStopClustring merges stops with identical coordinates and repoints trip times
 * and DRT stop lists at the kept stop. Smaller helpers map times, directions, bank holidays, fares
 * and vehicle types into their target forms.
 */
using Basemap.IO.Contract;
using Basemap.IO.Contract.CIF;
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Contract.Model.Fare;
using Basemap.IO.Core.Extensions;
using Core.Common.Enumerations;
using Core.Common.Extensions;
using Core.Contract;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Params;
using Core.Contract.Spitfire;
using Enterwell.Clients.Wpf.Notifications;
using Humanizer;
using Microsoft.SqlServer.Types;
using NetexFares.XmlModel;
using Spitfire.Engine.Model.Stopping;
using Spitfire.Engine.Stopper;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Linq.Dynamic.Core;

namespace Core.Service.Spitfire
{
    public partial class PTNetworkService : HeaderedBaseService, IPTNetworkService
    {
        #region Private Methods

        private List<BaseRoute> GetDRTRoutes(LoadPTNetworkRoutesParams routeparams, CancellationToken cancellationToken = default(CancellationToken))
        {
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Dynamic LINQ text pairs a network id test with a test on the boolean column
                // named by the text of routeparams.Day; PTNetworkId 5 and Day Monday give
                // "PTNetworkId == 5 && Monday == true ".
                string strWhereClause = string.Format("{0} == {1} && {2} == true ", nameof(routeparams.PTNetworkId), routeparams.PTNetworkId, routeparams.Day);

                // Road speeds are eager-loaded because they are converted after mapping. The time
                // filter keeps only routes whose operating window covers the whole request, from
                // DepartureTime to ArrivalTime.
                var drtRoutes  = dbContext.DRTRoutes
                    .Include("DRTRouteRoadSpeeds")
                    .Where(strWhereClause)
                    .Where(r => routeparams.DRTServiceIds.Contains(r.ServiceId) && r.TimeOfOperationFrom <= routeparams.DepartureTime && r.TimeOfOperationTo >= routeparams.ArrivalTime)
                    .ToList();
                // Cancellation is checked once the query has run, before any mapping work starts.
                cancellationToken.ThrowIfCancellationRequested();

                var drts = AutoMapper.Mapper.Map<IEnumerable<GARLELIO.Services.Data.Entities.DRTRoute>, List<DRTRoute>>(drtRoutes);
                drts.ForeachWithCancellation(route =>
                {
                    // Treats the stored value as km/h and converts it to m/s, so 36 becomes 10.
                    route.MaximumSpeed = route.MaximumSpeed / 3.6;
                }, cancellationToken);
                // Road speeds of every mapped route are converted the same way, and cancellation
                // is checked between items.
                drts.SelectMany(route => route.RoadSpeeds).ForeachWithCancellation(speed =>
                {
                    speed.ConvertSpeedsFromKmHtoMs();
                }, cancellationToken);

                return drts.Cast<BaseRoute>().ToList();
            }
        }
        
        /// <summary>
        /// Builds a CIF-style network for the given service ids. It issues one query per service,
        /// per route header and per trip header list, so the cost grows with the size of the
        /// network.
        /// </summary>
        private Basemap.IO.Contract.PTNetwork CreatePTNetworkByServiceId(int ptNetworkId, IEnumerable<int> serviceIds,CancellationToken cancellationToken)
        {
            var retVal = new Basemap.IO.Contract.PTNetwork(false)
            {
                ATCOLine = new ATCOLine("Type", string.Empty, string.Empty, "Basemap", string.Empty, DateTime.Now, DateTime.Now.ToString("yyyyMMdd"))
            };
            // Stop codes that already have a location group, so that each stop is written only
            // once however many journeys call at it.
            var activeStopsId = new HashSet<string>();
            using (var dbContext = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var services = dbContext.Services.Where(s => s.PTNetworkId == ptNetworkId && serviceIds.Contains(s.ServiceId)).ToArray();
                for (var i = 0; i < services.Length; i++)
                {
                    var service = services[i];
                    var routeHeaders = dbContext.RouteHeaders.Where(r => r.PTNetworkId == ptNetworkId && r.ServiceId == service.ServiceId).ToArray();
                    for (var j = 0; j < routeHeaders.Length; j++)
                    {
                        var routeHeader = routeHeaders[j];
                        var routeStopsByRouteHeaderId = dbContext.RouteStops.Where(r => r.PTNetworkId == ptNetworkId && r.RouteHeaderId == routeHeader.RouteHeaderId).ToArray();

                        // Trip headers without any trip times are skipped, so no journey is ever
                        // created with no stop lines.
                        foreach (var tripTime in dbContext.TripHeaders.Where(r=>r.PTNetworkId==ptNetworkId && r.RouteHeaderId==routeHeader.RouteHeaderId && r.TripTimes.Any()).ToArray())
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            // Journey ids are 1-based in the order journeys are added. A missing
                            // start date becomes 20000101 and a missing end date becomes 20991231,
                            // and a day runs only when its flag is exactly "1".
                            var qsJourney= new QsVehicleJourney()
                            {
                                Header = new QSLine(transmodel: 'N',
                            nationalOperatorCode: service.OperatorId,
                            lineName: routeHeader.Code,
                            startDate: tripTime.StartDate.HasValue?tripTime.StartDate.Value.ToString("yyyyMMdd"):new DateTime(2000,1,1).ToString("yyyyMMdd") ,
                            endDate: tripTime.EndDate.HasValue?tripTime.EndDate.Value.ToString("yyyyMMdd"):new DateTime(2099,12,31).ToString("yyyyMMdd") ,
                            monFriRun:tripTime.Monday=="1",
                            tueFriRun: tripTime.Tuesday == "1",
                            wedFriRun: tripTime.Wednesday == "1",
                            thuFriRun: tripTime.Thursday == "1",
                            friFriRun: tripTime.Friday == "1",
                            satFriRun: tripTime.Saturday == "1",
                            sunFriRun: tripTime.Sunday == "1",
                            natOpPermitNumber: string.Empty,
                            bankHoliday: ConvertBankHoldiay(tripTime.BankHoliday),
                            trip_Id: service.Number,
                            routeSection: string.Empty,
                            VehicleType: ((VehicleType) service.VehicleType).ToString(),
                            regionalOpCode: string.Empty,
                            direction: ConvertRouteDirection(routeHeader.RouteDirection.Name)
                            )
                            ,Id= retVal.Journeys.Count + 1
                            };
                            // Trip times keep their collection order and are not sorted here, so
                            // the first and last kept rows decide which stops become origin and
                            // terminus.
                            var tripTimes = tripTime.TripTimes.Where(t => routeStopsByRouteHeaderId.Any(s => s.StopId == t.StopId)).ToArray();

                            var tripTimeLength = tripTimes.Count();
                            for(int k=0;k<tripTimeLength;k++)
                            {
                                var t=tripTimes[k];
                                var stop = routeStopsByRouteHeaderId.Where(s => s.StopId == t.StopId).ToArray();
                                // Trip times whose stop is not on this route header are filtered
                                // out above, so k counts only the kept rows.
                                if (!stop.Any())
                                    continue;
                                // When a stop appears more than once on the route header, the
                                // first matching route stop supplies the stop details.
                                var mstop=stop.First().Stop;
                                var nlcCode = mstop.Code;
                                // The first kept row becomes an origin line with a departure time
                                // only. The last becomes a terminating line, also built from the
                                // departure time. Rows in between become intermediate pick-up-only
                                // lines with both times. A trip with a single kept row yields only
                                // an origin line.
                                if(k==0)
                                qsJourney.AddLine(new QOLine(nlcCode,
                                    ConvertTimeToDateTine(t.DepartureTime),
                                    "   ",
                                    CIFTimingPointIndicator.CODBNoTimingToDisplay,
                                    CIFFareStageIndicator.NoStageAtLine));
                                else if(k== tripTimeLength-1)
                                    qsJourney.AddLine(new QTLine(nlcCode,
                                        ConvertTimeToDateTine(t.DepartureTime),
                                        "   ",
                                        CIFTimingPointIndicator.CODBNoTimingToDisplay,
                                        CIFFareStageIndicator.NoStageAtLine));
                                else
                                    qsJourney.AddLine(new QILine(nlcCode,
                                        ConvertTimeToDateTine(t.ArrivalTime),
                                        ConvertTimeToDateTine(t.DepartureTime),
                                        CIFActivity.CPickUpOnly,
                                        "   ",
                                        CIFTimingPointIndicator.CODBNoTimingToDisplay,
                                        CIFFareStageIndicator.NoStageAtLine));
                                if (!activeStopsId.Contains(nlcCode))
                                {
                                    // A stop without both coordinates gets no location group and
                                    // is not recorded, so later journeys at that stop try again.
                                    if (mstop.XCoord.HasValue && mstop.YCoord.HasValue)
                                    {
                                        activeStopsId.Add(nlcCode);
                                        var qlGroup = new QLGroup(nlcCode, string.Empty, string.Empty, mstop.Name, string.Empty,
                                            mstop.XCoord.Value, mstop.YCoord.Value, string.Empty, mstop.Town);
                                        retVal.QLGroups.Add(qlGroup);
                                    }
                                }
                            }

                            retVal.Journeys.Add(qsJourney);
                        }
                    }
                    // Runs once per service, after all of that service's route headers are
                    // processed.
                    PointMap.Memory.Memory.ReEvaluateWorkingSet();
                }
                
            }
            // Ids are made unique with a selector that formats the tuple's first item as
            // hexadecimal, so 255 becomes "FF".
            retVal.MakeUniqueIds((s)=>s.Item1.ToString("X")??"", false);
            return retVal;
        }

        /// <summary>
        /// A null time throws. Otherwise the value is padded to four digits and parsed as CIF time
        /// text, so 930 becomes "0930".
        /// </summary>
        private static DateTime ConvertTimeToDateTine(int? time)
        {
            if (time == null)
                throw new CoreGenericException("Problem on converting time");
            return CIFLine.StringToDateTime(time.Value.ToString("D4"));
        }
        /// <summary>
        /// The direction must exactly match a CIFDirection member name, because string
        /// Enum.IsDefined checks names with case. Anything else, including null or empty, gives
        /// Empty.
        /// </summary>
        private static CIFDirection ConvertRouteDirection(string direction)
        {
            CIFDirection retVal = CIFDirection.Empty;
            if(!string.IsNullOrEmpty(direction) && Enum.IsDefined(typeof(CIFDirection), direction))
                retVal= (CIFDirection)Enum.Parse(typeof(CIFDirection), direction);
            
            return retVal;
        }
        /// <summary>
        /// Same rule as directions: only an exact CIFBankHolidayType member name is parsed, and any
        /// other value gives Empty.
        /// </summary>
        private static CIFBankHolidayType ConvertBankHoldiay(string bankHoliday)
        {
            CIFBankHolidayType retVal = CIFBankHolidayType.Empty;
            if (!string.IsNullOrEmpty(bankHoliday) && Enum.IsDefined(typeof(CIFBankHolidayType), bankHoliday))
                retVal= (CIFBankHolidayType)Enum.Parse(typeof(CIFBankHolidayType), bankHoliday);
            
            return retVal;
        }
        private static void ApplyStopClustring(Basemap.IO.Contract.CIF.Lite.PTNetwork network, int accuracy,CancellationToken cancellationToken = default(CancellationToken))
        {
            // Stops are grouped by exact X/Y equality, with no tolerance. The first stop in each
            // group is kept and the others are merged into it.
            var stops = network.Stops.GroupBy(s => new KeyValuePair<double, double>(s.XCoord, s.YCoord))
                .Select(grouped => new
                {
                    SelectedStop = grouped.First(),
                    OtherStops = grouped.Select(ss => ss.StopId).ToDictionary(ss => ss, ss => ss)

                }).ToArray();
            cancellationToken.ThrowIfCancellationRequested();
            var selectedIds = stops.Select(g => g.SelectedStop.StopId).ToArray();
            // Deletes every stop that was not chosen to represent its coordinate group.
            network.Stops.RemoveAll(s =>!selectedIds.Contains(s.StopId));
            // Maps every original stop id, kept stops included, to its group's kept stop id.
            var otherStopsIdToSelectedStopId = new Dictionary<int, int>();
            stops.ForeachWithCancellation(group =>
            {
                foreach (var otherStopId in group.OtherStops.Keys)
                    otherStopsIdToSelectedStopId[otherStopId] = group.SelectedStop.StopId;
                cancellationToken.ThrowIfCancellationRequested();
            }, cancellationToken);

            network.TripTimes.ForeachWithCancellation(tripTime =>
            {
                // The indexer throws KeyNotFoundException if a trip time refers to a stop id that
                // was not in network.Stops.
                tripTime.StopId = otherStopsIdToSelectedStopId[tripTime.StopId];
            }, cancellationToken);
            // Shared across all DRT routes, so a merged stop survives only in the first route that
            // lists it.
            var activeStopsId = new HashSet<int>();
            network.Routes.OfType<DRTRoute>().ForeachWithCancellation(route =>
            {
                // Ids are first remapped to their kept stop. Ids not in the map are always kept;
                // mapped ids are kept only the first time they are seen. Example: stops 7 and 9
                // share coordinates and 7 is kept. Route A [7,9] becomes [7], and a later route B
                // [9] becomes [].
                route.StopIds = route.StopIds.Select(stopId => otherStopsIdToSelectedStopId.ContainsKey(stopId) ? otherStopsIdToSelectedStopId[stopId] : stopId).Where(stopId =>
                {
                    var retVal = activeStopsId.Contains(stopId);
                    if (!retVal) {
                        if (!otherStopsIdToSelectedStopId.ContainsKey(stopId))
                            return true;
                        stopId = otherStopsIdToSelectedStopId[stopId];
                        if (!otherStopsIdToSelectedStopId.ContainsKey(stopId))
                            return true;
                        retVal = activeStopsId.Contains(stopId);
                        if (!retVal)
                            activeStopsId.Add(stopId);
                    }
                    return !retVal;
                }).ToList();
            }, cancellationToken);
        }
        /// <summary>
        /// Returns the input unchanged when the extent is off or missing. Otherwise it returns a
        /// lazy filter of stops whose geometry lies within the extent, which runs only when
        /// enumerated.
        /// </summary>
        private static IEnumerable<GARLELIO.Services.Data.Entities.Stop> ApplyExtent(IEnumerable<GARLELIO.Services.Data.Entities.Stop> stops, bool applyExtent, SqlGeometry extent)
        {
            if (applyExtent == false || extent==null)
                return stops;

            return stops.Where(s => (bool)s.LocationGeometry.STWithin(extent));
        }
        /// <summary>
        /// Fare rows are grouped by route header id, so each header only gets the tickets and
        /// passes stored for it. Headers with no rows are left untouched.
        /// </summary>
        private void ReadFares(List<Basemap.IO.Contract.CIF.Lite.RouteHeader> routeHeaders, IEnumerable<GARLELIO.Services.Data.Entities.FareUserTicket> fareTickets, IEnumerable<GARLELIO.Services.Data.Entities.FarePass> farePasses)
        {
            var userTickets = fareTickets.GroupBy(f => f.RouteHeaderId)
                .ToDictionary(x => x.Key, x => x.ToList());

            var passes = farePasses.GroupBy(f => f.RouteHeaderId)
                .ToDictionary(x => x.Key, x => x.ToList());

            foreach (var routeHeader in routeHeaders)
            {
                if (userTickets.ContainsKey(routeHeader.RouteHeaderId))
                {
                    foreach (var fareUserTicket in userTickets[routeHeader.RouteHeaderId])
                    {
                        // Combination stops carry only their ids; no other stop data is filled in
                        // here.
                        var destinationCombinations = fareUserTicket.FareCombinations
                            .Select(f => new DestinationCombination()
                            {
                                Price = f.Price,
                                CombinationId = f.FareCombinationId,
                                OriginStop = new RouteStop() { StopId = f.StartStopId },
                                DestinationStop = new RouteStop() { StopId = f.EndStopId }
                            });
                        var fareTicket = new FareTicket()
                        {
                            DestinationCombinations = destinationCombinations.ToList(),
                            Name = fareUserTicket.Name,
                            FareTicketId = fareUserTicket.UserTicketId,
                            RouteHeader = routeHeader
                        };
                        // Tickets are added to the header's existing list rather than replacing
                        // it.
                        routeHeader.UserTickets.Add(fareTicket);
                    }
                }

                if (passes.ContainsKey(routeHeader.RouteHeaderId))
                {
                    // Passes replace any list already on the header, unlike tickets, which are
                    // appended.
                    routeHeader.Passes =
                        passes[routeHeader.RouteHeaderId].Select(farePass => new Basemap.IO.Contract.Model.Fare.FarePass()
                        {
                            PassId = farePass.FaresPassId,
                            Name = farePass.Name,
                            Price = farePass.Price,
                            RouteHeader = routeHeader
                        }).ToList();
                }
            }
        }
        /// <summary>
        /// Copies the extent, creation time and the row counts onto the result of the base mapping,
        /// which leaves these fields out.
        /// </summary>
        private static Contract.Spitfire.SpitfirePTNetwork GetSpitfirePTNetwork(GARLELIO.Services.Data.Entities.PTNetwork ptNetwork)
        {
            var retVal = MapToContractObjectWithoutSubsidiaryObjects(ptNetwork);
            retVal.Extent = ptNetwork.Extent;
            retVal.CreatedOn = ptNetwork.CreatedOn;
            retVal.NumberOfStops = ptNetwork.NumberOfStops;
            retVal.NumberOfServices = ptNetwork.NumberOfServices;
            retVal.NumberOfRouteHeaders = ptNetwork.NumberOfRouteHeaders;
            retVal.NumberOfRouteDirections = ptNetwork.NumberOfRouteDirections;
            retVal.NumberOfTripHeaders = ptNetwork.NumberOfTripHeaders;
            retVal.NumberOfTripTimes = ptNetwork.NumberOfTripTimes;
            return retVal;
        }

        private Dictionary<string, string> GetTXCModeMapper()
        {
            // Keys are enum member names and values come from GetTXCMode, so one enum value that
            // it does not handle makes this whole call throw.
            return Enum.GetValues(typeof(VehicleType)).OfType<VehicleType>().ToDictionary(vehicleType=>vehicleType.ToString(), GetTXCMode);
        }

        /// <summary>
        /// Unknown and Unspecified give an empty string. Several vehicle types share one mode
        /// string, and any value not listed throws ArgumentOutOfRangeException.
        /// </summary>
        private string GetTXCMode(VehicleType vehicleType)
        {
            switch (vehicleType)
            {
                case VehicleType.Unknown:
                    return string.Empty;
                case VehicleType.Unspecified:
                    return string.Empty;
                case VehicleType.Walk:
                    return "bus";
                case VehicleType.Bus:
                case VehicleType.Local_Bus:
                case VehicleType.Express_Bus:
                    return "bus";
                case VehicleType.Coach:
                    return "coach";
                case VehicleType.Tram:
                case VehicleType.Light_Rail:
                    return "tram";
                case VehicleType.Rail:
                    return "rail";
                case VehicleType.Freight:
                    return "rail";
                case VehicleType.Ferry:
                    return "ferry";
                case VehicleType.Air:
                    return "air";
                case VehicleType.Taxi:
                    return "car";
                case VehicleType.Underground:
                    return "underground";
                case VehicleType.Metro:
                case VehicleType.MetroOrTram:
                    return "metro";
                case VehicleType.Car:
                    return "car";
                case VehicleType.Train:
                case VehicleType.Suburban_Rail:
                case VehicleType.Long_Distance:
                    return "rail";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        #endregion
        #region Spitfire Services Members
        /// <summary>
        /// Sets the row status flag of the PTNetwork header row with the given id, passing on the
        /// optional context unchanged.
        /// </summary>
        public void SetStatus(GARLELIO.Services.Data.Contract.Entities.RowStatus status, int headerId, Core.Contract.Data.ITRACCDbContext dbContext = null)
        {
            this.SetRecordHeaderFlag<GARLELIO.Services.Data.Entities.PTNetwork>(status, headerId, dbContext);
        }
        #endregion
    }
}
