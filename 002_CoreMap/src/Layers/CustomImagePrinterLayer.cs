/*
 * Draws the layer's Image in world coordinates, centred on its bounding box. The box's width and
 * height are converted to pixels by multiplying by points per map unit and dividing by the
 * canvas's current scale.
 */
using System.Collections.ObjectModel;
using ThinkGeo.Core;

namespace Core.Map.Layers
{
    public class CustomImagePrinterLayer : ImagePrinterLayer
    {
        protected override void DrawCore(GeoCanvas canvas, Collection<SimpleCandidate> labelsInAllLayers)
        {
            var pixScale = PrinterHelper.GetPointsPerGeographyUnit(canvas.MapUnit);
            float width = (float)(GetBoundingBox().Width * pixScale / canvas.CurrentScale);
            float height = (float)(GetBoundingBox().Height * pixScale / canvas.CurrentScale);

            canvas.DrawWorldImage(Image, GetBoundingBox().GetCenterPoint().X, GetBoundingBox().GetCenterPoint().Y, width, height, DrawingLevel.LevelOne, 0, 0, 0);
        }
    }
}
