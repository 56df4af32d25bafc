/*
 * Exposes a shapefile as a vector source, loading its feature layer through ShapeFileHelper with
 * the access mode given at construction. The geometry type is read from the shapefile's own type.
 * Value and range grouping run SQL-style queries against the shapefile's table through the layer,
 * using the TableName that CreateFeatureLayer records. Both grouping methods open the layer and
 * close it again in a finally block. Files reports the single path behind the source.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using Core.Common.Enumerations;
using Core.Contract.Extensions;
using Core.Contract.Helpers;
using Core.Contract.Interfaces;
using Core.Contract.Params;
using Core.Contract.Properties;
using Core.Contract.Sector;
using ThinkGeo.Core;

namespace Core.Contract.Sources
{
    [Serializable]
    public class ShapeVectorSource : VectorSource, IFileSource
    {
        #region Fields

        /// <summary>
        /// Passed to ShapeFileHelper.Load each time a layer is created.
        /// </summary>
        private readonly FileAccess _fileMode;

        private readonly string _filePath;

        #endregion

        #region Constructors

        public ShapeVectorSource(string filePath, FileAccess fileMode, ProjectionArgs projectionArgs)
            : base(projectionArgs)
        {
            _fileMode = fileMode;
            _filePath = filePath;
            // The display name is the file name without its folder or extension; for example,
            // roads.shp gives roads.
            DisplayName = Path.GetFileNameWithoutExtension(filePath);
            FilterType = FilterType.None;
            Sectors = new ObservableCollection<Sector.Sector>();
            // Initialise is sealed below, so this virtual call from the constructor cannot reach
            // an override in a further subclass whose fields are not yet set.
            Initialise();
        }

        #endregion

        #region VectorSource Members

        public override VectorType GetVectorType()
        {
            // The cast expects a ShapeFileFeatureLayer, as CreateFeatureLayer produces; any other
            // layer type throws InvalidCastException.
            var layer = (ShapeFileFeatureLayer) FeatureLayer;

            var shapeFileType = layer.GetShapeFileType();
            switch (shapeFileType)
            {
                case ShapeFileType.Point:
                case ShapeFileType.PointZ:
                case ShapeFileType.PointM:
                case ShapeFileType.Multipoint:
                case ShapeFileType.MultipointM:
                case ShapeFileType.MultipointZ:
                    return VectorType.Point;
                case ShapeFileType.Polyline:
                case ShapeFileType.PolylineM:
                case ShapeFileType.PolylineZ:
                    return VectorType.Line;
                case ShapeFileType.Polygon:
                case ShapeFileType.PolygonM:
                case ShapeFileType.PolygonZ:
                    return VectorType.Area;
            }

            // Any other shapefile type falls back to the base class's answer.
            return base.GetVectorType();
        }

        public override FeatureLayer CreateFeatureLayer()
        {
            var featureLayer = ShapeFileHelper.Load(_filePath, _fileMode);
            featureLayer.MaxRecordsToDraw = Settings.Default.MaxRecordsToDraw;
            // The grouping queries build their FROM clause from this value.
            TableName = featureLayer.GetTableName(false);

            return featureLayer;
        }

        public override ValueFilter[] CreateValueGroups(Sector.Column column)
        {
            try
            {
                FeatureLayer.Open();

                // The column name goes into brackets exactly as given. More than 100 distinct
                // values throws before any filter is built.
                var query = $"SELECT COUNT (*) FROM (SELECT DISTINCT [{column.Name}] FROM {TableName} group by [{column.Name}])";
                if (((ShapeFileFeatureLayer) FeatureLayer).ExecuteScalar(query) > 100)
                {
                    throw new Exception(
                        $"The number of distinct rows for column '{column.Name}' exceeds the allowed maximum");
                }

                query = $" SELECT DISTINCT [{column.Name}] FROM {TableName}";
                // Each distinct value becomes one filter keyed by its string form.
                return ((ShapeFileFeatureLayer) FeatureLayer).ExecuteSelectQuery(query).AsEnumerable().Select(r => new ValueFilter(this, r[0].ToString())).ToArray();
            }
            finally
            {
                if (FeatureLayer != null && FeatureLayer.IsOpen)
                {
                    FeatureLayer.Close();
                }
            }
        }

        public override RangeFilter[] CreateRangeGroups(Sector.Column column, int factor)
        {
            try
            {
                var rangeFilterCollection = new Collection<RangeFilter>();

                FeatureLayer.Open();

                var query = $"SELECT MIN ([{column.Name}]), MAX ([{column.Name}]) FROM {TableName}";
                var dataTable = ((ShapeFileFeatureLayer) FeatureLayer).ExecuteSelectQuery(query);

                var min = Convert.ToDouble(dataTable.Rows[0][0]);
                var max = Convert.ToDouble(dataTable.Rows[0][1]);
                // Example: min 10, max 20 and factor 2 give step 5 and the ranges 10–15 and 15–20.
                // A factor of zero or less returns null.
                var step = Math.Round((max - min)/factor, 5);

                for (var i = 0; i < factor; i++)
                {
                    var lowerValue = min + i*step;
                    var upperValue = i == factor - 1 ? max : lowerValue + step;

                    var rangeFilter = new RangeFilter(this, lowerValue, upperValue);
                    // Only the last range is marked as including its upper bound. The first
                    // range's lower bound follows RangeFilter's default.
                    if (i == factor - 1)
                    {
                        rangeFilter.IsUpperValueLessThanOrEqualTo = true;
                    }

                    rangeFilterCollection.Add(rangeFilter);
                } // end of for loop

                return rangeFilterCollection.Any() ? rangeFilterCollection.ToArray() : null;
            }
            finally
            {
                if (FeatureLayer != null && FeatureLayer.IsOpen)
                {
                    FeatureLayer.Close();
                }
            }
        }

        /// <summary>
        /// Sealed so that the constructor's call always reaches VectorSource's initialisation.
        /// </summary>
        public sealed override void Initialise()
        {
            base.Initialise();
        }

        public string[] Files => new[] {_filePath};

        #endregion
    } // end of class ShapeVectorSource
} // end of namespace Core.Contract.Sources
