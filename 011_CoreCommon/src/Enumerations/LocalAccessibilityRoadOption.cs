/*
 * Two road choices: WalkRoad zero and default, UseRoadsNetwork one.
 */
namespace Core.Common.Enumerations
{
    public enum LocalAccessibilityRoadOption
    {
        WalkRoad,
        UseRoadsNetwork
    }
}
