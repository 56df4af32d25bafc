// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using System.Collections.Generic;
using GTFS.Entities;

namespace GTFS
{
    /// <summary>
    /// A GTFS feed: one list per text file of the feed. Each list whose item type carries a
    /// <see cref="GTFSFileAttribute"/> is filled by <see cref="GTFSReader{T}"/>.
    /// </summary>
    public class GTFSFeed
    {
        public List<Agency> Agencies { get; set; } = new List<Agency>();

        public List<Stop> Stops { get; set; } = new List<Stop>();

        public List<Route> Routes { get; set; } = new List<Route>();

        public List<Trip> Trips { get; set; } = new List<Trip>();

        public List<StopTime> StopTimes { get; set; } = new List<StopTime>();

        public List<Calendar> Calendars { get; set; } = new List<Calendar>();

        public List<CalendarDate> CalendarDates { get; set; } = new List<CalendarDate>();

        public List<Shape> Shapes { get; set; } = new List<Shape>();

        public List<Frequency> Frequencies { get; set; } = new List<Frequency>();

        public List<Transfer> Transfers { get; set; } = new List<Transfer>();

        public List<FeedInfo> FeedInfos { get; set; } = new List<FeedInfo>();

        // Fares v1.
        public List<FareAttribute> FareAttributes { get; set; } = new List<FareAttribute>();

        public List<FareRule> FareRules { get; set; } = new List<FareRule>();

        // Fares v2.
        public List<Area> Areas { get; set; } = new List<Area>();

        public List<StopArea> StopAreas { get; set; } = new List<StopArea>();

        public List<Network> Networks { get; set; } = new List<Network>();

        public List<RouteNetwork> RouteNetworks { get; set; } = new List<RouteNetwork>();

        public List<Timeframe> Timeframes { get; set; } = new List<Timeframe>();

        public List<RiderCategory> RiderCategories { get; set; } = new List<RiderCategory>();

        public List<FareMedia> FareMedia { get; set; } = new List<FareMedia>();

        public List<FareProduct> FareProducts { get; set; } = new List<FareProduct>();

        public List<FareLegRule> FareLegRules { get; set; } = new List<FareLegRule>();

        public List<FareTransferRule> FareTransferRules { get; set; } = new List<FareTransferRule>();
    }
}
