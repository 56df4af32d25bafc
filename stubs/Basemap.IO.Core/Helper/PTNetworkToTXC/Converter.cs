// Replacement for the Basemap.IO library, written for this project from its callers and the TransXChange schema element names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Basemap.IO.Contract;
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Core.Extensions;
using PTNetwork = Basemap.IO.Contract.CIF.Lite.PTNetwork;

namespace Basemap.IO.Core.Helper.PTNetworkToTXC
{
    /// <summary>
    /// Converts a PT network into a TransXChange 2.4 document: stops (StopPointRef = stop code), one operator and
    /// service per network service (mode through the caller's vehicle-type-to-mode map), a route and route section per
    /// stop pattern of a route header, a journey pattern per pattern and run times, and a vehicle journey per trip.
    /// </summary>
    public class Converter
    {
        private readonly PTNetwork _network;
        private readonly DateTime _minDate;
        private readonly DateTime _maxDate;
        private readonly string _fileName;
        private readonly IDictionary<string, string> _modeMapper;

        public Converter(PTNetwork network, DateTime minDate, DateTime maxDate, string fileName, IDictionary<string, string> modeMapper)
        {
            _network = network;
            _minDate = minDate;
            _maxDate = maxDate;
            _fileName = fileName;
            _modeMapper = modeMapper ?? new Dictionary<string, string>();
        }

        public TransXChange Convert()
        {
            var now = DateTime.Now;
            var txc = new TransXChange { CreationDateTime = now, ModificationDateTime = now, FileName = _fileName + ".xml" };
            var stops = _network.Stops.GroupBy(s => s.StopId).ToDictionary(g => g.Key, g => g.First());
            var directions = _network.RouteDirections.GroupBy(d => d.RouteDirectionId).ToDictionary(g => g.Key, g => g.First());
            var timesByTrip = _network.TripTimes.Select((t, i) => new { t, i }).GroupBy(x => x.t.TripHeaderId)
                .ToDictionary(g => g.Key, g => g.OrderBy(x => x.t.TripTimeId).ThenBy(x => x.i).Select(x => x.t).Where(t => stops.ContainsKey(t.StopId)).ToList());
            var routes = new Dictionary<string, string>();
            var patterns = new Dictionary<string, string>();

            foreach (var stop in stops.Values)
            {
                txc.StopPoints.Add(new TxcStopPoint { StopPointRef = Code(stop), CommonName = stop.Name, LocalityName = string.IsNullOrWhiteSpace(stop.Town) ? null : stop.Town });
            }

            foreach (var service in _network.Services)
            {
                var operatorId = "O" + (txc.Operators.Count + 1);
                txc.Operators.Add(new TxcOperator { Id = operatorId, NationalOperatorCode = service.OperatorId, OperatorCode = service.OperatorId, OperatorShortName = string.IsNullOrWhiteSpace(service.OperatorLegalName) ? service.OperatorId : service.OperatorLegalName });
                var serviceCode = txc.Services.Count == 0 ? _fileName : _fileName + "_" + txc.Services.Count;
                var lineId = "SL" + service.ServiceId;
                _modeMapper.TryGetValue(service.VehicleType.ToString(), out var mode);
                var txcService = new TxcService
                {
                    ServiceCode = serviceCode,
                    Lines = { new TxcLine { Id = lineId, LineName = string.IsNullOrWhiteSpace(service.Number) ? service.HeadSign : service.Number } },
                    OperatingPeriod = new TxcOperatingPeriod
                    {
                        StartDate = (_minDate.Year < 1900 ? new DateTime(2000, 1, 1) : _minDate).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                        EndDate = _maxDate.Year > 2099 ? null : _maxDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                    },
                    RegisteredOperatorRef = operatorId,
                    Mode = string.IsNullOrEmpty(mode) ? null : mode,
                    Description = service.Description,
                    StandardService = new TxcStandardService()
                };
                txc.Services.Add(txcService);

                foreach (var routeHeader in _network.RouteHeaders.Where(r => r.ServiceId == service.ServiceId))
                {
                    directions.TryGetValue(routeHeader.RouteDirectionId, out var direction);
                    var inbound = (direction?.Direction ?? direction?.Name ?? string.Empty).Trim().StartsWith("I", StringComparison.OrdinalIgnoreCase);
                    foreach (var trip in _network.TripHeaders.Where(t => t.RouteHeaderId == routeHeader.RouteHeaderId))
                    {
                        if (!timesByTrip.TryGetValue(trip.TripHeaderId, out var times) || times.Count < 2)
                        {
                            continue;
                        }

                        var routeId = AddRoute(txc, routes, routeHeader, times, inbound, stops);
                        var patternId = AddPattern(txc, txcService, patterns, routeId, times, inbound, stops);
                        var departure = times[0].DepartureTime.TimeNumberToSecond();
                        txc.VehicleJourneys.Add(new TxcVehicleJourney
                        {
                            PrivateCode = trip.Code,
                            OperatingProfile = Profile(trip),
                            VehicleJourneyCode = "VJ" + (txc.VehicleJourneys.Count + 1),
                            ServiceRef = serviceCode,
                            LineRef = lineId,
                            JourneyPatternRef = patternId,
                            DepartureTime = TimeSpan.FromSeconds(departure % 86400).ToString(@"hh\:mm\:ss"),
                            DepartureDayShift = departure >= 86400 ? departure / 86400 : (int?)null
                        });
                    }
                }

                var first = txc.Routes.FirstOrDefault()?.RouteSectionRef;
                var links = txc.RouteSections.FirstOrDefault(s => s.Id == first)?.RouteLinks;
                txcService.StandardService.Origin = Name(txc, links?.First().From.StopPointRef);
                txcService.StandardService.Destination = Name(txc, links?.Last().To.StopPointRef);
            }

            return txc;
        }

        private static string Code(Stop stop) => string.IsNullOrWhiteSpace(stop.Code) ? stop.StopId.ToString(CultureInfo.InvariantCulture) : stop.Code.Trim();

        private static string Name(TransXChange txc, string stopPointRef) => txc.StopPoints.FirstOrDefault(s => s.StopPointRef == stopPointRef)?.CommonName ?? stopPointRef ?? string.Empty;

        /// <summary>The route (and its section of links) of a route header's stop pattern.</summary>
        private static string AddRoute(TransXChange txc, Dictionary<string, string> routes, RouteHeader routeHeader, List<TripTime> times, bool inbound, Dictionary<int, Stop> stops)
        {
            var key = routeHeader.RouteHeaderId + "|" + string.Join("|", times.Select(t => t.StopId));
            if (routes.TryGetValue(key, out var routeId))
            {
                return routeId;
            }

            var number = txc.Routes.Count + 1;
            var section = new TxcRouteSection { Id = "RS" + number };
            for (var i = 0; i < times.Count - 1; i++)
            {
                section.RouteLinks.Add(new TxcRouteLink
                {
                    Id = "RL" + number + "_" + (i + 1),
                    From = new TxcStopRef { StopPointRef = Code(stops[times[i].StopId]) },
                    To = new TxcStopRef { StopPointRef = Code(stops[times[i + 1].StopId]) },
                    Direction = inbound ? "inbound" : "outbound"
                });
            }

            txc.RouteSections.Add(section);
            routeId = "R" + number;
            txc.Routes.Add(new TxcRoute { Id = routeId, PrivateCode = routeHeader.Code, Description = routeHeader.Description ?? routeHeader.Code, RouteSectionRef = section.Id });
            routes.Add(key, routeId);
            return routeId;
        }

        /// <summary>The journey pattern (and its section of timing links) of a route with one set of run and wait times.</summary>
        private static string AddPattern(TransXChange txc, TxcService service, Dictionary<string, string> patterns, string routeId, List<TripTime> times, bool inbound, Dictionary<int, Stop> stops)
        {
            var seconds = times.Select(t => new { Arrival = t.ArrivalTime.TimeNumberToSecond(), Departure = t.DepartureTime.TimeNumberToSecond() }).ToList();
            var key = routeId + "|" + string.Join("|", seconds.Select(s => (s.Arrival - seconds[0].Departure) + "/" + (s.Departure - seconds[0].Departure)));
            if (patterns.TryGetValue(key, out var patternId))
            {
                return patternId;
            }

            var number = txc.JourneyPatternSections.Count + 1;
            var sectionId = "JPS" + number;
            var routeLinks = txc.RouteSections.First(s => s.Id == txc.Routes.First(r => r.Id == routeId).RouteSectionRef).RouteLinks;
            var section = new TxcJourneyPatternSection { Id = sectionId };
            for (var i = 0; i < times.Count - 1; i++)
            {
                var wait = i == 0 ? 0 : seconds[i].Departure - seconds[i].Arrival;
                section.TimingLinks.Add(new TxcTimingLink
                {
                    Id = "JPTL" + number + "_" + (i + 1),
                    From = Usage(i + 1, i == 0 ? "pickUp" : "pickUpAndSetDown", Code(stops[times[i].StopId]), wait),
                    To = Usage(i + 2, i == times.Count - 2 ? "setDown" : "pickUpAndSetDown", Code(stops[times[i + 1].StopId]), 0),
                    RouteLinkRef = routeLinks[i].Id,
                    RunTime = XmlConvert.ToString(TimeSpan.FromSeconds(Math.Max(0, seconds[i + 1].Arrival - seconds[i].Departure)))
                });
            }

            txc.JourneyPatternSections.Add(section);
            patternId = "JP" + number;
            service.StandardService.JourneyPatterns.Add(new TxcJourneyPattern { Id = patternId, Direction = inbound ? "inbound" : "outbound", RouteRef = routeId, JourneyPatternSectionRefs = sectionId });
            patterns.Add(key, patternId);
            return patternId;
        }

        private static TxcStopUsage Usage(int sequence, string activity, string stopPointRef, int waitSeconds) => new TxcStopUsage
        {
            SequenceNumber = sequence,
            WaitTime = waitSeconds > 0 ? XmlConvert.ToString(TimeSpan.FromSeconds(waitSeconds)) : null,
            Activity = activity,
            StopPointRef = stopPointRef,
            TimingStatus = "principalTimingPoint"
        };

        private static TxcOperatingProfile Profile(TripHeader trip)
        {
            string Day(string flag) => flag?.Trim() == "1" ? string.Empty : null;
            var days = new TxcDaysOfWeek
            {
                Monday = Day(trip.Monday), Tuesday = Day(trip.Tuesday), Wednesday = Day(trip.Wednesday), Thursday = Day(trip.Thursday),
                Friday = Day(trip.Friday), Saturday = Day(trip.Saturday), Sunday = Day(trip.Sunday)
            };
            var none = new[] { days.Monday, days.Tuesday, days.Wednesday, days.Thursday, days.Friday, days.Saturday, days.Sunday }.All(d => d == null);
            return new TxcOperatingProfile { RegularDayType = none ? new TxcRegularDayType { HolidaysOnly = string.Empty } : new TxcRegularDayType { DaysOfWeek = days } };
        }
    }
}
