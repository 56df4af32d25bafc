namespace Core.Common.Enumerations
{
    /// <summary>
    /// How a point or line style is drawn. Default and RegularLine draw the plain symbol or line;
    /// DirectionalArrow and OneWay are the one-way arrow image of Image.
    /// </summary>
    public enum LayerRenderMode
    {
        Symbol,
        Image,
        Glyph,
        Default = Symbol,
        RegularLine = Symbol,
        DirectionalArrow = Image,
        OneWay = Image
    }
}
