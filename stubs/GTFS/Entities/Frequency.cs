// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities
{
    /// <summary>
    /// A headway-based period of a trip (frequencies.txt).
    /// </summary>
    [GTFSFile("frequencies.txt")]
    public class Frequency
    {
        [GTFSField("trip_id")]
        public string TripId { get; set; }

        [GTFSField("start_time")]
        public TimeOfDay StartTime { get; set; }

        [GTFSField("end_time")]
        public TimeOfDay EndTime { get; set; }

        [GTFSField("headway_secs")]
        public int HeadwaySecs { get; set; }

        [GTFSField("exact_times")]
        public int? ExactTimes { get; set; }
    }
}
