// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities
{
    /// <summary>
    /// One point of a shape (shapes.txt).
    /// </summary>
    [GTFSFile("shapes.txt")]
    public class Shape
    {
        [GTFSField("shape_id")]
        public string Id { get; set; }

        [GTFSField("shape_pt_lat")]
        public double Latitude { get; set; }

        [GTFSField("shape_pt_lon")]
        public double Longitude { get; set; }

        [GTFSField("shape_pt_sequence")]
        public int Sequence { get; set; }

        [GTFSField("shape_dist_traveled")]
        public double? DistanceTravelled { get; set; }
    }
}
