/*
 * Builds in-memory map data sources for contour areas and thematic points. GeneratorContourVisual
 * asks the injected feature generator for contour polygons and snaps each polygon's value to the
 * first level bound at or above it. It stores the polygons in a table numbered by a running index
 * and attaches one area-styled range filter per level. The two thematic methods instead load the
 * given points through GenerateThematicSource. They then attach either point-styled range filters
 * or one value filter per level. Every filter reads the CoreId column, which each table numbers
 * from 1 upward.
 */
using Basemap.IO.Core.Extensions;
using Core.Common;
using Core.Contract.Controls.Notification;
using Core.Contract.Extensions;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Contour;
using Core.Contract.Interfaces.Contour.Services;
using Core.Contract.Params;
using Core.Contract.Sector;
using Core.Contract.Sources;
using Core.Contract.Styles;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ThinkGeo.Core;
using Core.Common.Extensions;

namespace Core.Service.Contours
{
    public class ContourGeneratorService : BaseService, IContourGenerator
    {
        /// <summary>
        /// The filters use this 1-based row number column, through their IndexColumnName, to
        /// identify rows.
        /// </summary>
        private const string IndexColumnName = "CoreId";

        private IContourFeaturesGenerator _contourFeaturesGenerator;

        public ContourGeneratorService()
        {
            // The generator is resolved from the container when the service is constructed,
            // because the constructor takes no parameters.
            _contourFeaturesGenerator = AutofacDependencyInjector.ResolveService<IContourFeaturesGenerator>();
        }

        /// <summary>
        /// The table's columns come from the point values through ToDataTable. The shape column is
        /// named by a fresh GUID so it cannot clash with a property name. Rows are matched to
        /// points by position, so row n receives points[n-1].Key, and the table must keep the order
        /// of the list.
        /// </summary>
        private InMemoryVectorSource GenerateThematicSource<T>(string displayName, List<KeyValuePair<PointShape, T>> points, int projection, string valueColumnName, CancellationToken cancellationToken = default)
        {
            var shapeColumnId = Guid.NewGuid().ToString();
            var dataTable = points.Select(x => x.Value).ToDataTable();
            dataTable.Columns.Add(new DataColumn(IndexColumnName, typeof(Int32)));
            dataTable.Columns.Add(new DataColumn(shapeColumnId, typeof(PointShape)));

            var index = 1;
            foreach (DataRow item in dataTable.Rows)
            {
                cancellationToken.ThrowIfCancellationRequested();
                item[IndexColumnName] = index;
                item[shapeColumnId] = points[index - 1].Key;
                index++;
            }

            // The same projection is given as source and target, so the points are not
            // reprojected.
            InMemoryVectorSource vectorSource = new InMemoryVectorSource(dataTable, shapeColumnId, new ProjectionArgs(projection, projection))
            {
                Id = Guid.NewGuid().ToString(),
                DisplayName = displayName,
                Column = Contract.Sector.Column.Create(new FeatureSourceColumn(valueColumnName, "double", 1000))
            };
            return vectorSource;
        }

        private string GetOutlineColor(string fillColorString)
        {
            // The outline keeps the fill's RGB and divides its alpha by 3 using integer division.
            // For example, "#FF336699" gives A = 255/3 = 85 = 0x55, which produces "#55336699".
            var applyColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(fillColorString);
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", applyColor.A / 3, applyColor.R, applyColor.G, applyColor.B);
        }

        private void SetVisualSourceRangeFilterStyle(IFilterable source, IContourGeneratorArgs args, bool isThematic, CancellationToken cancellationToken = default)
        {
            // Level i covers the range from the previous level's upper value, exclusive, up to its
            // own upper value, inclusive, and the first level starts at 0. With upper values 10,
            // 20, 30 the ranges are (0,10], (10,20] and (20,30]. The ranges only join up when the
            // levels are in ascending order.
            for (int i = 0; i < args.ContourLevels.Length; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                var rangeFilter = new RangeFilter(source, i == 0 ? 0 : args.ContourLevels[i - 1].UpperValue, args.ContourLevels[i].UpperValue)
                {
                    Parent = source,
                    Style = isThematic ? (Contract.Styles.Style)new Core.Contract.Styles.PointStyle
                    {
                        PointColor = args.ContourLevels[i].Color,
                        PointOutlineWidth = 0,
                        PointSize = 10,
                        PointShape = Core.Common.Enumerations.PointShape.Circle
                    } : new Core.Contract.Styles.AreaStyle
                    {
                        AreaColor = args.ContourLevels[i].Color,
                        IsShowingOutline = true,
                        AreaOutlineColor = GetOutlineColor(args.ContourLevels[i].Color),
                        AreaOutlineWidth = 1
                    },
                    IndexColumnName = IndexColumnName,
                    IsUpperValueLessThanOrEqualTo = true,
                    IsLowerValueGreaterThanOrEqualTo = false
                };

                // The level's name replaces the filter's display name only when the name is set;
                // otherwise the filter's own default stays.
                if (!string.IsNullOrEmpty(args.ContourLevels[i].Name))
                {
                    rangeFilter.DisplayName = args.ContourLevels[i].Name;
                }
                rangeFilter.Initialise(false);
                source.Sectors.Add(rangeFilter);
            }
        }

        private void SetVisualSourceValueFilterStyle(IFilterable source, IContourGeneratorArgs args, CancellationToken cancellationToken)
        {
            // Each level matches exact values equal to its UpperValue. That value is formatted
            // with the invariant culture, so 2.5 is always written as "2.5" whatever the machine's
            // locale.
            foreach (var item in args.ContourLevels.WithCancellation(cancellationToken))
            {
                var valueFilter = new ValueFilter(source, item.UpperValue.ToString(System.Globalization.CultureInfo.InvariantCulture))
                {
                    Parent = source,
                    Style = new Core.Contract.Styles.PointStyle()
                    {
                        PointColor = item.Color,
                        PointOutlineWidth = 0,
                        PointSize = 10,
                        PointShape = Core.Common.Enumerations.PointShape.Circle
                    },
                    IndexColumnName = IndexColumnName,
                    DisplayName = item.Name
                };

                valueFilter.Initialise(false, cancellationToken);
                source.Sectors.Add(valueFilter);
            }
        }

        public async Task<IDataSource> GeneratorContourVisual(IContourGeneratorArgs args, IDictionary<PointShape, double> pointValues, RectangleShape boundingBox, CancellationToken cancellationToken = default, IBusyMessage busyMessage = null)
        {
            string shapeColumnId = Guid.NewGuid().ToString();
            var isoLineUpperValues = args.ContourLevels.Select(l => l.UpperValue).ToList();
            // The name "ContourAreaValue" passed here must match both the key read from each
            // feature and the table column below.
            var source = await _contourFeaturesGenerator.GetContourFeatures((int)args.GridSize, args.IgnoreValue, isoLineUpperValues, pointValues, boundingBox, "ContourAreaValue", cancellationToken);

            var index = 1;
            DataTable datatable = new DataTable();
            datatable.Columns.Add(new DataColumn(IndexColumnName, typeof(Int32)));
            datatable.Columns.Add(new DataColumn("ContourAreaValue", typeof(Double)));
            datatable.Columns.Add(new DataColumn(shapeColumnId, typeof(BaseShape)));
            foreach (var item in source)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // The result of TryParse is ignored, so an unparsable value becomes 0. A NaN value
                // is mapped to IgnoreValue, which drops it at the next check.
                double.TryParse(item.ColumnValues["ContourAreaValue"], out var gridCellValue);
                gridCellValue = double.IsNaN(gridCellValue) ? args.IgnoreValue : gridCellValue;
                // A polygon is kept only when it is not IgnoreValue and at least one level bound
                // is at or above its value. Its value is then snapped to the first such bound in
                // list order. With bounds 10, 20, 30, a value of 14 becomes 20 and a value of 35
                // is dropped.
                if (gridCellValue != args.IgnoreValue && isoLineUpperValues.Any(l => l >= gridCellValue))
                {
                    gridCellValue = isoLineUpperValues.First(l => l >= gridCellValue);
                    datatable.Rows.Add(index, gridCellValue, item.GetShape());
                    // The index advances only for rows that are kept, so the CoreId values stay
                    // consecutive.
                    index++;
                }
            }

            InMemoryVectorSource vectorSource = new InMemoryVectorSource(datatable, shapeColumnId, new ProjectionArgs(args.Projection, args.Projection))
            {
                Id = Guid.NewGuid().ToString(),
                DisplayName = args.DisplayName,
                Column = Contract.Sector.Column.Create(new FeatureSourceColumn("ContourAreaValue", "double", 1000)),
            };

            // Passing false selects area styles with outlines for the contour polygons.
            SetVisualSourceRangeFilterStyle(vectorSource, args, false);

            return vectorSource;
        }

        public IDataSource GeneratorThematicVisualRangeFilter<T>(IContourGeneratorArgs args, IDictionary<PointShape, T> pointValues, string valueColumnName, CancellationToken cancellationToken = default)
        {
            var maxLevel = args.ContourLevels.Max(c => c.UpperValue);
            var filteredPoints = pointValues.Where(p => Convert.ToDouble(p.Value.GetPropValue(valueColumnName)) <= maxLevel).ToList();
            InMemoryVectorSource vectorSource = GenerateThematicSource(args.DisplayName, filteredPoints, args.Projection, valueColumnName, cancellationToken);
            SetVisualSourceRangeFilterStyle(vectorSource, args, true, cancellationToken);
            return vectorSource;
        }

        public IDataSource GeneratorThematicVisualValueFilter<T>(IContourGeneratorArgs args, IDictionary<PointShape, T> pointValues, string valueColumnName, CancellationToken cancellationToken = default)
        {
            // Every point is kept here, because the value filters match exact level values instead
            // of ranges.
            InMemoryVectorSource vectorSource = GenerateThematicSource(args.DisplayName, pointValues.ToList(), args.Projection, valueColumnName, cancellationToken);
            SetVisualSourceValueFilterStyle(vectorSource, args, cancellationToken);

            return vectorSource;
        }
    }
}
