// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities
{
    /// <summary>
    /// The product of a leg between areas (fare_leg_rules.txt, fares v2).
    /// </summary>
    [GTFSFile("fare_leg_rules.txt")]
    public class FareLegRule
    {
        [GTFSField("leg_group_id")]
        public string LegGroupId { get; set; }

        [GTFSField("network_id")]
        public string NetworkId { get; set; }

        [GTFSField("from_area_id")]
        public string FromAreaId { get; set; }

        [GTFSField("to_area_id")]
        public string ToAreaId { get; set; }

        [GTFSField("from_timeframe_group_id")]
        public string FromTimeframeGroupId { get; set; }

        [GTFSField("to_timeframe_group_id")]
        public string ToTimeframeGroupId { get; set; }

        [GTFSField("fare_product_id")]
        public string FareProductId { get; set; }

        [GTFSField("rule_priority")]
        public int? RulePriority { get; set; }
    }
}
