// Replacement for the Basemap.IO library, written for this project from its callers.
using System;
using System.Collections.Generic;
using PointMap.Geometry;

namespace Basemap.IO.Contract.GMLRoad
{
    /// <summary>End of a link a node or restriction refers to.</summary>
    public enum Orientation
    {
        Tail,
        Head
    }

    /// <summary>Kind of a road restriction.</summary>
    public enum Instruction
    {
        ProhibitedManoeuvre,
        MandatoryManoeuvre,
        OneWay
    }

    /// <summary>Direction of travel allowed on a road (the stored Direction value).</summary>
    public enum RoadDirection
    {
        Backward = -1,
        BothDirections = 0,
        Forward = 1
    }

    /// <summary>Kind of a road link.</summary>
    public enum RoadTypes
    {
        Road,
        Path,
        Virtual
    }

    /// <summary>A node at one end of a link with its grade separation level.</summary>
    [Serializable]
    public class DirectedNode
    {
        public Orientation Orientation { get; set; }
        public int GradeSeparation { get; set; }
    }

    /// <summary>A reference to a link with the direction it is used in.</summary>
    [Serializable]
    public class DirectedLink
    {
        public string LinkId { get; set; }
        public Orientation Orientation { get; set; }
    }

    /// <summary>A turn or access restriction of a link.</summary>
    [Serializable]
    public class LinkRestriction
    {
        public Instruction Instruction { get; set; }
        public Orientation EffectedHead { get; set; }
        public string SecondLinkId { get; set; }
        public Orientation SecondLinkEffectedHead { get; set; }
    }

    /// <summary>A link of a road network read from GML.</summary>
    [Serializable]
    public class Link
    {
        public string RoadLinkId { get; set; }
        /// <summary>Unique street reference number.</summary>
        public string USRN { get; set; }
        public int Code { get; set; }
        public RoadTypes Type { get; set; }
        public List<BasemapPoint> Vertices { get; set; } = new List<BasemapPoint>();
        public List<DirectedNode> DirectedNodes { get; set; } = new List<DirectedNode>();
        public List<DirectedLink> DirectedLinks { get; set; } = new List<DirectedLink>();
        public List<LinkRestriction> Restrictions { get; set; } = new List<LinkRestriction>();
    }
}
