// Replacement for the Spitfire calculation engine, written for this project from its callers.
using Spitfire.Contract;

namespace Spitfire.Engine.PTAL.Interfaces
{
    /// <summary>The speed (m/s) a road graph uses on a link in one direction; 0 or less closes that direction.</summary>
    public interface ILinkCost
    {
        double Speed(BasemapFeature feature, bool reverse);
    }

    /// <summary>Speeds of the mode the accessibility type names: walk, cycle, or else car.</summary>
    public class ModeLinkCost : ILinkCost
    {
        private readonly RoadCalculationParams _cp;

        public ModeLinkCost(RoadCalculationParams cp)
        {
            _cp = cp;
        }

        public double Speed(BasemapFeature f, bool reverse)
        {
            switch (_cp.AccessibilityType)
            {
                case AccessibilityType.OnlyRoadMatrixWithPedestrian:
                case AccessibilityType.Walk:
                case AccessibilityType.WalkingRoad:
                case AccessibilityType.WalkingTime:
                case AccessibilityType.AccessToOpportunitiesByWalk:
                    return _cp.NormalizeRoads ? _cp.WalkSpeed : reverse ? f.ReverseWalkSpeed : f.WalkSpeed;
                case AccessibilityType.Cycle:
                case AccessibilityType.Cycling:
                case AccessibilityType.AccessToOpportunitiesByCycle:
                    return reverse ? f.ReverseCycleSpeed : f.CycleSpeed;
                default:
                    return reverse ? f.ReverseCarSpeed : f.CarSpeed;
            }
        }
    }
}
