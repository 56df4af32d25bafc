// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities
{
    /// <summary>
    /// A category of rider (rider_categories.txt, fares v2).
    /// </summary>
    [GTFSFile("rider_categories.txt")]
    public class RiderCategory
    {
        [GTFSField("rider_category_id")]
        public string Id { get; set; }

        [GTFSField("rider_category_name")]
        public string Name { get; set; }

        [GTFSField("is_default_fare_category")]
        public int? IsDefaultFareCategory { get; set; }

        [GTFSField("eligibility_url")]
        public string EligibilityUrl { get; set; }
    }
}
