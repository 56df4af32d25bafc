/*
 * Extension helpers for the contract layer. They compare SQL Server connection strings, list enum
 * values and map column types to ThinkGeo type names. They reproject ThinkGeo shapes, SqlGeometry
 * lists and BasemapPoints, either with a proj4 converter from ProjectionHelper that each call
 * opens, uses and closes, or with DotSpatial from a fixed Mercator definition to an EPSG code.
 * They move geometry between ThinkGeo features, SqlGeometry and DbGeometry as WKT or WKB, usually
 * through MakeValid. They turn DataTables into in-memory feature layers: AddPointShapeColumn
 * builds a shape column that ToInMemoryFeatureLayer can then read by the same name.
 */
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract.Annotations;
using Core.Contract.Helpers;
using Core.Contract.Params;
using Microsoft.SqlServer.Types;
using PointMap.Geometry;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Media;
using ThinkGeo.Core;
using Basemap.IO.Core.Importers.Tabular;
using Basemap.IO.Core.Extensions;
using System.Threading;
using Core.Contract.Properties;
using Settings = Core.Contract.Properties.Settings;
using System.Data.Entity.Spatial;
using DotSpatial.Projections;
using DotSpatial.Topology.Utilities;
using DotSpatial.Topology;
using DotSpatial.Data;
using Spitfire.Contract;
using AutoMapper;
using Core.Contract.Spitfire;
using PointMap;
using PointShape = ThinkGeo.Core.PointShape;

namespace Core.Contract.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// Compares two connection strings by their parsed keyword values rather than as text, so
        /// keyword order and letter case do not matter. For example "Data Source=A;Initial
        /// Catalog=x" equals "initial catalog=X;data source=a".
        /// </summary>
        public static bool ConnectionEqualsTo([NotNull] this string connectionString1, [NotNull] string connectionString2)
        {
            // Two null-or-empty inputs count as equal. Exactly one of them being empty counts as
            // different, which also keeps the builders from parsing empty text.
            if (string.IsNullOrEmpty(connectionString1) && string.IsNullOrEmpty(connectionString2))
            {
                return true;
            }

            if (string.IsNullOrEmpty(connectionString1) || string.IsNullOrEmpty(connectionString2))
            {
                return false;
            }

            var connectionStringBuilder1 = new System.Data.SqlClient.SqlConnectionStringBuilder(connectionString1);
            var connectionStringBuilder2 = new System.Data.SqlClient.SqlConnectionStringBuilder(connectionString2);
            // Counts the keys of the first builder whose values match in the second. The result is
            // true only when every one of those keys matched.
            var count = 0;
            foreach (var key in connectionStringBuilder1.Keys)
            {
                object value1;
                object value2;
                // A key missing from either builder adds nothing to the count, so the final
                // comparison fails.
                if (connectionStringBuilder1.TryGetValue(key.ToString(), out value1) &&
                    connectionStringBuilder2.TryGetValue(key.ToString(), out value2))
                {
                    // Strings are compared ignoring case under the current culture. Bools, ints
                    // and enums are compared by value. A value of any other type never counts as a
                    // match, which makes the strings unequal.
                    if ((value1 is string v1) &&
                        (value2 is string v2) &&
                        string.Equals(v1, v2, StringComparison.CurrentCultureIgnoreCase))
                    {
                        count++;
                        continue;
                    }

                    if (value1 is bool b1 && value2 is bool b2 && b1.Equals(b2))
                    {
                        count++;
                        continue;
                    }

                    if (value1 is int i1 && value2 is int i2 && i1.Equals(i2))
                    {
                        count++;
                        continue;
                    }

                    if (value1 is Enum e1 && value2 is Enum e2 && e1.Equals(e2))
                    {
                        count++;
                    }
                }
            }

            return count == connectionStringBuilder1.Keys.Count;
        }

        /// <summary>
        /// Returns every declared value of an enum type. The generic constraints also admit
        /// non-enum structs such as int, so the runtime check below is what enforces an enum.
        /// </summary>
        public static IEnumerable<TEnum> GetValues<TEnum>()
        where TEnum : struct, IComparable, IFormattable, IConvertible
        {
            var type = typeof(TEnum);
            if (!type.IsEnum)
            {
                throw new ArgumentException();
            }

            return Enum.GetValues(type).Cast<TEnum>();
        }

        /// <summary>
        /// Maps a column data type to the ThinkGeo column type name. Both Double and Int give
        /// "double", Boolean gives "logical", and every other type falls back to "string".
        /// </summary>
        public static string ToThinkGeoType(this ColumnDataType columnDataType)
        {
            switch (columnDataType)
            {
                case ColumnDataType.Double:
                    return "double";
                case ColumnDataType.Boolean:
                    return "logical";
                case ColumnDataType.Int:
                    return "double";
                default:
                    return "string";
            }
        }

        #region Projection

        /// <summary>
        /// Every Project overload follows the same pattern. If the arguments report that no
        /// projection is needed, the input is returned as is. Otherwise a proj4 converter is built
        /// from the arguments, opened before conversion and closed afterwards.
        /// </summary>
        public static ThinkGeo.Core.Feature Project(this ThinkGeo.Core.Feature feature, ProjectionArgs projectionArgs)
        {
            if (projectionArgs.DontNeedProjectionApply())
            {
                return feature;
            }

            var proj = ProjectionHelper.GetProj4Projection(projectionArgs);
            proj.Open();
            var projectedFeature = proj.ConvertToExternalProjection(feature);
            proj.Close();
            return projectedFeature;
        }

        /// <summary>
        /// Converts the list in place, replacing each element with its projected feature, and
        /// returns nothing. Callers see the result through the same list instance.
        /// </summary>
        public static void Project([NotNull] this IList<ThinkGeo.Core.Feature> features, ProjectionArgs projectionArgs)
        {
            if (projectionArgs.DontNeedProjectionApply())
            {
                return;
            }

            var proj = ProjectionHelper.GetProj4Projection(projectionArgs);
            proj.Open();

            for (var i = 0; i < features.Count; i++)
            {
                features[i] = proj.ConvertToExternalProjection(features[i]);
            }

            proj.Close();
        }

        public static FeatureCollection Project([NotNull] this FeatureCollection features, ProjectionArgs projectionArgs)
        {
            if (projectionArgs.DontNeedProjectionApply())
            {
                return features;
            }

            var proj = ProjectionHelper.GetProj4Projection(projectionArgs);
            proj.Open();
            // Builds a new collection that keeps the source's Columns, so the attribute schema
            // survives the projection. The input collection is left unchanged.
            var projectedFeatures = new FeatureCollection() { Columns = features.Columns };
            projectedFeatures.AddRange(features.Select(proj.ConvertToExternalProjection));
            projectedFeatures.Columns = features.Columns;
            proj.Close();
            return projectedFeatures;
        }

        public static BasemapPoint Project(this BasemapPoint basemapPoint, ProjectionArgs projectionArgs)
        {
            // A null point gives a new point at (0, 0) rather than an exception.
            if (basemapPoint == null)
            {
                return new BasemapPoint(0, 0);
            }
            if (projectionArgs.DontNeedProjectionApply())
            {
                return basemapPoint;
            }

            // Starts as (0, 0). If opening or converting throws InvalidOperationException, that
            // exception is swallowed and the caller gets this origin point instead of a projected
            // one.
            var projectedPoint = new BasemapPoint(0, 0);
            try
            {
                var proj = ProjectionHelper.GetProj4Projection(projectionArgs);
                proj.Open();
                // The inner finally closes the converter even when the conversion throws, before
                // the outer catch runs.
                try
                {
                    var vert = proj.ConvertToExternalProjection(basemapPoint.XCoord, basemapPoint.YCoord);
                    projectedPoint = new BasemapPoint(vert.X, vert.Y);
                }
                finally
                {
                    proj.Close();
                }
            }
            catch (InvalidOperationException) {}

            return projectedPoint;
        }

        /// <summary>
        /// https://www.dotspatial.org/?q=documentation
        /// https://support.goldensoftware.com/hc/en-us/articles/115002793006-List-of-Coordinate-Systems-Corresponding-to-EPSG-Codes
        /// </summary>
        public static RectangleShape Project(this RectangleShape rectangleShape,
                                           ProjectionArgs projectionArgs)
        {
            if (projectionArgs.DontNeedProjectionApply())
            {
                return rectangleShape;
            }

            var proj = ProjectionHelper.GetProj4Projection(projectionArgs);
            proj.Open();
            var customShape = proj.ConvertToExternalProjection(rectangleShape);
            proj.Close();

            return customShape;
        }

        /// <summary>
        /// Generic counterpart for any BaseShape. It returns the converter's result typed as
        /// BaseShape, so callers must cast back to the concrete shape.
        /// </summary>
        public static BaseShape Project<T>(this T shape,
                                           ProjectionArgs projectionArgs) where T : BaseShape
        {
            if (projectionArgs.DontNeedProjectionApply())
            {
                return shape;
            }

            var proj = ProjectionHelper.GetProj4Projection(projectionArgs);
            proj.Open();
            var projectedShape = proj.ConvertToExternalProjection(shape);
            proj.Close();

            return projectedShape;
        }

        public static IList<SqlGeometry> Project([NotNull] this IList<SqlGeometry> geometrys, ProjectionArgs projectionArgs)
        {
            if (projectionArgs.DontNeedProjectionApply())
            {
                return geometrys;
            }

            var managedProj4 = ProjectionHelper.GetProj4Projection(projectionArgs);

            managedProj4.Open();

            // Each SqlGeometry goes through text both ways: its WKT builds a ThinkGeo feature,
            // which is projected, and the projected WKT is parsed back into a SqlGeometry. The
            // result is a new list of the same length and order.
            var projectedShapes = geometrys.Select(sqlGeometry =>
                        managedProj4.ConvertToExternalProjection(new ThinkGeo.Core.Feature(sqlGeometry.ToString())).GetWellKnownText().ToSqlGeometry()).ToList();

            managedProj4.Close();

            return projectedShapes;
        }

        /// <summary>
        /// Reprojects the points in place by overwriting XCoord and YCoord, and returns the same
        /// point objects.
        /// </summary>
        public static IEnumerable<BasemapPoint> Project(this IEnumerable<BasemapPoint> points, ProjectionArgs projectionArgs, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (projectionArgs.DontNeedProjectionApply())
            {
                return points;
            }

            var managedProj4 = ProjectionHelper.GetProj4Projection(projectionArgs);
            managedProj4.Open();
            // A lazy sequence is materialized once here, so the list that is returned holds
            // exactly the instances that were updated. An input that is already a list is used
            // directly.
            var pointsList = points as IList<BasemapPoint> ?? points.ToList();
            // The loop runs over a copy of the list, but the elements are the same objects, so
            // updating their coordinates changes the points in pointsList.
            pointsList.ToList().ForeachWithCancellation(point =>
            {
                var projectedPoint = managedProj4.ConvertToExternalProjection(point.XCoord, point.YCoord);
                point.XCoord = projectedPoint.X;
                point.YCoord = projectedPoint.Y;
            }, cancellationToken);
            managedProj4.Close();
            return pointsList;
        }

        /// <summary>
        /// We use this method because we don't have an API to allow users to add their custom projection.
        /// On the server side, we do this conversion using SQL Server and adding the custom projection as
        /// the spatial_ref_sys array which can also be found here: http://spatialreference.org/
        /// </summary>
        public static BasemapPoint ProjectUsingDotSpatial(this BasemapPoint basemapPoint, ProjectionArgs projectionArgs)
        {
            if (projectionArgs.DontNeedProjectionApply())
            {
                return basemapPoint;
            }

            // Wraps the point in a feature and reuses the feature-level DotSpatial projection.
            // Only a PointShape result is accepted.
            var featureProjected = new ThinkGeo.Core.Feature(basemapPoint.XCoord, basemapPoint.YCoord).ProjectUsingDotSpatial(projectionArgs);
            var resultBasemapPoint = featureProjected.GetShape() as PointShape;
            if (resultBasemapPoint != null)
            {
                return new BasemapPoint(resultBasemapPoint.X, resultBasemapPoint.Y);
            }

            throw new Exception("It's not valid point");
        }

        /// <summary>
        /// Dispatches on the feature's shape type: polygon, point, multipolygon, line, then
        /// multiline. Only projectionArgs.ExternalProjection is read. The source is always the
        /// Mercator definition hard-coded in the private helpers below. The result is a new feature
        /// built from geometry alone, without the input's column values.
        /// </summary>
        public static ThinkGeo.Core.Feature ProjectUsingDotSpatial(this ThinkGeo.Core.Feature feature, ProjectionArgs projectionArgs)
        {
            if (projectionArgs.DontNeedProjectionApply())
            {
                return feature;
            }

            var featureThinkGeo = feature.GetShape();

            // For polygons only the outer ring's vertices are passed on, so the projected polygon
            // has no inner rings.
            if ((featureThinkGeo is PolygonShape))
            {
                var polygon = featureThinkGeo as ThinkGeo.Core.PolygonShape;
                var outerRing = GetPolygonOuterRing(polygon);
                var projectedFromPolygon = ProjectPolygonUsingDotSpatial(outerRing, projectionArgs.ExternalProjection);
                return new ThinkGeo.Core.Feature(projectedFromPolygon);
            }

            if (featureThinkGeo is PointShape)
            {
                var point = featureThinkGeo as ThinkGeo.Core.PointShape;
                var projectedFromPoint = ProjectPointUsingDotSpatial(new DotSpatial.Topology.Coordinate(point.X, point.Y), projectionArgs.ExternalProjection);
                return new ThinkGeo.Core.Feature(projectedFromPoint.X, projectedFromPoint.Y);
            }

            if (featureThinkGeo is MultipolygonShape)
            {
                var multiPolygon = featureThinkGeo as ThinkGeo.Core.MultipolygonShape;
                var multiPolygonProjected = new ThinkGeo.Core.MultipolygonShape();
                // This Select is lazy. Each polygon's outer ring is projected when the foreach
                // below enumerates it, and the returned WKT is parsed back into a PolygonShape.
                var polygonIteratorStrings = multiPolygon.Polygons.Select((polygonShape) =>
                {
                    var outerRing = GetPolygonOuterRing(polygonShape);

                    return ProjectPolygonUsingDotSpatial(outerRing, projectionArgs.ExternalProjection);
                });

                foreach (string polygonString in polygonIteratorStrings)
                {
                    multiPolygonProjected.Polygons.Add(new PolygonShape(polygonString));
                }

                return multiPolygonProjected.GetFeature();
            }

            if (featureThinkGeo is LineShape)
            {
                return new ThinkGeo.Core.Feature(ProjectLine(featureThinkGeo as LineShape, projectionArgs.ExternalProjection));
            }

            if (featureThinkGeo is MultilineShape)
            {
                var multiLine = featureThinkGeo as ThinkGeo.Core.MultilineShape;
                var multiLineProjected = new ThinkGeo.Core.MultilineShape();
                foreach (var line in multiLine.Lines)
                {
                    var lineProjected = ProjectLine(line, projectionArgs.ExternalProjection);
                    multiLineProjected.Lines.Add(new LineShape(lineProjected));
                }

                return multiLineProjected.GetFeature();
            }

            // Any other shape type, such as an ellipse or a geometry collection, ends up here and
            // throws.
            throw new Exception($"Projection does not implemented for {featureThinkGeo}");

        }
        /// <summary>
        /// Converts the line's vertices to a DotSpatial LineString and returns the projected line
        /// as WKT. The EPSG code arrives in the parameter named internalProjection.
        /// </summary>
        private static string ProjectLine(ThinkGeo.Core.LineShape lineShape, int internalProjection)
        {
            var lineString = new DotSpatial.Topology.LineString(lineShape.Vertices.Select(x => new DotSpatial.Topology.Coordinate(x.X, x.Y)));

            return ProjectLineShapeUsingDotSpatial(lineString, internalProjection);
        }

        /// <summary>
        /// Produces DotSpatial coordinates lazily from the outer ring vertices. Inner rings are not
        /// read.
        /// </summary>
        private static IEnumerable<DotSpatial.Topology.Coordinate> GetPolygonOuterRing(ThinkGeo.Core.PolygonShape polygon)
        {
            return polygon.OuterRing.Vertices.Select(x => new DotSpatial.Topology.Coordinate(x.X, x.Y));
        }

        /// <summary>
        /// Reprojects one coordinate by wrapping it in a two-vertex LineString. The second vertex
        /// is a fixed coordinate that only makes up the line. Only the first projected vertex, the
        /// input point, is returned.
        /// </summary>
        private static DotSpatial.Topology.Coordinate ProjectPointUsingDotSpatial(DotSpatial.Topology.Coordinate coordinate, int externalProjection)
        {
            var proj1 = ProjectionInfo.FromProj4String("+proj=merc +a=6378137 +b=6378137 +lat_ts=0.0 +lon_0=0.0 +x_0=0.0 +y_0=0 +k=1.0 +units=m +nadgrids=@null +wktext  +no_defs");
            // The target coordinate system comes from the EPSG code. FromEpsgCode only accepts
            // codes that DotSpatial knows.
            var proj2 = ProjectionInfo.FromEpsgCode(externalProjection);

            var lineString = new DotSpatial.Topology.LineString(new List<DotSpatial.Topology.Coordinate>() { coordinate, new DotSpatial.Topology.Coordinate(10, 20) });

            var fs = new FeatureSet(lineString.FeatureType);
            fs.Features.Add(lineString);
            // Setting Projection only labels the data as Mercator. Reproject then converts the
            // coordinates in the feature set to the target system.
            fs.Projection = proj1;
            fs.Reproject(proj2);

            return (fs.Features[0].BasicGeometry as DotSpatial.Topology.LineString)[0];
        }

        private static string ProjectPolygonUsingDotSpatial(IEnumerable<DotSpatial.Topology.Coordinate> shell, int externalProjection)
        {
            // The coordinates become the polygon's shell. A polygon built this way has no holes.
            var polygon = new DotSpatial.Topology.Polygon(shell);

            var fs = new FeatureSet(polygon.FeatureType);
            fs.AddFeature(polygon);

            var proj1 = ProjectionInfo.FromProj4String("+proj=merc +a=6378137 +b=6378137 +lat_ts=0.0 +lon_0=0.0 +x_0=0.0 +y_0=0 +k=1.0 +units=m +nadgrids=@null +wktext  +no_defs");
            var proj2 = ProjectionInfo.FromEpsgCode(externalProjection);

            fs.Projection = proj1;
            fs.Reproject(proj2);

            var polygon1 = fs.Features[0].BasicGeometry as DotSpatial.Topology.Polygon;

            // Returns the projected polygon as WKT, which callers parse back into ThinkGeo shapes.
            return new WktWriter().Write(polygon1);
        }

        private static string ProjectLineShapeUsingDotSpatial(IBasicGeometry lineString, int externalProjection)
        {
            var proj1 = ProjectionInfo.FromProj4String("+proj=merc +a=6378137 +b=6378137 +lat_ts=0.0 +lon_0=0.0 +x_0=0.0 +y_0=0 +k=1.0 +units=m +nadgrids=@null +wktext  +no_defs");
            var proj2 = ProjectionInfo.FromEpsgCode(externalProjection);

            var fs = new FeatureSet(lineString.FeatureType);
            fs.AddFeature(lineString);

            fs.Projection = proj1;
            fs.Reproject(proj2);

            return new WktWriter().Write(fs.Features[0].BasicGeometry as DotSpatial.Topology.LineString);
        }

        #endregion Projection

        /// <summary>
        /// Grows the rectangle by expandSize on all four sides, keeping in mind that Y increases
        /// upward. For example, upper-left (0, 10) and lower-right (10, 0) with size 2 become (-2,
        /// 12) and (12, -2). A negative size shrinks the rectangle.
        /// </summary>
        public static RectangleShape ExpandExtent(this RectangleShape extent, double expandSize)
        {
            return new RectangleShape(extent.UpperLeftPoint.X - expandSize,
                                      extent.UpperLeftPoint.Y + expandSize,
                                      extent.LowerRightPoint.X + expandSize,
                                      extent.LowerRightPoint.Y - expandSize);
        }

        /// <summary>
        /// Clamps the year into [startYear, endYear] and keeps month and day. For example
        /// 1995-03-15 becomes 2000-03-15. A clamped date loses its time of day. February 29 clamped
        /// to a non-leap year throws ArgumentOutOfRangeException.
        /// </summary>
        public static DateTime Normalize(this DateTime date, int startYear = 2000, int endYear = 2099)
        {
            date = date.Year < startYear ? new DateTime(startYear, date.Month, date.Day) : date;
            date = date.Year > endYear ? new DateTime(endYear, date.Month, date.Day) : date;
            return date;
        }

        public static ThinkGeo.Core.Feature MakeValid([NotNull] this ThinkGeo.Core.Feature feature)
        {
            // Valid geometry is returned as the same instance. Invalid geometry is repaired by
            // SqlGeometry.MakeValid through a WKT round trip, which produces a new feature from
            // the repaired text only.
            if (feature.IsGeometryValid())
            {
                return feature;
            }
            else
            {
                return ThinkGeo.Core.Feature.CreateFeatureFromWellKnownData(feature.GetWellKnownText().ToSqlGeometry().MakeValid().ToString());
            }
        }

        /// <summary>
        /// Packs hours and minutes into an hhmm number. For example 09:05 becomes "0905" and then
        /// 905, and 23:59 becomes 2359. The days component is ignored, so 1.02:30 gives 230.
        /// </summary>
        public static short ToIntTime(this TimeSpan time)
        {
            return Convert.ToInt16(time.ToString("hhmm"));
        }

        /// <summary>
        /// Nullable overload: no value gives null, otherwise it delegates to the non-nullable
        /// version.
        /// </summary>
        public static short? ToIntTime(this TimeSpan? time)
        {
            if (!time.HasValue)
            {
                return null;
            }
            return time.Value.ToIntTime();
        }

        /// <summary>
        /// Closes the layer, then reopens the feature source's projection converter if it exists
        /// and is closed. The converter is therefore left open after the layer closes.
        /// </summary>
        public static void CloseWms(this FeatureLayer layer)
        {
            layer.Close();

            if (layer.FeatureSource.Projection != null)
            {
                var proj = layer.FeatureSource.ProjectionConverter;
                if (proj != null && !proj.IsOpen)
                {
                    layer.FeatureSource.ProjectionConverter.Open();
                }
            }
        }

        /// <summary>
        /// Returns the DBF file name in square brackets, for example "[roads.dbf]", so it can be
        /// placed in a query as the table name.
        /// </summary>
        public static string GetTableName([NotNull] this ShapeFileFeatureLayer shapeFileFeatureLayer, bool refresh = false)
        {
            var dbfFile = TempDbfService.GetDbfFile(shapeFileFeatureLayer.ShapePathFilename, refresh);

            return $"[{System.IO.Path.GetFileName(dbfFile)}]";
        }

        /// <summary>
        /// Runs a scalar query against the layer's DBF file through DBFImporter, using the engine
        /// from RuntimeSettings. Unlike ExecuteSelectQuery, it does not pass refresh.
        /// </summary>
        public static int ExecuteScalar(this ShapeFileFeatureLayer shapeFileFeatureLayer, string query)
        {
            return new DBFImporter(TempDbfService.GetDbfFile(shapeFileFeatureLayer.ShapePathFilename), RuntimeSettings.AccessReaderEngine)
                  .ExecuteScalar(query);
        }

        /// <summary>
        /// Selects rows from the layer's DBF file. It asks TempDbfService for the file with refresh
        /// set to true before querying.
        /// </summary>
        public static DataTable ExecuteSelectQuery(this ShapeFileFeatureLayer shapeFileFeatureLayer, string query)
        {
            return new DBFImporter(TempDbfService.GetDbfFile(shapeFileFeatureLayer.ShapePathFilename, refresh: true), RuntimeSettings.AccessReaderEngine)
                  .ExcuteSelectQuery(query);
        }

        public static string EmptyIfNull([NotNull] this object value)
        {
            return value != null ? value.ToString() : "";
        }

        /// <summary>
        /// Accepts the 8-4-4-4-12 hex GUID form with optional braces, for example
        /// "{0f8fad5b-d9cb-469f-a165-70867728950e}". Null or a non-matching string gives false and
        /// leaves output as Guid.Empty.
        /// </summary>
        public static bool IsGuid(this string candidate, out Guid output)
        {
            bool isValid = false;
            output = Guid.Empty;

            Regex format = new Regex(
                "^(\\{){0,1}[0-9a-fA-F]{8}\\-[0-9a-fA-F]{4}\\-[0-9a-fA-F]{4}\\-[0-9a-fA-F]{4}\\-[0-9a-fA-F]{12}(\\}){0,1}$",
                RegexOptions.Compiled);

            if (candidate != null && format.IsMatch(candidate))
            {
                output = new Guid(candidate);
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Returns at most maxLeght leading characters. For example "Northbound" with 5 gives
        /// "North", and a shorter string comes back whole. Null or empty gives an empty string, and
        /// a negative length throws.
        /// </summary>
        public static string ReadFirstPart(this string str, int maxLeght)
        {
            return string.IsNullOrEmpty(str) ? string.Empty : str.Substring(0, Math.Min(maxLeght, str.Length));
        }

        /// <summary>
        /// The first character, e.g. "Outbound" gives "O" (a direction name's one-character
        /// column). Empty gives an empty string; null throws.
        /// </summary>
        public static string ReadFirstPart(this string str)
        {
            return str.Substring(0, Math.Min(1, str.Length));
        }

        /// <summary>
        /// Returns a new string with one character replaced. For example "abc" with index 1 and 'x'
        /// gives "axc". An index outside the string throws IndexOutOfRangeException.
        /// </summary>
        public static string ReplaceAt(this string input, int index, char newChar)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            char[] chars = input.ToCharArray();
            chars[index] = newChar;
            return new string(chars);
        }

        /// <summary>
        /// Builds a rectangle from the points' minimum and maximum coordinates plus a margin. For
        /// example (1, 2) and (4, 7) with margin 1 give upper-left (0, 8) and lower-right (5, 1).
        /// An empty list throws from Min.
        /// </summary>
        public static RectangleShape GetBoundingBox([NotNull] this List<BasemapPoint> basemapPoints, double extentMargin = 0)
        {
            return new RectangleShape(basemapPoints.Min(p => p.XCoord) - extentMargin, basemapPoints.Max(p => p.YCoord) + extentMargin,
           basemapPoints.Max(p => p.XCoord) + extentMargin, basemapPoints.Min(p => p.YCoord) - extentMargin);
        }

        public static List<System.Drawing.PointF> Pointfs([NotNull]this SqlGeometry geometry)
        {
            var pointNs = new List<SqlGeometry>();
            // STPointN is 1-based, so the loop runs from 1 up to and including STNumPoints.
            for (var index = 1; index <= geometry.STNumPoints(); index++)
            {
                pointNs.Add(geometry.STPointN(index));
            }

            // Casting to float keeps about seven significant digits, so large projected
            // coordinates lose precision.
            return pointNs.Select(x => new System.Drawing.PointF((float)x.STX.Value, (float)x.STY.Value)).ToList();
        }

        /// <summary>
        /// Same walk over the 1-based points as Pointfs, but keeps each vertex as a point
        /// SqlGeometry.
        /// </summary>
        public static SqlGeometry[] Points([NotNull]this SqlGeometry geometry)
        {
            var pointNs = new List<SqlGeometry>();
            for (var index = 1; index <= geometry.STNumPoints(); index++)
            {
                pointNs.Add(geometry.STPointN(index));
            }

            return pointNs.ToArray();
        }

        /// <summary>
        /// Maps each contract to a BasemapFeature, giving a default road link id from a counter
        /// that starts at 1. The Select is lazy and captures fid, so each feature sees the value
        /// current at that moment. The counter rises after every kept feature, whether or not it
        /// had its own id. For example, three features where the second has "R7" get "1", "R7" and
        /// "3".
        /// </summary>
        public static IEnumerable<BasemapFeature> ToBasemapFeature(this IEnumerable<RoadNetworkFeatureContract> features)
        {
            var fid = 1;
            var basemapFeatures = new List<BasemapFeature>();
            foreach (var basemapFeature in features.Select(feature => ToBasemapFeature(feature, fid)).Where(f => f != null))
            {
                basemapFeatures.Add(basemapFeature);
                fid++;
            }
            return basemapFeatures;
        }

        public static BasemapFeature ToBasemapFeature(this RoadNetworkFeatureContract feature, int fid)
        {
            // AutoMapper copies the matching members. Location is then set explicitly from the
            // source's ToString, and an empty RoadLinkId is replaced by fid.
            var mapFeature = Mapper.Map<RoadNetworkFeatureContract, BasemapFeature>(feature);
            mapFeature.Location = feature.Location.ToString();
            mapFeature.RoadLinkId = string.IsNullOrEmpty(mapFeature.RoadLinkId) ? $"{fid}" : mapFeature.RoadLinkId;
            return mapFeature;
        }

        public static DbGeometry ToDbGeometry(this SqlGeometry sqlGeometry)
        {
            // The geometry is made valid before its WKB is handed to DbGeometry, so the result is
            // built from repaired geometry.
            var sqlGeometryMakeValid = sqlGeometry.MakeValid();
            var geometryBinaryBuffer = sqlGeometryMakeValid.STAsBinary().Buffer;
            return DbGeometry.FromBinary(geometryBinaryBuffer);
        }

        /// <summary>
        /// Parses WKT. Valid geometry is returned directly. Invalid geometry goes through the
        /// DbGeometry-to-SqlGeometry overload, which repairs it with MakeValid, and back to
        /// DbGeometry.
        /// </summary>
        public static DbGeometry ToDbGeometry(this string geometryWKS)
        {
            var res = DbGeometry.FromText(geometryWKS);
            if (res.IsValid)
            {
                return res;
            }

            return ToDbGeometry(ToSqlGeometry(res)); 
        }

        /// <summary>
        /// The point at x, y, e.g. 1.5 and 2 give POINT (1.5 2).
        /// </summary>
        public static DbGeometry ToDbGeometry(this double x, double y)
        {
            // Invariant formatting keeps a dot as the decimal separator. Under a culture such as
            // German, 1.5 would otherwise be written "1,5" and the WKT would not parse.
            return DbGeometry.FromText(FormattableString.Invariant($"POINT ({x} {y})"));
        }

        public static DbGeometry ToDbGeometry(this ThinkGeo.Core.Feature feature)
        {
            // Reads the feature's WKB with SRID 0, repairs it with MakeValid and converts it to
            // DbGeometry through binary.
            var f = SqlGeometry.STGeomFromWKB(new System.Data.SqlTypes.SqlBytes(feature.GetWellKnownBinary()), 0);
            var geometryBinaryBuffer = f.MakeValid().STAsBinary().Buffer;
            return DbGeometry.FromBinary(geometryBinaryBuffer);
        }

        /// <summary>
        /// Goes through WKB with SRID 0 and always returns a MakeValid result.
        /// </summary>
        public static SqlGeometry ToSqlGeometry(this DbGeometry dbGeometry)
        {
            var geometryBinary = dbGeometry.AsBinary();
            var feature = SqlGeometry.STGeomFromWKB(new System.Data.SqlTypes.SqlBytes(geometryBinary), 0);
            return feature.MakeValid();
        }

        /// <summary>
        /// Copies alpha, red, green and blue one to one. ToColor below is the inverse.
        /// </summary>
        public static GeoColor ToGeoColor(this Color color)
        {
            return new GeoColor(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Only solid brushes have a single color. Any other brush, such as a gradient or hatch,
        /// gives black.
        /// </summary>
        public static GeoColor GetColor([NotNull] this GeoBrush geoBrush)
        {
            if (geoBrush is GeoSolidBrush solidBrush)
            {
                return solidBrush.Color;
            }
            else
            {
                return ThinkGeo.Core.GeoColors.Black;
            }
        }

        public static Color ToColor([NotNull] this GeoColor color)
        {
            return Color.FromArgb(color.AlphaComponent, color.RedComponent, color.GreenComponent, color.BlueComponent);
        }

        /// <summary>
        /// Covers the integral and floating-point CLR types plus decimal. A null column, and types
        /// such as char, bool or string, count as not numeric.
        /// </summary>
        public static bool IsNumeric([CanBeNull] this DataColumn col)
        {
            if (col == null)
            {
                return false;
            }

            var numericTypes = new[] { typeof(byte), typeof(decimal), typeof(double), typeof(short), typeof(int), typeof(long), typeof(sbyte), typeof(float), typeof(ushort), typeof(uint), typeof(ulong) };
            return numericTypes.Contains(col.DataType);
        }

        /// <summary>
        /// Turns a DataTable into an in-memory layer. Every column except the shape column becomes
        /// a string attribute. Each row whose shape cell holds a BaseShape becomes a feature with a
        /// 1-based id in invariant culture. Rows without a shape are skipped and do not use up an
        /// id.
        /// </summary>
        public static InMemoryFeatureLayer ToInMemoryFeatureLayer([NotNull] this DataTable data, [NotNull] string shapeColumnName)
        {
            try
            {
                var featureSourceColumns = GetFeatureSourceColumn(data, shapeColumnName);
                var features = new GeoCollection<ThinkGeo.Core.Feature>();
                var columns = new Dictionary<string, string>();
                var fid = 0;
                foreach (DataRow item in data.Select())
                {
                    // The same dictionary is cleared and refilled for each row. The ContainsKey
                    // filter keeps Add from throwing on a name that is already present.
                    columns.Clear();
                    foreach (var column in data.Columns.Cast<DataColumn>().Where(column => column.ColumnName != shapeColumnName).Where(column => !columns.ContainsKey(column.ColumnName)))
                    {
                        columns.Add(column.ColumnName, item[column.ColumnName].ToString());
                    }

                    _ = Settings.Default.IndexColumnName;
                    var shape = ShapeColumnChecker(item, shapeColumnName);
                    if (shape != null)
                    {
                        var wellKnowBinary = shape.GetWellKnownBinary();
                        fid++;
                        var f = new ThinkGeo.Core.Feature(wellKnowBinary, (fid).ToString(System.Globalization.CultureInfo.InvariantCulture), columns);
                        features.Add(f);
                    }
                }
                return new InMemoryFeatureLayer(featureSourceColumns, features);
            }
            finally
            {
                // Runs whether the layer was built or an exception escaped.
                PointMap.Memory.Memory.ReEvaluateWorkingSet();
            }
        }

        /// <summary>
        /// Adds a PointShape column and fills it from the x and y columns, checking for
        /// cancellation before each row. Text that does not parse under the current culture leaves
        /// that coordinate at 0. The returned name can be passed straight to
        /// ToInMemoryFeatureLayer.
        /// </summary>
        public static string AddPointShapeColumn([NotNull] this DataTable dataTable, string shapeColumnName, string xColumn, string yColumn, CancellationToken cancellationToken = default(CancellationToken))
        {
            dataTable.Columns.Add(shapeColumnName, typeof(ThinkGeo.Core.PointShape));
            foreach (DataRow row in dataTable.Select())
            {
                cancellationToken.ThrowIfCancellationRequested();
                double x, y;
                double.TryParse(row[xColumn].ToString(), out x);
                double.TryParse(row[yColumn].ToString(), out y);
                row[shapeColumnName] = new PointShape(x, y);

            }
            return shapeColumnName;
        }

        public static Collection<FeatureSourceColumn> GetFeatureSourceColumn([NotNull] this DataTable data, string shapeColumnName)
        {
            var columns = new Collection<FeatureSourceColumn>();
            for (var i = 0; i < data.Columns.Count; i++)
            {
                if (data.Columns[i].ColumnName == shapeColumnName)
                {
                    continue;
                }

                // The type name loses its "System." prefix, so System.Int32 becomes "Int32".
                // MaxLength is -1 for columns without a length limit.
                var column = new FeatureSourceColumn(data.Columns[i].ColumnName, data.Columns[i].DataType.ToString().Replace("System.", ""), data.Columns[i].MaxLength);
                columns.Add(column);
            }

            return columns;
        }

        /// <summary>
        /// Adds an int column named by Settings.Default.IndexColumnName and numbers the rows 1, 2,
        /// 3 and so on in their current order. If the column already exists, nothing is changed.
        /// </summary>
        public static void AddIndexColumn([NotNull] this DataTable data)
        {
            if (data.Columns.Contains(Settings.Default.IndexColumnName))
            {
                return;
            }

            data.Columns.Add(new DataColumn(Settings.Default.IndexColumnName, typeof(int)));
            var index = 1;
            foreach (DataRow d in data.Rows)
            {
                d[Settings.Default.IndexColumnName] = index++;
            }
        }

        /// <summary>
        /// A missing shape column makes the indexer throw, which is caught here as null. DBNull or
        /// a value that is not a shape also gives null through the as cast.
        /// </summary>
        private static BaseShape ShapeColumnChecker(DataRow datarow, string shapeColumnName)
        {
            try
            {
                return datarow[shapeColumnName] as BaseShape;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds one column per public property of the static type T, minus the excluded names,
        /// and one row per item in enumeration order.
        /// </summary>
        public static DataTable ToDataTable<T>(this IEnumerable<T> enumerable, params string[] excludeProperties)
        {
            var table = new DataTable();
            var propertyDescriptorCollection = TypeDescriptor.GetProperties(typeof(T)).OfType<PropertyDescriptor>().Where(p => !excludeProperties.Contains(p.Name)).ToList();

            foreach (var propertyDescriptor in propertyDescriptorCollection)
            {
                // Nullable property types are unwrapped to their underlying type because
                // DataColumn does not accept Nullable<T>. For example int? becomes an int column.
                table.Columns.Add(propertyDescriptor.Name, Nullable.GetUnderlyingType(propertyDescriptor.PropertyType) ?? propertyDescriptor.PropertyType);
            }

            // One buffer is reused for every row. Rows.Add copies the values into the new row, so
            // later items do not overwrite earlier rows.
            var values = new object[propertyDescriptorCollection.Count];
            foreach (var e in enumerable)
            {
                for (var i = 0; i < values.Length; i++)
                {
                    values[i] = propertyDescriptorCollection[i].GetValue(e);
                }

                table.Rows.Add(values);
            }
            return table;
        }
    }
}
