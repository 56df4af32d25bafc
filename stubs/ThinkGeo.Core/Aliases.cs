// Replacement for the ThinkGeo GIS library, written for this project from its callers: two names the callers only alias, with no members used.
namespace ThinkGeo.Core
{
    /// <summary>Named by a caller's using alias; no member is used.</summary>
    public abstract class Shape
    {
    }

    /// <summary>Named by a caller's using alias; no member is used.</summary>
    public struct Point
    {
    }
}
