// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities
{
    /// <summary>
    /// The cost of a transfer between legs (fare_transfer_rules.txt, fares v2).
    /// </summary>
    [GTFSFile("fare_transfer_rules.txt")]
    public class FareTransferRule
    {
        [GTFSField("from_leg_group_id")]
        public string FromLegGroupId { get; set; }

        [GTFSField("to_leg_group_id")]
        public string ToLegGroupId { get; set; }

        [GTFSField("transfer_count")]
        public int? TransferCount { get; set; }

        [GTFSField("duration_limit")]
        public int? DurationLimit { get; set; }

        [GTFSField("duration_limit_type")]
        public int? DurationLimitType { get; set; }

        [GTFSField("fare_transfer_type")]
        public int FareTransferType { get; set; }

        [GTFSField("fare_product_id")]
        public string FareProductId { get; set; }
    }
}
