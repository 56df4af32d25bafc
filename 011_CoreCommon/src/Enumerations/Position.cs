namespace Core.Common.Enumerations
{
    /// <summary>
    /// Corner of the map an adornment is drawn in.
    /// </summary>
    public enum Position
    {
        LeftTop,
        RightTop,
        LeftBottom,
        RightBottom
    }
}
