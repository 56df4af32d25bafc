// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities
{
    /// <summary>
    /// A network of routes (networks.txt, fares v2).
    /// </summary>
    [GTFSFile("networks.txt")]
    public class Network
    {
        [GTFSField("network_id")]
        public string Id { get; set; }

        [GTFSField("network_name")]
        public string Name { get; set; }
    }
}
