namespace Core.Map.MapElement
{
    /// <summary>
    /// A part of the map control's display that can be shown and hidden.
    /// </summary>
    public abstract class MapElement
    {
        protected MapElement(MapControl mapControl)
        {
            MapControl = mapControl;
        }

        public MapControl MapControl { get; }

        public virtual void Show()
        {
        }

        public virtual void Hide()
        {
        }
    }
}
