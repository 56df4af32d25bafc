// Replacement for the ThinkGeo GIS library, written for this project from its callers: layers (data side real, drawing a stand-in).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ThinkGeo.Core
{
    /// <summary>Base of layers: open/close and a bounding box. Drawing does nothing here (no renderer).</summary>
    public abstract class Layer
    {
        private bool isOpen;

        public string Name { get; set; } = string.Empty;

        public bool IsVisible { get; set; } = true;

        public double Transparency { get; set; }

        public bool IsOpen => isOpen;

        public virtual bool HasBoundingBox => false;

        public void Open()
        {
            OpenCore();
            isOpen = true;
        }

        public void Close()
        {
            CloseCore();
            isOpen = false;
        }

        protected virtual void OpenCore()
        {
        }

        protected virtual void CloseCore()
        {
        }

        public RectangleShape GetBoundingBox() => GetBoundingBoxCore();

        protected virtual RectangleShape GetBoundingBoxCore() => throw new NotSupportedException("This layer has no bounding box.");

        public void Draw(GeoCanvas canvas, Collection<SimpleCandidate> labelsInAllLayers) => DrawCore(canvas, labelsInAllLayers);

        protected virtual void DrawCore(GeoCanvas canvas, Collection<SimpleCandidate> labelsInAllLayers)
        {
        }
    }

    /// <summary>A layer over a feature source, with query and edit tools and the zoom levels that style it.</summary>
    public class FeatureLayer : Layer
    {
        private FeatureSource featureSource;

        public FeatureSource FeatureSource
        {
            get => featureSource;
            set
            {
                featureSource = value;
                QueryTools = value == null ? null : new QueryTools(value);
                EditTools = value == null ? null : new EditTools(value);
            }
        }

        public QueryTools QueryTools { get; private set; }

        public EditTools EditTools { get; private set; }

        /// <summary>
        /// ZoomLevelSet, MaxRecordsToDraw and DrawingMarginInPixel are only stored. No DrawCore
        /// override reads them, so a feature layer draws nothing. ThinkGeo's FeatureLayer, by
        /// contrast, draws its features with the styles of the zoom level that fits the current
        /// scale.
        /// </summary>
        public ZoomLevelSet ZoomLevelSet { get; set; } = new ZoomLevelSet();

        public int MaxRecordsToDraw { get; set; }

        public float DrawingMarginInPixel { get; set; }

        public override bool HasBoundingBox => true;

        protected override void OpenCore() => FeatureSource?.Open();

        protected override void CloseCore() => FeatureSource?.Close();

        protected override RectangleShape GetBoundingBoxCore() => FeatureSource.GetBoundingBox();
    }

    /// <summary>A feature layer over features held in memory.</summary>
    public class InMemoryFeatureLayer : FeatureLayer
    {
        public InMemoryFeatureLayer()
            : this(Enumerable.Empty<FeatureSourceColumn>(), Enumerable.Empty<Feature>())
        {
        }

        public InMemoryFeatureLayer(IEnumerable<FeatureSourceColumn> featureSourceColumns, IEnumerable<Feature> features)
        {
            FeatureSource = new InMemoryFeatureSource(featureSourceColumns, features);
        }

        public InMemoryFeatureLayer(IEnumerable<FeatureSourceColumn> featureSourceColumns, IEnumerable<BaseShape> shapes)
        {
            FeatureSource = new InMemoryFeatureSource(featureSourceColumns, shapes);
        }

        public GeoCollection<Feature> InternalFeatures => ((InMemoryFeatureSource)FeatureSource).InternalFeatures;

        public void BuildIndex() => ((InMemoryFeatureSource)FeatureSource).BuildIndex();

        public void Clear() => ((InMemoryFeatureSource)FeatureSource).Clear();
    }
}
