// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities
{
    /// <summary>
    /// Where a fare class applies (fare_rules.txt, fares v1).
    /// </summary>
    [GTFSFile("fare_rules.txt")]
    public class FareRule
    {
        [GTFSField("fare_id")]
        public string FareId { get; set; }

        [GTFSField("route_id")]
        public string RouteId { get; set; }

        [GTFSField("origin_id")]
        public string OriginId { get; set; }

        [GTFSField("destination_id")]
        public string DestinationId { get; set; }

        [GTFSField("contains_id")]
        public string ContainsId { get; set; }
    }
}
