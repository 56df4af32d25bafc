/*
 * Road-network record naming a road and its descriptive group, with a polyline and network-member
 * references. Both lists start empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Core.Contract.GML
{
    [Serializable()]
    public class RoadMember : GMLBase
    {
        public RoadMember()
        {
            PolyLine = new List<Point>();
            NetworkMember = new List<string>();
        }

        public string RoadName { get; set; }
        public string DescriptiveGroup { get; set; }
        public List<Point> PolyLine { get; set; }
        public List<string> NetworkMember { get; set; }
    }
}
