// Replacement for the PointMap map library, written for this project from its callers.
namespace PointMap.Delegates
{
    /// <summary>Reports the progress of a long calculation, in percent.</summary>
    public delegate void ProgressDelegate(int percent);
}
