namespace Core.Map.Overlays
{
    /// <summary>
    /// What a measurement measures: a length in metres or an area in square metres.
    /// </summary>
    public enum MeasurementType
    {
        Line,
        Area
    }
}
