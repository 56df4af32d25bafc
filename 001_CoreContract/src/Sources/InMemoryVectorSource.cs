/*
 * Wraps a DataTable whose rows carry shapes in one column as a vector source, and exposes the
 * table through a Data property that raises change notifications. The constructor checks that the
 * named shape column exists and holds BaseShape values before storing anything, then creates an
 * empty sector list and runs the base initialisation. The geometry type is inferred from the first
 * row that has a shape, and feature layers are built from the whole table. Value and range groups
 * are computed in memory from the column values, and both grouping methods close the base
 * FeatureLayer afterwards if it is open.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Core.Common.Enumerations;
using Core.Contract.Extensions;
using Core.Contract.Params;
using Core.Contract.Sector;
using ThinkGeo.Core;

namespace Core.Contract.Sources
{
    [Serializable]
    public class InMemoryVectorSource : VectorSource
    {
        #region Fields

        /// <summary>
        /// Name of the column that holds each row's shape. It is serialised, while the table itself
        /// is not.
        /// </summary>
        private readonly string _shapeColumnName;

        [NonSerialized]
        private DataTable _data;

        #endregion

        #region Properties

        public DataTable Data
        {
            get { return _data; }

            set
            {
                // Assigning the same table again raises no PropertyChanged. DataTable does not
                // override Equals, so only reference identity counts here.
                if (Equals(_data, value))
                    return;
                _data = value;
                OnPropertyChanged(nameof(Data));
            }
        }

        #endregion

        #region Constructors

        public InMemoryVectorSource(DataTable data, string shapeColumnName, ProjectionArgs projectionArgs)
            : base(projectionArgs)
        {
            // Runs first, so an invalid table throws before any field or the sector list is set.
            CheckShapeColumn(data, shapeColumnName);

            _shapeColumnName = shapeColumnName;
            Data = data;
            Sectors = new ObservableCollection<Sector.Sector>();

            // Called only after Data and Sectors are set, so initialisation can use both.
            base.Initialise();
        }

        #endregion

        #region VectorSource Members

        public override VectorType GetVectorType()
        {
            // An empty table has no shape to inspect.
            if (Data.Rows.Count == 0)
            {
                return VectorType.None;
            }

            // When rows exist but every shape cell is null or not a BaseShape, the type is None.
            var shape = Data.AsEnumerable().Select(r => r[_shapeColumnName] as BaseShape).FirstOrDefault(s => s != null);

            // Only the first non-null shape decides the result, so a table that mixes points and
            // lines reports whichever kind comes first.
            if (shape is PointBaseShape)
            {
                return VectorType.Point;
            }
            if (shape is LineBaseShape)
            {
                return VectorType.Line;
            }
            if (shape is AreaBaseShape)
            {
                return VectorType.Area;
            }
            // Geometry collections are reported as areas.
            if (shape is GeometryCollectionShape)
            {
                return VectorType.Area;
            }

            return VectorType.None;
        }

        public override FeatureLayer CreateFeatureLayer()
        {
            // The layer is opened and indexed before it is returned, so the caller receives it
            // ready for queries and is responsible for closing it.
            var featureLayer = Data.ToInMemoryFeatureLayer(_shapeColumnName);
            featureLayer.Open();
            featureLayer.BuildIndex();

            return featureLayer;
        }

        public override object Clone()
        {
            // The clone receives this same DataTable instance. Each of its sectors at index i
            // takes the feature layer of this source's sector at the same index, so the clone must
            // have at least as many sectors as this source.
            var vectorSource = (InMemoryVectorSource) base.Clone();
            vectorSource.Data = Data;
            for (var i = 0; i < Sectors.Count; i++)
            {
                vectorSource.Sectors[i].FeatureLayer = Sectors[i].FeatureLayer;
            }
            return vectorSource;
        }

        public override ValueFilter[] CreateValueGroups(Sector.Column column)
        {
            try
            {
                // This first Distinct compares the raw cell objects, and more than 100 distinct
                // values throws instead of building groups. The second pass compares their string
                // forms, so values with equal text collapse into one filter.
                if (Data.AsEnumerable().Select(r => r[column.Name]).Distinct().Count() > 100)
                {
                    throw new Exception("The number of distinct rows for column '" + column.Name +
                                        "' exceeds the allowed maximum");
                }

                return
                    Data.AsEnumerable().Select(r => r[column.Name].ToString()).Distinct().AsEnumerable().Select(
                        r => new ValueFilter(this, r)).ToArray();
            }
            finally
            {
                // Because this runs in a finally block, the layer is closed both on success and
                // when the limit check throws.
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

                // Minimum and maximum are taken over the distinct cell values, which must be
                // comparable with each other and convertible to double.
                var array = Data.AsEnumerable().Select(r => r[column.Name]).Distinct().ToArray();
                var min = Convert.ToDouble(array.Min());
                var max = Convert.ToDouble(array.Max());
                // Example: min 0, max 10 and factor 4 give step 2.5 and the ranges 0–2.5, 2.5–5,
                // 5–7.5 and 7.5–10. A factor of zero or less skips the loop, and the method
                // returns null.
                var step = Math.Round((max - min)/factor, 5);

                for (var i = 0; i < factor; i++)
                {
                    var lowerValue = min + i*step;
                    var upperValue = i == factor - 1 ? max : lowerValue + step;

                    var rangeFilter = new RangeFilter(this, lowerValue, upperValue);

                    // Every range includes its lower bound, as RangeFilter sets it, so rows equal to
                    // the minimum fall in the first range; only the last includes its upper bound.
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

        #endregion

        #region Private Methods

        private void CheckShapeColumn(DataTable dataTable, string shapeColumnName)
        {
            // A column qualifies when its DataType is BaseShape or derives from it.
            var shapeColumns = dataTable.Columns.OfType<DataColumn>().Where(c => typeof(BaseShape).IsAssignableFrom(c.DataType)).ToList();

            if (!shapeColumns.Any())
            {
                throw new ArgumentException("There isn't any 'BaseShape' column in DataTable");
            }

            if (!shapeColumns.Any(c => c.ColumnName == shapeColumnName))
            {
                // The message names the first shape column found as the likely intended one.
                throw new ArgumentOutOfRangeException("BaseShape exist in DataTable, but there isn't any 'BaseShape' column with ColumnName='" + shapeColumnName + "' in DataTable. You may should refer shapeColumnName to " + shapeColumns.First().ColumnName);
            }
        }

        #endregion
    } // end of class InMemoryVectorSource
} // end of namespace Core.Contract.Sources
