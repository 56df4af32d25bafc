/*
 * Draws a SQL Server layer whose feature source filters rows by zoom level. Before each draw, it
 * has the source build its per-zoom-level where clauses from the zoom level set. It then picks the
 * zoom level that matches the canvas extent and scale, and sets that level's clause before the
 * base draw queries features.
 */
using System;
using System.Collections.ObjectModel;
using ThinkGeo.Core;

namespace Core.Contract.Sources
{
	[Serializable]
	public class ITNSqlFeatureLayer : SqlServerFeatureLayer
	{
		public ITNSqlFeatureLayer(string connectionString, string tableName, string featureIdColumn, DatabaseConnectionMode databaseConnectionMode)
			: base(connectionString, tableName, featureIdColumn, 0, databaseConnectionMode)
		{
			var sqlServerFeatureSource =new ITNSqlFeatureSource(connectionString, tableName, featureIdColumn, databaseConnectionMode);
			FeatureSource = sqlServerFeatureSource;
		}

		protected override void DrawCore(GeoCanvas canvas, Collection<ThinkGeo.Core.SimpleCandidate> labelsInAllLayers)
		{
			((ITNSqlFeatureSource)FeatureSource).InitWhereClausesForZoomLevels(ZoomLevelSet);

			ZoomLevel zoomLevelSet = ZoomLevelSet.GetZoomLevel(canvas.CurrentWorldExtent, canvas.Width, canvas.MapUnit, canvas.Dpi);
			((ITNSqlFeatureSource)FeatureSource).SetZoomLevel(ZoomLevelSet.GetZoomLevels().IndexOf(zoomLevelSet));


			base.DrawCore(canvas, labelsInAllLayers);
		}

	}
}
