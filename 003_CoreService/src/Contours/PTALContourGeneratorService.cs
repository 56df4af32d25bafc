/*
 * Turns PTAL values into styled in-memory map layers, either as contour polygons or as one square
 * cell per origin. GeneratorContourVisual picks boundaries with GetIsoLevels, asks the injected
 * contour generator for polygons, maps each polygon's value to a PTAL band label and loads the
 * rows into an InMemoryVectorSource. GeneratorThematicVisual builds its rows straight from
 * per-origin values without contouring. Both layers then get one ValueFilter per non-"0" band from
 * the current settings, and their labels come from the same settings through GetPTALScore.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using Basemap.IO.Core.Extensions;
using Core.Common;
using Core.Common.Enumerations;
using Core.Contract;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Contour;
using Core.Contract.Interfaces.Contour.Services;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Interfaces.StopFrequency;
using Core.Contract.Params;
using Core.Contract.Sector;
using Core.Contract.Sources;
using Core.Contract.Spitfire;
using Core.Contract.Styles;
using ThinkGeo.Core;
using PointShape = ThinkGeo.Core.PointShape;
using AreaStyle = Core.Contract.Styles.AreaStyle;

namespace Core.Service.Contours
{
    public class PTALContourGeneratorService : BaseService, IPTALContourGenerator
    {
        /// <summary>
        /// Integer row id column, filled with a counter starting at 1 and given to every
        /// ValueFilter as its index column.
        /// </summary>
        private const string IndexColumnName = "CoreId";
        private const string PTALColumnName = "PTAL";
        private readonly IContourFeaturesGenerator _contourFeaturesGenerator;

        public PTALContourGeneratorService()
        {
            // Resolved from the Autofac container at construction, so the container must be set up
            // before this service is created.
            _contourFeaturesGenerator = AutofacDependencyInjector.ResolveService<IContourFeaturesGenerator>();
        }

        /// <summary>
        /// Parses the fill colour with the WPF ColorConverter and rewrites it as #AARRGGBB with
        /// alpha cut to a third by integer division, so #FFFF0000 becomes #55FF0000 (255 / 3 = 85 =
        /// 0x55).
        /// </summary>
        private string GetOutlineColor(string fillColorString)
        {
            var FillColor = (Color) ColorConverter.ConvertFromString(fillColorString);
            return
                $"#{(byte) (FillColor.A / 3):X2}{FillColor.R:X2}{FillColor.G:X2}{FillColor.B:X2}";
        }

        /// <summary>
        /// Adds one filter per converter setting in settings order, skipping the "0" band; each
        /// matches its record's PTAL label and fills with the record's colour and a one-pixel
        /// derived outline.
        /// </summary>
        private void SetStyleContourVisualSource(InMemoryVectorSource source, CancellationToken cancellationToken)
        {
            foreach (var record in SettingsService.CurrentSettings.PTALCalculationSettings.PTALIndexConverterSetting
                .Where(p => p.PTAL != "0")
                .WithCancellation(cancellationToken))
            {
                var valueFilter = new ValueFilter(source, record.PTAL)
                {
                    Style = new AreaStyle
                    {
                        AreaColor = record.Color,
                        IsShowingOutline = true,
                        AreaOutlineWidth = 1f,
                        AreaOutlineColor =
                            GetOutlineColor(record.Color)
                    },
                    IndexColumnName = IndexColumnName,
                    DisplayName = record.PTAL
                };
                
                valueFilter.Initialise(false, cancellationToken);
                source.Sectors.Add(valueFilter);
            }
        }

        /// <summary>
        /// Gives the thematic cells the same per-band styles and the same "0" exclusion as the
        /// contour layer.
        /// </summary>
        private void SetStyleThematicVisualSource(InMemoryVectorSource source, CancellationToken cancellationToken)
        {
            foreach (var record in SettingsService.CurrentSettings.PTALCalculationSettings.PTALIndexConverterSetting
                .Where(p => p.PTAL != "0").WithCancellation(cancellationToken))
            {
                var valueFilter = new ValueFilter(source, record.PTAL)
                {
                    Style = new AreaStyle
                    {
                        AreaColor = record.Color,
                        IsShowingOutline = true,
                        AreaOutlineWidth = 1f,
                        AreaOutlineColor =
                            GetOutlineColor(record.Color)
                    },
                    IndexColumnName = IndexColumnName,
                    DisplayName = record.PTAL
                };
                
                valueFilter.Initialise(false, cancellationToken);
                source.Sectors.Add(valueFilter);
            }
        }

        /// <summary>
        /// pointValues must not be empty, because GetIsoLevels takes its Min and Max. Rows get
        /// sequential CoreIds only when kept, so ids stay contiguous when features are skipped.
        /// </summary>
        public async Task<IDataSource> GeneratorContourVisual(IContourGeneratorArgs args,
            Dictionary<PointShape, double> pointValues, RectangleShape boundingBox, CancellationToken cancellationToken = default(CancellationToken))
        {
            var contourLevelValues = GetIsoLevels(args, pointValues.Values);

            var indexColumn = new DataColumn(PTALColumnName, typeof(string));
            var contourFeatures = await _contourFeaturesGenerator.GetContourFeatures((int) args.GridSize, -0.1, contourLevelValues, pointValues, boundingBox,
                PTALColumnName, cancellationToken);

            var featureId = 1;
            // The shape column gets a fresh GUID name per call, and the source is given that name
            // to find the shapes.
            var shapefileColumnName = Guid.NewGuid().ToString();
            var dataTable = new DataTable();
            dataTable.Columns.Add(IndexColumnName, typeof(int));
            dataTable.Columns.Add(shapefileColumnName, typeof(BaseShape));
            dataTable.Columns.Add(indexColumn);
            foreach (var contourFeature in contourFeatures.WithCancellation(cancellationToken))
            {
                // If parsing fails, result is left at 0 and is then tested as a value of zero.
                var score= double.TryParse(contourFeature.ColumnValues[indexColumn.ColumnName], out double result);
                // The first converter setting's Max is the threshold: a contour at or below it
                // gets no row.
                if (double.IsNaN(result) == false &&
                    result > SettingsService.CurrentSettings.PTALCalculationSettings.PTALIndexConverterSetting[0].Max)
                {
                    var ptalValue = SettingsService.CurrentSettings.PTALCalculationSettings.GetPTALScore( result);
                    dataTable.Rows.Add(featureId, contourFeature.GetShape(), ptalValue);
                    featureId++;
                }
            }


            var result1 = new InMemoryVectorSource(dataTable, shapefileColumnName, new ProjectionArgs(args.Projection, args.Projection))
            {
                Id = Guid.NewGuid().ToString(),
                DisplayName = args.DisplayName,
                Column = Column.Create(new FeatureSourceColumn(indexColumn.ColumnName, "string", 5)),
                VectorType = VectorType.Isoline
            };
            
            SetStyleContourVisualSource(result1, cancellationToken);
            return result1;
        }

        /// <summary>
        /// Each origin whose score is not "0" becomes a square cell of side GridSize centred on it,
        /// with its coordinates also kept in XCoord and YCoord.
        /// </summary>
        public IDataSource GeneratorThematicVisual(IContourGeneratorArgs args,
            IEnumerable<BaseVisualReportItem> pointValues, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The minimum grid size is 5 so the generato can predict more efficiency
            if (args.GridSize < 5)
            {
                // This writes into args, so the caller's object keeps the raised grid size.
                args.GridSize = 5;
            }

            var featureId = 1;
            var shapefileColumnName = Guid.NewGuid().ToString();
            var dataTable = new DataTable();
            dataTable.Columns.Add(IndexColumnName, typeof(int));
            dataTable.Columns.Add("XCoord", typeof(double));
            dataTable.Columns.Add("YCoord", typeof(double));
            dataTable.Columns.Add(PTALColumnName, typeof(string));
            dataTable.Columns.Add(shapefileColumnName, typeof(BaseShape));
            foreach (var contourFeature in pointValues.WithCancellation(cancellationToken))
            {
                var ptalValue =SettingsService.CurrentSettings.PTALCalculationSettings.GetPTALScore(contourFeature.Value);
                if (ptalValue != "0") 
                {
                    // ThinkGeo's RectangleShape takes the upper-left corner, then the lower-right
                    // one; for origin (100, 200) and grid size 10 the cell runs from (95, 205) to
                    // (105, 195).
                    dataTable.Rows.Add(featureId, contourFeature.OriginXCoord, contourFeature.OriginYCoord, ptalValue
                        , new RectangleShape(contourFeature.OriginXCoord - args.GridSize / 2d, contourFeature.OriginYCoord + args.GridSize / 2d
                            , contourFeature.OriginXCoord + args.GridSize / 2d, contourFeature.OriginYCoord - args.GridSize / 2d));
                    featureId++;
                }
            }

            var result = new InMemoryVectorSource(dataTable, shapefileColumnName, new ProjectionArgs(args.Projection, args.Projection))
            {
                Id = Guid.NewGuid().ToString(),
                DisplayName = args.DisplayName,
                Column = Column.Create(new FeatureSourceColumn(PTALColumnName, "string", 5)),
                VectorType = VectorType.Thematic
            };
            SetStyleThematicVisualSource(result, cancellationToken);

            return result;
        }

        /// <summary>
        /// Takes the upper values of args.ContourLevels, puts 0 in front and keeps the span from
        /// the boundary just below the smallest value to the first one above the largest. For
        /// uppers [1, 2, 5, 10] and values 1.5 to 4, the list is [0, 1, 2, 5, 10], the indices run
        /// from 2 - 1 = 1 to 3, and [1, 2, 5] is returned.
        /// </summary>
        private List<double> GetIsoLevels(IContourGeneratorArgs args, IEnumerable<double> values)
        {
            var isos = args.ContourLevels.Select(l => l.UpperValue).ToList();
            isos.Insert(0, 0);
            double valMin = values.Min();
            double valMax = values.Max();
            // If no boundary exceeds valMin, FirstOrDefault yields 0, IndexOf finds the inserted 0
            // at index 0 and the result is -1, so nothing is cut at the bottom.
            var minIsoLevel = isos.IndexOf(isos.FirstOrDefault(f => f > valMin)) - 1;
            // If no boundary exceeds the maximum, this index is the last one, so every boundary
            // from the minimum upward is kept.
            var maxIsoLevel = isos.Any(f => f > valMax)
                ? isos.IndexOf(isos.First(f => f > valMax))
                : isos.Count - 1;

            return isos.Where((v, i) => i >= minIsoLevel && i <= maxIsoLevel).ToList();
        }
    }
}
