/*
 * Declares an asynchronous step that turns a map of points to values into ThinkGeo contour
 * features for the given iso-line levels over a grid extent. Cancellation is optional, because the
 * token defaults to none.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using ThinkGeo.Core;

namespace Core.Contract.Interfaces.Contour.Services
{
    public interface IContourFeaturesGenerator
    {
        Task<Collection<Feature>> GetContourFeatures(int cellSize, double noDataValue, IEnumerable<double> isoLineLevels, IDictionary<PointShape, double> dataPoints, RectangleShape gridExtent, string valueColumnName, CancellationToken cancellationToken = default(CancellationToken));
    }
}
