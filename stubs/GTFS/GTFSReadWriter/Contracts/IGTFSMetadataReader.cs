// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using System;
using System.Threading;

namespace GTFS.GTFSReadWriter.Contracts
{
    /// <summary>
    /// Reads facts about a feed folder or zip without converting it.
    /// </summary>
    public interface IGTFSMetadataReader
    {
        /// <summary>
        /// The first and last date on which the feed's calendars (calendar.txt and
        /// calendar_dates.txt) run a service.
        /// </summary>
        (DateTime StartDate, DateTime EndDate) ReadCalendarExtent(string path, CancellationToken cancellationToken = default);
    }
}
