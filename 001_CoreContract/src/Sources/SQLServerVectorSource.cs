/*
 * Exposes a SQL Server table as a vector source whose geometry type, spatial reference id, filter
 * clause and extent are supplied by the caller rather than read from the data. Feature layers are
 * SqlServerFeatureLayer instances that use pooled connections and the stored where clause. The
 * geometry column is kept out of both the attribute column list and the columns of returned
 * feature collections. Value and range grouping send aggregate queries through the layer's query
 * tools, with the column name bracket-quoted and the optional where clause appended by
 * WhereSuffix. Each grouping method opens the layer itself and closes it in a finally block.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Core.Common.Enumerations;
using Core.Contract.Extensions;
using Core.Contract.Params;
using Core.Contract.Properties;
using Core.Contract.Sector;
using ThinkGeo.Core;

namespace Core.Contract.Sources
{
    [Serializable]
    public class SQLServerVectorSource : VectorSource
    {
        #region Fields

        protected readonly string ConnectionString;

        /// <summary>
        /// GetVectorType returns this value as is; nothing checks it against the stored geometry.
        /// </summary>
        private readonly VectorType _vectorType;

        /// <summary>
        /// Raw filter text. WhereSuffix adds the WHERE keyword when the text lacks it.
        /// </summary>
        protected readonly string WhereClause;

        #endregion

        #region Constructors

        public SQLServerVectorSource(string connectionString,
                                     string tableName,
                                     string geometryColumnName,
                                     VectorType vectorType,
                                     string featureIdColumn,
                                     int srid,
                                     string whereClause,
                                     RectangleShape extent,
                                     ProjectionArgs projectionArgs)
            : base(projectionArgs)
        {
            TableName = tableName;
            _vectorType = vectorType;
            Srid = srid;
            ConnectionString = connectionString;
            WhereClause = whereClause;
            FeatureIdColumn = featureIdColumn;
            GeometryColumnName = geometryColumnName;
            Extent = extent;
            FilterType = FilterType.None;
            Sectors = new ObservableCollection<Sector.Sector>();
            // Only the id and geometry columns are selected. This is set before the base
            // Initialise call.
            SelectColumns = new[] {FeatureIdColumn, GeometryColumnName};

            base.Initialise();

            // Runs after Initialise and rebuilds Columns without the geometry column, so only
            // attribute columns remain in the list.
            Columns = new Collection<Sector.Column>(Columns.Where(c => c.Name != GeometryColumnName).ToList());
        }

        #endregion

        #region Properties

        public string GeometryColumnName { get; }

        public string FeatureIdColumn { get; }

        #endregion

        #region VectorSource Members

        public override VectorType GetVectorType()
        {
            return _vectorType;
        }

        public override FeatureLayer CreateFeatureLayer()
        {
            var featureLayer = new SqlServerFeatureLayer(ConnectionString,
                                                         TableName,
                                                         FeatureIdColumn,
                                                         Srid,
                                                         DatabaseConnectionMode.Pooling)
            {
                WhereClause = WhereClause,
                CustomGeometryColumnName = GeometryColumnName,
                // MaxRecordsToDraw ensure that database layer is limited when we want to view the attribute data
                MaxRecordsToDraw = Settings.Default.MaxRecordsToDraw
            };

            return featureLayer;
        }

        public override FeatureCollection GetAllFeatures()
        {
            var featureCollection = base.GetAllFeatures();
            // The features themselves are kept; only the geometry column is dropped from the
            // collection's column list.
            featureCollection.Columns = featureCollection.Columns.Where(c => c.ColumnName != GeometryColumnName).ToList();
            return featureCollection;
        }

        public int Srid { get; }

        public override ValueFilter[] CreateValueGroups(Sector.Column column)
        {
            try
            {
                FeatureLayer.Open();
                // Doubling each closing bracket keeps a name such as a]b valid inside [ ] quoting.
                // A null name stays null.
                var columnName = column.Name?.Replace("]", "]]");
                // Counts the distinct values in the inner query. More than 100 of them throws
                // before any filter is built.
                var query = $"SELECT COUNT (*) FROM (SELECT DISTINCT [{columnName}] FROM {TableName}{WhereSuffix()} group by [{columnName}]) as InternalQuery";

                // The cast expects the scalar to be a boxed int, which is what SQL Server's COUNT
                // returns.
                if ((int) FeatureLayer.QueryTools.ExecuteScalar(query) > 100)
                {
                    throw new Exception(
                                        $"The number of distinct rows for column '{column.Name}' exceeds the allowed maximum");
                }

                query = $" SELECT DISTINCT [{columnName}] FROM {TableName}{WhereSuffix()}";

                // Each distinct value becomes one filter keyed by its string form. A NULL value
                // arrives as DBNull, whose string form is empty.
                return FeatureLayer.QueryTools.ExecuteQuery(query).AsEnumerable()
                                   .Select(r => new ValueFilter(this, r[0].ToString())).ToArray();
            }
            finally
            {
                if (FeatureLayer != null && FeatureLayer.IsOpen)
                {
                    FeatureLayer.Close();
                }
            }
        } // end of method CreateValueGroups

        public override RangeFilter[] CreateRangeGroups(Sector.Column column, int factor)
        {
            try
            {
                var rangeFilterCollection = new Collection<RangeFilter>();

                FeatureLayer.Open();

                var columnName = column.Name?.Replace("]", "]]");
                var query = $"SELECT MIN ([{columnName}]), MAX ([{columnName}]) FROM {TableName}{WhereSuffix()}";
                var dataTable = FeatureLayer.QueryTools.ExecuteQuery(query);

                var min = Convert.ToDouble(dataTable.Rows[0][0]);
                var max = Convert.ToDouble(dataTable.Rows[0][1]);
                // The step is rounded to 5 decimals, so for example min 0, max 10, factor 3 gives
                // step 3.33333; the last range still ends at the column maximum.
                var step = Math.Round((max - min)/factor, 5);

                for (var i = 0; i < factor; i++)
                {
                    var lowerValue = min + i*step;
                    var upperValue = i == factor - 1 ? max : lowerValue + step;

                    var rangeFilter = new RangeFilter(this, lowerValue, upperValue);

                    // Only the first range is marked as inclusive at its lower end, and only the
                    // last at its upper end. Inner boundaries follow RangeFilter's own defaults.
                    if (i == 0)
                    {
                        rangeFilter.IsLowerValueGreaterThanOrEqualTo = true;
                    }

                    if (i == factor - 1)
                    {
                        rangeFilter.IsUpperValueLessThanOrEqualTo = true;
                    }

                    rangeFilterCollection.Add(rangeFilter);
                } // end of for loop

                // A factor of zero or less leaves the collection empty, so the method returns
                // null.
                return rangeFilterCollection.Any() ? rangeFilterCollection.ToArray() : null;
            }
            finally
            {
                if (FeatureLayer != null && FeatureLayer.IsOpen)
                {
                    FeatureLayer.Close();
                }
            }
        } // end of method CreateRangeGroups

        /// <summary>
        /// Returns the clause with one leading space so it can be appended straight after the table
        /// name. Example: 'Status = 1' becomes ' WHERE Status = 1', while 'where Status = 1' is
        /// kept and only gains the space. Null or whitespace gives an empty string.
        /// </summary>
        private string WhereSuffix()
        {
            if (string.IsNullOrWhiteSpace(WhereClause))
            {
                return string.Empty;
            }

            var clause = WhereClause.Trim();
            // The prefix test requires a space after WHERE, so text such as 'WHERE(' is treated as
            // lacking the keyword.
            return clause.StartsWith("WHERE ", StringComparison.OrdinalIgnoreCase) ? " " + clause : " WHERE " + clause;
        }

        #endregion
    } // end of class SQLServerVectorSource
} // end of namespace Core.Contract.Sources
