namespace Core.Common.Enumerations
{
    /// <summary>
    /// Symbol of a point style; the default comes from a setting by member name.
    /// </summary>
    public enum PointShape
    {
        Circle,
        Square,
        Triangle,
        Diamond,
        Star
    }
}
