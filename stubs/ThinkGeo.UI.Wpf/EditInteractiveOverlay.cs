// Stand-in for the ThinkGeo GIS library's shape-editing overlay, written for this project from its callers (declared in ThinkGeo.Core's namespace, where they look for it).
using ThinkGeo.UI.Wpf;

namespace ThinkGeo.Core
{
    /// <summary>Stand-in: the overlay that edits shapes, with its layers of shapes and control points.</summary>
    public class EditInteractiveOverlay : Overlay
    {
        public InMemoryFeatureLayer EditShapesLayer { get; } = new InMemoryFeatureLayer();

        public InMemoryFeatureLayer DragControlPointsLayer { get; } = new InMemoryFeatureLayer();

        public InMemoryFeatureLayer RotateControlPointsLayer { get; } = new InMemoryFeatureLayer();

        public InMemoryFeatureLayer ResizeControlPointsLayer { get; } = new InMemoryFeatureLayer();

        public InMemoryFeatureLayer ExistingControlPointsLayer { get; } = new InMemoryFeatureLayer();
    }
}
