// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Core.Extensions;
using Basemap.IO.Core.Helper.PTNetworkToGTFS.Contracts;
using GTFS;
using GTFS.Entities;
using GTFS.Entities.Enumerations;
using Route = GTFS.Entities.Route;
using Trip = GTFS.Entities.Trip;

namespace Basemap.IO.Core.Helper.PTNetworkToGTFS
{
    /// <summary>
    /// Converts a PT network into a GTFS feed: operators to agencies, stops (XCoord = longitude, YCoord = latitude, so
    /// the caller projects them to WGS84 first), services to routes, trip headers to trips with one calendar per
    /// distinct days-and-dates pattern, trip times to stop times (hhmm times past 2400 stay past 24:00:00), and the
    /// fares through the fare writer given. Ids are kept: stop_id = StopId, route_id = ServiceId, trip_id = TripHeaderId.
    /// </summary>
    public class PtNetworkToGTFSConverter
    {
        /// <summary>Time zone of the agencies: the formats this library reads (ATCO-CIF, TransXChange) are British.</summary>
        private const string AgencyTimezone = "Europe/London";

        private readonly PTNetwork _ptNetwork;
        private readonly IDictionary<VehicleType, RouteTypeExtended> _vehicleTypeMapper;
        private readonly Action<PTNetwork, GTFSFeed> _fareWriter;

        public PtNetworkToGTFSConverter(PTNetwork ptNetwork, IDictionary<VehicleType, RouteTypeExtended> vehicleTypeMapper)
        {
            _ptNetwork = ptNetwork;
            _vehicleTypeMapper = vehicleTypeMapper ?? new Dictionary<VehicleType, RouteTypeExtended>();
        }

        public PtNetworkToGTFSConverter(PTNetwork ptNetwork, IGTFSFareV1Writer fareWriter, IDictionary<VehicleType, RouteTypeExtended> vehicleTypeMapper)
            : this(ptNetwork, vehicleTypeMapper)
        {
            _fareWriter = fareWriter.Write;
        }

        public PtNetworkToGTFSConverter(PTNetwork ptNetwork, IGTFSFareV2Writer fareWriter, IDictionary<VehicleType, RouteTypeExtended> vehicleTypeMapper)
            : this(ptNetwork, vehicleTypeMapper)
        {
            _fareWriter = fareWriter.Write;
        }

        public GTFSFeed Convert(CancellationToken cancellationToken = default)
        {
            var feed = new GTFSFeed();
            var routeHeaders = _ptNetwork.RouteHeaders.ToDictionary(r => r.RouteHeaderId);
            var directions = _ptNetwork.RouteDirections.GroupBy(d => d.RouteDirectionId).ToDictionary(g => g.Key, g => g.First());
            var timesByTrip = _ptNetwork.TripTimes.Select((t, i) => new { t, i }).GroupBy(x => x.t.TripHeaderId)
                .ToDictionary(g => g.Key, g => g.OrderBy(x => x.t.TripTimeId).ThenBy(x => x.i).Select(x => x.t).ToList());
            var services = _ptNetwork.Services.Where(s => !s.Suspend).ToDictionary(s => s.ServiceId);
            var usedServiceIds = new HashSet<int>();
            var usedStopIds = new HashSet<int>();
            var calendars = new Dictionary<string, Calendar>();

            foreach (var tripHeader in _ptNetwork.TripHeaders.WithCancellation(cancellationToken))
            {
                if (tripHeader.Suspend || !routeHeaders.TryGetValue(tripHeader.RouteHeaderId, out var routeHeader) || routeHeader.Suspend
                    || !services.TryGetValue(routeHeader.ServiceId, out var service) || !timesByTrip.TryGetValue(tripHeader.TripHeaderId, out var times))
                {
                    continue;
                }

                var calendar = GetCalendar(tripHeader, calendars);
                directions.TryGetValue(routeHeader.RouteDirectionId, out var direction);
                var directionName = (direction?.Direction ?? direction?.Name ?? string.Empty).Trim().ToUpperInvariant();
                feed.Trips.Add(new Trip
                {
                    Id = Id(tripHeader.TripHeaderId),
                    RouteId = Id(service.ServiceId),
                    ServiceId = calendar.ServiceId,
                    Headsign = string.IsNullOrWhiteSpace(service.HeadSign) ? routeHeader.Description : service.HeadSign,
                    ShortName = tripHeader.Code,
                    Direction = directionName.StartsWith("I") ? DirectionType.OppositeDirection : directionName.StartsWith("O") ? DirectionType.OneDirection : (DirectionType?)null
                });
                usedServiceIds.Add(service.ServiceId);

                var sequence = 0;
                foreach (var time in times)
                {
                    feed.StopTimes.Add(new StopTime
                    {
                        TripId = Id(tripHeader.TripHeaderId),
                        StopId = Id(time.StopId),
                        StopSequence = ++sequence,
                        ArrivalTime = TimeOfDay.FromTotalSeconds(time.ArrivalTime.TimeNumberToSecond()),
                        DepartureTime = TimeOfDay.FromTotalSeconds(time.DepartureTime.TimeNumberToSecond())
                    });
                    usedStopIds.Add(time.StopId);
                }
            }

            feed.Calendars.AddRange(calendars.Values);
            foreach (var stop in _ptNetwork.Stops.Where(s => usedStopIds.Contains(s.StopId)).WithCancellation(cancellationToken))
            {
                feed.Stops.Add(new GTFS.Entities.Stop
                {
                    Id = Id(stop.StopId),
                    Code = stop.Code,
                    Name = stop.Name,
                    Latitude = stop.YCoord,
                    Longitude = stop.XCoord,
                    LocationType = LocationType.Stop
                });
            }

            foreach (var service in services.Values.Where(s => usedServiceIds.Contains(s.ServiceId)))
            {
                var agencyId = AgencyId(service);
                if (feed.Agencies.All(a => a.Id != agencyId))
                {
                    feed.Agencies.Add(new Agency
                    {
                        Id = agencyId,
                        Name = string.IsNullOrWhiteSpace(service.OperatorLegalName) ? agencyId : service.OperatorLegalName,
                        URL = string.Empty,
                        Timezone = AgencyTimezone
                    });
                }

                feed.Routes.Add(new Route
                {
                    Id = Id(service.ServiceId),
                    AgencyId = agencyId,
                    ShortName = service.Number,
                    LongName = service.Description,
                    Type = GetRouteType(service.VehicleType)
                });
            }

            _fareWriter?.Invoke(_ptNetwork, feed);
            return feed;
        }

        internal static string Id(int id) => id.ToString(System.Globalization.CultureInfo.InvariantCulture);

        private static string AgencyId(Service service) => string.IsNullOrWhiteSpace(service.OperatorId) ? "Operator" : service.OperatorId.Trim();

        /// <summary>The route type the caller maps the vehicle type to, else its default; Bus when there is none.</summary>
        private RouteTypeExtended GetRouteType(VehicleType vehicleType)
        {
            if (!_vehicleTypeMapper.TryGetValue(vehicleType, out var routeType) || routeType == RouteTypeExtended.NoIndicator)
            {
                routeType = vehicleType.ToRouteTypeDefault();
            }

            return routeType == RouteTypeExtended.NoIndicator ? RouteTypeExtended.Bus : routeType;
        }

        /// <summary>One calendar per distinct pattern of weekdays and dates; missing dates become 1 Jan 2000 and 31 Dec 2099.</summary>
        private static Calendar GetCalendar(TripHeader tripHeader, Dictionary<string, Calendar> calendars)
        {
            var start = tripHeader.StartDate.Year < 2000 ? new DateTime(2000, 1, 1) : tripHeader.StartDate.Date;
            var end = tripHeader.EndDate.Year > 2099 || tripHeader.EndDate < start ? new DateTime(2099, 12, 31) : tripHeader.EndDate.Date;
            var days = new[] { tripHeader.Monday, tripHeader.Tuesday, tripHeader.Wednesday, tripHeader.Thursday, tripHeader.Friday, tripHeader.Saturday, tripHeader.Sunday }
                .Select(d => d?.Trim() == "1").ToArray();
            var key = string.Concat(days.Select(d => d ? '1' : '0')) + start.ToString("yyyyMMdd") + end.ToString("yyyyMMdd");
            if (!calendars.TryGetValue(key, out var calendar))
            {
                calendar = new Calendar
                {
                    ServiceId = "C" + (calendars.Count + 1),
                    Monday = days[0],
                    Tuesday = days[1],
                    Wednesday = days[2],
                    Thursday = days[3],
                    Friday = days[4],
                    Saturday = days[5],
                    Sunday = days[6],
                    StartDate = start,
                    EndDate = end
                };
                calendars.Add(key, calendar);
            }

            return calendar;
        }
    }
}
