/*
 * Shows an ITN road table from SQL Server, styled by road code. Static tables give each known code
 * a line style with its own width and starting zoom, and give arrow styles for one-way direction.
 * ApplyRoadStyles builds zoom-banded value styles over those codes, while ApplyNewRoadStyles turns
 * each distinct code into a named sector. Road line lookups clone the static line styles, while
 * the arrow styles are shared as they are.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Core.Contract;
using Core.Contract.Params;
using Core.Contract.Sector;
using Core.Contract.Styles;
using Core.Common.Enumerations;
using PointMap;
using ThinkGeo.Core;
using Core.Contract.Properties;
using Style = Core.Contract.Styles.Style;
using LineStyle = Core.Contract.Styles.LineStyle;
using ValueStyle = Core.Contract.Styles.ValueStyle;
using ValueItem = Core.Contract.Styles.ValueItem;
using LineDashStyle = Core.Contract.Styles.LineDashStyle;

namespace Core.Contract.Sources
{
	[Serializable]
	public class ITNSqlServerVectorSource : SQLServerVectorSource
	{
		/// <summary>
		/// Codes missing from the table fall back to this style, which is width 1 and shown from
		/// zoom 15 to 18.
		/// </summary>
		static LineStyle s_defaultRoadLineStyle = GetDefaultRoadStyles("#FF0A0101");

		/// <summary>
		/// Each entry sets color, width and starting zoom. For example, 3001 is drawn 2 wide from
		/// zoom 8, matching the 8–11 band where ApplyRoadStyles first shows it.
		/// </summary>
		static readonly Dictionary<string, LineStyle> s_roadLinesStyles = new Dictionary<string, LineStyle>
																					  {

																						  {"3000", GetDefaultRoadStyles("#FF0909F2",3,1)},
																						  {"3001", GetDefaultRoadStyles("#FFF20B09",2,8)},

																						  {"3002", GetDefaultRoadStyles("#FF2FA709",2,12)},
																						  {"3004", GetDefaultRoadStyles("#FFCBCBCB",1.5F)},

																						  {"4001", GetDefaultRoadStyles("#FFF20B09",2,8)},
																						  {"4002", GetDefaultRoadStyles("#FF2FA709",2,12)},
																						  {"4004", GetDefaultRoadStyles("#FFCBCBCB",1.5F)},

																					  };

		private const string DirectionColumnName = "Direction";
		private const string HasRestrictionColumnName = "HasRestriction";
		/// <summary>
		/// At zoom 19–20, these draw directional arrows on rows whose Direction is 1 or -1, with
		/// one image per value.
		/// </summary>
		static readonly Collection<LineStyle> s_roadDirectionStyles = new Collection<LineStyle>
																			  {
																				  GetDefaultDirectionalRoadStyles("1","pack://application:,,,/Resources/Images/Icons/arrow_up_16.png"),
																				  GetDefaultDirectionalRoadStyles("-1","pack://application:,,,/Resources/Images/Icons/arrow_down_16.png"),
																			  };


		private static LineStyle GetDefaultDirectionalRoadStyles(string directionValue, string imagePath)
		{
			return new LineStyle
					   {
						   LineRenderMode = LayerRenderMode.DirectionalArrow,
						   MinZoomLevel = 19,
						   MaxZoomLevel = 20,
						   OneWayColumn = DirectionColumnName,
						   OneWayColumnValue = directionValue,
						   OneWayImagePath = imagePath
					   };
		}

		private static LineStyle GetDefaultRoadStyles(string color,  float lineWidth = 1, int minZoomLevel = 15)
		{
			return new LineStyle
					   {
						   LineRenderMode = LayerRenderMode.RegularLine,
						   MinZoomLevel = minZoomLevel,
						   MaxZoomLevel = 18,
						   LineWidth = lineWidth,
						   LineColor = color,
					   };
		}

		public ITNSqlServerVectorSource(string connectionString, string tableName, string geometryColumnName, VectorType vectorType, string featureIdColumn, int srid, RectangleShape extent, ProjectionArgs projectionArgs)
			: base(connectionString, tableName, geometryColumnName, vectorType,featureIdColumn, srid, string.Empty, extent, projectionArgs)
		{
			// Direction and HasRestriction must be selected because the arrow and restriction
			// styles read them.
			SelectColumns = new[] { FeatureIdColumn, GeometryColumnName, DirectionColumnName,HasRestrictionColumnName };
		}

		public override FeatureLayer CreateFeatureLayer()
		{

			// Returns the zoom-aware ITN layer, carrying over this source's where clause, geometry
			// column and draw limit.
			return new ITNSqlFeatureLayer(ConnectionString, TableName, FeatureIdColumn, DatabaseConnectionMode.Dynamic)
					   {
						   WhereClause = WhereClause,
						   CustomGeometryColumnName = GeometryColumnName,
						   MaxRecordsToDraw = Settings.Default.MaxRecordsToDraw
					   };
		}

		public override ValueFilter[] CreateValueGroups(Column column)
		{
			var sqlServerFeatureLayer = new SqlServerFeatureLayer(ConnectionString, TableName, FeatureIdColumn, Srid, DatabaseConnectionMode.Dynamic)
											{
												CustomGeometryColumnName = GeometryColumnName,
												MaxRecordsToDraw = Settings.Default.MaxRecordsToDraw
											};
			try
			{
				sqlServerFeatureLayer.Open();
				// Doubling ] escapes the name inside the [ ] brackets, and a null name becomes an
				// empty one.
				var columnName = (column.Name ?? string.Empty).Replace("]", "]]");
				var sqlCommand1 = string.Format("SELECT COUNT (*) FROM (SELECT DISTINCT [{0}] FROM {1} group by [{0}]) as InternalQuery", columnName,
				TableName);
				int counter = (int)sqlServerFeatureLayer.QueryTools.ExecuteScalar(sqlCommand1);

				// More than 100 distinct values throws before any filter is built.
				if (counter > 100)
				{
					throw new Exception(string.Format("The number of distinct rows for column '{0}' exceeds the allowed maximum", column.Name));
				}
				string sqlCommand = string.Format(" SELECT DISTINCT [{0}] FROM {1}", columnName, TableName);

				// Each distinct value, as text, becomes one ValueFilter. The layer is closed in
				// finally whether or not the query or the limit check throws.
				return sqlServerFeatureLayer.QueryTools.ExecuteQuery(sqlCommand).AsEnumerable().Select(r =>
					  {
						  return new ValueFilter(this, r[0].ToString());
					  }).ToArray();
			}
			finally
			{
				if (sqlServerFeatureLayer.IsOpen) sqlServerFeatureLayer.Close();
			}
		}

		/// <summary>
		/// Zoom bands widen the set of codes: 1–7 shows only 3000, 8–11 adds 3001 and 4001, and
		/// 12–14 adds 3002 and 4002. Zoom 15–18 shows the caller's codes, and 19–20 shows them
		/// split by HasRestriction. The two arrow styles come first in the list.
		/// </summary>
		public void ApplyRoadStyles(List<string> roadCodes)
		{
			var aRoad = new List<string> { "3000" };
			var bRoad = new List<string> { "3000", "3001", "4001" };
			var ldRoad = new List<string> { "3000", "3001", "3002", "4001", "4002" };

			Styles = new List<Style>(s_roadDirectionStyles)
						{
								new ValueStyle("Code", GetRoadStyleValueItems(aRoad)) { MinZoomLevel=1,MaxZoomLevel=7},
								new ValueStyle("Code", GetRoadStyleValueItems(bRoad)) { MinZoomLevel=8,MaxZoomLevel=11},
								new ValueStyle("Code", GetRoadStyleValueItems(ldRoad)) {MinZoomLevel=12,MaxZoomLevel=14 },
								new ValueStyle("Code", GetRoadStyleValueItems(roadCodes)) { MinZoomLevel=15,MaxZoomLevel=18},
								new ValueStyle("Code", GetRestrictedRoadValueItems(roadCodes)) { MinZoomLevel=19,MaxZoomLevel=20}
						};
		}


		public void ApplyNewRoadStyles(IDictionary<string, string> codeToRoadNetworkName)
		{
			// Each distinct value of Column becomes a sector. Every value must be a key in
			// codeToRoadNetworkName, or the indexer throws KeyNotFoundException.
			var valueFilters = CreateValueGroups(Column).OrderBy(v => v.Value);

			FeatureLayer.Open();
			try
			{
			Parallel.ForEach(valueFilters, valueFilter =>
													  {
														  var roadCode = valueFilter.Value;
														  valueFilter.DisplayName = codeToRoadNetworkName[roadCode];
														  var lineStyle = GetRoadLineStyle(roadCode);
														  // Each sector gets its line style, its restricted
														  // variant for zoom 19–20 and both arrow styles. The
														  // same line style instance is also set as Style.
														  valueFilter.Styles = new List<Style>
																				  {
																					  lineStyle,
																					  GetRestrictedRoadValueStyle(lineStyle),
																					  s_roadDirectionStyles[0],
																					  s_roadDirectionStyles[1],
																				  };
														  valueFilter.Style = lineStyle;
														  valueFilter.Initialise(false);
														  Sectors.Add(valueFilter);

													  });
			}
			finally
			{
				// The layer is closed even when a filter throws.
				FeatureLayer.Close();
			}
		}

		private List<ValueItem> GetRoadStyleValueItems(List<string> codes)
		{
			return codes.Select(code => { return new ValueItem(code, GetRoadLineStyle(code)); }).ToList();
		}

		private List<ValueItem> GetRestrictedRoadValueItems(List<string> codes)
		{
			return codes.Select(code => { return new ValueItem(code, GetRestrictedRoadValueStyle(GetRoadLineStyle(code))); }).ToList();
		}

		private ValueStyle GetRestrictedRoadValueStyle(LineStyle roadStyle)
		{
			// A value of 0 keeps the road style, and 1 uses the wider dashed copy.
			return new ValueStyle(HasRestrictionColumnName, new List<ValueItem>
																	  {
																		  new ValueItem("0", roadStyle),
																		  new ValueItem("1", GetRestrictedRoadStyle(roadStyle))
																	  })
			{
				MinZoomLevel = 19,
				MaxZoomLevel = 20
			};
		}

		private LineStyle GetRoadLineStyle(string code)
		{
			LineStyle value;
			// Returns a clone, so callers can change width or dash without altering the shared
			// static styles.
			return !s_roadLinesStyles.TryGetValue(code, out value) ? s_defaultRoadLineStyle.Clone() :value.Clone();
		}

		private LineStyle GetRestrictedRoadStyle(LineStyle roadStyle)
		{
			var newStyle = roadStyle.Clone();
			newStyle.LineWidth += 1;
			newStyle.LineDashStyle = LineDashStyle.Dash;
			return newStyle;
		}
	}
}
