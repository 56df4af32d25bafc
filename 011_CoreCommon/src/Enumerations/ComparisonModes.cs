namespace Core.Common.Enumerations
{
    /// <summary>
    /// How two results are combined. Subtraction is another spelling of Subtract.
    /// </summary>
    public enum ComparisonModes
    {
        Add,
        Subtract,
        Min,
        Max,
        Subtraction = Subtract
    }
}
