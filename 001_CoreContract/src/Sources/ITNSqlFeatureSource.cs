/*
 * Filters SQL Server features by the current zoom level. InitWhereClausesForZoomLevels builds one
 * where clause per zoom level from the value styles on that level. SetZoomLevel copies the chosen
 * level's clause into WhereClause. Closing the source drops the cached clauses, so the next draw
 * rebuilds them.
 */
using System;
using System.Data;
using System.Linq;
using ThinkGeo.Core;

namespace Core.Contract.Sources
{
    [Serializable]
    public class ITNSqlFeatureSource: SqlServerFeatureSource
    {
        private string[] _whereClauses;



		public ITNSqlFeatureSource(string connectionString, string tableName, string featureIdColumn, DatabaseConnectionMode databaseConnectionMode) : base(connectionString, tableName, featureIdColumn, 0, databaseConnectionMode) {}

		protected override void CloseCore()
        {
            _whereClauses = null;

			base.CloseCore();
		}

        public void InitWhereClausesForZoomLevels(ZoomLevelSet zoomLevelSet)
        {
            // Clauses are built once per open; CloseCore resets the array, so current styles are
            // read again after a reopen.
            if (_whereClauses != null) return;

            var zoomLevels = zoomLevelSet.GetZoomLevels().ToArray();

            _whereClauses = new string[zoomLevels.Length];

            for (int i = 0; i < _whereClauses.Length; i++)
            {
                _whereClauses[i] = "";
            }

            // Only the first thirteen levels are scanned. A level with an ApplyUntilZoomLevel
            // copies its clause forward: for example, level 1 whose cast value is 7 fills slots 0
            // to 6, and scanning resumes at level 8.
            for (int level = 1; level < 14; level++)
            {
                var zoomLevel = zoomLevels[level - 1];

                if (zoomLevel.CustomStyles.OfType<ValueStyle>().Any())
                {
                    var groups = zoomLevel.CustomStyles.OfType<ValueStyle>().Select(WhereClauseBuilder).Where(g => g.Length > 0).ToArray();
                    var whereClause = groups.Length > 0 ? "Where " + string.Join(" AND ", groups) : "";
                    _whereClauses[level - 1] = whereClause;
                    if (zoomLevel.ApplyUntilZoomLevel == ApplyUntilZoomLevel.None)
                        continue;

                    while (level < ((int)zoomLevel.ApplyUntilZoomLevel))
                    {
                        level++;
                        _whereClauses[level - 1] = whereClause;
                    }
                }
            }
        }

        public void SetZoomLevel(int zoomLevel)
        {
            WhereClause = _whereClauses[zoomLevel];
        }

        private static string WhereClauseBuilder(ValueStyle valueStyle)
        {
            if (valueStyle.ValueItems.Any())
            {
                // For example, column Code with item values 3000 and 3001 gives (Code=3000 OR
                // Code=3001), and two such groups are joined with AND.
                return "(" + string.Join(" OR ", valueStyle.ValueItems.Select(i => valueStyle.ColumnName + "=" + i.Value)) + ")";
            }

            // A style with no items returns an empty string, which the caller leaves out of the join.
            return "";
        }
    }
}
