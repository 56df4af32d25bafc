/*
 * Holds one road type's default speeds for each travel mode, each with a reverse-direction value,
 * and its links to DRT route speeds and global area cache rows. Unlike the nullable speeds on
 * RoadNetworkFeature, every speed here is a non-nullable double, so a value that was never set
 * reads as 0.
 */
using System.Collections.Generic;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    public class RoadType : IDataTableModel
    {
        public RoadType()
        {
            // Both collections start empty, so a new road type can take children before it is
            // saved, and code that walks them needs no null check.
            this.DRTRouteRoadSpeeds = new List<DRTRouteRoadSpeed>();
            this.RoadNetworkGlobalAreaCaches = new List<RoadNetworkGlobalAreaCaches>();
        }

        public int Id { get; set; }
        public int Code { get; set; }
        public string Name { get; set; }
        public double CarSpeed { get; set; }
        public double ReverseCarSpeed { get; set; }
        public double WalkSpeed { get; set; }
        public double ReverseWalkSpeed { get; set; }
        public double CycleSpeed { get; set; }
        public double ReverseCycleSpeed { get; set; }
        public double Car2 { get; set; }
        public double RevCar2 { get; set; }
        public double Car3 { get; set; }
        public double RevCar3 { get; set; }
        public double Car4 { get; set; }
        public double RevCar4 { get; set; }
        public double Car5 { get; set; }
        public double RevCar5 { get; set; }
        public double Car6 { get; set; }
        public double RevCar6 { get; set; }

        public virtual ICollection<DRTRouteRoadSpeed> DRTRouteRoadSpeeds { get; set; }
        public virtual ICollection<RoadNetworkGlobalAreaCaches> RoadNetworkGlobalAreaCaches { get; set; }
    }
}
