/*
 * Turns drawn features and area shapefiles into ODHeader sets of TContract points. A polygon is
 * handled in one of two ways: it is filled with a regular grid of points at a given spacing, or it
 * is reduced to one representative point per polygon. Point features are copied as they are. Both
 * paths read polygon vertices through SQL Server geometry, test containment with PolygonService,
 * and check the cancellation token inside their loops. Shapefile imports read every feature first,
 * then run the same per-feature generators that are used for drawn features.
 */
using Basemap.IO.Core.Extensions;
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.DependencyInjection;
using Core.Contract.Exceptions;
using Core.Contract.Extensions;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Params;
using Core.Contract.Sources;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using PointMap.Geometry;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ThinkGeo.Core;
using PointShape = ThinkGeo.Core.PointShape;

namespace Core.Service.Spitfire
{
    /// <summary>
    /// Base for services that build ODHeader point sets. TContract must be an ODContract with a
    /// parameterless constructor so that points can be created with object initializers.
    /// </summary>
    public abstract class ODFeatureService<TContract> : HeaderedBaseService, IODFeatureService<TContract>
        where TContract : ODContract, new()
    {
        public abstract int AddODFromDrawingFeatures(
            AddODFromDrawingFeaturesArgs addODFromDrawingFeaturesParams,
            IBusyMessage busyMessage = null,
            CancellationToken cancellationToken = default);

        public abstract int AddODFromDrawingFeaturesCentroid(
            AddODFromDrawingFeaturesArgs addODFromDrawingFeaturesParams,
            IBusyMessage busyMessage = null,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns the shape's vertices in order by converting its WKT to a SqlGeometry. STPointN
        /// is 1-based, so the loop runs from 1 up to STNumPoints inclusive. For a closed ring, the
        /// first vertex appears again at the end.
        /// </summary>
        private static IEnumerable<Vertex> GetAllPoints(BaseShape polygon, CancellationToken cancellationToken)
        {
            List<Vertex> vertices = new();
            Microsoft.SqlServer.Types.SqlGeometry iter = polygon.GetWellKnownText().ToSqlGeometry();

            int numberOfPoints = iter.STNumPoints().Value;
            for (int pointCounter = 1; pointCounter <= numberOfPoints; pointCounter++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                Microsoft.SqlServer.Types.SqlGeometry point = iter.STPointN(pointCounter);
                vertices.Add(new Vertex(point.STX.Value, point.STY.Value));
            }

            return vertices;
        }

        /// <summary>
        /// Builds a DrawnPoints header in two passes. First, each polygon feature is filled with
        /// grid points at the given spacing. Then each point feature is appended, named from its
        /// Label column. Features of any other shape type are skipped, and grid points carry no
        /// name.
        /// </summary>
        protected ODHeader<TContract> PrepareDrawnPoints(Core.Contract.FeatureCollection drawingFeatures, string name,
            int distance,
            CancellationToken cancellationToken = default)
        {
            ODHeader<TContract> result = new()
            {
                Name = name,
                Source = ODSource.DrawnPoints
            };

            foreach (Feature feature in drawingFeatures.Where(x => x.GetShape() is PolygonShape))
            {
                cancellationToken.ThrowIfCancellationRequested();
                result.Points.AddRange(CreatePointsByFeature(distance, feature.GetShape(), cancellationToken));
            }

            result.Points.AddRange(drawingFeatures.Where(x => x.GetShape() is PointShape)
                .Select(feature => new TContract
                {
                    XCoord = ((PointShape)feature.GetShape()).X,
                    YCoord = ((PointShape)feature.GetShape()).Y,
                    Name = feature.ColumnValues["Label"].ToString(CultureInfo.InvariantCulture)
                }));

            return result;
        }


        /// <summary>
        /// Same two passes as PrepareDrawnPoints, except that each polygon contributes one
        /// representative point from CreateCenterPointsByFeature instead of a grid.
        /// </summary>
        protected ODHeader<TContract> PrepareDrawnPointsCentroid(Core.Contract.FeatureCollection drawingFeatures, string name,
            CancellationToken cancellationToken = default)
        {
            ODHeader<TContract> result = new()
            {
                Name = name,
                Source = ODSource.DrawnPoints
            };

            foreach (Feature feature in drawingFeatures.Where(x => x.GetShape() is PolygonShape))
            {
                cancellationToken.ThrowIfCancellationRequested();
                result.Points.AddRange(CreateCenterPointsByFeature(feature.GetShape(), cancellationToken));
            }

            result.Points.AddRange(drawingFeatures.Where(x => x.GetShape() is PointShape)
                .Select(
                    feature => new TContract
                    {
                        XCoord = ((PointShape)feature.GetShape()).X,
                        YCoord = ((PointShape)feature.GetShape()).Y,
                        Name = feature.ColumnValues["Label"].ToString(CultureInfo.InvariantCulture)
                    }));

            return result;
        }

        /// <summary>
        /// Fills a polygon or multipolygon with grid points spaced distance apart. A polygon that
        /// catches no grid point still gets one point, and the whole shape always yields at least
        /// one point.
        /// </summary>
        public static IEnumerable<TContract> CreatePointsByFeature(int distance, BaseShape shape,
            CancellationToken cancellationToken)
        {
            RectangleShape boundingBox = shape.GetBoundingBox();

            // Bounds are truncated to integers, so the grid sits on whole coordinate units. For
            // example, X bounds of 3.7 and 12.2 become 3 and 12.
            int lowerLeftX = (int)boundingBox.LowerLeftPoint.X;
            int lowerLeftY = (int)boundingBox.LowerLeftPoint.Y;
            int upperRightX = (int)boundingBox.UpperRightPoint.X;
            int upperRightY = (int)boundingBox.UpperRightPoint.Y;

            List<TContract> points = new();
            Collection<PolygonShape> polygons;

            // A shape that is neither a multipolygon nor a polygon gets an empty polygon list. It
            // then ends in the bounding-box centre fallback below.
            if (shape is not MultipolygonShape)
            {
                polygons = shape is not PolygonShape
                    ? new Collection<PolygonShape>()
                    : new Collection<PolygonShape> { shape as PolygonShape };
            }
            else
            {
                polygons = (shape as MultipolygonShape).Polygons;
            }

            foreach (PolygonShape polygon in polygons.WithCancellation(cancellationToken))
            {
                List<TContract> tmpPoints = new();
                // Vertices are truncated to whole units before the containment test, to match the
                // integer grid.
                List<PointF> polygons1 =
                    GetAllPoints(polygon, cancellationToken)
                        .Select(x => new PointF { X = (int)(x.X), Y = (int)(x.Y) }).ToList();

                // The grid starts one unit inside the lower-left corner and includes the
                // upper-right bound. With X bounds 0 and 10 and distance 4, x takes 1, 5 and 9.
                // Distance must be positive or the loops never advance. Each member polygon of a
                // multipolygon is scanned over the bounding box of the whole shape.
                for (double x = lowerLeftX + 1; x <= upperRightX; x += distance)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    for (double y = lowerLeftY + 1; y <= upperRightY; y += distance)
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        if (!PolygonService.PointInPolygon(polygons1.ToArray(), new PointF { X = (float)x, Y = (float)y },
                            cancellationToken))
                        {
                            continue;
                        }

                        tmpPoints.Add(new TContract
                        {
                            XCoord = x,
                            YCoord = y
                        });
                    }
                }

                // A polygon too small or thin to catch any grid point gets a single point instead:
                // the first vertex that, shifted by 10 in both X and Y, lies inside the polygon.
                // If no shifted vertex is inside, the polygon adds nothing.
                if (!tmpPoints.Any())
                {
                    foreach (var point in polygons1.Select(newPoint => new PointF(newPoint.X + 10, newPoint.Y + 10))
                        .Where(newPoint => PolygonService.PointInPolygon(polygons1.ToArray(), newPoint, cancellationToken))
                        .WithCancellation(cancellationToken))
                    {
                        tmpPoints.Add(new TContract
                        {
                            XCoord = point.X,
                            YCoord = point.Y
                        });
                        break;
                    }
                }

                points.AddRange(tmpPoints);
            }

            // If no polygon produced a point, the centre of the truncated bounding box is used,
            // computed with integer division. For example, bounds 0 and 11 give 5.
            if (!points.Any())
            {
                points.Add(new TContract
                {
                    XCoord = (lowerLeftX + upperRightX) / 2,
                    YCoord = (lowerLeftY + upperRightY) / 2
                });
            }

            return points;
        }

        /// <summary>
        /// Produces one representative point per polygon: one for each member of a multipolygon, or
        /// one for a single polygon. Any other shape throws ShapeNotSupportedException, which the
        /// instance overload below catches.
        /// </summary>
        public static IEnumerable<TContract> CreateCenterPointsByFeature(BaseShape shape,
            CancellationToken cancellationToken)
        {
            List<TContract> points = new();

            if (shape is MultipolygonShape multipolygonShape)
            {
                foreach (var polygon in multipolygonShape.Polygons.WithCancellation(cancellationToken))
                {
                    points.Add(GetPointFromPolygon(polygon, cancellationToken));
                }
            }
            else if (shape is PolygonShape polygonShape)
            {
                points.Add(GetPointFromPolygon(polygonShape, cancellationToken));
            }
            else
            {
                throw new ShapeNotSupportedException(shape);
            }

            return points;
        }

        /// <summary>
        /// Repairs each feature with MakeValid, then concatenates the grid points of all features
        /// in input order. An unsupported shape here falls back to its bounding-box centre rather
        /// than throwing.
        /// </summary>
        public static IEnumerable<TContract> CreatePointsByFeature(int distance, IEnumerable<Feature> features,
            CancellationToken cancellationToken = default)
        {
            List<TContract> points = new();
            foreach (Feature feature in features.WithCancellation(cancellationToken))
            {
                points.AddRange(CreatePointsByFeature(distance, feature.MakeValid().GetShape(), cancellationToken));
            }

            return points;
        }


        /// <summary>
        /// Works like the grid overload, but an unsupported shape does not stop the run. That
        /// feature is skipped, and a line naming its Id is collected.
        /// </summary>
        public IEnumerable<TContract> CreateCenterPointsByFeature(IEnumerable<Feature> features,
            CancellationToken cancellationToken = default)
        {
            List<TContract> points = new();
            StringBuilder sb = new();
            foreach (Feature feature in features.WithCancellation(cancellationToken))
            {
                try
                {
                    points.AddRange(CreateCenterPointsByFeature(feature.MakeValid().GetShape(), cancellationToken));
                }
                catch (ShapeNotSupportedException)
                {
                    sb.AppendLine($"Feature ({feature.Id}) has invalid geometry and has been skipped.");
                }
            }

            // The collected lines are written to a text file in the temporary application data
            // folder only when at least one feature was skipped. Both services are resolved in a
            // lifetime scope and disposed by the using declarations.
            if (sb.Length > 0)
            {
                using var writerService = DependencyInjectionService.ResolveWithLifetimeScope<IFileWriterService>();
                using var settingsService =
                    DependencyInjectionService.ResolveWithLifetimeScope<IGeneralConfigurationService>();

                var filePath = Path.Combine(settingsService.Service.TempApplicationDataFolder, "UnsoppurtedFeatures.txt");
                writerService.Service.WriteToText(filePath, sb.ToString(), true);
            }
            return points;
        }

        /// <summary>
        /// For a convex polygon, the shape's centre point lies inside it. For a non-convex one,
        /// such as a C shape, it may fall outside, so the Centroid of the PolyLabel result,
        /// computed with precision 1.0, is used instead.
        /// </summary>
        private static TContract GetPointFromPolygon(PolygonShape polygon, CancellationToken cancellationToken)
        {
            var tmpPoints = GetAllPoints(polygon, cancellationToken).ToList();
            var centerPoint = PolygonService.IsConvex(tmpPoints)
                ? polygon.GetCenterPoint()
                : new PointShape(PolygonService.PolyLabel.GetPolyLabel(tmpPoints, 1.0f, false).Centroid);
            return new TContract
            {
                XCoord = centerPoint.X,
                YCoord = centerPoint.Y
            };
        }

        /// <summary>
        /// Reads an area shapefile with the given projections and fills every polygon with grid
        /// points spaced by the args' Distance. Any other vector type throws
        /// UnSupportedFileException before features are read.
        /// </summary>
        public virtual ODHeader<TContract> AddPointsByAreaShapeFile(AddPointsByAreaShapeFileArgs addPointsByAreaShapeFileArgs,
            IBusyMessage busyMessage = default,
            CancellationToken cancellationToken = default)
        {
            ProjectionArgs projectionArgs = new(addPointsByAreaShapeFileArgs.InternalProjection,
                addPointsByAreaShapeFileArgs.ExternalProjection)
            { IgnoreBackGround = true };
            ShapeVectorSource eventShapeFile = new(addPointsByAreaShapeFileArgs.FileAddress, FileAccess.Read,
                projectionArgs);

            if (eventShapeFile.VectorType != VectorType.AreaShape)
            {
                throw new UnSupportedFileException(
                    $"File '{addPointsByAreaShapeFileArgs.FileAddress}' is an unsupported file type");
            }

            if (!eventShapeFile.FeatureLayer.IsOpen)
            {
                eventShapeFile.FeatureLayer.Open();
            }

            ICollection<Feature> features;
            try
            {
                features = eventShapeFile.FeatureLayer.QueryTools.GetAllFeatures(ReturningColumnsType.AllColumns);

                // A cancellation requested during the read surfaces here, after the features are
                // loaded but before any points are generated.
                cancellationToken.ThrowIfCancellationRequested();
            }
            finally
            {
                // All features are read into memory before the layer is closed, so no point generation
                // runs against an open file. The layer is closed even when reading fails or is cancelled.
                eventShapeFile.FeatureLayer.Close();
            }

            // The generated points are materialised into a list before the header is returned.
            return new ODHeader<TContract>
            {
                Points = new List<TContract>(CreatePointsByFeature(addPointsByAreaShapeFileArgs.Distance, features, cancellationToken)).ToList(),
                Name = addPointsByAreaShapeFileArgs.Name,
                Source = ODSource.DrawnPoints,
                InternalProjection = addPointsByAreaShapeFileArgs.ExternalProjection,
                ExternalProjection = addPointsByAreaShapeFileArgs.ExternalProjection
            };
        }

        /// <summary>
        /// Follows the same flow as AddPointsByAreaShapeFile, but each polygon yields one
        /// representative point. Features with unsupported geometry are skipped and logged rather
        /// than failing the import.
        /// </summary>
        public virtual ODHeader<TContract> AddCenterPointsByAreaShapeFile(
            AddPointsByAreaShapeFileArgs addPointsByAreaShapeFileArgs, IBusyMessage busyMessage = default,
            CancellationToken cancellationToken = default)
        {
            ProjectionArgs projectionArgs = new(addPointsByAreaShapeFileArgs.InternalProjection,
                addPointsByAreaShapeFileArgs.ExternalProjection)
            { IgnoreBackGround = true };
            ShapeVectorSource eventShapeFile = new(addPointsByAreaShapeFileArgs.FileAddress, FileAccess.Read,
                projectionArgs);

            if (eventShapeFile.VectorType != VectorType.AreaShape)
            {
                throw new UnSupportedFileException(
                    $"File '{addPointsByAreaShapeFileArgs.FileAddress}' is an unsupported file type");
            }

            if (!eventShapeFile.FeatureLayer.IsOpen)
            {
                eventShapeFile.FeatureLayer.Open();
            }

            ICollection<Feature> features;
            try
            {
                features = eventShapeFile.FeatureLayer.QueryTools.GetAllFeatures(ReturningColumnsType.AllColumns);

                cancellationToken.ThrowIfCancellationRequested();
            }
            finally
            {
                eventShapeFile.FeatureLayer.Close();
            }
            return new ODHeader<TContract>
            {
                Points = new List<TContract>(CreateCenterPointsByFeature(features, cancellationToken)).ToList(),
                Name = addPointsByAreaShapeFileArgs.Name,
                Source = ODSource.DrawnPoints,
                InternalProjection = addPointsByAreaShapeFileArgs.ExternalProjection,
                ExternalProjection = addPointsByAreaShapeFileArgs.ExternalProjection
            };
        }
    }
}
