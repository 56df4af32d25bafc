// Stand-in for the ThinkGeo GIS library's WPF map view, written for this project from its callers: a control holding overlays and map tools that draws nothing.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ThinkGeo.Core;

namespace ThinkGeo.UI.Wpf
{
    /// <summary>Stand-in: a layer holder shown on the map.</summary>
    public abstract class Overlay
    {
        public string Name { get; set; }

        public bool IsVisible { get; set; } = true;
    }

    /// <summary>Stand-in: an overlay of layers.</summary>
    public class LayerOverlay : Overlay
    {
        public Collection<Layer> Layers { get; } = new Collection<Layer>();

        public FileRasterTileCache TileCache { get; set; }
    }

    /// <summary>Stand-in: the scale line tool.</summary>
    public class ScaleLineMapTool : Control
    {
    }

    /// <summary>Stand-in: the pan and zoom bar tool.</summary>
    public class PanZoomBarMapTool : Control
    {
    }

    /// <summary>Stand-in: the tools shown on a map view.</summary>
    public class MapTools
    {
        public ScaleLineMapTool ScaleLine { get; } = new ScaleLineMapTool { IsEnabled = false };

        public PanZoomBarMapTool PanZoomBar { get; } = new PanZoomBarMapTool { Visibility = Visibility.Visible };
    }

    /// <summary>Stand-in: the WPF map control.</summary>
    public class MapView : UserControl
    {
        public MapTools MapTools { get; } = new MapTools();

        public GeographyUnit MapUnit { get; set; }

        public RectangleShape CurrentExtent { get; set; }

        public Collection<Overlay> Overlays { get; } = new Collection<Overlay>();

        public void Refresh()
        {
        }
    }
}
