namespace Core.Common.Enumerations
{
    /// <summary>
    /// Data type of a layer column. Double is another spelling of Numeric.
    /// </summary>
    public enum ColumnDataType
    {
        String,
        Numeric,
        Boolean,
        Int,
        Double = Numeric
    }
}
