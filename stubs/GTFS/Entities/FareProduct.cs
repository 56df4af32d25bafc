// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities
{
    /// <summary>
    /// A fare product with its price (fare_products.txt, fares v2).
    /// </summary>
    [GTFSFile("fare_products.txt")]
    public class FareProduct
    {
        [GTFSField("fare_product_id")]
        public string Id { get; set; }

        [GTFSField("fare_product_name")]
        public string Name { get; set; }

        [GTFSField("rider_category_id")]
        public string RiderCategoryId { get; set; }

        [GTFSField("fare_media_id")]
        public string FareMediaId { get; set; }

        [GTFSField("amount")]
        public decimal Amount { get; set; }

        [GTFSField("currency")]
        public string Currency { get; set; }
    }
}
