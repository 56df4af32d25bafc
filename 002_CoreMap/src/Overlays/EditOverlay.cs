/*
 * Sets up an interactive overlay for editing shapes. The constructor gives the edited-shapes layer
 * red styles from GetZoomLevelSet. It also replaces the default point style of the drag, rotate
 * and resize control-point layers with icons read from the application's pack resources.
 */
using ThinkGeo.Core;

namespace Core.Map.Overlays
{
    internal class EditOverlay : EditInteractiveOverlay
    {
        public EditOverlay()
            : base()
        {
            // Each call builds a new ZoomLevelSet, so this layer does not share style objects with
            // other callers.
            EditShapesLayer.ZoomLevelSet = GetZoomLevelSet();
            // Only ZoomLevel01 of each control-point layer gets the icon.
            DragControlPointsLayer.ZoomLevelSet.ZoomLevel01.DefaultPointStyle = new PointStyle(new GeoImage(System.Windows.Application.GetResourceStream(new System.Uri("pack://application:,,,/Resources/Images/Icons/drawMove_16.png")).Stream));
            RotateControlPointsLayer.ZoomLevelSet.ZoomLevel01.DefaultPointStyle = new PointStyle(new GeoImage(System.Windows.Application.GetResourceStream(new System.Uri("pack://application:,,,/Resources/Images/Icons/rotate_16.png")).Stream));
            ResizeControlPointsLayer.ZoomLevelSet.ZoomLevel01.DefaultPointStyle = new PointStyle(new GeoImage(System.Windows.Application.GetResourceStream(new System.Uri("pack://application:,,,/Resources/Images/Icons/resize_16.png")).Stream));
        }

        public ZoomLevelSet GetZoomLevelSet()
        {
            // Points are red circles of size 4 and lines are red and 1 wide. Areas get a red fill
            // with alpha 20 out of 255 and an outline built from red's own components. Text labels
            // the "length" value in italic Arial 10.
            ZoomLevelSet zoomLevelSet = new ZoomLevelSet()
            {
                ZoomLevel01 =
                {
                    DefaultPointStyle = PointStyle.CreateSimplePointStyle(PointSymbolType.Circle, GeoColors.Red, 4),
                    DefaultLineStyle = LineStyle.CreateSimpleLineStyle(GeoColors.Red, 1, false),
                    DefaultAreaStyle = AreaStyle.CreateSimpleAreaStyle(GeoColor.FromArgb(20, new GeoColor(GeoColors.Red.AlphaComponent, GeoColors.Red.RedComponent, GeoColors.Red.GreenComponent, GeoColors.Red.BlueComponent)),

                                                                                                GeoColor.FromArgb(GeoColors.Red.AlphaComponent, GeoColors.Red.RedComponent, GeoColors.Red.GreenComponent, GeoColors.Red.BlueComponent)),
                    ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20,

                    DefaultTextStyle = new TextStyle("length", new GeoFont("Arial", 10, DrawingFontStyles.Italic), new GeoSolidBrush(GeoColors.Black))
                }
            };
            // Adjusts the text style created in the initializer above: the ratio setting and a
            // 10-pixel vertical offset.
            zoomLevelSet.ZoomLevel01.DefaultTextStyle.TextLineSegmentRatio = 100;
            zoomLevelSet.ZoomLevel01.DefaultTextStyle.YOffsetInPixel = 10;
            zoomLevelSet.ZoomLevel01.ApplyUntilZoomLevel = ApplyUntilZoomLevel.Level20;
            return zoomLevelSet;
        }
    }
}
