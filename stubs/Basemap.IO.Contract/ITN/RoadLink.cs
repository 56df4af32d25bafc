// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;
using Basemap.IO.Contract.GMLRoad;
using PointMap.Geometry;

namespace Basemap.IO.Contract.ITN
{
    /// <summary>Nature of a road link.</summary>
    public enum LinkDescription
    {
        SingleCarriageway,
        DualCarriageway,
        SlipRoad,
        Roundabout,
        TrafficIslandLink,
        EnclosedTrafficArea
    }

    /// <summary>A road link, possibly split into sub-links.</summary>
    [Serializable]
    public class RoadLink : Link
    {
        public string Name { get; set; }
        public LinkDescription LinkDescription { get; set; }
        public List<List<BasemapPoint>> SubLinks { get; set; } = new List<List<BasemapPoint>>();
        /// <summary>Pieces of the link (WKT) after virtual links were snapped on it.</summary>
        public List<string> SlicesWKT { get; set; }
    }

    /// <summary>A path link, or a virtual connector (WKT) to a point.</summary>
    [Serializable]
    public class PathLink : Link
    {
        public string VirtualLink { get; set; }
    }
}
