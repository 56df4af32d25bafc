/*
 * Record tying a road-node reference, held as a string, to classification text.
 */
using System;

namespace Core.Contract.GML
{
    [Serializable()]
    public class RoadNodeInfo : GMLBase
    {
        public string Classification { get; set; }
        public string ReferenceToRoadNode { get; set; }

        public RoadNodeInfo()
        {
        }
    }
}
