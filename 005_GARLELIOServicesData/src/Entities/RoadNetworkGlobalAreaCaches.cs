/*
 * Holds a forward and a reverse speed for one road type within one road network, tagged with
 * RoadNetworkVehicleTypeValue. Each row belongs to exactly one RoadNetwork and one RoadType.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    public class RoadNetworkGlobalAreaCaches : IDataTableModel
    {
        public int Id { get; set; }
        public int RoadNetworkId { get; set; }
        public int RoadTypeId { get; set; }
        public double Speed { get; set; }
        public double ReverseSpeed { get; set; }
        public int RoadNetworkVehicleTypeValue { get; set; }

        public virtual RoadNetwork RoadNetwork { get; set; }
        public virtual RoadType RoadType { get; set; }
    }
}
