/*
 * Shows or hides the map control's pan-zoom bar through WPF Visibility. Collapsed also releases
 * the bar's layout space.
 */
using System.Windows;

namespace Core.Map.MapElement
{
    public class PanZoomBar : MapElement
    {
        public PanZoomBar(MapControl mapControl) : base(mapControl)
        {
        }

        override public void Show()
        {
            MapControl.MapTools.PanZoomBar.Visibility = Visibility.Visible;
        }

        public override void Hide()
        {
            MapControl.MapTools.PanZoomBar.Visibility = Visibility.Collapsed;
        }
    }
}
