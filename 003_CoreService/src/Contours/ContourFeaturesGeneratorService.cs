/*
 * Turns a dictionary of sampled point values into contour polygons. GetContourFeatures pads the
 * extent and builds a grid definition from a copy of the points. It rounds every value to two
 * decimals, interpolates a grid matrix with inverse distance weighting, and hands that matrix to
 * an iso-line layer that returns closed lines as polygons. The layer runs on a background task,
 * and three exception types from that work are rethrown as one grid-size error.
 */
using Core.Common.Enumerations;
using Core.Contract.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ThinkGeo.Core;
using Core.Common;
using System.Collections.ObjectModel;
using System.Threading;
using Core.Contract.Interfaces.Contour.Services;

namespace Core.Service.Contours
{
    public class ContourFeaturesGeneratorService : IContourFeaturesGenerator
    {
        private void ReduceDecimalLength(GridDefinition gridDefinition)
        {
            // The keys are copied with ToList so that entries can be reassigned during the loop,
            // because writing to a dictionary while enumerating its live key collection throws.
            // For example, 12.3456 becomes 12.35.
            foreach (var key in gridDefinition.DataPoints.Keys.ToList())
            {
                gridDefinition.DataPoints[key] = Math.Round(gridDefinition.DataPoints[key], 2);
            }
        }

        public async Task<Collection<ThinkGeo.Core.Feature>> GetContourFeatures(int cellSize, double noDataValue, IEnumerable<double> isoLineLevels, IDictionary<ThinkGeo.Core.PointShape, double> dataPoints, RectangleShape gridExtent, string valueColumnName, CancellationToken cancellationToken)
        {
            // Scale up the rectangle to ensure there is a padding between extent and edge of contour area
            gridExtent.ScaleUp(20);

            // ToDictionary makes a copy, so the rounding in ReduceDecimalLength never changes the
            // caller's dictionary.
            GridDefinition gridDefinition = new GridDefinition(gridExtent, cellSize, noDataValue, dataPoints.ToDictionary(p => p.Key, p => p.Value));
            ReduceDecimalLength(gridDefinition);

            // The interpolation model's second argument grows with the cell size; a cellSize of 10
            // gives 40.
            SqlTypesIsoLineLayer layer = new SqlTypesIsoLineLayer(
                    GridFeatureSource.GenerateGridMatrix(gridDefinition, new InverseDistanceWeightedGridInterpolationModel(5, cellSize * 4)),
                    isoLineLevels)
                    {
                        IsoLineType = IsoLineType.ClosedLinesAsPolygons,
                        DataValueColumnName = valueColumnName
                    };

            try
            {
                // The token goes to WithCancellation rather than into the layer call, so
                // GetIsoLineFeatures itself never receives it.
                return await Task.Run(layer.GetIsoLineFeatures).WithCancellation(cancellationToken);
            }
            catch (IndexOutOfRangeException e)
            {
                // Index, operation and argument failures from building the iso-lines are all
                // reported as an unusable grid size.
                throw new CoreGenericException("Grid size is invalid, please adjust the grid size and try again.", Edition.PMS, e, false);
            }
            catch (InvalidOperationException e)
            {
                throw new CoreGenericException("Grid size is invalid, please adjust the grid size and try again.", Edition.PMS, e, false);
            }
            catch (ArgumentException e)
            {
                throw new CoreGenericException("Grid size is invalid, please adjust the grid size and try again.", Edition.PMS, e, false);
            }
        }
    }
}
