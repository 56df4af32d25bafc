// Replacement for the Spitfire engine's contract, written for this project from its callers.
using System.Collections.Generic;
using PointMap.Geometry;
using Spitfire.Contract.Tables;

namespace Spitfire.Contract
{
    /// <summary>Inputs of a road (shortest path) calculation. Speeds in m/s, distances in metres.</summary>
    public class RoadCalculationParams
    {
        public AccessibilityType AccessibilityType { get; set; }
        public CalculationType CalculationType { get; set; }

        /// <summary>Largest distance searched from an origin; 0 for no limit.</summary>
        public int DistanceCatchment { get; set; }

        /// <summary>Walk speed off the network, and on every link when NormalizeRoads is set.</summary>
        public double WalkSpeed { get; set; }

        /// <summary>Factor applied to the straight-line distance walked off the network.</summary>
        public double WalkVarianceWhenNotOnNetwork { get; set; } = 1;

        public bool NormalizeRoads { get; set; }
        public Dictionary<string, BasemapFeature> Features { get; set; }
        public List<BasemapPoint> Origins { get; set; }
        public List<BasemapPoint> Destinations { get; set; }
    }

    /// <summary>Inputs of a public transport (RAPTOR) calculation. Walks are straight lines at WalkSpeed (m/s).</summary>
    public class PTCalculationParams
    {
        public List<BasemapPoint> Origins { get; set; }
        public List<BasemapPoint> Destinations { get; set; }

        /// <summary>The timetable searched.</summary>
        public Timetable Timetable { get; set; }

        public double WalkSpeed { get; set; } = 1.33;

        /// <summary>Longest walk, in metres, to or from a stop, between stops, or directly from origin to destination.</summary>
        public double MaxWalkDistance { get; set; } = 800;

        public int MaxNumberOfInterchanges { get; set; } = 3;

        /// <summary>Value written for pairs that are not reached.</summary>
        public int IgnoreValue { get; set; } = -1;

        public bool CalculateEnhancedOutput { get; set; }
        public bool ReturnAccessibleResultOnly { get; set; }
    }
}
