// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using GTFS.Entities.Enumerations;

namespace GTFS.Entities
{
    /// <summary>
    /// A call of a trip at a stop (stop_times.txt).
    /// </summary>
    [GTFSFile("stop_times.txt")]
    public class StopTime
    {
        [GTFSField("trip_id")]
        public string TripId { get; set; }

        [GTFSField("arrival_time")]
        public TimeOfDay? ArrivalTime { get; set; }

        [GTFSField("departure_time")]
        public TimeOfDay? DepartureTime { get; set; }

        [GTFSField("stop_id")]
        public string StopId { get; set; }

        [GTFSField("stop_sequence")]
        public int StopSequence { get; set; }

        [GTFSField("stop_headsign")]
        public string StopHeadsign { get; set; }

        [GTFSField("pickup_type")]
        public PickupType? PickupType { get; set; }

        [GTFSField("drop_off_type")]
        public PickupType? DropOffType { get; set; }

        [GTFSField("shape_dist_traveled")]
        public double? ShapeDistTravelled { get; set; }

        [GTFSField("timepoint")]
        public int? Timepoint { get; set; }
    }
}
