// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.
using System;

namespace GTFS.Entities
{
    /// <summary>
    /// The publisher and validity of the feed (feed_info.txt).
    /// </summary>
    [GTFSFile("feed_info.txt")]
    public class FeedInfo
    {
        [GTFSField("feed_publisher_name")]
        public string PublisherName { get; set; }

        [GTFSField("feed_publisher_url")]
        public string PublisherUrl { get; set; }

        [GTFSField("feed_lang")]
        public string Lang { get; set; }

        [GTFSField("default_lang")]
        public string DefaultLang { get; set; }

        [GTFSField("feed_start_date")]
        public DateTime? StartDate { get; set; }

        [GTFSField("feed_end_date")]
        public DateTime? EndDate { get; set; }

        [GTFSField("feed_version")]
        public string Version { get; set; }

        [GTFSField("feed_contact_email")]
        public string ContactEmail { get; set; }

        [GTFSField("feed_contact_url")]
        public string ContactUrl { get; set; }
    }
}
