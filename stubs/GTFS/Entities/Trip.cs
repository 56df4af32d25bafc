// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using GTFS.Entities.Enumerations;

namespace GTFS.Entities
{
    /// <summary>
    /// A trip of a route on a service (trips.txt).
    /// </summary>
    [GTFSFile("trips.txt")]
    public class Trip
    {
        [GTFSField("route_id")]
        public string RouteId { get; set; }

        [GTFSField("service_id")]
        public string ServiceId { get; set; }

        [GTFSField("trip_id")]
        public string Id { get; set; }

        [GTFSField("trip_headsign")]
        public string Headsign { get; set; }

        [GTFSField("trip_short_name")]
        public string ShortName { get; set; }

        [GTFSField("direction_id")]
        public DirectionType? Direction { get; set; }

        [GTFSField("block_id")]
        public string BlockId { get; set; }

        [GTFSField("shape_id")]
        public string ShapeId { get; set; }

        [GTFSField("wheelchair_accessible")]
        public WheelchairAccessibilityType? AccessibilityType { get; set; }

        [GTFSField("bikes_allowed")]
        public int? BikesAllowed { get; set; }
    }
}
