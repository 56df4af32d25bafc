// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities
{
    /// <summary>
    /// An agency (agency.txt).
    /// </summary>
    [GTFSFile("agency.txt")]
    public class Agency
    {
        [GTFSField("agency_id")]
        public string Id { get; set; }

        [GTFSField("agency_name")]
        public string Name { get; set; }

        [GTFSField("agency_url")]
        public string URL { get; set; }

        [GTFSField("agency_timezone")]
        public string Timezone { get; set; }

        [GTFSField("agency_lang")]
        public string LanguageCode { get; set; }

        [GTFSField("agency_phone")]
        public string Phone { get; set; }

        [GTFSField("agency_fare_url")]
        public string FareURL { get; set; }

        [GTFSField("agency_email")]
        public string Email { get; set; }
    }
}
