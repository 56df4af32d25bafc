// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities
{
    /// <summary>
    /// An area, a group of stops (areas.txt, fares v2).
    /// </summary>
    [GTFSFile("areas.txt")]
    public class Area
    {
        [GTFSField("area_id")]
        public string Id { get; set; }

        [GTFSField("area_name")]
        public string Name { get; set; }
    }
}
