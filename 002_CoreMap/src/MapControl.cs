using ThinkGeo.UI.Wpf;

namespace Core.Map
{
    /// <summary>
    /// The application's map control: the WPF map view with its map tools (scale line, pan and
    /// zoom bar) that the map elements switch on and off.
    /// </summary>
    public class MapControl : MapView
    {
    }
}
