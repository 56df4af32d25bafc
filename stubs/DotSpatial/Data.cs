// Stand-in for DotSpatial.Data: a FeatureSet holding geometries and reprojecting them through ProjNET.
using System;
using System.Collections.Generic;
using DotSpatial.Projections;
using DotSpatial.Topology;
using ProjNet.CoordinateSystems.Transformations;

namespace DotSpatial.Data
{
    public class Feature
    {
        public Feature(IBasicGeometry basicGeometry)
        {
            BasicGeometry = basicGeometry;
        }

        public IBasicGeometry BasicGeometry { get; }
    }

    public class FeatureList
    {
        private readonly List<Feature> _features = new List<Feature>();

        public int Count => _features.Count;

        public Feature this[int index] => _features[index];

        public Feature Add(IBasicGeometry geometry)
        {
            var feature = new Feature(geometry);
            _features.Add(feature);
            return feature;
        }

        internal IEnumerable<Feature> All => _features;
    }

    public class FeatureSet
    {
        public FeatureSet(FeatureType featureType)
        {
            FeatureType = featureType;
        }

        public FeatureType FeatureType { get; }

        public FeatureList Features { get; } = new FeatureList();

        public ProjectionInfo Projection { get; set; }

        public Feature AddFeature(IBasicGeometry geometry) => Features.Add(geometry);

        /// <summary>
        /// Transforms every coordinate from Projection to target in place; Projection becomes target.
        /// </summary>
        public void Reproject(ProjectionInfo target)
        {
            if (Projection == null)
            {
                throw new InvalidOperationException("The feature set has no projection.");
            }

            var transform = new CoordinateTransformationFactory()
                .CreateFromCoordinateSystems(Projection.CoordinateSystem, target.CoordinateSystem).MathTransform;
            foreach (var feature in Features.All)
            {
                foreach (var coordinate in feature.BasicGeometry.Coordinates)
                {
                    // Only X and Y are transformed; DotSpatial's reprojection also carries each
                    // vertex's Z, which these coordinates lack.
                    var (x, y) = transform.Transform(coordinate.X, coordinate.Y);
                    coordinate.X = x;
                    coordinate.Y = y;
                }
            }

            Projection = target;
        }
    }
}
