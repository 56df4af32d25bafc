/*
 * Shows or hides the map's scale line by switching its IsEnabled flag rather than its visibility.
 */
namespace Core.Map.MapElement
{
    public class ScaleBar : MapElement
    {
        public ScaleBar(MapControl mapControl) : base(mapControl)
        {
        }

        override public void Show()
        {
            MapControl.MapTools.ScaleLine.IsEnabled = true;
        }

        public override void Hide()
        {
            MapControl.MapTools.ScaleLine.IsEnabled = false;
        }
    }
}
