// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using System;

namespace GTFS.Entities
{
    /// <summary>
    /// The weekly days of a service between two dates (calendar.txt).
    /// </summary>
    [GTFSFile("calendar.txt")]
    public class Calendar
    {
        [GTFSField("service_id")]
        public string ServiceId { get; set; }

        [GTFSField("monday")]
        public bool Monday { get; set; }

        [GTFSField("tuesday")]
        public bool Tuesday { get; set; }

        [GTFSField("wednesday")]
        public bool Wednesday { get; set; }

        [GTFSField("thursday")]
        public bool Thursday { get; set; }

        [GTFSField("friday")]
        public bool Friday { get; set; }

        [GTFSField("saturday")]
        public bool Saturday { get; set; }

        [GTFSField("sunday")]
        public bool Sunday { get; set; }

        [GTFSField("start_date")]
        public DateTime StartDate { get; set; }

        [GTFSField("end_date")]
        public DateTime EndDate { get; set; }
    }
}
