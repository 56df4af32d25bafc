// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using GTFS.Entities.Enumerations;

namespace GTFS.Entities
{
    /// <summary>
    /// A transfer rule between stops, routes or trips (transfers.txt).
    /// </summary>
    [GTFSFile("transfers.txt")]
    public class Transfer
    {
        [GTFSField("from_stop_id")]
        public string FromStopId { get; set; }

        [GTFSField("to_stop_id")]
        public string ToStopId { get; set; }

        [GTFSField("from_route_id")]
        public string FromRouteId { get; set; }

        [GTFSField("to_route_id")]
        public string ToRouteId { get; set; }

        [GTFSField("from_trip_id")]
        public string FromTripId { get; set; }

        [GTFSField("to_trip_id")]
        public string ToTripId { get; set; }

        [GTFSField("transfer_type")]
        public TransferType TransferType { get; set; }

        [GTFSField("min_transfer_time")]
        public int? MinimumTransferTime { get; set; }
    }
}
