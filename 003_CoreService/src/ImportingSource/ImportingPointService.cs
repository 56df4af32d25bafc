/*
 * Turns a table of geocoded points into a line layer that joins each point to the next one, styled
 * by journey type. GeneratePathLine adds line, index and long-route columns and fills them row by
 * row. It then wraps the table in an InMemoryVectorSource whose geometry is the new line column.
 * When the table has a JourneyType column, one ValueFilter sector is added for each journey type
 * found. Each sector takes its styles from GetStyles and GetLineStyle, which draw colour from
 * GetPointColor and dash pattern from GetLineDashStyle.
 */
namespace Core.Service.ImportingSource
{
    using Core.Contract.Data;
    using Core.Contract.Helpers;
    using Core.Contract.IGeoCoder;
    using Core.Contract.ImportingSources.Interfaces;
    using Core.Contract.Interfaces;
    using Core.Contract.Params;
    using Core.Contract.Sector;
    using Core.Contract.Sources;
    using Core.Contract.Spitfire.Args;
    using Core.Contract.Styles;
    using global::Spitfire.Contract;
    using ImportingSource;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using ThinkGeo.Core;
    using PointShape = ThinkGeo.Core.PointShape;
    using Style = Core.Contract.Styles.Style;
    using LineStyle = Core.Contract.Styles.LineStyle;
    using LineDashStyle = Core.Contract.Styles.LineDashStyle;

    #region Point

    public class ImportingPointService : IImportingPointService
    {
        #region P2 - Databse to memory

        /// <summary>
        /// Each row the loop reads must hold a PointShape in the shape column, because the cast
        /// does not accept DBNull. A table with fewer than two rows gets no segments. The last row
        /// only serves as the end of the previous segment, so its three new columns stay empty.
        /// </summary>
        public IDataSource GeneratePathLine(GeocoderArgs pointBaseSource)
        {
            var pointsDataTable = pointBaseSource.DataTable;
            pointsDataTable.Columns.Add(new DataColumn("LineWayPathShapeColumn", typeof(LineShape)));
            pointsDataTable.Columns.Add(new DataColumn("IndexColumn", typeof(int)));
            pointsDataTable.Columns.Add(new DataColumn("IsLongRoute", typeof(bool)));
            var journeyTypes = new HashSet<JourneyType>();
            var existJourneyType = pointsDataTable.Columns.OfType<DataColumn>().Any(c => c.ColumnName == "JourneyType");

            for (int i = 0; i < pointsDataTable.Rows.Count - 1; i++)
            {
                var row = pointsDataTable.Rows[i];
                var nextRow = pointsDataTable.Rows[i + 1];
                var point = (PointShape)row[pointBaseSource.ShapeColumnName];
                var nextPoint = (PointShape)nextRow[pointBaseSource.ShapeColumnName];
                // IndexColumn is 1-based: row 0 gets 1.
                row["IndexColumn"] = i + 1;
                var lineShape = new LineShape(new[] { new Vertex(point), new Vertex(nextPoint) });
                row["LineWayPathShapeColumn"] = lineShape;
                // The length is measured treating coordinates as metres. A segment from (0,0) to
                // (6,8) is exactly 10 and counts as short, while (0,0) to (9,9) is about 12.7 and
                // counts as long.
                row["IsLongRoute"] = lineShape.GetLength(GeographyUnit.Meter, DistanceUnit.Meter) > 10;

                if (existJourneyType)
                {
                    // TryParse ignores case; text that does not parse yields the enum's default
                    // value, which is then collected like any other. The last row's journey type
                    // is not read because the loop stops one row early.
                    Enum.TryParse(row["JourneyType"].ToString(), true, out JourneyType journeyTypeEnum);
                    if (!journeyTypes.Contains(journeyTypeEnum))
                    {
                        journeyTypes.Add(journeyTypeEnum);
                    }
                }
            }

            var pointFileLayeringSource = new InMemoryVectorSource(
                pointBaseSource.DataTable,
                "LineWayPathShapeColumn",
                new ProjectionArgs(
                    pointBaseSource.InternalProjection,
                    pointBaseSource.ExternalProjection));

            pointFileLayeringSource.Id = Guid.NewGuid().ToString();
            pointFileLayeringSource.DisplayName = pointBaseSource.Source.DataHolderName;
            // The layer's base styles use the Unplanned look (solid black) whatever journey types
            // the rows hold.
            pointFileLayeringSource.Styles = GetStyles(JourneyType.Unplanned, "IsLongRoute");

            if (existJourneyType)
            {
                pointFileLayeringSource.Column = Core.Contract.Sector.Column.Create(new FeatureSourceColumn("JourneyType", "string", 1000));
                this.GroupSourceByJourneyTypes(pointFileLayeringSource, journeyTypes, "IndexColumn", "IsLongRoute");
            }

            return pointFileLayeringSource;
        }

        /// <summary>
        /// Returns three styles: the journey line at zoom 1 to 18, the same line at 19 to 20, and
        /// an arrow image style at 19 to 20. The arrow style is keyed on oneWayColumn having the
        /// value "True", the text bool.ToString() produces.
        /// </summary>
        private List<Style> GetStyles(JourneyType journeyType, string oneWayColumn)
        {
            var line1 = GetLineStyle(journeyType, 1, 18);

            var line2 = GetLineStyle(journeyType, 19, 20);

            var styles = new List<Style>
            {
                line1,
                line2,
                new LineStyle
                {
                    LineRenderMode = Core.Common.Enumerations.LayerRenderMode.OneWay,
                    OneWayImagePath = "pack://application:,,,/Resources/Images/Icons/arrow_down_32.png",
                    OneWayColumn = oneWayColumn,
                    OneWayColumnValue = true.ToString(),
                    MinZoomLevel = 19,
                    MaxZoomLevel = 20
                }
            };
            return styles;
        }

        private void GroupSourceByJourneyTypes(IFilterable source, IEnumerable<JourneyType> journeyTypes, string indexColumnName, string oneWayColumn)
        {
            foreach (var journeyType in journeyTypes)
            {
                // Each filter is named and keyed by the enum name. Style alone carries the default
                // 1 to 18 range, while Styles holds the full three-style set. Initialise is called
                // before the filter joins source.Sectors.
                var valueFilter = new ValueFilter(source, journeyType.ToString())
                {
                    Parent = source,
                    Style = GetLineStyle(journeyType),
                    Styles = GetStyles(journeyType, oneWayColumn),
                    IndexColumnName = indexColumnName,
                    DisplayName = journeyType.ToString()
                };

                valueFilter.Initialise();
                source.Sectors.Add(valueFilter);
            }
        }

        private LineDashStyle GetLineDashStyle(JourneyType journeyType)
        {
            // Only Unplanned is drawn solid; every other type, including any without a case here,
            // is dashed.
            switch (journeyType)
            {
                case JourneyType.Unplanned:
                    return LineDashStyle.Solid;

                default:
                    return LineDashStyle.Dash;
            }
        }

        private string GetPointColor(JourneyType journeyTypeEnum)
        {
            // Several types share a colour (Other and Unknown; GoingHome and Unplanned;
            // DepartToWork and LeaveWork), so GoingHome and Unplanned differ only by dash style.
            // Types without a case fall back to #A52A2A.
            switch (journeyTypeEnum)
            {
                case JourneyType.Work:
                    return "#00FF00";

                case JourneyType.Volunteering:
                    return "#90EE90";

                case JourneyType.Education:
                    return "#0000FF";

                case JourneyType.Other:
                    return "#808080";

                case JourneyType.GoingHome:
                    return "#000000";

                case JourneyType.Unknown:
                    return "#808080";

                case JourneyType.Holiday:
                    return "#FF0000";

                case JourneyType.DepartToWork:
                    return "#ADD8E6";

                case JourneyType.LeaveWork:
                    return "#ADD8E6";

                case JourneyType.DepartToHome:
                    return "#FFC0CB";

                case JourneyType.BusinessTrip:
                    return "#FFA500";

                case JourneyType.Unplanned:
                    return "#000000";

                default:
                    return "#A52A2A";
            }
        }

        /// <summary>
        /// Width is fixed at 3, and the zoom range defaults to 1 to 18, which GetStyles overrides
        /// for the 19 to 20 copy.
        /// </summary>
        public LineStyle GetLineStyle(JourneyType journeyType, int minLevel = 1, int maxLevel = 18)
        {
            var lineStyle = new LineStyle
            {
                LineColor = this.GetPointColor(journeyType),
                LineDashStyle = this.GetLineDashStyle(journeyType),
                LineWidth = 3,
                MinZoomLevel = minLevel,
                MaxZoomLevel = maxLevel
            };
            return lineStyle;
        }

        #endregion P2 - Databse to memory
    }

    #endregion Point
}
