// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities
{
    /// <summary>
    /// A stop in an area (stop_areas.txt, fares v2).
    /// </summary>
    [GTFSFile("stop_areas.txt")]
    public class StopArea
    {
        [GTFSField("area_id")]
        public string AreaId { get; set; }

        [GTFSField("stop_id")]
        public string StopId { get; set; }
    }
}
