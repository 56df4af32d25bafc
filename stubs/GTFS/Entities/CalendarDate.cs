// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using System;
using GTFS.Entities.Enumerations;

namespace GTFS.Entities
{
    /// <summary>
    /// A date added to or removed from a service (calendar_dates.txt).
    /// </summary>
    [GTFSFile("calendar_dates.txt")]
    public class CalendarDate
    {
        [GTFSField("service_id")]
        public string ServiceId { get; set; }

        [GTFSField("date")]
        public DateTime Date { get; set; }

        [GTFSField("exception_type")]
        public ExceptionType ExceptionType { get; set; }
    }
}
