namespace Core.Themes
{
    /// <summary>
    /// A window's size and size limits, kept by WindowAssist before it stretches the window. A
    /// value type, so an unset WindowBound reads as all zeros, which WindowMainContentBehaviour
    /// treats as unset.
    /// </summary>
    public struct WindowsBound
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double MinWidth { get; set; }
        public double MinHeight { get; set; }
        public double MaxWidth { get; set; }
        public double MaxHeight { get; set; }
    }
}
