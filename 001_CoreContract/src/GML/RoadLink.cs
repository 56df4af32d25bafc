/*
 * Road-network link record with its descriptive term and value, nature of road, direction flags,
 * length, directed nodes and polyline. The constructor starts all three lists empty, so code can
 * add to them without null checks unless a list is replaced.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Core.Contract.GML
{
    [Serializable()]
    public class RoadLink : GMLBase
    {
        public RoadLink()
        {
            PolyLine = new List<Point>();
            DirectedNodes = new List<DirectedNode>();
            ReferenceToTopographicAreas = new List<string>();
        }

        public string DescriptiveTerm { get; set; }
        public int DescriptiveTermValue { get; set; }
        public List<string> ReferenceToTopographicAreas { get; set; }
        public string NatureOfRoad { get; set; }
        public bool OneWay { get; set; }
        public bool Reversed { get; set; }
        public double LinkLength { get; set; }
        public List<DirectedNode> DirectedNodes { get; set; }
        public List<Point> PolyLine { get; set; }
    }
}
