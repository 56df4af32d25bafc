// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using GTFS.Entities.Enumerations;

namespace GTFS.Entities
{
    /// <summary>
    /// A fare class (fare_attributes.txt, fares v1).
    /// </summary>
    [GTFSFile("fare_attributes.txt")]
    public class FareAttribute
    {
        [GTFSField("fare_id")]
        public string FareId { get; set; }

        [GTFSField("price")]
        public decimal Price { get; set; }

        [GTFSField("currency_type")]
        public string CurrencyType { get; set; }

        [GTFSField("payment_method")]
        public PaymentMethodType PaymentMethod { get; set; }

        [GTFSField("transfers")]
        public int? Transfers { get; set; }

        [GTFSField("agency_id")]
        public string AgencyId { get; set; }

        [GTFSField("transfer_duration")]
        public int? TransferDuration { get; set; }
    }
}
