// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using GTFS.Entities.Enumerations;

namespace GTFS.Entities
{
    /// <summary>
    /// A stop, station or other location (stops.txt).
    /// </summary>
    [GTFSFile("stops.txt")]
    public class Stop
    {
        [GTFSField("stop_id")]
        public string Id { get; set; }

        [GTFSField("stop_code")]
        public string Code { get; set; }

        [GTFSField("stop_name")]
        public string Name { get; set; }

        [GTFSField("stop_desc")]
        public string Description { get; set; }

        [GTFSField("stop_lat")]
        public double Latitude { get; set; }

        [GTFSField("stop_lon")]
        public double Longitude { get; set; }

        [GTFSField("zone_id")]
        public string Zone { get; set; }

        [GTFSField("stop_url")]
        public string Url { get; set; }

        [GTFSField("location_type")]
        public LocationType? LocationType { get; set; }

        [GTFSField("parent_station")]
        public string ParentStation { get; set; }

        [GTFSField("stop_timezone")]
        public string Timezone { get; set; }

        [GTFSField("wheelchair_boarding")]
        public WheelchairAccessibilityType? WheelchairBoarding { get; set; }

        [GTFSField("level_id")]
        public string LevelId { get; set; }

        [GTFSField("platform_code")]
        public string PlatformCode { get; set; }
    }
}
