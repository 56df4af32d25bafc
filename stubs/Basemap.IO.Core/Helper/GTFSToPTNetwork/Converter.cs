// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Core.Extensions;
using GTFS;
using GTFS.Entities;
using GTFS.Entities.Enumerations;
using Stop = Basemap.IO.Contract.CIF.Lite.Stop;

namespace Basemap.IO.Core.Helper.GTFSToPTNetwork
{
    /// <summary>
    /// Converts a GTFS feed into a PT network: routes to services (vehicle type through the caller's route-type
    /// mapping), each distinct stop pattern of a route and direction to a route header with its route stops and
    /// direction (O or I), trips that run between two dates to trip headers (weekdays and dates from the calendar,
    /// clipped to those dates), stop times to trip times as hhmm (past 2400 after midnight). Stop points stay in
    /// WGS84 (XCoord = longitude, YCoord = latitude). Numeric GTFS ids are kept as the network's ids when unique.
    /// </summary>
    public class Converter
    {
        private readonly GTFSFeed _feed;
        private readonly IDictionary<RouteTypeExtended, VehicleType> _vehicleMapper;

        public Converter(GTFSFeed feed, IDictionary<RouteTypeExtended, VehicleType> vehicleMapper)
        {
            _feed = feed;
            _vehicleMapper = vehicleMapper ?? new Dictionary<RouteTypeExtended, VehicleType>();
        }

        public PTNetwork Convert(DateTime startDate, DateTime endDate, CancellationToken cancellationToken = default)
        {
            var network = new PTNetwork();
            var periods = _feed.Trips.Select(t => t.ServiceId).Distinct()
                .Select(id => new { id, period = GetPeriod(id, startDate.Date, endDate.Date) })
                .Where(x => x.period != null)
                .ToDictionary(x => x.id, x => x.period);
            var stopTimes = _feed.StopTimes.GroupBy(s => s.TripId).ToDictionary(g => g.Key, g => g.OrderBy(s => s.StopSequence).ToList());
            var trips = _feed.Trips.Where(t => t.Id != null && periods.ContainsKey(t.ServiceId ?? string.Empty) && stopTimes.ContainsKey(t.Id)).ToList();
            var routes = _feed.Routes.Where(r => trips.Any(t => t.RouteId == r.Id)).ToList();
            var usedStopIds = new HashSet<string>(trips.SelectMany(t => stopTimes[t.Id]).Select(s => s.StopId));
            var stops = _feed.Stops.Where(s => usedStopIds.Contains(s.Id)).ToList();
            var stopIds = Ids(stops.Select(s => s.Id));
            var serviceIds = Ids(routes.Select(r => r.Id));
            var tripIds = Ids(trips.Select(t => t.Id));
            var agencies = _feed.Agencies.GroupBy(a => a.Id ?? string.Empty).ToDictionary(g => g.Key, g => g.First());

            foreach (var stop in stops.WithCancellation(cancellationToken))
            {
                network.Stops.Add(new Stop
                {
                    StopId = stopIds[stop.Id],
                    Code = string.IsNullOrWhiteSpace(stop.Code) ? stop.Id : stop.Code,
                    Name = stop.Name,
                    XCoord = stop.Longitude,
                    YCoord = stop.Latitude
                });
            }

            var routeHeaders = new Dictionary<string, RouteHeader>();
            foreach (var route in routes.WithCancellation(cancellationToken))
            {
                var routeTrips = trips.Where(t => t.RouteId == route.Id).ToList();
                var agencyId = route.AgencyId ?? _feed.Agencies.FirstOrDefault()?.Id ?? string.Empty;
                agencies.TryGetValue(agencyId, out var agency);
                var service = new Service
                {
                    ServiceId = serviceIds[route.Id],
                    Number = FirstText(route.ShortName, route.LongName, route.Id),
                    Description = FirstText(route.LongName, route.ShortName, route.Id),
                    HeadSign = routeTrips.Select(t => t.Headsign).FirstOrDefault(h => !string.IsNullOrWhiteSpace(h)) ?? route.ShortName,
                    OperatorId = agencyId,
                    OperatorLegalName = agency?.Name,
                    VehicleType = GetVehicleType(route.Type),
                    ImportedDate = DateTime.Now
                };
                network.Services.Add(service);

                foreach (var trip in routeTrips.WithCancellation(cancellationToken))
                {
                    var times = stopTimes[trip.Id];
                    var direction = trip.Direction == DirectionType.OppositeDirection ? "I" : "O";
                    var pattern = route.Id + "|" + direction + "|" + string.Join("|", times.Select(s => s.StopId));
                    if (!routeHeaders.TryGetValue(pattern, out var routeHeader))
                    {
                        routeHeader = AddRouteHeader(network, service, route, trip, direction, times, stopIds);
                        routeHeaders.Add(pattern, routeHeader);
                    }

                    AddTrip(network, routeHeader, service, trip, tripIds[trip.Id], periods[trip.ServiceId], times, stopIds);
                }
            }

            return network;
        }

        private static RouteHeader AddRouteHeader(PTNetwork network, Service service, Route route, Trip trip, string direction,
            List<StopTime> times, Dictionary<string, int> stopIds)
        {
            var id = network.RouteHeaders.Count + 1;
            network.RouteDirections.Add(new RouteDirection { RouteDirectionId = id, Name = direction, Direction = direction });
            var routeHeader = new RouteHeader
            {
                RouteHeaderId = id,
                ServiceId = service.ServiceId,
                RouteDirectionId = id,
                Code = FirstText(route.ShortName, route.Id),
                Description = FirstText(trip.Headsign, route.LongName, route.ShortName),
                NumberOfStops = times.Count,
                Service = service
            };
            network.RouteHeaders.Add(routeHeader);
            for (var i = 0; i < times.Count; i++)
            {
                network.RouteStops.Add(new RouteStop
                {
                    RouteStopId = network.RouteStops.Count + 1,
                    RouteHeaderId = id,
                    StopId = stopIds[times[i].StopId],
                    StopSequence = i + 1
                });
            }

            return routeHeader;
        }

        private static void AddTrip(PTNetwork network, RouteHeader routeHeader, Service service, Trip trip, int tripHeaderId, Period period,
            List<StopTime> times, Dictionary<string, int> stopIds)
        {
            var tripHeader = new TripHeader
            {
                TripHeaderId = tripHeaderId,
                RouteHeaderId = routeHeader.RouteHeaderId,
                Code = FirstText(trip.ShortName, trip.Id),
                UniqueCode = trip.Id,
                Monday = Flag(period.Days[1]),
                Tuesday = Flag(period.Days[2]),
                Wednesday = Flag(period.Days[3]),
                Thursday = Flag(period.Days[4]),
                Friday = Flag(period.Days[5]),
                Saturday = Flag(period.Days[6]),
                Sunday = Flag(period.Days[0]),
                BankHoliday = string.Empty,
                StartDate = period.Start,
                EndDate = period.End,
                VehicleType = service.VehicleType
            };
            network.TripHeaders.Add(tripHeader);

            var seconds = Interpolate(times);
            var tripTimes = new List<TripTime>();
            for (var i = 0; i < times.Count; i++)
            {
                var arrival = times[i].ArrivalTime?.TotalSeconds ?? times[i].DepartureTime?.TotalSeconds ?? seconds[i];
                var departure = times[i].DepartureTime?.TotalSeconds ?? arrival;
                tripTimes.Add(new TripTime
                {
                    TripTimeId = network.TripTimes.Count + tripTimes.Count + 1,
                    TripHeaderId = tripHeaderId,
                    StopId = stopIds[times[i].StopId],
                    ArrivalTime = ToTimeNumber(arrival),
                    DepartureTime = ToTimeNumber(departure),
                    VehicleType = service.VehicleType
                });
            }

            for (var i = 0; i < tripTimes.Count - 1; i++)
            {
                tripTimes[i].NextStopId = tripTimes[i + 1].StopId;
                tripTimes[i].NextStopArrivalTime = tripTimes[i + 1].ArrivalTime;
            }

            network.TripTimes.AddRange(tripTimes);
        }

        /// <summary>Seconds of each stop time; untimed stops get a time on the line between their timed neighbours.</summary>
        private static int[] Interpolate(List<StopTime> times)
        {
            var known = times.Select(t => t.DepartureTime?.TotalSeconds ?? t.ArrivalTime?.TotalSeconds).ToArray();
            var result = new int[known.Length];
            for (var i = 0; i < known.Length; i++)
            {
                if (known[i].HasValue)
                {
                    result[i] = known[i].Value;
                    continue;
                }

                int before = i - 1, after = i + 1;
                while (before >= 0 && !known[before].HasValue) before--;
                while (after < known.Length && !known[after].HasValue) after++;
                result[i] = before < 0 && after >= known.Length ? 0
                    : before < 0 ? known[after].Value
                    : after >= known.Length ? known[before].Value
                    : known[before].Value + (known[after].Value - known[before].Value) * (i - before) / (after - before);
            }

            return result;
        }

        private static int ToTimeNumber(int seconds) => seconds / 3600 * 100 + seconds / 60 % 60;

        private static string Flag(bool runs) => runs ? "1" : "0";

        private static string FirstText(params string[] values) => values.FirstOrDefault(v => !string.IsNullOrWhiteSpace(v)) ?? string.Empty;

        /// <summary>The GTFS ids as the network's ids: the numbers themselves when all are distinct positive numbers, else 1..n.</summary>
        private static Dictionary<string, int> Ids(IEnumerable<string> ids)
        {
            var list = ids.Distinct().ToList();
            var numbers = list.Select(id => int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) && n > 0 ? n : 0).ToList();
            var keep = numbers.All(n => n > 0) && numbers.Distinct().Count() == numbers.Count;
            return list.Select((id, i) => new { id, n = keep ? numbers[i] : i + 1 }).ToDictionary(x => x.id, x => x.n);
        }

        /// <summary>The vehicle type mapped to the route type, else to a route type of the same basic kind; Unknown when none.</summary>
        private VehicleType GetVehicleType(RouteTypeExtended routeType)
        {
            if (_vehicleMapper.TryGetValue(routeType, out var vehicleType))
            {
                return vehicleType;
            }

            var basic = BasicType((int)routeType);
            foreach (var mapping in _vehicleMapper)
            {
                if (basic >= 0 && BasicType((int)mapping.Key) == basic)
                {
                    return mapping.Value;
                }
            }

            return VehicleType.Unknown;
        }

        /// <summary>The basic route type (0-12) of an extended one; -1 when it has none.</summary>
        private static int BasicType(int type)
        {
            if (type >= 0 && type <= 12) return type;
            if (type >= 100 && type < 200) return 2;
            if ((type >= 200 && type < 300) || (type >= 700 && type < 800)) return 3;
            if (type >= 400 && type < 405) return 1;
            if (type == 405) return 12;
            if (type >= 800 && type < 900) return 11;
            if (type >= 900 && type < 1000) return 0;
            if (type == 1000 || type == 1200) return 4;
            if (type == 1300) return 6;
            if (type == 1400) return 7;
            return -1;
        }

        /// <summary>Days of week (index = DayOfWeek) and first and last date a GTFS service runs between two dates; null when it does not.</summary>
        private Period GetPeriod(string serviceId, DateTime startDate, DateTime endDate)
        {
            var calendar = _feed.Calendars.FirstOrDefault(c => c.ServiceId == serviceId);
            var exceptions = _feed.CalendarDates.Where(d => d.ServiceId == serviceId).GroupBy(d => d.Date.Date).ToDictionary(g => g.Key, g => g.Last().ExceptionType);
            var weekdays = calendar == null ? new bool[7] : new[] { calendar.Sunday, calendar.Monday, calendar.Tuesday, calendar.Wednesday, calendar.Thursday, calendar.Friday, calendar.Saturday };
            var from = calendar == null ? startDate : (calendar.StartDate > startDate ? calendar.StartDate.Date : startDate);
            var to = calendar == null ? endDate : (calendar.EndDate < endDate ? calendar.EndDate.Date : endDate);
            var runningDates = new List<DateTime>();
            for (var date = from; calendar != null && date <= to && runningDates.Count < 8; date = date.AddDays(1))
            {
                if (weekdays[(int)date.DayOfWeek] && !(exceptions.TryGetValue(date, out var type) && type == ExceptionType.Removed))
                {
                    runningDates.Add(date);
                }
            }

            var added = exceptions.Where(e => e.Value == ExceptionType.Added && e.Key >= startDate && e.Key <= endDate).Select(e => e.Key).ToList();
            if (!runningDates.Any() && !added.Any())
            {
                return null;
            }

            var period = new Period { Days = weekdays.ToArray() };
            foreach (var date in added)
            {
                period.Days[(int)date.DayOfWeek] = true;
            }

            var first = runningDates.Concat(added).Min();
            var last = added.Concat(runningDates.Any() ? new[] { to } : new DateTime[0]).Max();
            period.Start = first;
            period.End = last;
            return period;
        }

        private class Period
        {
            public bool[] Days { get; set; }
            public DateTime Start { get; set; }
            public DateTime End { get; set; }
        }
    }
}
