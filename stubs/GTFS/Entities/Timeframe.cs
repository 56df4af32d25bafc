// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities
{
    /// <summary>
    /// A time window of days for fares (timeframes.txt, fares v2).
    /// </summary>
    [GTFSFile("timeframes.txt")]
    public class Timeframe
    {
        [GTFSField("timeframe_group_id")]
        public string GroupId { get; set; }

        [GTFSField("start_time")]
        public TimeOfDay? StartTime { get; set; }

        [GTFSField("end_time")]
        public TimeOfDay? EndTime { get; set; }

        [GTFSField("service_id")]
        public string ServiceId { get; set; }
    }
}
