// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using GTFS.Entities.Enumerations;

namespace GTFS.Entities
{
    /// <summary>
    /// A route (routes.txt).
    /// </summary>
    [GTFSFile("routes.txt")]
    public class Route
    {
        [GTFSField("route_id")]
        public string Id { get; set; }

        [GTFSField("agency_id")]
        public string AgencyId { get; set; }

        [GTFSField("route_short_name")]
        public string ShortName { get; set; }

        [GTFSField("route_long_name")]
        public string LongName { get; set; }

        [GTFSField("route_desc")]
        public string Description { get; set; }

        [GTFSField("route_type")]
        public RouteTypeExtended Type { get; set; }

        [GTFSField("route_url")]
        public string Url { get; set; }

        [GTFSField("route_color")]
        public string Color { get; set; }

        [GTFSField("route_text_color")]
        public string TextColor { get; set; }

        [GTFSField("route_sort_order")]
        public int? SortOrder { get; set; }

        [GTFSField("network_id")]
        public string NetworkId { get; set; }
    }
}
