// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities
{
    /// <summary>
    /// A fare medium (fare_media.txt, fares v2).
    /// </summary>
    [GTFSFile("fare_media.txt")]
    public class FareMedia
    {
        [GTFSField("fare_media_id")]
        public string Id { get; set; }

        [GTFSField("fare_media_name")]
        public string Name { get; set; }

        [GTFSField("fare_media_type")]
        public int Type { get; set; }
    }
}
