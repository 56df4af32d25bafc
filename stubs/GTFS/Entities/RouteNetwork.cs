// Replacement for the GTFS feed library, written for this project from its callers and the GTFS reference.

namespace GTFS.Entities
{
    /// <summary>
    /// A route in a network (route_networks.txt, fares v2).
    /// </summary>
    [GTFSFile("route_networks.txt")]
    public class RouteNetwork
    {
        [GTFSField("network_id")]
        public string NetworkId { get; set; }

        [GTFSField("route_id")]
        public string RouteId { get; set; }
    }
}
