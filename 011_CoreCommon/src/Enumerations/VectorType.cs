namespace Core.Common.Enumerations
{
    /// <summary>
    /// Geometry kind of a layer. Points, Linear, Polygon, Areas, AreaShape and Region are other
    /// spellings of Point, Line and Area; Unknown is None.
    /// </summary>
    public enum VectorType
    {
        None,
        Point,
        Line,
        Area,
        Isoline,
        Thematic,
        Unknown = None,
        Points = Point,
        Linear = Line,
        Polygon = Area,
        Areas = Area,
        AreaShape = Area,
        Region = Area
    }
}
